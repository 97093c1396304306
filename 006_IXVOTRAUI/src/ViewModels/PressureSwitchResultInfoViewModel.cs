/*
 * Drives the result window shown after a pressure switch test, switching between a data view and a
 * chart view of TestInfo and offering save, back and retest. Save opens the save-info dialog with
 * the same TestInfo and, on confirmation, sets IsSaved and closes with a true result. Retest also
 * closes with a true result after a discard prompt, so a caller tells the two apart by IsSaved.
 * Going back asks the same discard question before handing over to the base navigation.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 压力开关结果 ViewModel
    /// </summary>
    public class PressureSwitchResultInfoViewModel : WindowViewModelBase
    {
        /// <summary>
        /// 显示测试数据
        /// </summary>
        public ICommand ShowDataCommand { get; private set; }

        /// <summary>
        /// 显示测试图
        /// </summary>
        public ICommand ShowChartCommand { get; private set; }

        /// <summary>
        /// 重测
        /// </summary>
        public ICommand RestartCommand { get; private set; }

        /// <summary>
        /// 测试信息
        /// </summary>
        public PressureSwitchTestInfo TestInfo { get; set; }

        /// <summary>
        /// 是否显示测试数据
        /// </summary>
        public bool _IsShowData = false;

        /// <summary>
        /// 是否显示测试数据
        /// </summary>
        public bool IsShowData
        {
            get => _IsShowData;
            set => SetProperty(ref _IsShowData, value);
        }

        /// <summary>
        /// 是否已经保存
        /// </summary>
        public bool IsSaved { get; set; } = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testInfo"></param>
        public PressureSwitchResultInfoViewModel(PressureSwitchTestInfo testInfo)
        {
            TestInfo = testInfo;
            ShowDataCommand = new RelayCommand(ShowData);
            ShowChartCommand = new RelayCommand(ShowChart);
            RestartCommand = new RelayCommand(Restart);
        }

        /// <summary>
        /// 返回
        /// </summary>
        public override void GoBack()
        {
            LanguageResource lr = LanguageHelper.LanguageResource;
            QuestionDialog ctl = new QuestionDialog(lr["LAN_Tip"], lr["LAN_DiscardDataTip"]);
            bool? result = ctl.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Only a confirmed discard leaves the window, and cancelling keeps the unsaved
                // results on screen.
                base.GoBack();
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            var saveInfoViewModel = new PressureSwitchSaveInfoViewModel(TestInfo);
            var saveInfoWindow = new PressureSwitchSaveInfoWindow(saveInfoViewModel);
            bool? result = saveInfoWindow.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Set before closing because Restart also closes with true, and only this flag
                // marks a saved result.
                IsSaved = true;
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// 显示测试数据
        /// </summary>
        private void ShowData()
        {
            // The view switches between data and chart on this flag, and ShowChart clears it.
            IsShowData = true;
        }

        /// <summary>
        /// 显示测试图表
        /// </summary>
        private void ShowChart()
        {
            IsShowData = false;
        }

        /// <summary>
        /// 重新
        /// </summary>
        private void Restart()
        {
            LanguageResource lr = LanguageHelper.LanguageResource;
            QuestionDialog ctl = new QuestionDialog(lr["LAN_Tip"], lr["LAN_DiscardDataTip"]);
            bool? result = ctl.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Closes with true without setting IsSaved, so the caller sees IsSaved still
                // false.
                RaiseCloseRequest(true);
            }
        }
    }
}
