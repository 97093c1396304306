/*
 * View model for the settings of one measuring range, identified by the RangeId of the
 * NngControlPMRange given to the constructor. The constructor wires six commands, builds the Title
 * from localized strings plus the range text, loads MeasureSetupInfo for that range id and fills
 * the digit choices. Unit and resolution edits call ModuleAPI setters and show a localized failure
 * dialog when the call returns false. Every successful edit rereads MeasureSetupInfo from
 * CommonData and rebuilds Title, so the bound view is refreshed by replacing whole objects rather
 * than by editing fields.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.MasterStyle;
using Configuration;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.ViewModels
{
    public class MeasureRangeSettingViewModel : WindowViewModelBase
    {
        #region 命令
        /// <summary>
        /// 选择单位命令
        /// </summary>
        public ICommand EditUnitCommand { get; private set; }

        /// <summary>
        /// The int command parameter supplied by the view is passed unchanged to EditResolving and
        /// then to SetRangeResolution, with no range check in this class.
        /// </summary>
        public IRelayCommand<int> EditResolvingCommand { get; set; }

        public ICommand EditHeadHeightCorrectionCommand { get; private set; }
        
        /// <summary>
        /// 滤波系数命令
        /// </summary>
        public ICommand EditFilteringCommand { get; private set; }
        
        /// <summary>
        /// 皮重命令
        /// </summary>
        public ICommand EditTareCommand { get; private set; }


        /// <summary>
        /// 稳定性命令
        /// </summary>
        public ICommand EditStabilityCommand { get; private set; }
        #endregion


        #region 属性

        /// <summary>
        /// Set once in the constructor; after that only its RangeId is read, as the key for every
        /// ModuleAPI and CommonData call.
        /// </summary>
        private NngControlPMRange _Range;

        private string _Title = string.Empty;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }


        private MeasureSetupInfo _MeasureSetupInfo;
        /// <summary>
        /// 称重设置信息
        /// </summary>
        public MeasureSetupInfo MeasureSetupInfo
        {
            get { return _MeasureSetupInfo; }
            set { SetProperty(ref _MeasureSetupInfo, value); }
        }

        private ObservableCollection<int> _DigitsList;

        public ObservableCollection<int> DigitsList
        {
            get { return _DigitsList; }
            set { SetProperty(ref _DigitsList, value); }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="range">量程信息</param>
        public MeasureRangeSettingViewModel(NngControlPMRange range)
        {
            EditUnitCommand = new RelayCommand(EditUnit);

            EditResolvingCommand = new RelayCommand<int>(EditResolving);

            EditHeadHeightCorrectionCommand = new RelayCommand(EditHeadHeightCorrection);

            EditFilteringCommand = new RelayCommand(EditFiltering);

            EditTareCommand = new RelayCommand(EditTare);

            EditStabilityCommand = new RelayCommand(EditStability);

            var res = LanguageHelper.LanguageResource;
            // Reads range.RangeText directly from the parameter, so a null range throws here
            // before any field is set; later title rebuilds take the text from the reloaded
            // MeasureSetupInfo instead.
            this.Title = CombineMultiLanguage(new List<string>() { res["LAN_InstrumentRange"], res["LAN_Colon"], range.RangeText});

            _Range = range;
            // Must run after _Range is assigned, because the lookup key is _Range.RangeId.
            this.MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);

            // A fixed list of three values offered to the view; nothing in this class adds to or
            // removes from it.
            DigitsList = new ObservableCollection<int>()
            {
                5,
                6,
                7
            };
        }

        /// <summary>
        /// 选择单位
        /// </summary>
        private void EditUnit()
        {
            // The unit dialog is opened for this range; the other two arguments are passed as they
            // stand.
            var selectUnitWindow = new SelectUnitWindow(_Range.RangeId, int.MinValue, true);
            // Only a true dialog result goes on; any other result leaves the range,
            // MeasureSetupInfo and Title untouched.
            if (selectUnitWindow.ShowDialog().Value)
            {
                // The chosen unit id is read from the dialog's view model after the dialog has
                // closed, so the dialog must still have a SelectUnitViewModel as its DataContext.
                bool suc = ModuleAPI.SetRangeUnit(_Range.RangeId, (selectUnitWindow.DataContext as SelectUnitViewModel).SelectUnitID);
                if (!suc)
                {
                    var res = LanguageHelper.LanguageResource;
                    // The message joins the localized "setting" and "failed" strings; local state
                    // is kept as it was, so the view still shows the old unit.
                    var messageDialog = new InformationDialog(res["LAN_Setting"], CombineMultiLanguage(new List<string>() { res["LAN_Setting"], res["LAN_Failed"] }), false);
                    messageDialog.ShowDialog();
                }
                else
                {
                    // Rereads the stored info instead of patching it locally, so MeasureSetupInfo
                    // and the Title built from its RangeText match what CommonData now holds.
                    MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);
                    Title = CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_InstrumentRange"], LanguageHelper.LanguageResource["LAN_Colon"], MeasureSetupInfo.RangeText });
                }

            }
        }

        /// <summary>
        /// 编辑分辨力
        /// </summary>
        private void EditResolving(int resolving)
        {
            // The result is a plain bool; false shows the same failure dialog as a failed unit
            // change and skips the reload.
            var suc = ModuleAPI.SetRangeResolution(_Range.RangeId, resolving);
            if (!suc)
            {
                var res = LanguageHelper.LanguageResource;
                var messageDialog = new InformationDialog(res["LAN_Setting"], CombineMultiLanguage(new List<string>() { res["LAN_Setting"], res["LAN_Failed"] }), false);
                messageDialog.ShowDialog();
            }
            else
            {
                // Reloads so the view shows the resolution now stored, not the value that was
                // requested.
                MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);
                Title = CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_InstrumentRange"], LanguageHelper.LanguageResource["LAN_Colon"], MeasureSetupInfo.RangeText });
            }
        }

        /// <summary>
        /// 编辑悬挂高度修正
        /// </summary>
        private void EditHeadHeightCorrection()
        {
            // No setter is called from this method; after a true result the range info is only
            // reread and the title rebuilt.
            var editWindow = new HeadHeightSettingWindow();
            if (editWindow.ShowDialog().Value)
            {
                MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);
                Title = CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_InstrumentRange"], LanguageHelper.LanguageResource["LAN_Colon"], MeasureSetupInfo.RangeText });
            }
        }

        /// <summary>
        /// 编辑滤波系数
        /// </summary>
        private void EditFiltering()
        {
            // Follows the same pattern as the head height edit: open the dialog modally, then
            // reread only on a true result.
            var editWindow = new FilteringSettingWindow();
            if (editWindow.ShowDialog().Value)
            {
                MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);
                Title = CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_InstrumentRange"], LanguageHelper.LanguageResource["LAN_Colon"], MeasureSetupInfo.RangeText });
            }
        }

        /// <summary>
        /// 编辑皮重设置
        /// </summary>
        private void EditTare()
        {
            // The tare dialog is opened without the range id; the reload afterwards still uses
            // this view model's range.
            var editWindow = new TareSettingWindow();
            if (editWindow.ShowDialog().Value)
            {
                MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);
                Title = CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_InstrumentRange"], LanguageHelper.LanguageResource["LAN_Colon"], MeasureSetupInfo.RangeText });
            }
        }

        /// <summary>
        /// 编辑稳定性
        /// </summary>
        private void EditStability()
        {
            // The last of the dialog-based edits; a false or cancelled result leaves the displayed
            // data as it was.
            var editWindow = new MeasureStabilityWindow();
            if (editWindow.ShowDialog().Value)
            {
                MeasureSetupInfo = CommonData.GetMeasureSetupInfo(_Range.RangeId);
                Title = CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_InstrumentRange"], LanguageHelper.LanguageResource["LAN_Colon"], MeasureSetupInfo.RangeText });
            }
        }
    }
}
