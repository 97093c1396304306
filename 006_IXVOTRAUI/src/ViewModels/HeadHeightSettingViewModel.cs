/*
 * Edits the controller's head-height correction (enabled flag, unit system, height difference,
 * medium density, gravity and temperature) held in the ControlSetupInfo loaded in the constructor,
 * and shows the live corrected value from ControllerAPI.LiveDataReceived while the window is open.
 * Each edit is sent at once through SaveHeadHeightParam. Leaving through GoBack, GoHomepage or a
 * successful Save sends the same values again and detaches the live-data handler. Height, density
 * and gravity are also kept unrounded in private fields. Switching between metric and imperial
 * converts from those fields, then writes rounded values and unit texts back into
 * HeightCorrection.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.MasterStyle;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.Views;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using Obdalio.Business.Config;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 高度修正设置窗口ViewModel
    /// </summary>
    public class HeadHeightSettingViewModel : WindowViewModelBase
    {
        #region 初始化

        /// <summary>
        /// 初始化高度修正设置窗口ViewModel对象
        /// </summary>
        public HeadHeightSettingViewModel()
        {
            //创建命令
            ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
            // The string parameter names a SystemOfUnit member and is parsed in EditSystemOfUnit.
            EditSystemOfUnitCommand = new RelayCommand<string>(EditSystemOfUnit);
            EditHeightDifferenceCommand = new RelayCommand(EditHeightDifference);
            EditStandardDensityOfMediumCommand = new RelayCommand(EditStandardDensityOfMedium);
            EditGravitationalAccelerationCommand = new RelayCommand(EditGravitationalAcceleration);
            EditTemperatureCommand = new RelayCommand(EditTemperature);

            // Handler is added here and removed when this view model requests the window to close
            // or goes to the home page.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            // When this returns null, the unit system keeps its default enum value and the three
            // working values stay 0.
            this.MeasureSetupInfo = CommonData.GetControlSetupInfo();
            if (this.MeasureSetupInfo is not null)
            {
                // The cast maps IsMetric true to underlying value 0 and false to 1. Save paths
                // derive IsMetric back by comparing with SystemOfUnit.MetricSystem, so that member
                // must have value 0 and ImperialSystem 1 for the setting to round-trip.
                CurrentSystemOfUnit = (SystemOfUnit)(this.MeasureSetupInfo.HeightCorrection.IsMetric ? 0 : 1);
                _HeadHeight = this.MeasureSetupInfo.HeightCorrection.Height;
                // Density goes through GetRealValue, so an imperial preset starts from its
                // longer-precision literal rather than the rounded stored value.
                _Density = GetRealValue(this.MeasureSetupInfo.HeightCorrection.Density);
                _Gravity = this.MeasureSetupInfo.HeightCorrection.Gravity;
            }

        }

        #endregion

        #region 变量

        /// <summary>
        /// Its HeightCorrection object is edited in place by every command, and all save methods
        /// read from it.
        /// </summary>
        private ControlSetupInfo _MeasureSetupInfo;
        private SystemOfUnit _CurrentSystemOfUnit;
        /// <summary>
        /// Text for the live correction value; only ReceiveLiveData sets it.
        /// </summary>
        private string _CorrectedValueText;
        /// <summary>
        /// SI-cm 的头高
        /// </summary>
        private double _HeadHeight = 0;
        /// <summary>
        /// SI-kg 介质密度
        /// </summary>
        private double _Density = 0;
        /// <summary>
        /// SI-m/s 重力加速度
        /// </summary>
        private double _Gravity = 0;

        #endregion

        #region 命令属性

        /// <summary>
        /// 更改启用状态命令
        /// </summary>
        public ICommand ChangeEnabledCommand { get; private set; }
        /// <summary>
        /// 编辑单位制命令
        /// </summary>
        public IRelayCommand<string> EditSystemOfUnitCommand { get; private set; }
        /// <summary>
        /// 编辑高度差命令
        /// </summary>
        public ICommand EditHeightDifferenceCommand { get; private set; }
        /// <summary>
        /// 编辑介质标准密度命令
        /// </summary>
        public ICommand EditStandardDensityOfMediumCommand { get; private set; }
        /// <summary>
        /// 编辑重力加速度命令
        /// </summary>
        public ICommand EditGravitationalAccelerationCommand { get; private set; }
        /// <summary>
        /// 编辑温度命令
        /// </summary>
        public ICommand EditTemperatureCommand { get; private set; }

        #endregion

        #region 绑定属性

        /// <summary>
        /// 测量参数设置信息
        /// </summary>
        public ControlSetupInfo MeasureSetupInfo
        {
            get
            {
                return _MeasureSetupInfo;
            }
            set
            {
                SetProperty(ref _MeasureSetupInfo, value);
            }
        }
        /// <summary>
        /// 当前单位制
        /// </summary>
        public SystemOfUnit CurrentSystemOfUnit
        {
            get
            {
                return _CurrentSystemOfUnit;
            }
            set
            {
                SetProperty(ref _CurrentSystemOfUnit, value);
            }
        }
        /// <summary>
        /// 校正值文本
        /// </summary>
        public string CorrectedValueText
        {
            get
            {
                return _CorrectedValueText;
            }
            set
            {
                SetProperty(ref _CorrectedValueText, value);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 接收实时数据
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // Runs for each live-data event while subscribed. The text is the number, a space,
            // then the unit text carried with the data.
            CorrectedValueText = liveData.HeightCorrectionValue.ToString() + " " + liveData.HeightCorrectionUnitText;
        }

        /// <summary>
        /// 获取真实密度值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double GetRealValue(double value)
        {
            // Compares the value for exact double equality against the four imperial preset
            // constants and replaces a match with a literal that has more decimal places; any
            // other value is returned unchanged. The result feeds _Density, which EditSystemOfUnit
            // converts, so presets convert from the fuller value rather than the rounded one.
            double realDensityVal = value;
            switch (value)
            {
                case ConstantDefine.AirDensityInImperial: realDensityVal = 0.080711610486462; break; ;
                case ConstantDefine.NitrogenDensityInImperial: realDensityVal = 0.078089887640034; break; ;
                case ConstantDefine.WaterDensityInImperialc: realDensityVal = 62.421972534000005; break;
                case ConstantDefine.OilDensityInImperial: realDensityVal = 57.11610486861; break;
                default: break;

            }
            return realDensityVal;
        }

        /// <summary>
        /// 启用状态
        /// </summary>
        private void ChangeEnabled()
        {
            // The toggle is sent to the controller immediately instead of waiting until the window
            // is left.
            this.MeasureSetupInfo.HeightCorrection.Enabled = !this.MeasureSetupInfo.HeightCorrection.Enabled;
            SaveHeadHeightParam();
        }

        /// <summary>
        /// 编辑单位制
        /// </summary>
        /// <param name="strSystemOfUnit">单位制字符串：Metric, Imperial </param>
        private void EditSystemOfUnit(string strSystemOfUnit)
        {
            // Enum.Parse throws ArgumentException if the string names no SystemOfUnit member.
            SystemOfUnit newSystemOfUnit = (SystemOfUnit)Enum.Parse(typeof(SystemOfUnit), strSystemOfUnit);

            // Only a real change of system converts. Choosing the current system skips both
            // branches but still saves.
            if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem && newSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                //头高
                var unitVal = _HeadHeight;
                // Converts from the unrounded field and keeps the unrounded result there, while
                // HeightCorrection gets the value rounded to 4 decimals. Converting back later
                // therefore starts from full precision, so switching back and forth does not pile
                // up rounding.
                _HeadHeight = UnitsConverter.ToSIHeight(unitVal);
                unitVal = Math.Round(_HeadHeight, 4);
                MeasureSetupInfo.HeightCorrection.Height = unitVal;
                this.MeasureSetupInfo.HeightCorrection.HeightText = unitVal.ToString() + " " + "cm";
                //介质密度
                var unitVal2 = _Density;
                _Density = UnitsConverter.ToSIDensity(unitVal2);
                // Density is shown with 3 decimals and gravity with 2, while height uses 4; the
                // same pattern of unrounded field and rounded stored value applies.
                unitVal2 = Math.Round(_Density, 3);
                this.MeasureSetupInfo.HeightCorrection.Density = unitVal2;
                this.MeasureSetupInfo.HeightCorrection.DensityText = unitVal2.ToString() + " " + "kg/m³";
                //重力加速度
                var unitVal3 = _Gravity;
                _Gravity = UnitsConverter.ToSIGravity(unitVal3);
                unitVal3 = Math.Round(_Gravity, 2);
                MeasureSetupInfo.HeightCorrection.Gravity = unitVal3;
                this.MeasureSetupInfo.HeightCorrection.GravityText = unitVal3.ToString() + " " + "m/s²";
            }
            else if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem && newSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                //头高
                var unitVal = _HeadHeight;
                // Mirror of the branch above for metric to imperial, using the BI converters and
                // the in, lb/ft³ and ft/s² labels.
                _HeadHeight = UnitsConverter.ToBIHeight(unitVal);
                unitVal = Math.Round(_HeadHeight, 4);
                MeasureSetupInfo.HeightCorrection.Height = unitVal;
                this.MeasureSetupInfo.HeightCorrection.HeightText = unitVal.ToString() + " " + "in";
                //介质密度
                var unitVal2 = _Density;
                _Density = UnitsConverter.ToBIDensity(unitVal2);
                unitVal2 = Math.Round(_Density, 3);
                this.MeasureSetupInfo.HeightCorrection.Density = unitVal2;
                this.MeasureSetupInfo.HeightCorrection.DensityText = unitVal2.ToString() + " " + "lb/ft³";
                //重力加速度
                var unitVal3 = _Gravity;
                _Gravity = UnitsConverter.ToBIGravity(unitVal3);
                unitVal3 = Math.Round(_Gravity, 2);
                MeasureSetupInfo.HeightCorrection.Gravity = unitVal3;
                this.MeasureSetupInfo.HeightCorrection.GravityText = unitVal3.ToString() + " " + "ft/s²";
            }

            // Assigned only after the conversions, because both branches compare the old system
            // with the new one. It must also come before SaveHeadHeightParam, which derives
            // IsMetric from it.
            CurrentSystemOfUnit = newSystemOfUnit;

            //保存参数
            SaveHeadHeightParam();
        }

        /// <summary>
        /// 编辑高度差
        /// </summary>
        private void EditHeightDifference()
        {
            //读取语言文本
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            //计算范围值
            string unit = "";
            string strTittle = LanguageResource["LAN_HeightDifference"].ToString();
            ValueRangeType valueRange = new ValueRangeType { };
            // The metric range is ±1000 cm. The imperial range converts those same limits and
            // widens them to whole numbers with Floor and Ceiling; for example, converted limits
            // of -12.3 and 12.3 become -13 and 13.
            if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                unit = " cm";
                valueRange = new ValueRangeType(-1000, 1000, unit, true, true);
            }
            else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                unit = " in";
                valueRange = new ValueRangeType(Math.Floor(UnitsConverter.ToBIHeight(-1000)), Math.Ceiling(UnitsConverter.ToBIHeight(1000)), unit, true, true);
            }

            // HeadHeightKeyboard also receives the liquid-control flag and HeadHeightType.Control,
            // and starts from the current height text.
            HeadHeightKeyboard dialog = new HeadHeightKeyboard(strTittle, valueRange, this.MeasureSetupInfo.HeightCorrection.Height.ToString(), -1, ControllerAPI.IsLiquidControl, HeadHeightType.Control);
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The entered value is stored unrounded in both the working field and
                // HeightCorrection, then sent immediately.
                _HeadHeight = double.Parse(dialog.ReturnValue);
                this.MeasureSetupInfo.HeightCorrection.Height = _HeadHeight;
                this.MeasureSetupInfo.HeightCorrection.HeightText = _HeadHeight.ToString() + unit;
                //保存参数
                SaveHeadHeightParam();
            }
        }

        /// <summary>
        /// 编辑介质标准密度
        /// </summary>
        private void EditStandardDensityOfMedium()
        {
            //读取语言文本
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            //气体类型时，默认值为空气1.293、氮气1.251；液体类型时，默认值为去离子水1000、癸二酸二异辛酯油915
            string unit = "";
            string strTittle = LanguageResource["LAN_StandardDensityOfMedium"].ToString();
            var valueRange = new ValueRangeType { };

            double gasDefaultValue1 = 0;//out:1.293 in:0.081
            double gasDefaultValue2 = 0;//out:1.251 in:0.078
            double liquidDefaultValue1 = 0;//out:1000 in:62.422
            double liquidDefaultValue2 = 0;//out:915 in:57.116

            // Gas or liquid control decides which pair of preset densities the keyboard offers;
            // the other pair stays 0.
            var isGasControl = !ControllerAPI.IsLiquidControl;
            if (isGasControl)
            {
                if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
                {
                    unit = " kg/m³";
                    // The metric range is 0.01 to 2000 kg/m³ for either medium type.
                    valueRange = new ValueRangeType(0.01, 2000, unit, true, true);

                    gasDefaultValue1 = ConstantDefine.AirDensityInMetric;
                    gasDefaultValue2 = ConstantDefine.NitrogenDensityInMetric;
                }
                else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
                {
                    unit = " lb/ft³";
                    // Imperial limits and presets are the metric ones converted and rounded to 3
                    // decimals, so the preset buttons return the rounded numbers that the imperial
                    // constants below are compared against.
                    valueRange = new ValueRangeType(Math.Round(UnitsConverter.ToBIDensity(0.01), 3), Math.Round(UnitsConverter.ToBIDensity(2000), 3), unit, true, true);

                    gasDefaultValue1 = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.AirDensityInMetric), 3);
                    gasDefaultValue2 = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.NitrogenDensityInMetric), 3);
                }
            }
            else
            {
                if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
                {
                    unit = " kg/m³";
                    valueRange = new ValueRangeType(0.01, 2000, unit, true, true);

                    liquidDefaultValue1 = ConstantDefine.WaterDensityInMetric;
                    liquidDefaultValue2 = ConstantDefine.OilDensityInMetric;
                }
                else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
                {
                    unit = " lb/ft³";
                    valueRange = new ValueRangeType(Math.Round(UnitsConverter.ToBIDensity(0.01), 3), Math.Round(UnitsConverter.ToBIDensity(2000), 3), unit, true, true);

                    liquidDefaultValue1 = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.WaterDensityInMetric), 3);
                    liquidDefaultValue2 = Math.Round(UnitsConverter.ToBIDensity(ConstantDefine.OilDensityInMetric), 3);
                }
            }


            GasDensityDigitalKeyboard dialog = new GasDensityDigitalKeyboard(strTittle, valueRange, this.MeasureSetupInfo.HeightCorrection.Density.ToString(),
                gasDefaultValue1, gasDefaultValue2, liquidDefaultValue1, liquidDefaultValue2, isGasControl);
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The name is chosen by exact equality between the entered number and a preset
                // constant. A typed value equal to a preset also gets the preset name, and
                // everything else is labelled Custom.
                double selectDensity = Convert.ToDouble(dialog.ReturnValue);
                if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
                {
                    if (isGasControl)
                    {
                        switch (selectDensity)
                        {
                            // Metric presets are compared with the same constants that seeded the
                            // keyboard defaults, so a preset selection matches without any
                            // rounding.
                            case ConstantDefine.AirDensityInMetric:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Air"];
                                break;
                            case ConstantDefine.NitrogenDensityInMetric:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Nitrogen"];
                                break;
                            default:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Custom"];
                                break;
                        }
                    }
                    else
                    {
                        switch (selectDensity)
                        {
                            case ConstantDefine.WaterDensityInMetric:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_DeionizedWater"];
                                break;
                            case ConstantDefine.OilDensityInMetric:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_DiethylhexylSebacateOil"];
                                break;
                            default:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Custom"];
                                break;
                        }
                    }

                }
                else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
                {
                    if (isGasControl)
                    {
                        switch (selectDensity)
                        {
                            // These constants must stay equal to the rounded conversions computed
                            // above for the imperial presets, or the preset names are never
                            // matched.
                            case ConstantDefine.AirDensityInImperial:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Air"];
                                break;
                            case ConstantDefine.NitrogenDensityInImperial:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Nitrogen"];
                                break;
                            default:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Custom"];
                                break;
                        }
                    }
                    else
                    {
                        switch (selectDensity)
                        {
                            case ConstantDefine.WaterDensityInImperialc:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_DeionizedWater"];
                                break;
                            case ConstantDefine.OilDensityInImperial:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_DiethylhexylSebacateOil"];
                                break;
                            default:
                                this.MeasureSetupInfo.HeightCorrection.DensityName = LanguageResource["LAN_Custom"];
                                break;
                        }
                    }
                }
                // Density and its text keep the entered value, while _Density goes through
                // GetRealValue. A later unit switch therefore converts an imperial preset from its
                // longer literal instead of the rounded number stored in Density.
                double density = double.Parse(dialog.ReturnValue);
                _Density = GetRealValue(density);
                this.MeasureSetupInfo.HeightCorrection.Density = density;
                this.MeasureSetupInfo.HeightCorrection.DensityText = density.ToString() + unit;
                //保存参数
                SaveHeadHeightParam();
            }
        }

        /// <summary>
        /// 编辑重力加速度
        /// </summary>
        private void EditGravitationalAcceleration()
        {
            //读取语言文本
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            //计算范围值
            string unit = "";
            string strTittle = LanguageResource["LAN_GravitationalAcceleration"].ToString();
            ValueRangeType valueRange = new ValueRangeType { };
            if (CurrentSystemOfUnit == SystemOfUnit.MetricSystem)
            {
                unit = " m/s²";
                // Metric gravity is bounded to 9 to 10 m/s². The imperial limits are those bounds
                // converted and widened to whole ft/s² with Floor and Ceiling.
                valueRange = new ValueRangeType(9, 10, unit, true, true);
            }
            else if (CurrentSystemOfUnit == SystemOfUnit.ImperialSystem)
            {
                unit = " ft/s²";
                valueRange = new ValueRangeType(Math.Floor(UnitsConverter.ToBIGravity(9)), Math.Ceiling(UnitsConverter.ToBIGravity(10)), unit, true, true);
            }

            DigitalKeyboard dialog = new DigitalKeyboard(strTittle, valueRange, this.MeasureSetupInfo.HeightCorrection.Gravity.ToString());
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Stored unrounded in both the working field and HeightCorrection, then sent
                // immediately.
                _Gravity = double.Parse(dialog.ReturnValue);
                this.MeasureSetupInfo.HeightCorrection.Gravity = _Gravity;
                this.MeasureSetupInfo.HeightCorrection.GravityText = _Gravity.ToString() + unit;
                //保存参数
                SaveHeadHeightParam();
            }
        }
        /// <summary>
        /// 编辑温度
        /// </summary>
        private void EditTemperature()
        {
            //读取语言文本
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            //单位制计算范围值
            string unit = " " + MeasureSetupInfo.HeightCorrection.TemperatureUnitText;
            string strTittle = LanguageResource["LAN_Temperature"].ToString();
            // The temperature limits and unit text come from HeightCorrection itself, so this
            // range does not follow CurrentSystemOfUnit.
            var valueRange = new ValueRangeType(MeasureSetupInfo.HeightCorrection.TemperatureLowerLimit, MeasureSetupInfo.HeightCorrection.TemperatureUpperLimit, unit, true, true);

            DigitalKeyboard dialog = new DigitalKeyboard(strTittle, valueRange, this.MeasureSetupInfo.HeightCorrection.Temperature.ToString());
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Rounded to 2 decimals before storing, and the display text is built from that
                // rounded value.
                this.MeasureSetupInfo.HeightCorrection.Temperature = Math.Round(double.Parse(dialog.ReturnValue), 2);
                this.MeasureSetupInfo.HeightCorrection.TemperatureText = this.MeasureSetupInfo.HeightCorrection.Temperature.ToString() + unit;
                //保存参数
                SaveHeadHeightParam();
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        public override void GoBack()
        {
            //保存参数
            SaveData();

            // Detached after SaveData whether or not the save succeeded, so live updates stop
            // before the window closes.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 返回主页
        /// </summary>
        public override void GoHomepage()
        {
            //保存参数
            SaveData();

            // Same order as GoBack: save, detach the live-data handler, then let the base class
            // navigate home.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.GoHomepage();
        }

        /// <summary>
        /// Shared by GoBack and GoHomepage. It refreshes IsMetric from CurrentSystemOfUnit, sends
        /// all seven values, and shows a tip on failure without stopping the caller from leaving.
        /// </summary>
        private void SaveData()
        {
            MeasureSetupInfo.HeightCorrection.IsMetric = CurrentSystemOfUnit == SystemOfUnit.MetricSystem;
            bool result = ControllerAPI.SetHeightCorrection(
                this.MeasureSetupInfo.HeightCorrection.Enabled,
                this.MeasureSetupInfo.HeightCorrection.IsMetric,
                this.MeasureSetupInfo.HeightCorrection.Height,
                this.MeasureSetupInfo.HeightCorrection.Density,
                this.MeasureSetupInfo.HeightCorrection.Gravity,
                this.MeasureSetupInfo.HeightCorrection.Temperature,
                this.MeasureSetupInfo.HeightCorrection.TemperatureUnitId);
            if (!result)
            {
                //读取语言资源
                LanguageResource language = LanguageHelper.LanguageResource;
                //弹出报错
                InformationDialog dialog = new(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            // Same send as SaveData. On failure the window stays open and keeps receiving live
            // data; only on success is the handler detached before closing.
            MeasureSetupInfo.HeightCorrection.IsMetric = CurrentSystemOfUnit == SystemOfUnit.MetricSystem;
            //头高校正值设置值
            bool result = ControllerAPI.SetHeightCorrection(
                this.MeasureSetupInfo.HeightCorrection.Enabled,
                this.MeasureSetupInfo.HeightCorrection.IsMetric,
                this.MeasureSetupInfo.HeightCorrection.Height,
                this.MeasureSetupInfo.HeightCorrection.Density,
                this.MeasureSetupInfo.HeightCorrection.Gravity,
                this.MeasureSetupInfo.HeightCorrection.Temperature,
                this.MeasureSetupInfo.HeightCorrection.TemperatureUnitId);
            if (!result)
            {
                //读取语言资源
                LanguageResource language = LanguageHelper.LanguageResource;
                //弹出报错
                InformationDialog dialog = new(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
            else
            {
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                RaiseCloseRequest(true);
            }
        }


        /// <summary>
        /// 保存头高校正参数
        /// </summary>
        private void SaveHeadHeightParam()
        {
            // Called after each individual edit, with IsMetric refreshed first so the flag sent
            // matches the current system. A failure here shows nothing; the same values are sent
            // again when the window is left through SaveData or Save.
            MeasureSetupInfo.HeightCorrection.IsMetric = CurrentSystemOfUnit == SystemOfUnit.MetricSystem;
            //头高校正值设置值
            bool result = ControllerAPI.SetHeightCorrection(
                this.MeasureSetupInfo.HeightCorrection.Enabled,
                this.MeasureSetupInfo.HeightCorrection.IsMetric,
                this.MeasureSetupInfo.HeightCorrection.Height,
                this.MeasureSetupInfo.HeightCorrection.Density,
                this.MeasureSetupInfo.HeightCorrection.Gravity,
                this.MeasureSetupInfo.HeightCorrection.Temperature,
                this.MeasureSetupInfo.HeightCorrection.TemperatureUnitId);


        }

        #endregion
    }
}
