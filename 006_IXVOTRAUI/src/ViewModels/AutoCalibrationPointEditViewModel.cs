/*
 * Builds the editable list of calibration points for each detected module and hands it to the
 * calibration run. For each module it reads the device's suggested points, narrows the module
 * range to the system control-pressure range and clamps each point into it. One counter numbers
 * the points across all modules. EditAutoCalPoint finds a point by that number and lets the user
 * change it on a keypad held near the current value. NextStep stores the lists in the shared
 * model, opens the process window modally and closes this window when that one returns.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class AutoCalibrationPointEditViewModel : WindowViewModelBase
    {
        private ObservableCollection<AutoCalibrationEditPoints> _DetectPMEditPoints = new ObservableCollection<AutoCalibrationEditPoints>();
        public ObservableCollection<AutoCalibrationEditPoints> DetectPMEditPoints
        {
            get => _DetectPMEditPoints;
            set => SetProperty(ref _DetectPMEditPoints, value);
        }
        /// <summary>
        /// Passed to the device when reading suggested points; the constructor replaces it with the
        /// model's role.
        /// </summary>
        public CalibrationRole Role = CalibrationRole.User;

        private ObservableCollection<SysCalibrationModuleInfo> DetectModules;
        private AutoCalibrationModel AcalModel;

        public ICommand EditCommand { get; set; }
        public ICommand NextStepCommand { get; set; }

        public AutoCalibrationPointEditViewModel(AutoCalibrationModel model)
        {
            // A copy of the model's detected modules; its order sets the order of the entries and
            // of the point IDs.
            this.DetectModules = new ObservableCollection<SysCalibrationModuleInfo>(model.DetectedCalPMs);
            this.Role = model.Role;
            this.AcalModel = model;
            EditCommand = new RelayCommand<int>(EditAutoCalPoint);
            NextStepCommand = new RelayCommand(NextStep);

            InitEditPoints();
        }

        private void InitEditPoints()
        {
            // One counter for all modules keeps IDs unique across entries, e.g. 3 points in the
            // first module and 2 in the second give IDs 1–3 and 4–5; EditAutoCalPoint relies on
            // this.
            int pointID = 1;
            var systemInfo = IXVOTRA.NngClient.API.ControllerAPI.GetParameterSetting();

            foreach (var module in this.DetectModules)
            {
                var editPoint = new AutoCalibrationEditPoints();

                // A null module or a missing parameter setting still adds an empty entry, so there
                // is one entry per detected module.
                if (module != null && systemInfo != null)
                {
                    int moduleIndex = module.ModuleIndex;
                    var calPointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadModuleCalPointList(moduleIndex, this.Role);
                    // A null list is read once more; if it is still null, the entry keeps the
                    // module's range but gets no points.
                    if (calPointList == null)
                    {
                        calPointList = IXVOTRA.NngClient.API.Module.ModuleAPI.ReadModuleCalPointList(moduleIndex, this.Role);
                    }

                    editPoint.RangeText = module.RangText;
                    editPoint.RangeText1 = module.RangText1;
                    editPoint.RangeText2 = module.RangText2;
                    editPoint.Unit = module.Unit;
                    editPoint.ID = module.ID;
                    editPoint.CalModuleType = module.CalModuleType;
                    editPoint.Lrv = module.Lrv;
                    editPoint.Urv = module.Urv;
                    if (calPointList != null)
                    {
                        foreach (var p in calPointList.PointList)
                        {
                            //获取控制压力范围，并跟建议点做比较，获取出建议点落在控制范围的建议点值。
                            if (systemInfo != null && systemInfo.MftParameterSetting != null)
                            {
                                Unit systemUnit = Units.GetUnitById(systemInfo.MftParameterSetting.SystemControlPressureRange.ControlPressureUnitId);
                                // The module's unit is looked up by its display text so that the
                                // system control range can be converted into it.
                                var editUnit = Units.GetUnitByName(editPoint.Unit);
                                double sysLrv = Units.Convert(systemInfo.MftParameterSetting.SystemControlPressureRange.ControlPressureLower, systemUnit, editUnit);
                                double sysUrv = Units.Convert(systemInfo.MftParameterSetting.SystemControlPressureRange.ControlPressureUpper, systemUnit, editUnit);
                                // Intersects the module range with the control range, e.g. module
                                // 0..1000 and control -100..600 give 0..600; if either converted
                                // bound is NaN the module range stays.
                                if (!double.IsNaN(sysLrv) && !double.IsNaN(sysUrv))
                                {
                                    editPoint.Lrv = Math.Max(module.Lrv, sysLrv);
                                    editPoint.Urv = Math.Min(module.Urv, sysUrv);
                                }
                                // With NaN bounds no comparison in SetPointInControlRange is true,
                                // so the point stays as read.
                                editPoint.EditPoints.Add(new CalEditPoint() { ID = pointID++, Value = SetPointInControlRange(sysLrv, sysUrv, p) });
                            }
                            else
                            {
                                // Without a manufacturer parameter setting the points are kept
                                // unclamped and the range is not narrowed.
                                editPoint.EditPoints.Add(new CalEditPoint() { ID = pointID++, Value = p });
                            }
                        }
                    }
                }

                DetectPMEditPoints.Add(editPoint);
            }
        }

        /// <summary>
        /// Clamps a numeric point to [lrv, urv] and returns it re-formatted, e.g. with 0..600 "650"
        /// becomes "600" and "-5" becomes "0". Null or non-numeric text comes back unchanged, and a
        /// comparison with a null or NaN bound is false, so that side is not clamped.
        /// </summary>
        private string SetPointInControlRange(double? lrv, double? urv, string point)
        {

            string resultPoint = point;

            if (point != null && double.TryParse(point, out var pt))
            {
                pt = pt > urv ? urv.Value : pt;
                pt = pt < lrv ? lrv.Value : pt;
                resultPoint = pt.ToString();
            }
            return resultPoint;
        }

        public void EditAutoCalPoint(int id)
        {
            foreach(var item in DetectPMEditPoints)
            {
                // IDs are unique across entries, so the first match is the point and the search
                // stops after it.
                var editPoint = item.EditPoints.FirstOrDefault(p => p.ID == id);
                if (editPoint != null)
                {
                    string unit = "";
                    // The keypad allows ±10% of the edit span around the current value, e.g. span
                    // 0..600 and value 300 gives 240..360.
                    // A value that cannot be parsed is edited within the whole edit range.
                    bool parsed = double.TryParse(editPoint.Value, out var current);
                    double from = parsed ? current - (item.Urv - item.Lrv) * 0.1 : item.Lrv;
                    double to = parsed ? current + (item.Urv - item.Lrv) * 0.1 : item.Urv;
                    ValueRangeType valueRangeType = new ValueRangeType(from, to, unit);
                    DigitalKeyboard digitalKeyboard = new DigitalKeyboard("", valueRangeType, editPoint.Value ?? "", 6);
                    // A cancelled or closed keypad leaves the value unchanged.
                    var result = digitalKeyboard.ShowDialog();
                    if (result.HasValue && result.Value)
                    {
                        editPoint.Value = digitalKeyboard.ReturnValue;
                    }
                    break;
                }
            }
        }

        private void NextStep()
        {
            // The model gets a new list that holds the same entry objects the user edited.
            AcalModel.DetectedCalPMPoints = DetectPMEditPoints.ToList();
            var apw = new AutoCalibrationProcessWindow(this.AcalModel);
            apw.ShowDialog();
            // ShowDialog blocks, so this window closes only after the process window has closed.
            this.Cancel();
        }
    }
}
