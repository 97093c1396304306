/*
 * Shows the result of a finished pressure leak test, with commands that switch between a data view
 * and a chart view. Leaving through GoBack or Restart first asks the user to confirm that the data
 * will be discarded. Save opens the save window and closes this window only when that window
 * reports success.
 */
using Configuration;
using CommunityToolkit.Mvvm.Input;
using Framework;
using System.Windows;
using System.Windows.Input;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakResultInfoViewModel : WindowViewModelBase
    {
        public ICommand ShowDataCommand { get; private set; }

        public ICommand ShowChartCommand { get; private set; }

        public ICommand RestartCommand { get; private set; }

        public PressureLeakTestInfo TestInfo { get; set; }

        /// <summary>
        /// Set only by a successful Save, so the owner can tell a saved close from a Restart close.
        /// Both close with true.
        /// </summary>
        public bool IsSaved { get; set; } = false;

        #region 属性

        /// <summary>
        /// ShowData sets this to true and ShowChart sets it to false, so the view shows either the
        /// data or the chart.
        /// </summary>
        public bool _IsShowData = false;
        public bool IsShowData
        {
            get { return _IsShowData; }
            set { SetProperty(ref _IsShowData, value); }
        }

        #endregion

        public PressureLeakResultInfoViewModel(PressureLeakTestInfo testInfo)
        {
            this.TestInfo = testInfo;
            this.ShowDataCommand = new RelayCommand(this.ShowData);
            this.ShowChartCommand = new RelayCommand(this.ShowChart);
            this.RestartCommand = new RelayCommand(this.Restart);
        }

        /// <summary>
        /// 返回
        /// </summary>
        public override void GoBack()
        {
            //放弃保存数据？
            var strs = LanguageHelper.LanguageResource;
            var dialog = new QuestionDialog(strs["LAN_Tip"], strs["LAN_DiscardDataTip"]);
            // A null dialog result, such as a window closed without choosing, counts as no, and
            // the page stays open.
            bool? r = dialog.ShowDialog();
            if (r.HasValue && r.Value) base.GoBack();
        }

        public override void Save()
        {
            var viewModel = new PressureLeakSaveInfoViewModel(this.TestInfo);
            var window = new PressureLeakSaveInfoWindow(viewModel);
            bool? r = window.ShowDialog();
            if (r.HasValue && r.Value)
            {
                // Set before closing so that whoever handles the close request already sees the
                // saved state.
                IsSaved = true;
                this.RaiseCloseRequest(true);
            }
        }

        private void ShowData()
        {
            this.IsShowData = true;
        }

        private void ShowChart()
        {
            this.IsShowData = false;
        }

        private void Restart()
        {
            var strs = LanguageHelper.LanguageResource;
            var dialog = new QuestionDialog(strs["LAN_Tip"], strs["LAN_DiscardDataTip"]);
            bool? r = dialog.ShowDialog();
            // Closes with true like Save but leaves IsSaved false, which is how this exit differs
            // from a saved one.
            if (r.HasValue && r.Value) this.RaiseCloseRequest(true);
        }
    }
}
