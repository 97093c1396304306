/*
 * Builds a list of the calibration-record categories that currently hold records for the caller's
 * role. Clicking an entry either opens that category's records window or, in edit mode, toggles
 * the entry's selection. The constructor reads Module, PressureSource and SelfCalibration records
 * in turn, reusing one request object with only its Value changed, and adds an entry only when the
 * category has records. Deleting is a two-step command: the first press enters edit mode, and the
 * second asks for confirmation and deletes the checked categories. Each entry's SettingPageCommand
 * is the key that maps it back to a CalibrationRecordType, both for opening and for deleting.
 */
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class CalibrationRecordViewModel : WindowViewModelBase
    {

        bool isMfr=false;
        NngCalibrationRole _Role;


        public CalibrationRecordViewModel(NngCalibrationRole Role)
        {

            _Role = Role;
            // Reads and deletes on this page both use this flag, so they stay on the same user or
            // manufacturer record set.
            isMfr = _Role != NngCalibrationRole.User;
            IsEditMode = false;
            var lanres = LanguageHelper.LanguageResource;

            NngCalibrationRecordType typenameType = new NngCalibrationRecordType { IsMfr = isMfr, Value = CalibrationRecordType.Module };
            var cdInfos = ModuleAPI.ReadCalibrationRecords(typenameType);

            CalibrationRecordModules = new ObservableCollection<ShowSetting>();
            // The pressure-module entry stands for CalibrationRecordType.Module records.
            if (cdInfos.CalRecords.Count > 0)
                CalibrationRecordModules.Add(new ShowSetting() { Name = lanres[LanKeyStrings.LAN_PressureModule], SettingPageCommand = SettingPageCommand.OpenSystemCalibration_CalibrationRecord_PressureModule });

            typenameType.Value = CalibrationRecordType.PressureSource;
            cdInfos = ModuleAPI.ReadCalibrationRecords(typenameType);
            if (cdInfos.CalRecords.Count > 0)
                CalibrationRecordModules.Add(new ShowSetting() { Name = lanres[LanKeyStrings.LAN_LiquidSourceModule], SettingPageCommand = SettingPageCommand.OpenSystemCalibration_CalibrationRecord_LiquidSource });

            typenameType.Value = CalibrationRecordType.SelfCalibration;
            cdInfos = ModuleAPI.ReadCalibrationRecords(typenameType);
            if (cdInfos.CalRecords.Count > 0)
                CalibrationRecordModules.Add(new ShowSetting() { Name = lanres[LanKeyStrings.LAN_ValvesSelfCalibration], SettingPageCommand = SettingPageCommand.OpenSystemCalibration_CalibrationRecord_SelfCalibration });


            ClickCommand = new RelayCommand<ShowSetting>(Click);
            DeleteCommand = new RelayCommand(DeleteRecords);
        }

        

        ObservableCollection<ShowSetting> _CalibrationRecordModules;
        public ObservableCollection<ShowSetting> CalibrationRecordModules
        {
            get=>_CalibrationRecordModules; 
            set=>SetProperty(ref _CalibrationRecordModules, value);
        }

        bool _IsEditMode;
        public bool IsEditMode
        {
            get => _IsEditMode; 
            set =>SetProperty(ref _IsEditMode, value);
        }

        public ICommand ClickCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// The first press only switches on edit mode so entries can be checked. A later press asks
        /// for confirmation; if nothing was deleted because the user cancelled or nothing was
        /// checked, edit mode is switched off. After a successful deletion, edit mode stays on.
        /// </summary>
        private void DeleteRecords()
        {
            if (IsEditMode == false)
            {
                IsEditMode = true;
            }
            else
            {
                var lanres = LanguageHelper.LanguageResource;
                var dlg = new QuestionDialog(lanres[LanKeyStrings.LAN_Tip].ToString(), lanres[LanKeyStrings.LAN_SureDeleteSeletedItem].ToString(), "", "");
                bool isDelete = false;
                if (dlg.ShowDialog() == true)
                {
                    // Loops over a clone so entries can be removed from CalibrationRecordModules
                    // during the loop; removing items from a collection while enumerating that
                    // same collection would throw.
                    var arr = (ObservableCollection<ShowSetting>)CalibrationRecordModules.DeepClone();
                    foreach (var item in arr)
                    {
                        if (item.IsChecked)
                        {
                            isDelete = true;
                            // Starts as Module, which covers the pressure-module entry and any
                            // entry whose command matches neither branch below.
                            CalibrationRecordType type = CalibrationRecordType.Module;
                            if(item.SettingPageCommand == SettingPageCommand.OpenSystemCalibration_CalibrationRecord_LiquidSource)
                                type = CalibrationRecordType.PressureSource;
                            else if (item.SettingPageCommand == SettingPageCommand.OpenSystemCalibration_CalibrationRecord_SelfCalibration)
                                type = CalibrationRecordType.SelfCalibration; 

                            ModuleAPI.DeleteCalibrationRecords(isMfr, type);
                            // The clone's items are matched back to the live list by Name rather
                            // than by reference.
                            CalibrationRecordModules.Remove(CalibrationRecordModules.FirstOrDefault(a=>a.Name==item.Name));
                        }
                    }
                }
                if (!isDelete) IsEditMode = false;
            }            

            
        }

        /// <summary>
        /// In edit mode a click only flips the entry's check mark and returns, so no records window
        /// opens while the user is selecting.
        /// </summary>
        private void Click(ShowSetting obj)
        {
            if (IsEditMode)
            {
                obj.IsChecked = !obj.IsChecked;
                return;
            }

            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenSystemCalibration_CalibrationRecord_PressureModule:
                    OpenCalibrationRecord_PressureModule();
                    break;
                case SettingPageCommand.OpenSystemCalibration_CalibrationRecord_LiquidSource:
                    OpenCalibrationRecord_LiquidSource();
                    break;
                case SettingPageCommand.OpenSystemCalibration_CalibrationRecord_SelfCalibration:
                    OpenCalibrationRecord_SelfCalibration();
                    break;
                default:
                    break;
            }
        }

        private void OpenCalibrationRecord_SelfCalibration()
        {
            // The role is passed on so the records window reads the same user or manufacturer
            // record set as this list.
            CalibrationRecordDisplayWindow win = new CalibrationRecordDisplayWindow(CalibrationRecordType.SelfCalibration, _Role);
            win.ShowDialog();
        }

        private void OpenCalibrationRecord_LiquidSource()
        {
            // Opens PressureSource records, matching the mapping used when building and deleting
            // entries.
            CalibrationRecordDisplayWindow win = new CalibrationRecordDisplayWindow(CalibrationRecordType.PressureSource, _Role);
            win.ShowDialog();
        }

        private void OpenCalibrationRecord_PressureModule()
        {
            CalibrationRecordDisplayWindow win = new CalibrationRecordDisplayWindow(CalibrationRecordType.Module, _Role);
            win.ShowDialog();
        }
    }
}
