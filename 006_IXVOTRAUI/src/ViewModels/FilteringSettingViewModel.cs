/*
 * Lets the user edit one range's filter settings (enabled flag, filter type, first-order
 * coefficient and sampling time) on the MeasureSetupInfo loaded in the constructor, then writes
 * them to the module through ModuleAPI.SetRangeFilter. Edits only change the in-memory Filter
 * object, and nothing is sent until the window is left. GoBack and GoHomepage save through
 * SaveData and leave even when the save fails, after showing a failure dialog. Save closes the
 * window only when SetRangeFilter reports success.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.MasterStyle;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API.Module;
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 滤波设置窗口ViewModel
    /// </summary>
    public class FilteringSettingViewModel : WindowViewModelBase
    {
        #region 初始化

        /// <summary>
        /// 初始化滤波设置窗口ViewModel对象
        /// </summary>
        public FilteringSettingViewModel()
        {
            //创建命令
            ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
            // Takes a string parameter so one command serves every filter-type choice;
            // EditFilteringType parses the string into NngFilterType.
            EditFilteringTypeCommand = new RelayCommand<string>(EditFilteringType);
            EditFilterCoefficientCommand = new RelayCommand(EditFilterCoefficient);
            EditFilterSamplingTimeCommand = new RelayCommand(EditFilterSamplingTime);

            // Every command and both save paths read Filter from this object without checking for
            // null, so it must be loaded here before any of them runs.
            this.MeasureSetupInfo = CommonData.GetMeasureSetupInfo("");
        }

        #endregion

        #region 变量

        private MeasureSetupInfo _MeasureSetupInfo;

        #endregion

        #region 命令属性

        /// <summary>
        /// 更改启用状态命令
        /// </summary>
        public ICommand ChangeEnabledCommand { get; private set; }
        /// <summary>
        /// 编辑滤波类型命令
        /// </summary>
        public IRelayCommand<string> EditFilteringTypeCommand { get; private set; }
        /// <summary>
        /// 编辑滤波系数命令
        /// </summary>
        public ICommand EditFilterCoefficientCommand { get; private set; }
        /// <summary>
        /// 编辑滤波采样时间命令
        /// </summary>
        public ICommand EditFilterSamplingTimeCommand { get; private set; }

        #endregion

        #region 绑定属性

        /// <summary>
        /// 测量参数设置信息
        /// </summary>
        public MeasureSetupInfo MeasureSetupInfo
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


        #endregion

        #region 方法

        /// <summary>
        /// 启用状态
        /// </summary>
        private void ChangeEnabled()
        {
            // Toggles in memory only; the new state reaches the module when SaveData or Save calls
            // SetRangeFilter.
            this.MeasureSetupInfo.Filter.Enabled = !this.MeasureSetupInfo.Filter.Enabled;
        }

        /// <summary>
        /// 编辑滤波类型
        /// </summary>
        /// <param name="strFilteringType">滤波类型字符串：Mean, Resistance, FirstOrderFilter, IIRFilter, OneCompensationFilter, TwoCompensationFilter, ThreeCompensationFilter</param>
        private void EditFilteringType(string strFilteringType)
        {
            // Enum.Parse with this overload is case-sensitive and throws if the string names no
            // NngFilterType member, so the parameter must match a member name exactly.
            this.MeasureSetupInfo.Filter.FilterType = (NngFilterType)Enum.Parse(typeof(NngFilterType), strFilteringType);
        }

        /// <summary>
        /// 编辑滤波系数
        /// </summary>
        private void EditFilterCoefficient()
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // Coefficient bounds are 0.01 to 1. The keyboard is seeded with the current factor,
            // and cancelling leaves that factor untouched.
            ValueRangeType valueRange = new ValueRangeType(0.01, 1, "", true, true);
            DigitalKeyboard dialog = new DigitalKeyboard(LanguageResource["LAN_FilterCoefficient"].ToString(), valueRange, this.MeasureSetupInfo.Filter.FirstOrderFilterFactor.ToString());
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Only a true dialog result writes the value; false or null keep the old factor.
                // double.Parse throws if ReturnValue is not numeric text.
                this.MeasureSetupInfo.Filter.FirstOrderFilterFactor = double.Parse(dialog.ReturnValue);
            }
        }

        /// <summary>
        /// 编辑采样时间
        /// </summary>
        private void EditFilterSamplingTime()
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            string unit = " s";
            // Sampling time is bounded to 1 through 20 with a " s" suffix, and the same unit
            // string is reused below to build the display text.
            ValueRangeType valueRange = new ValueRangeType(1, 20, unit, true, true);
            DigitalKeyboard dialog = new DigitalKeyboard(LanguageResource["LAN_FilterSamplingTime"].ToString(), valueRange, this.MeasureSetupInfo.Filter.FilterTime.ToString(), 0);
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // int.Parse rejects fractional text such as "2.5" with a FormatException, so the
                // dialog must return a whole number. FilterTime and FilterTimeText are updated
                // together: ReturnValue "5" gives 5 and "5 s".
                this.MeasureSetupInfo.Filter.FilterTime = int.Parse(dialog.ReturnValue);
                this.MeasureSetupInfo.Filter.FilterTimeText = dialog.ReturnValue + unit;
            }
        }

        /// <summary>
        /// 返回
        /// </summary>
        public override void GoBack()
        {
            //保存参数
            SaveData();

            // Closes even when SaveData failed; in that case the user has already been shown the
            // failure dialog.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 返回主页
        /// </summary>
        public override void GoHomepage()
        {
            //保存参数
            SaveData();

            base.GoHomepage();
        }

        private void SaveData()
        {
            //保存整定选择参数
            var tuneSelectionResult = ModuleAPI.SetRangeFilter(this.MeasureSetupInfo.Filter.RangeId, this.MeasureSetupInfo.Filter.Enabled, this.MeasureSetupInfo.Filter.FilterType, this.MeasureSetupInfo.Filter.FirstOrderFilterFactor, this.MeasureSetupInfo.Filter.FilterTime);
            // A false result only produces a tip dialog combining the "save" and "failed" texts.
            // No retry is made, and the caller goes on leaving the window.
            if (!tuneSelectionResult)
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
            //保存整定选择参数
            var tuneSelectionResult = ModuleAPI.SetRangeFilter(this.MeasureSetupInfo.Filter.RangeId, this.MeasureSetupInfo.Filter.Enabled, this.MeasureSetupInfo.Filter.FilterType, this.MeasureSetupInfo.Filter.FirstOrderFilterFactor, this.MeasureSetupInfo.Filter.FilterTime);
            // Same call as SaveData, but here the window stays open on failure so the user can try
            // again, and it closes only after success.
            if (!tuneSelectionResult)
            {
                //读取语言资源
                LanguageResource language = LanguageHelper.LanguageResource;
                //弹出报错
                InformationDialog dialog = new(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
            else
            {
                RaiseCloseRequest(true);
            }
        }

        #endregion
    }
}
