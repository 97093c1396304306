/*
 * Final step of auto calibration: shows the rows gathered per module and then commits or aborts
 * them on the device. Saving asks for confirmation, submits each module's calibration with today's
 * date and stores a record for each module whose submission succeeded, then vents the controller
 * and closes. Exiting asks for confirmation, aborts calibration on every listed module, switches
 * the controller to measure and closes.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel.Module;

namespace IXVOTRA.UI.ViewModels
{
    public class AutoCalibrationSaveViewModel : WindowViewModelBase
    {
        public CalibrationRole Role = CalibrationRole.User;

        private ObservableCollection<AutoCalibrationSavePoints> _SavePointsInfos = new ObservableCollection<AutoCalibrationSavePoints>();
        public ObservableCollection<AutoCalibrationSavePoints> SavePointsInfos
        {
            get => _SavePointsInfos;
            set => SetProperty(ref _SavePointsInfos, value);
        }

        public ICommand SaveCalCommand { get; set; }
        public ICommand ExitCommand { get; set; }

        public AutoCalibrationSaveViewModel(ObservableCollection<AutoCalibrationSavePoints> info, CalibrationRole role)
        {
            Role = role;
            // Holds the same collection the process window filled, not a copy.
            SavePointsInfos = info;
            SaveCalCommand = new RelayCommand(SaveAutoCal);
            ExitCommand = new RelayCommand(ExitCalibration);
        }

        private void SaveAutoCal()
        {
            var language = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(language["LAN_Save"].ToString(), language["LAN_IsSaveData"].ToString(), "", "");

            if (dialog.ShowDialog().GetValueOrDefault())
            {
                // A single date string is used for every submission and record in this save.
                var date = DateTime.Now.ToString("yyyy-MM-dd");
                foreach (var point in SavePointsInfos)
                {
                    //开始执行校准校准点。
                    var result = ModuleAPI.CalSubmitWithDate(point.ModuleIndex, Role, date, point.IsMultiRange);
                    // A failed submission skips that module's record; the remaining modules are
                    // still processed.
                    if (result)
                        SaveCalibrationRecord(point, date);
                }
                ControllerAPI.SetVent();
                this.Cancel();
            }

        }

        private void ExitCalibration()
        {
            var language = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(language["LAN_Warning"].ToString(), language["LAN_CalAbortWarningMsg"].ToString(), "", "");

            // ShowDialog returns bool?, so only an explicit false stops here; a null result goes
            // on to the abort.
            if (false == dialog.ShowDialog())
                return;
            foreach (var point in SavePointsInfos)
            {
                ModuleAPI.CalAbort(point.ModuleIndex, Role, point.IsMultiRange);
            }
            var setVentResult = ControllerAPI.SetMeasure();


            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 保存校准记录
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool SaveCalibrationRecord(AutoCalibrationSavePoints info, string date)
        {
            //模块记录值+源值
            NngCalibrationRecord module_record = new NngCalibrationRecord();
            // Each row becomes one pair: RealCalValue, the calibration reading, as the indicating
            // value, and StandardCalValue, the reference reading, as the standard value.
            foreach (var point in info.MultipointCalInfos)
            {
                module_record.CalibrationValues.Add(new NngCalibrationValues
                {
                    IndicatingValues = point.RealCalValue,
                    StandardValues = point.StandardCalValue
                });
            }

            module_record.RecordType.Value = CalibrationRecordType.Module;
            // Any role other than User marks the record as a manufacturer record.
            module_record.RecordType.IsMfr = Role == CalibrationRole.User ? false : true;
            module_record.CalibrationDate = date;
            module_record.ID = info.ID;
            module_record.Name = info.RangeText;
            return ModuleAPI.SaveCalibrationRecord(module_record);

        }

    }
}
