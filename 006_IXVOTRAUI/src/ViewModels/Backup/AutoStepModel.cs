/*
 * Holds the auto-step settings as bindable properties, each raising change notification through
 * SetProperty. Numeric and list values sit next to separate display strings; setting a value does
 * not update its text, so callers set both.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Configuration;
using System.Collections.Generic;

namespace IXVOTRA.UI.ViewModels.Backup
{
    /// <summary>
    /// “自动步进功能配置”实体类
    /// </summary>
    public class AutoStepModel : ObservableObject
    {
        // 当前触发模式
        private TripMode _CurrentTripMode;
        public TripMode CurrentTripMode { get => _CurrentTripMode; set => SetProperty(ref _CurrentTripMode, value); }

        // 循环次数
        private int _CycleCount;
        /// <summary>
        /// int.MaxValue here marks endless cycles, which the settings view model shows as "+∞".
        /// </summary>
        public int CycleCount { get => _CycleCount; set => SetProperty(ref _CycleCount, value); }

        // 循环次数文本
        private string _CycleCountText;
        public string CycleCountText { get => _CycleCountText; set => SetProperty(ref _CycleCountText, value); }

        // 驻留时间
        private double _DwellTime;
        public double DwellTime { get => _DwellTime; set => SetProperty(ref _DwellTime, value); }

        // 驻留时间文本
        private string _DwellTimeText;
        public string DwellTimeText { get => _DwellTimeText; set => SetProperty(ref _DwellTimeText, value); }

        // 设定点列表
        private List<string> _PointList;
        /// <summary>
        /// Assigning a new list raises a notification; adding to or clearing the same list does
        /// not.
        /// </summary>
        public List<string> PointList { get => _PointList; set => SetProperty(ref _PointList, value); }

        // 设定点列表文本
        private string _PointListText;
        public string PointListText { get => _PointListText; set => SetProperty(ref _PointListText, value); }
    }
}
