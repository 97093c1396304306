/*
 * Provides the command page for one electrical measurement channel, offering cancel-zero, opening
 * the multipoint calibration history, and restoring or clearing calibration data. The role and
 * module info are fixed at construction and passed on to every API call and child window. The
 * window title comes from the module's value-unit text.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class ElectricalCalibrationCommandViewModel : WindowViewModelMainBase
    {
        private NngCalibrationRole _Role;
        private ElectricalModuleInfo _ModuleInfo;

        public ElectricalCalibrationCommandViewModel(NngCalibrationRole role, ElectricalModuleInfo info)
        {
            CancelZeroCommand = new RelayCommand(CancelZero); 
            MultiPointCalCommand = new RelayCommand(MultiPointCal);
            RecoverFactoryCommand = new RelayCommand(RecoverFactory);
            _Role = role;
            _ModuleInfo = info;
            // The info parameter is dereferenced here, so it must be non-null when the view model
            // is built.
            Title = info.ValueUnitText;
        }

        private string _Title=string.Empty;
        public string Title { get => _Title; set => SetProperty(ref _Title, value); }

        public IRelayCommand CancelZeroCommand { get; set; }
        public IRelayCommand MultiPointCalCommand { get; set; }
        public IRelayCommand RecoverFactoryCommand { get; set; }

        private void CancelZero()
        {
            var lanres = LanguageHelper.LanguageResource;
            QuestionDialog dg = new QuestionDialog(lanres[LanKeyStrings.LAN_CancelZero], lanres[LanKeyStrings.LAN_IsCancelZero], "", "");
            if (dg.ShowDialog().Value)
            {
                if (_ModuleInfo != null)
                {
                    // A success shows a confirmation. When the API returns false, no message is
                    // shown.
                    if (ElectricalAPI.SetElectricalCancelZero(_ModuleInfo.ModuleId, _ModuleInfo.Category))
                    {
                        new InformationDialog(lanres[LanKeyStrings.LAN_Tip], lanres[LanKeyStrings.LAN_CancelZeroDone], true).ShowDialog();
                    }
                }
                else
                {
                    // The failure warning appears only when no module info is held, not when the
                    // API call itself fails.
                    new WarningInfoDialog(lanres[LanKeyStrings.LAN_Tip], CombineMultiLanguage(new List<string>() { lanres[LanKeyStrings.LAN_ZeroClearing], lanres[LanKeyStrings.LAN_Failed] }), false).ShowDialog();
                }
            }
        }

        private void MultiPointCal()
        {
            var wind = new ElectricalCalibrationMultipointHistoryWindow(_Role, _ModuleInfo);
            wind.ShowDialog();
        }

        private void RecoverFactory()
        {
            var lanres = LanguageHelper.LanguageResource;
            // The MPM role sees "clear" wording, while every other role sees "restore" wording.
            // Both roles make the same API call, with the role passed in.
            var title = _Role == NngCalibrationRole.MPM ? lanres[LanKeyStrings.LAN_ClearCalibrationData] : lanres[LanKeyStrings.LAN_RestoreCalibrationData];
            var msg = _Role == NngCalibrationRole.MPM ? lanres[LanKeyStrings.LAN_IsClearCalibrationData] : lanres[LanKeyStrings.LAN_IsRestoreSettings];
            QuestionDialog qudialog = new QuestionDialog(title, msg, "", "");
            if (qudialog.ShowDialog().Value)
            {
                // The role and channel type are sent along, so which calibration data gets cleared
                // depends on who is calling.
                var success = ElectricalAPI.ClearElectricalCalibrationData(_ModuleInfo.ModuleId, _Role, _ModuleInfo.ChannelType);
                if (success)
                {
                    // Both outcomes reuse the dialog title as the first part of the combined
                    // message, for example the title followed by "complete" or "failed".
                    new InformationDialog(title, CombineMultiLanguage(new List<string>() { title, lanres[LanKeyStrings.LAN_Complete] }), true).ShowDialog();

                }
                else
                {
                    new WarningInfoDialog(title, CombineMultiLanguage(new List<string>() { title, lanres[LanKeyStrings.LAN_Failed] }), true).ShowDialog();
                }
            }
        }

    }


}
