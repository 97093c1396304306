/*
 * Drives pressure relief while the front door is open. The constructor starts exhaust on the
 * controller and subscribes to live data. Each update closes the window with false if the door no
 * longer reports open, and otherwise shows pressure, status and exhaust progress. When progress
 * reaches 100 during exhaust, it opens AccumulatorChargingWindow and closes with true. Above 100
 * it vents, shows a failure dialog and closes with false.
 */
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.Model;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using AutoMapper;
using IXVOTRA.DataCenter;

namespace Framework
{
    /// <summary>
    /// 卸压界面视图模型
    /// </summary>
    public class RelievingPressureViewModel : WindowViewModelMainBase
    {
        #region 属性

        /// <summary>
        /// 实时压力
        /// </summary>
        private string _RealTimePressure = string.Empty;
        public string RealTimePressure
        {
            get { return _RealTimePressure; }
            set { SetProperty(ref _RealTimePressure, value); }
        }

        /// <summary>
        /// 控制状态
        /// </summary>
        private ControllerRunningStatus _ControlStatus;
        public ControllerRunningStatus ControlStatus
        {
            get { return _ControlStatus; }
            set { SetProperty(ref _ControlStatus, value); }
        }

        /// <summary>
        /// 控制进度
        /// </summary>
        private int _ControlExecutinngProgress;
        public int ControlExecutinngProgress
        {
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }

        #endregion

        #region 命令

        public ICommand StartCommand { get; private set; }
        public ICommand StopCommand { get; private set; }

        #endregion

        public RelievingPressureViewModel()
        {
            // Progress starts at 0 before Start, so the view shows no progress until the first
            // Exhaust update.
            ControlExecutinngProgress = 0;
            Start();
        }

        bool isFirst = true;//第一次执行，避免窗体关闭之前，多次执行这里
        /// <summary>
        /// 接收实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        {
            // 前门未处于开启状态
            if (! liveData.FrontDoorIsOpened)
            {
                // Requesting the close does not return from the method, so the rest of it still
                // runs for this update and refreshes the displayed values.
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                RaiseCloseRequest(false);
            }

            RealTimePressure = liveData.ValueText + " " + liveData.UnitText;
            ControlStatus = liveData.ControlStatus;
            // Progress is read only during Exhaust, as in PressureReliefDialogViewModel. Under
            // other statuses the last value stays.
            if (ControlStatus == ControllerRunningStatus.Exhaust) ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            // For example, progress 100 under Exhaust opens the charging window and 101 shows the
            // failure dialog. Anything below 100 only updates the display.
            if (isFirst && ControlStatus == ControllerRunningStatus.Exhaust && ControlExecutinngProgress >= 100)
            {
                // 在 UI 线程执行弹窗和事件处理逻辑
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // 成功
                    if (ControlExecutinngProgress == 100)
                    {
                        // The next window is shown before this one requests its close.
                        AccumulatorChargingWindow window = new AccumulatorChargingWindow();
                        window.Show();
                        isFirst = false;
                        ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                        RaiseCloseRequest(true);
                    }
                    // 失败
                    else if (ControlExecutinngProgress > 100)
                    {
                        var lang = LanguageHelper.LanguageResource;
                        // StopTest vents and detaches first. ShowDialog then blocks until the user
                        // dismisses the message, and only after that is the close raised.
                        StopTest();
                        isFirst = false;
                        InformationDialog dialog = new InformationDialog(lang["LAN_Tip"], lang["LAN_Failed"], false);
                        dialog.ShowDialog();
                        RaiseCloseRequest(false);
                    }
                });

            }

        }

        /// <summary>
        /// 开始测量和控制
        /// </summary>
        private void Start()
        {
            ControllerAPI.SetExhaust();

            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// 停止测量和控制
        /// </summary>
        private void StopTest()
        {
            // On the failure path, vent comes before the unsubscribe. On success the handler is
            // unsubscribed without venting, and isFirst blocks a repeat.
            ControllerAPI.SetVent();
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            // Resets the displayed progress to 0, so a failure value such as 101 does not stay on
            // screen behind the dialog.
            ControlExecutinngProgress = 0;
        }
    }
}
