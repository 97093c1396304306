/*
 * Edits the run settings for a pressure switch test: range and unit, setpoint, differential gap
 * range and accuracy, along with the option lists the view binds to. It works on a clone of either
 * the run info in TestInfo or the last saved run info, so edits reach TestInfo only in NextStep.
 * Each editor opens a modal keyboard or window and, on a true result, writes the value into
 * RunInfo and reformats the display strings that depend on it. NextStep stores and saves the
 * settings, then opens range selection and closes with true only if that dialog is accepted.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 压力开关方案设置 ViewModel
    /// </summary>
    public class PressureSwitchRunInfoViewModel : WindowViewModelBase
    {
        /// <summary>
        /// 编辑量程
        /// </summary>
        public ICommand EditRangeCommand { get; private set; }

        /// <summary>
        /// 编辑设定点
        /// </summary>
        public ICommand EditSetpointCommand { get; private set; }

        /// <summary>
        /// 编辑差动间隙范围
        /// </summary>
        public ICommand EditDifferentialGapRangeCommand { get; private set; }

        /// <summary>
        /// 编辑精度
        /// </summary>
        public ICommand EditAccuracyCommand { get; private set; }

        /// <summary>
        /// 下一步
        /// </summary>
        public ICommand NextStepCommand { get; private set; }

        /// <summary>
        /// 测试信息
        /// </summary>
        public PressureSwitchTestInfo TestInfo { get; set; }

        /// <summary>
        /// 方案信息
        /// </summary>
        public PressureSwitchRunInfo RunInfo { get; set; }

        /// <summary>
        /// 压力类型列表
        /// </summary>
        public List<PressureType> PTypeList { get; set; }

        /// <summary>
        /// 开关类型列表
        /// </summary>
        public List<SwitchCategory> SwitchCategoryList { get; set; }

        /// <summary>
        /// 开关动作类型列表
        /// </summary>
        public List<SwitchActionTypeByValue> SwitchActionTypeList { get; set; }

        /// <summary>
        /// 循环次数列表
        /// </summary>
        public List<ushort> CycleCountList { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testInfo"></param>
        public PressureSwitchRunInfoViewModel(PressureSwitchTestInfo testInfo)
        {
            TestInfo = testInfo;

            //测试信息为空，则加载上次保存的压力开关值运行方案
            if (TestInfo.RunInfo == null)
            {
                // A test with no run info yet starts from the last saved settings, and cloning
                // keeps the stored copy unchanged while the user edits.
                RunInfo = PressureSwitchRunInfo.LoadFromLast().Clone();
            }
            else
            {
                RunInfo = testInfo.RunInfo.Clone();
            }

            //如果单位不存在，则使用默认值kPa
            if (RunInfo.IsCustomUnit())
            {
                var unit = RunInfo.GetUnit();
                // A custom unit is kept only when it still resolves and its name matches the
                // stored custom unit. Otherwise the run falls back to kPa and drops the custom
                // unit data.
                if(unit == null || RunInfo.CustomUnit == null || unit.Name != RunInfo.CustomUnit.Name)
                {
                    RunInfo.UnitId = PressureUnit.kPa.Id;
                    RunInfo.CustomUnit = null;
                }
            }
            // Formats only after the unit is settled, since the display strings carry the unit
            // name.
            RunInfo.Format();

            //Command
            EditRangeCommand = new RelayCommand(EditRange);
            EditSetpointCommand = new RelayCommand(EditSetpoint);
            EditDifferentialGapRangeCommand = new RelayCommand(EditDifferentialGapRange);
            EditAccuracyCommand = new RelayCommand(EditAccuracy);
            NextStepCommand = new RelayCommand(NextStep);

            Init();
        }

        /// <summary>
        /// 编辑压力范围
        /// </summary>
        private void EditRange()
        {
            //图形化量程编辑界面
            var keyboardUnitRange = new KeyboardUnitRange()
            {
                Lower = RunInfo.GetLRV(),
                Upper = RunInfo.GetURV(),
                Symbol = RunInfo.GetUnitName()
            };

            // The last argument is true for every pressure type except sealed gauge.
            var keyboard = new SwitchRangeKeyboard(LanguageHelper.LanguageResource["LAN_InstrumentRange"]
                , keyboardUnitRange
                , RunInfo.UnitId, RunInfo.GetUnitName()
                , RunInfo.PType != PressureType.SealedGauge);
            bool? result = keyboard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Range and unit are written before the custom unit check, which tests the newly
                // chosen UnitId.
                RunInfo.LRVStr = keyboard.RangeUnitKeyBoardReturnValue.Lower.ToString();
                RunInfo.URVStr = keyboard.RangeUnitKeyBoardReturnValue.Upper.ToString();
                RunInfo.UnitId = keyboard.UnitId;

                //检查用户是否使用自定义单位
                ApplicationCustomUnit customUnit = null;
                int originalUnitId = RunInfo.UnitId;
                if (RunInfo.IsCustomUnit())
                {
                    // The custom unit definition is looked up by the selected id in the list
                    // returned by the module API. A null list or no match leaves customUnit null.
                    var nngCustomPressureUnitList = NngClient.API.Module.ModuleAPI.GetCustomPressurUnitList();
                    if (nngCustomPressureUnitList != null && nngCustomPressureUnitList.List != null)
                    {
                        var nngCustomPressureUnit = nngCustomPressureUnitList.List.FirstOrDefault(t => t.Id == RunInfo.UnitId);
                        if (nngCustomPressureUnit != null)
                        {
                            customUnit = new ApplicationCustomUnit();
                            customUnit.Name = nngCustomPressureUnit.Name;
                            customUnit.RefUnitId = nngCustomPressureUnit.RefId;
                            customUnit.RefUnitName = nngCustomPressureUnit.RefName;
                            // The factor is stored relative to the reference unit, so a unit with
                            // Factor 2 whose reference has RefFactor 4 gets 0.5.
                            customUnit.Factor = nngCustomPressureUnit.Factor / nngCustomPressureUnit.RefFactor;
                        }
                    }

                    if(customUnit == null)
                    {
                        RunInfo.UnitId = originalUnitId;
                    }
                }
                // Assigned in every accepted case, so choosing a built-in unit clears any earlier
                // custom unit.
                RunInfo.CustomUnit = customUnit;

                // Range, unit, setpoint and gap strings all show the unit or range, so each is
                // reformatted after a range change.
                RunInfo.FormatRangeStr();
                RunInfo.FormatUnitStr();
                RunInfo.FormatSetpointStr_WithUnit();
                RunInfo.FormatDifferentialGapRangeStr();
            }
        }

        /// <summary>
        /// 编辑设定点
        /// </summary>
        private void EditSetpoint()
        {
            var unit = Commons.STR_Space + RunInfo.GetUnitName();
            // The setpoint is bounded by the current lower and upper range values and shown with
            // the unit name after a space.
            var keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_SetPoint"]
                , new ValueRangeType(RunInfo.GetLRV(), RunInfo.GetURV(), unit, true, true)
                , RunInfo.SetpointStr, -1, false, false
                , AltitudeTipInfoType.Unknow);
            bool? result = keyboard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                double pressureValue;
                // The raw keyboard text is stored only if it parses as a number, and otherwise the
                // old setpoint stays.
                if (double.TryParse(keyboard.ReturnValue, out pressureValue))
                {
                    RunInfo.SetpointStr = keyboard.ReturnValue;
                    RunInfo.FormatSetpointStr_WithUnit();
                }
            }
        }

        /// <summary>
        /// 编辑差动间隙范围
        /// </summary>
        private void EditDifferentialGapRange()
        {
            //图形化量程编辑界面
            var keyboardUnitRange = new KeyboardUnitRange()
            {
                Lower = RunInfo.GetDifferentialGapLower(),
                Upper = RunInfo.GetDifferentialGapUpper(),
                Symbol = RunInfo.GetUnitName()
            };

            // The gap range may run from zero up to the span of the instrument range, shown in the
            // current unit.
            var valueRangeType = new ValueRangeType(Commons.DOUBLE_Zero, RunInfo.GetRange().Span,
                RunInfo.GetUnitName(), true, true);
            var keyboard = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_DifferentialGapRange"]
                , keyboardUnitRange, valueRangeType);
            bool? result = keyboard.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Both bounds are stored as text and then reformatted into the combined gap range
                // string.
                RunInfo.DifferentialGapLowerStr = keyboard.RangeUnitKeyBoardReturnValue.Lower.ToString();
                RunInfo.DifferentialGapUpperStr = keyboard.RangeUnitKeyBoardReturnValue.Upper.ToString();
                RunInfo.FormatDifferentialGapRangeStr();
            }
        }

        /// <summary>
        /// 编辑精度
        /// </summary>
        private void EditAccuracy()
        {
            var viewModel = new PressureSwitchAccuracyViewModel();
            var ctl = new PressureSwitchAccuracyWindow(viewModel);
            bool? result = ctl.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The accuracy window lists percent values while RunInfo stores a fraction, so
                // choosing 0.25 stores 0.0025.
                RunInfo.AccuracyValue = viewModel.SelectedAccuracy.Accuracy / 100;
                RunInfo.FormatAccuracy();
            }
        }

        /// <summary>
        /// 下一步
        /// </summary>
        private void NextStep()
        {
            // TestInfo takes this edited clone, and it is saved as the last settings before range
            // selection. Cancelling range selection therefore keeps the saved settings but leaves
            // this window open.
            TestInfo.RunInfo = RunInfo;
            RunInfo.SaveToLast();

            //选择压力源量程
            if (SelectRange())
            {
                RaiseCloseRequest(true);
            }
        }

        private void Init()
        {
            // Sealed gauge is offered only when the controller reports that setting the pressure
            // type is enabled.
            if (NngClient.API.ControllerAPI.GetEnableSetPType())
            {
                PTypeList = new List<PressureType>()
                {
                    PressureType.Gauge,
                    PressureType.SealedGauge,
                    PressureType.Absolute
                };
            }
            else
            {
                PTypeList = new List<PressureType>()
                {
                    PressureType.Gauge,
                    PressureType.Absolute
                };
            }

            SwitchCategoryList = new List<SwitchCategory>()
            {
                SwitchCategory.Switch,
                SwitchCategory.Sensor,
                SwitchCategory.Module,
            };

            SwitchActionTypeList = new List<SwitchActionTypeByValue>()
            {
                SwitchActionTypeByValue.High,
                SwitchActionTypeByValue.Low,
            };

            CycleCountList = new List<ushort>()
            {
                1,
                2,
                3,
            };
        }

        /// <summary>
        /// 自动选择量程
        /// </summary>
        /// <returns></returns>
        private bool SelectRange()
        {
            // Only a true dialog result lets NextStep close this window, and a cancel or closed
            // dialog returns false.
            var viewModel = new SelectRangeViewModel(false);
            var ctl = new SelectRangeWindow(viewModel);
            bool? result = ctl.ShowDialog();
            if (result.HasValue && result.Value)
            {
                return true;
            }

            return false;
        }
    }
}
