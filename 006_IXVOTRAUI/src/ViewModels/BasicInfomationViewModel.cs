/*
 * Offers a fixed list of five basic-information entries with localized names, and opens the
 * matching edit window when one is clicked. The list is built once in the constructor, and Click
 * dispatches on each entry's SettingPageCommand.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class BasicInfomationViewModel : MasterStyle.WindowViewModelBase
    {
        private List<ShowSetting> _BasicInfoItems;
        /// <summary>
        /// A plain List, so the view sees a change only when the whole list is assigned through
        /// this setter.
        /// </summary>
        public List<ShowSetting> BasicInfoItems
        {
            get => _BasicInfoItems;
            set
            {
                SetProperty(ref _BasicInfoItems, value);
            }
        }
        /// <summary>
        /// 点击命令
        /// </summary>
        public ICommand ClickCommand { get; private set; }
        public BasicInfomationViewModel()
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            var lan = Configuration.LanguageHelper.LanguageResource;
            BasicInfoItems = new List<ShowSetting>()
            {
                new ShowSetting{ Name = lan["LAN_Host"] ,SettingPageCommand=SettingPageCommand.BasicInfoHost},
                new ShowSetting{ Name = lan["LAN_ProductInfo_ControlBoard"],SettingPageCommand=SettingPageCommand.BasicInfoControlBoard},
                new ShowSetting{ Name = lan["LAN_RunningInfo_IPMH"] ,SettingPageCommand=SettingPageCommand.BasicInfoPMH},
                new ShowSetting{ Name = lan["LAN_RunningInfo_IPML"],SettingPageCommand=SettingPageCommand.BasicInfoPML},
                new ShowSetting{ Name = lan["LAN_BarometerModule"],SettingPageCommand=SettingPageCommand.BasicInfoBaro }
            };
        }

        private void Click(ShowSetting obj)
        {
            // The parameter must be non-null. The host and control board entries open their edit
            // windows with ShowDialog, and the call returns once the window closes.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.BasicInfoHost:
                    HostEditWindow win = new();
                    win.ShowDialog(); break;
                case SettingPageCommand.BasicInfoControlBoard:
                    ControlBoardEditWindow controlBoard = new ();
                    controlBoard.ShowDialog();break;
                case SettingPageCommand.BasicInfoPMH:
                    break;
                case SettingPageCommand.BasicInfoPML:
                    break;
                case SettingPageCommand.BasicInfoBaro:
                    break;
                default:
                    break;
            }

        }
    }
}
