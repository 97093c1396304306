/*
 * Backs a pressure-module error view: it shows each module range with its accuracy, next to a
 * derived absolute-pressure range and a combined error that folds in a barometer's error by
 * root-sum-square. The constructor fills the two barometer modes and selects module mode.
 * GetSystemErrorData then loads the ATM/BPM ranges into AtmRangeError, sets up CustomAtmRange,
 * builds the module rows and adds the custom row pair. RangeErrorList and CustomRangeErrorList
 * both hold rows in pairs: an entry followed by a companion whose Range and Error come from
 * GetAbsRange and GetAbsError. AtmRangeError.IsEdit is the shared switch that tells GetAbsError
 * which barometer to use, so every mode change or custom barometer edit ends in
 * RefreshRangeErrorList. The editing paths open modal dialogs and change data only on
 * confirmation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Configuration;
using Framework;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class CompositeErrorCalculationViewModel : WindowViewModelBase
    {
        #region ==============Constructors==
        /// <summary>
        /// Builds the fixed pair of barometer modes, selects the module mode and loads all range
        /// data, so the lists are filled as soon as the view model is constructed.
        /// </summary>
        public CompositeErrorCalculationViewModel()
        {
            //初始化大气压组合方式集合
            ComposeAtmModeList.Add(new ComposeAtmMode()
            {
                ComposeAtm = ComposeAtm.AtmModule
            });
            ComposeAtmModeList.Add(new ComposeAtmMode()
            {
                ComposeAtm = ComposeAtm.CustomAtm
            });

            //默认值为:选择模块式大气压
            CurrentComposeAtmMode = ComposeAtmModeList[0];

            //获取系统误差
            GetSystemErrorData();
        }
        #endregion
        #region 定义类
        /// <summary>
        /// Wraps one ComposeAtm value so a selector can list the modes; the text shown for each
        /// item comes from ToString.
        /// </summary>
        public class ComposeAtmMode : ObservableObject
        {
            private ComposeAtm _ComposeAtm;
            /// <summary>
            /// 组合方式
            /// </summary>
            public ComposeAtm ComposeAtm
            {
                get { return _ComposeAtm; }
                set
                {
                    SetProperty(ref _ComposeAtm, value);
                }
            }
            //类型匹配，供前台显示
            public override string ToString()
            {
                // A value outside the two known modes, such as the default 0 held by a freshly
                // created ComposeAtmMode, returns this empty string.
                string t_str = string.Empty;
                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                switch (this.ComposeAtm)
                {
                    case ComposeAtm.AtmModule:
                        t_str = LanguageResource["LAN_BarometerModule"];
                        break;
                    case ComposeAtm.CustomAtm:
                        t_str = LanguageResource["LAN_CustomBarometer"];
                        break;
                    default:
                        break;
                }
                return t_str;
            }
        }
        /// <summary>
        /// 量程误差项
        /// </summary>
        public class RangeErrorItem : ObservableObject
        {
            /// <summary>
            /// Rows come in pairs in RangeErrorList and CustomRangeErrorList: an entry that owns
            /// RangeList and its selection, then a companion row whose Range and Error show derived
            /// absolute values. Index is set on module entries, while companions keep the default
            /// 0.
            /// </summary>
            private int _Index = 0;
            /// <summary>
            /// 量程误差项 索引
            /// </summary>
            public int Index
            {
                get { return _Index; }
                set { SetProperty(ref _Index, value); }
            }
            /// <summary>
            /// Module entries and the custom entry set this to true. On AtmRangeError it marks
            /// custom barometer mode: EditAtmModuleRangeError acts only while it is true, and
            /// GetAbsError then reads the barometer from CustomAtmRange instead of RangeList.
            /// </summary>
            private bool _IsEdit = false;
            /// <summary>
            /// 是否是可以编辑
            /// </summary>
            public bool IsEdit
            {
                get { return _IsEdit; }
                set { SetProperty(ref _IsEdit, value); }
            }
            private bool _IsShowIcon = false;
            /// <summary>
            /// 是否显示图标
            /// </summary>
            public bool IsShowIcon
            {
                get { return _IsShowIcon; }
                set { SetProperty(ref _IsShowIcon, value); }
            }
            private string _CommandParameter = string.Empty;
            /// <summary>
            /// 命令执行参数
            /// </summary>
            public string CommandParameter
            {
                get { return _CommandParameter; }
                set { SetProperty(ref _CommandParameter, value); }
            }
            /// <summary>
            /// Range and Error are plain display strings copied from the selected RangeError or
            /// computed for companions. They are not recalculated when that RangeError changes, so
            /// every edit path writes them again.
            /// </summary>
            private string _Range = string.Empty;
            /// <summary>
            /// 量程
            /// </summary>
            public string Range
            {
                get { return _Range; }
                set { SetProperty(ref _Range, value); }
            }
            private string _Error = string.Empty;
            /// <summary>
            /// 误差
            /// </summary>
            public string Error
            {
                get { return _Error; }
                set { SetProperty(ref _Error, value); }
            }
            private string _IconSource = string.Empty;
            /// <summary>
            /// 图标图像源
            /// </summary>
            public string IconSource
            {
                get { return _IconSource; }
                set { SetProperty(ref _IconSource, value); }
            }
            /// <summary>
            /// For a module entry this holds one RangeError per range of the board. For the custom
            /// entry it holds two menu options: relative and absolute error while adding, delete
            /// and edit afterwards. Element 0 also stores the entered range and error.
            /// </summary>
            private List<RangeError> _RangeList = new List<RangeError>();
            /// <summary>
            /// 量程误差列表
            /// </summary>
            public List<RangeError> RangeList
            {
                get { return _RangeList; }
                set { SetProperty(ref _RangeList, value); }
            }
            /// <summary>
            /// Index into RangeList of the range being shown. GetCustomRangeErrorList sets -1 on
            /// the custom entry so no option starts selected, and RefreshRangeErrorList resets
            /// module entries to 0 each time it rebuilds them.
            /// </summary>
            private int _SelectIndex = 0;
            /// <summary>
            /// 选择项的索引
            /// </summary>
            public int SelectIndex
            {
                get { return _SelectIndex; }
                set { SetProperty(ref _SelectIndex, value); }
            }
            private bool _IsCustom = false;
            /// <summary>
            /// 是否是自定义项
            /// </summary>
            public bool IsCustom
            {
                get { return _IsCustom; }
                set { SetProperty(ref _IsCustom, value); }
            }
            /// <summary>
            /// True while the custom entry offers relative/absolute options for a new range.
            /// RefreshCustomRangeError clears it after a confirmed entry, and the delete path sets
            /// it back. Companion rows keep the default true, which is why the custom loop in
            /// RefreshRangeErrorList passes over them.
            /// </summary>
            private bool _IsAddStatus = true;
            /// <summary>
            /// 是否是处于添加状态
            /// </summary>
            public bool IsAddStatus
            {
                get { return _IsAddStatus; }
                set { SetProperty(ref _IsAddStatus, value); }
            }
            /// <summary>
            /// Pressure type of the board. An Absolute board keeps its own range text on its
            /// companion row instead of an offset one. On AtmRangeError it decides whether custom
            /// barometer units get the .a suffix.
            /// </summary>
            private PressureType _PType = PressureType.Unknown;
            /// <summary>
            /// 压力类型
            /// </summary>
            public PressureType PType
            {
                get { return _PType; }
                set { SetProperty(ref _PType, value); }
            }
        }
        /// <summary>
        /// 量程误差数据定义类
        /// </summary>
        public class RangeError : ObservableObject
        {
            /// <summary>
            /// ErrorValue is a percentage of full scale when IsAbsError is false, and a value in
            /// UnitName when it is true. Board accuracy is stored multiplied by 100, so an
            /// AccuracyValue of 0.0005 becomes 0.05 and displays as 0.05 %FS.
            /// </summary>
            private int _Index = -1;
            /// <summary>
            /// 下标索引
            /// </summary>
            public int Index
            {
                get { return _Index; }
                set { SetProperty(ref _Index, value); }
            }
            private bool _IsChecked = false;
            /// <summary>
            /// 是否选择
            /// </summary>
            public bool IsChecked
            {
                get { return _IsChecked; }
                set { SetProperty(ref _IsChecked, value); }
            }
            private string _RangeText = string.Empty;
            /// <summary>
            /// 量程的显示文本
            /// </summary>
            public string RangeText
            {
                get { return _RangeText; }
                set { SetProperty(ref _RangeText, value); }
            }
            /// <summary>
            /// Holds NaN on the placeholder barometer range; GetAbsRange, GetSystemErrorData and
            /// EditAtmModuleRangeError check for NaN before using it.
            /// </summary>
            private double _RangeLowLimit = 0;
            /// <summary>
            /// 量程下限
            /// </summary>
            public double RangeLowLimit
            {
                get { return _RangeLowLimit; }
                set { SetProperty(ref _RangeLowLimit, value); }
            }
            private double _RangeUpperLimit = 0;
            /// <summary>
            /// 量程上限
            /// </summary>
            public double RangeUpperLimit
            {
                get { return _RangeUpperLimit; }
                set { SetProperty(ref _RangeUpperLimit, value); }
            }
            /// <summary>
            /// 量程小数点位数
            /// </summary>
            public int Decimals { get; set; } = 5;
            /// <summary>
            /// -1 means no unit has been set; GetSystemErrorData and EditAtmModuleRangeError
            /// substitute kPa for it.
            /// </summary>
            private int _UnitId = -1;
            /// <summary>
            /// 单位id
            /// </summary>
            public int UnitId
            {
                get { return _UnitId; }
                set { SetProperty(ref _UnitId, value); }
            }
            private string _UnitName = string.Empty;
            /// <summary>
            /// 单位名称
            /// </summary>
            public string UnitName
            {
                get { return _UnitName; }
                set { SetProperty(ref _UnitName, value); }
            }
            private double _ErrorValue = 0;
            /// <summary>
            /// 误差的值
            /// </summary>
            public double ErrorValue
            {
                get { return _ErrorValue; }
                set { SetProperty(ref _ErrorValue, value); }
            }
            /// <summary>
            /// The getter below never reads this field; it builds the text from ErrorValue,
            /// IsAbsError and UnitName on each read, so a value given to the setter does not change
            /// what is returned.
            /// </summary>
            private string _ErrorText = string.Empty;
            /// <summary>
            /// 误差的显示文本
            /// </summary>
            public string ErrorText
            {
                // Examples: ErrorValue 0.05 with IsAbsError false gives "0.05 %FS"; 0.2 with
                // IsAbsError true and UnitName kPa gives "0.2 kPa"; NaN gives "------".
                get { return double.IsNaN(ErrorValue) ? "------" : ErrorValue.ToString() + " " + (this.IsAbsError ? this.UnitName : "%FS"); }
                set { SetProperty(ref _ErrorText, value); }
            }
            /// <summary>
            /// 是否是绝对误差
            /// </summary>
            public bool IsAbsError { get; set; } = false;
            /// <summary>
            /// 绝对误差的子项
            /// </summary>
            public RangeError SubRangeError { get; set; } = null;
        }
        #endregion

        #region 枚举定义
        /// <summary>
        /// 组合方式
        /// </summary>
        public enum ComposeAtm
        {
            AtmModule = 0x1,//模块式大气压
            CustomAtm = 0x2,//自定义大气压
        }
        #endregion

        #region Properties========
        /// <summary>
        /// Filled once in the constructor with module mode first and custom mode second; index 0 is
        /// the default selection.
        /// </summary>
        private List<ComposeAtmMode> _ComposeAtmModeList = new List<ComposeAtmMode>();
        /// <summary>
        /// 大气压组合方式集合
        /// </summary>
        public List<ComposeAtmMode> ComposeAtmModeList
        {
            get { return _ComposeAtmModeList; }
            set
            {
                SetProperty(ref _ComposeAtmModeList, value);
            }
        }
        /// <summary>
        /// The initial instance holds ComposeAtm 0, which matches neither mode; the constructor
        /// replaces it through the setter.
        /// </summary>
        private ComposeAtmMode _CurrentComposeAtmMode = new ComposeAtmMode();
        /// <summary>
        /// 大气压的前台当前的组合方式
        /// </summary>
        public ComposeAtmMode CurrentComposeAtmMode
        {
            get { return _CurrentComposeAtmMode; }
            set
            {
                // CurrentComposeAtmModeChange runs after every assignment, even when SetProperty
                // finds the value unchanged, so selecting the same mode again still redoes the
                // display and the refresh.
                SetProperty(ref _CurrentComposeAtmMode, value);
                CurrentComposeAtmModeChange();
            }
        }
        /// <summary>
        /// Module rows in pairs: each entry at an even index with its companion right after it.
        /// RefreshRangeErrorItemInfo writes to index + 1 and depends on this layout.
        /// </summary>
        private ObservableCollection<RangeErrorItem> _RangeErrorList = new ObservableCollection<RangeErrorItem>();
        /// <summary>
        /// 当前的量程误差信息集合
        /// </summary>
        public ObservableCollection<RangeErrorItem> RangeErrorList
        {
            get { return _RangeErrorList; }
            set { SetProperty(ref _RangeErrorList, value); }
        }
        /// <summary>
        /// Barometer row. RangeList holds the ranges of all ATM/BPM boards, or one placeholder.
        /// Range and Error mirror either the selected module range or the custom barometer, and
        /// GetAbsError compares Error with "------".
        /// </summary>
        private RangeErrorItem _AtmRangeError = new RangeErrorItem();
        /// <summary>
        /// 大气压的量程误差
        /// </summary>
        public RangeErrorItem AtmRangeError
        {
            get { return _AtmRangeError; }
            set
            {
                SetProperty(ref _AtmRangeError, value);
            }
        }
        /// <summary>
        /// Custom barometer. The object itself keeps the absolute-error entry, and its
        /// SubRangeError keeps the relative-error entry, so editing one error type leaves the other
        /// type's values in place.
        /// </summary>
        private RangeError _CustomAtmRange = new RangeError();
        /// <summary>
        /// 自定义组合方式的量程误差
        /// </summary>
        public RangeError CustomAtmRange
        {
            get { return _CustomAtmRange; }
            set
            {
                SetProperty(ref _CustomAtmRange, value);
            }
        }
        /// <summary>
        /// Same pair layout as RangeErrorList: the user-defined entry, then its companion.
        /// GetCustomRangeErrorList creates one such pair.
        /// </summary>
        private ObservableCollection<RangeErrorItem> _CustomRangeErrorList = new ObservableCollection<RangeErrorItem>();
        /// <summary>
        /// 自定义的量程误差集合
        /// </summary>
        public ObservableCollection<RangeErrorItem> CustomRangeErrorList
        {
            get { return _CustomRangeErrorList; }
            set
            {
                SetProperty(ref _CustomRangeErrorList, value);
            }
        }
        #endregion
        #region 方法和事件触发
        /// <summary>
        /// 编辑自定义大气压的量程
        /// </summary>
        public void EditAtmModuleRangeError(bool isAbsError)
        {
            // Does nothing unless custom barometer mode is active (IsEdit true) and at least one
            // barometer range, real or placeholder, exists.
            if (this.AtmRangeError.IsEdit && this.AtmRangeError.RangeList.Count > 0)
            {
                // Makes sure the relative-error slot exists before the code below reads it.
                // Missing limits become 0 and a missing unit becomes kPa, so a placeholder range
                // with NaN limits gives a sub-entry of 0 ~ 0 in kPa.
                if (this.CustomAtmRange.SubRangeError == null)
                {
                    this.CustomAtmRange.SubRangeError = new RangeError();
                    this.CustomAtmRange.SubRangeError.RangeLowLimit = double.IsNaN(this.CustomAtmRange.RangeLowLimit) ? 0 : this.CustomAtmRange.RangeLowLimit;
                    this.CustomAtmRange.SubRangeError.RangeUpperLimit = double.IsNaN(this.CustomAtmRange.RangeUpperLimit) ? 0 : this.CustomAtmRange.RangeUpperLimit;
                    this.CustomAtmRange.SubRangeError.UnitId = this.CustomAtmRange.UnitId == -1 ? PressureUnit.kPa.Id : this.CustomAtmRange.UnitId;
                    this.CustomAtmRange.SubRangeError.UnitName = string.IsNullOrEmpty(this.CustomAtmRange.UnitName) ? PressureUnit.kPa.Name : this.CustomAtmRange.UnitName;
                    this.CustomAtmRange.SubRangeError.IsAbsError = isAbsError;
                }
                //设置绝对误差类型
                bool t_PrevIsAbsError = this.CustomAtmRange.IsAbsError;
                // The previous type is kept so a cancelled dialog can restore it. The new type is
                // set first because it selects which slot seeds the dialog and, after
                // confirmation, which slot is written.
                this.CustomAtmRange.IsAbsError = isAbsError;

                LanguageResource LanguageResource = LanguageHelper.LanguageResource;
                double t_ErrorValue = 0;
                KeyboardUnitRange t_keyboardUnitRange = new KeyboardUnitRange();
                int t_UnitId = -1;
                string t_UnitName = string.Empty;
                // Absolute error takes its starting values from CustomAtmRange, and relative error
                // takes them from SubRangeError. In both cases NaN becomes 0 and an unset unit
                // becomes kPa.
                if (this.CustomAtmRange.IsAbsError)
                {
                    t_ErrorValue = double.IsNaN(this.CustomAtmRange.ErrorValue) ? 0 : this.CustomAtmRange.ErrorValue;
                    t_keyboardUnitRange.Lower = double.IsNaN(this.CustomAtmRange.RangeLowLimit) ? 0 : this.CustomAtmRange.RangeLowLimit;
                    t_keyboardUnitRange.Upper = double.IsNaN(this.CustomAtmRange.RangeUpperLimit) ? 0 : this.CustomAtmRange.RangeUpperLimit;
                    t_UnitId = this.CustomAtmRange.UnitId == -1 ? PressureUnit.kPa.Id : this.CustomAtmRange.UnitId;
                    t_UnitName = string.IsNullOrEmpty(this.CustomAtmRange.UnitName) ? PressureUnit.kPa.Name : this.CustomAtmRange.UnitName;
                }
                else
                {
                    t_ErrorValue = double.IsNaN(this.CustomAtmRange.SubRangeError.ErrorValue) ? 0 : this.CustomAtmRange.SubRangeError.ErrorValue;
                    t_keyboardUnitRange.Lower = double.IsNaN(this.CustomAtmRange.SubRangeError.RangeLowLimit) ? 0 : this.CustomAtmRange.SubRangeError.RangeLowLimit;
                    t_keyboardUnitRange.Upper = double.IsNaN(this.CustomAtmRange.SubRangeError.RangeUpperLimit) ? 0 : this.CustomAtmRange.SubRangeError.RangeUpperLimit;
                    t_UnitId = this.CustomAtmRange.SubRangeError.UnitId == -1 ? PressureUnit.kPa.Id : this.CustomAtmRange.SubRangeError.UnitId;
                    t_UnitName = string.IsNullOrEmpty(this.CustomAtmRange.SubRangeError.UnitName) ? PressureUnit.kPa.Name : this.CustomAtmRange.SubRangeError.UnitName;
                }
                // The title joins the error-type label, the colon resource and the
                // instrument-range label.
                string t_Title = this.CustomAtmRange.IsAbsError
                    ? LanguageHelper.CombineMultiLanguage(new List<string>() { LanguageResource["LAN_AbsoluteError"], LanguageResource["LAN_Colon"], LanguageResource["LAN_InstrumentRange"] })
                    : LanguageHelper.CombineMultiLanguage(new List<string>() { LanguageResource["LAN_RelativeError"], LanguageResource["LAN_Colon"], LanguageResource["LAN_InstrumentRange"] });

                // Shown modally; the range, unit id, unit text and error value are read back from
                // it only when the result is true.
                ErrorRangeKeyboard t_ErrorRangeKeyboard = new ErrorRangeKeyboard(t_Title, t_keyboardUnitRange, t_UnitId, t_UnitName, true, -1, this.CustomAtmRange.IsAbsError, t_ErrorValue);
                bool t_Confirmed = t_ErrorRangeKeyboard.ShowDialog().Value;
                // On cancel the error type reverts, so CustomAtmRange.IsAbsError again names the
                // slot shown before this call.
                if (!t_Confirmed) this.CustomAtmRange.IsAbsError = t_PrevIsAbsError;
                if (t_Confirmed)
                {
                    if (this.CustomAtmRange.IsAbsError)
                    {
                        this.CustomAtmRange.RangeLowLimit = t_ErrorRangeKeyboard.RangeUnitKeyBoardReturnValue.Lower;
                        this.CustomAtmRange.RangeUpperLimit = t_ErrorRangeKeyboard.RangeUnitKeyBoardReturnValue.Upper;
                        this.CustomAtmRange.UnitId = t_ErrorRangeKeyboard.UnitId;
                        // For an absolute-pressure barometer the unit gets a .a suffix unless the
                        // text already contains .a: kPa becomes kPa.a, and kPa.a stays as it is.
                        // Other pressure types keep the dialog's unit text.
                        this.CustomAtmRange.UnitName = this.AtmRangeError.PType != PressureType.Absolute || t_ErrorRangeKeyboard.UnitText.Contains(".a") ? t_ErrorRangeKeyboard.UnitText : t_ErrorRangeKeyboard.UnitText + ".a";
                        // Limits are rounded to CustomAtmRange.Decimals for display only; for
                        // example, 95.123456 and 105 with 5 decimals give (95.12346 ~ 105)
                        // followed by the unit name.
                        this.CustomAtmRange.RangeText = "(" + Math.Round(this.CustomAtmRange.RangeLowLimit, this.CustomAtmRange.Decimals).ToString() + " ~ " + Math.Round(this.CustomAtmRange.RangeUpperLimit, this.CustomAtmRange.Decimals).ToString() + ") " + this.CustomAtmRange.UnitName;
                        this.CustomAtmRange.ErrorValue = t_ErrorRangeKeyboard.ErrorValue;
                        //同步更新此值,用于显示
                        this.AtmRangeError.Range = this.CustomAtmRange.RangeText;
                        this.AtmRangeError.Error = this.CustomAtmRange.ErrorText;
                    }
                    else
                    {
                        this.CustomAtmRange.SubRangeError.RangeLowLimit = t_ErrorRangeKeyboard.RangeUnitKeyBoardReturnValue.Lower;
                        this.CustomAtmRange.SubRangeError.RangeUpperLimit = t_ErrorRangeKeyboard.RangeUnitKeyBoardReturnValue.Upper;
                        this.CustomAtmRange.SubRangeError.UnitId = t_ErrorRangeKeyboard.UnitId;
                        this.CustomAtmRange.SubRangeError.UnitName = this.AtmRangeError.PType != PressureType.Absolute || t_ErrorRangeKeyboard.UnitText.Contains(".a") ? t_ErrorRangeKeyboard.UnitText : t_ErrorRangeKeyboard.UnitText + ".a";
                        // Rounding for the sub-entry also uses CustomAtmRange.Decimals.
                        this.CustomAtmRange.SubRangeError.RangeText = "(" + Math.Round(this.CustomAtmRange.SubRangeError.RangeLowLimit, this.CustomAtmRange.Decimals).ToString() + " ~ " + Math.Round(this.CustomAtmRange.SubRangeError.RangeUpperLimit, this.CustomAtmRange.Decimals).ToString() + ") " + this.CustomAtmRange.SubRangeError.UnitName;
                        this.CustomAtmRange.SubRangeError.ErrorValue = t_ErrorRangeKeyboard.ErrorValue;
                        //同步更新此值,用于显示
                        this.AtmRangeError.Range = this.CustomAtmRange.SubRangeError.RangeText;
                        this.AtmRangeError.Error = this.CustomAtmRange.SubRangeError.ErrorText;
                    }
                    // Every companion row, module and custom, depends on the barometer error
                    // through GetAbsError, so all of them are recomputed after a confirmed edit.
                    RefreshRangeErrorList();
                }
            }
        }
        /// <summary>
        /// 当前对组合方式的页面进行设置
        /// </summary>
        private void CurrentComposeAtmModeChange()
        {
            // Module mode: IsEdit is cleared so GetAbsError uses the selected module range, and
            // the barometer row's text is restored from RangeList.
            if (this.CurrentComposeAtmMode.ComposeAtm == ComposeAtm.AtmModule)
            {
                this.AtmRangeError.IsEdit = false;
                //改写这个信息
                if (this.AtmRangeError.RangeList.Count > 0)
                {
                    // Uses the stored SelectIndex, which GetSystemErrorData sets to 0. The refresh
                    // is skipped while no barometer range is loaded, as happens during the
                    // constructor.
                    this.AtmRangeError.Range = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].RangeText;
                    this.AtmRangeError.Error = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].ErrorText;
                    this.RefreshRangeErrorList();
                }
            }
            else if (this.CurrentComposeAtmMode.ComposeAtm == ComposeAtm.CustomAtm)
            {
                // Custom mode: enables EditAtmModuleRangeError and makes GetAbsError read
                // CustomAtmRange.
                this.AtmRangeError.IsEdit = true;
                // Shows the relative slot when relative error is active and that slot exists;
                // otherwise it shows the absolute values held on CustomAtmRange itself.
                if (!this.CustomAtmRange.IsAbsError && this.CustomAtmRange.SubRangeError != null)
                {
                    this.AtmRangeError.Range = this.CustomAtmRange.SubRangeError.RangeText;
                    this.AtmRangeError.Error = this.CustomAtmRange.SubRangeError.ErrorText;
                }
                else
                {
                    this.AtmRangeError.Range = this.CustomAtmRange.RangeText;
                    this.AtmRangeError.Error = this.CustomAtmRange.ErrorText;
                }
                // Unlike module mode, this refresh runs even when the barometer list is empty.
                this.RefreshRangeErrorList();
            }
        }
        /// <summary>
        /// 获取系统误差
        /// </summary>
        private void GetSystemErrorData()
        {
            #region 模块式大气压
            // The collection is fetched here and fetched again by each RefreshRangeErrorList call.
            // This pass keeps only barometer boards, and the refresh keeps the rest.
            var t_NngErrorCalculationPMCollections = APPAPI.GetErrorCalculationPMCollections();
            // Only ATM and BPM boards count as barometers. If several exist, each one adds its
            // ranges to the same list, and the fields set after the loop reflect the last board
            // found.
            for (int i = 0; i < t_NngErrorCalculationPMCollections.PMs.Count; i++)
            {
                if (t_NngErrorCalculationPMCollections.PMs[i].BoardPMType == IXVOTRA.Common.Enum.BoardPMType.ATM || t_NngErrorCalculationPMCollections.PMs[i].BoardPMType == IXVOTRA.Common.Enum.BoardPMType.BPM)
                {
                    // Index restarts at 0 for each board, so with several barometer boards, Index
                    // values repeat within the shared RangeList.
                    for (int j = 0; j < t_NngErrorCalculationPMCollections.PMs[i].Ranges.Count; j++)
                    {
                        RangeError t_RangeError = new RangeError();
                        t_RangeError.Index = j;
                        t_RangeError.Decimals = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].Decimals;
                        t_RangeError.RangeText = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].RangeText;
                        t_RangeError.RangeLowLimit = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].LRV;
                        t_RangeError.RangeUpperLimit = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].URV;
                        t_RangeError.UnitId = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].UnitId;
                        t_RangeError.UnitName = (Units.GetUnitById(t_RangeError.UnitId) as PressureUnit).Name;
                        // Accuracy is scaled by 100 into the percent value that ErrorText shows
                        // with %FS; for example, 0.001 becomes 0.1.
                        t_RangeError.ErrorValue = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].AccuracyValue * 100;
                        t_RangeError.IsAbsError = false;
                        this.AtmRangeError.RangeList.Add(t_RangeError);
                    }
                    this.AtmRangeError.IsEdit = false;
                    this.AtmRangeError.IsShowIcon = false;
                    this.AtmRangeError.SelectIndex = 0;
                    // SelectIndex 0 points to the first range in the shared list, the first one
                    // added from the first barometer board, while PType comes from the current
                    // board.
                    this.AtmRangeError.Range = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].RangeText;
                    this.AtmRangeError.Error = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].ErrorText;
                    this.AtmRangeError.PType = t_NngErrorCalculationPMCollections.PMs[i].PType;
                    // CustomAtmRange is set from the DeepClone result of the selected module
                    // range, and custom-mode edits then work on CustomAtmRange.
                    this.CustomAtmRange = (RangeError)this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].DeepClone();
                }
            }
            //通过订阅器的面板无法获取到大气压量程 则只显示----
            if (this.AtmRangeError.RangeList.Count == 0)
            {
                // Placeholder used when no barometer range exists. RangeText is "------", and a
                // NaN error makes ErrorText "------". While the barometer row's Error reads
                // "------", GetAbsError returns "------" for every companion error.
                RangeError t_RangeError = new RangeError();
                t_RangeError.Index = 0;
                t_RangeError.RangeLowLimit = double.NaN;
                t_RangeError.RangeText = "------";
                t_RangeError.ErrorValue = double.NaN;
                t_RangeError.IsAbsError = false;
                this.AtmRangeError.RangeList.Add(t_RangeError);
                this.AtmRangeError.IsEdit = false;
                this.AtmRangeError.IsShowIcon = false;
                this.AtmRangeError.SelectIndex = 0;
                this.AtmRangeError.Range = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].RangeText;
                this.AtmRangeError.Error = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].ErrorText;
                this.CustomAtmRange = (RangeError)this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex].DeepClone();
            }
            // Creates the relative-error slot of the custom barometer from the absolute one,
            // replacing NaN limits with 0 and an unset unit with kPa. The error value is copied
            // unchanged, so the placeholder gives a sub-entry of (0 ~ 0) in kPa whose error reads
            // "------".
            if (this.CustomAtmRange.SubRangeError == null)
            {
                this.CustomAtmRange.SubRangeError = new RangeError();
                this.CustomAtmRange.SubRangeError.RangeLowLimit = double.IsNaN(this.CustomAtmRange.RangeLowLimit) ? 0 : this.CustomAtmRange.RangeLowLimit;
                this.CustomAtmRange.SubRangeError.RangeUpperLimit = double.IsNaN(this.CustomAtmRange.RangeUpperLimit) ? 0 : this.CustomAtmRange.RangeUpperLimit;
                this.CustomAtmRange.SubRangeError.UnitId = this.CustomAtmRange.UnitId == -1 ? PressureUnit.kPa.Id : this.CustomAtmRange.UnitId;
                this.CustomAtmRange.SubRangeError.UnitName = string.IsNullOrEmpty(this.CustomAtmRange.UnitName) ? PressureUnit.kPa.Name : this.CustomAtmRange.UnitName;
                this.CustomAtmRange.SubRangeError.IsAbsError = this.CustomAtmRange.IsAbsError;
                this.CustomAtmRange.SubRangeError.RangeText = "(" + Math.Round(this.CustomAtmRange.SubRangeError.RangeLowLimit, this.CustomAtmRange.Decimals).ToString() + " ~ " + Math.Round(this.CustomAtmRange.SubRangeError.RangeUpperLimit, this.CustomAtmRange.Decimals).ToString() + ") " + this.CustomAtmRange.SubRangeError.UnitName;
                this.CustomAtmRange.SubRangeError.ErrorValue = this.CustomAtmRange.ErrorValue;
            }
            #endregion
            //刷新系统误差列表
            RefreshRangeErrorList(false);
            //获取自定义量程误差列表信息
            GetCustomRangeErrorList();
        }
        /// <summary>
        /// 刷新误差列表信息
        /// </summary>
        private void RefreshRangeErrorList(bool isRefreshCustom = true)
        {
            // Rebuilds the module rows from scratch, so a range chosen earlier through
            // RefreshRangeErrorItemInfo falls back to the first range after each call.
            RangeErrorList.Clear();
            #region 读取模块式量程误差信息
            var t_NngErrorCalculationPMCollections = APPAPI.GetErrorCalculationPMCollections();
            for (int i = 0; i < t_NngErrorCalculationPMCollections.PMs.Count; i++)
            {
                if (t_NngErrorCalculationPMCollections.PMs[i].BoardPMType != IXVOTRA.Common.Enum.BoardPMType.ATM && t_NngErrorCalculationPMCollections.PMs[i].BoardPMType != IXVOTRA.Common.Enum.BoardPMType.BPM)//排除大气压的板卡传感器
                {
                    // Entry row: its Index equals its position in RangeErrorList, which is always
                    // even because rows are added in pairs after the Clear.
                    RangeErrorItem t_RangeErrorItem = new RangeErrorItem();
                    t_RangeErrorItem.Index = RangeErrorList.Count;
                    t_RangeErrorItem.IsEdit = true;
                    t_RangeErrorItem.IsShowIcon = true;
                    // Holds a resource name, which is empty for board types GetRangeIcon does not
                    // map.
                    t_RangeErrorItem.IconSource = GetRangeIcon(t_NngErrorCalculationPMCollections.PMs[i].BoardPMType);
                    t_RangeErrorItem.PType = t_NngErrorCalculationPMCollections.PMs[i].PType;
                    for (int j = 0; j < t_NngErrorCalculationPMCollections.PMs[i].Ranges.Count; j++)
                    {
                        RangeError t_RangeError = new RangeError();
                        t_RangeError.Index = j;
                        t_RangeError.Decimals = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].Decimals;
                        t_RangeError.RangeText = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].RangeText;
                        t_RangeError.RangeLowLimit = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].LRV;
                        t_RangeError.RangeUpperLimit = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].URV;
                        t_RangeError.UnitId = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].UnitId;
                        t_RangeError.UnitName = (Units.GetUnitById(t_RangeError.UnitId) as PressureUnit).Name;
                        t_RangeError.ErrorValue = t_NngErrorCalculationPMCollections.PMs[i].Ranges[j].AccuracyValue * 100;
                        t_RangeError.IsAbsError = false;
                        t_RangeErrorItem.RangeList.Add(t_RangeError);
                    }
                    t_RangeErrorItem.SelectIndex = 0;
                    t_RangeErrorItem.Range = t_RangeErrorItem.RangeList[t_RangeErrorItem.SelectIndex].RangeText;
                    t_RangeErrorItem.Error = t_RangeErrorItem.RangeList[t_RangeErrorItem.SelectIndex].ErrorText;
                    RangeErrorList.Add(t_RangeErrorItem);

                    // Companion row for the entry just added, computed from the entry's first
                    // range.
                    RangeErrorItem t_RangeErrorItem2 = new RangeErrorItem();
                    if (this.AtmRangeError.RangeList.Count > 0)
                    {
                        // Absolute-pressure boards keep their own range text, and other boards get
                        // the range shifted by 100 kPa through GetAbsRange. The error is combined
                        // with the barometer error in both cases.
                        t_RangeErrorItem2.Range = t_RangeErrorItem.PType == PressureType.Absolute ? t_RangeErrorItem.Range : GetAbsRange(t_RangeErrorItem.RangeList[t_RangeErrorItem.SelectIndex]);
                        t_RangeErrorItem2.Error = GetAbsError(t_RangeErrorItem.RangeList[t_RangeErrorItem.SelectIndex]);
                    }
                    else
                    {
                        // With no barometer range, the companion repeats the entry's text
                        // unchanged.
                        t_RangeErrorItem2.Range = t_RangeErrorItem.RangeList[t_RangeErrorItem.SelectIndex].RangeText;
                        t_RangeErrorItem2.Error = t_RangeErrorItem.RangeList[t_RangeErrorItem.SelectIndex].ErrorText;
                    }
                    RangeErrorList.Add(t_RangeErrorItem2);
                }
            }
            #endregion
            #region 读取自定义量程误差信息
            // Custom companions are recomputed in place. The custom rows themselves are not
            // rebuilt, so entered custom ranges survive a refresh.
            if (isRefreshCustom)
            {
                for (int i = 0; i < CustomRangeErrorList.Count; i++)
                {
                    // Entries still in add status hold no data, and companion rows keep
                    // IsAddStatus true, so only confirmed custom entries pass; each one's
                    // companion sits at i + 1.
                    if (!CustomRangeErrorList[i].IsAddStatus)
                    {
                        if (this.AtmRangeError.RangeList.Count > 0)
                        {
                            // Uses RangeList[0], where RefreshCustomRangeError stores the entered
                            // range and error.
                            CustomRangeErrorList[i + 1].Range = GetAbsRange(CustomRangeErrorList[i].RangeList[0]);
                            CustomRangeErrorList[i + 1].Error = GetAbsError(CustomRangeErrorList[i].RangeList[0]);
                        }
                        else
                        {
                            CustomRangeErrorList[i + 1].Range = CustomRangeErrorList[i].RangeList[0].RangeText;
                            CustomRangeErrorList[i + 1].Error = CustomRangeErrorList[i].RangeList[0].ErrorText;
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 获取自定义的量程误差列表
        /// </summary>
        private void GetCustomRangeErrorList()
        {
            LanguageResource t_LanguageResource = LanguageHelper.LanguageResource;
            // One custom entry in add status, with relative error as option 0 and absolute error
            // as option 1. RefreshCustomRangeErrorItemInfo maps the chosen index back to the error
            // type.
            RangeErrorItem t_RangeErrorItem = new RangeErrorItem();
            t_RangeErrorItem.IsCustom = true;
            t_RangeErrorItem.IsAddStatus = true;
            t_RangeErrorItem.Index = 0;
            t_RangeErrorItem.IsEdit = true;
            t_RangeErrorItem.IsShowIcon = true;
            t_RangeErrorItem.RangeList.Add(new RangeError() { Index = 0, RangeText = t_LanguageResource["LAN_RelativeError"], IsAbsError = false });
            t_RangeErrorItem.RangeList.Add(new RangeError() { Index = 1, RangeText = t_LanguageResource["LAN_AbsoluteError"], IsAbsError = true });
            // -1 leaves the option list with no selection; RefreshCustomRangeErrorItemInfo ignores
            // negative indexes.
            t_RangeErrorItem.SelectIndex = -1;
            CustomRangeErrorList.Add(t_RangeErrorItem);

            // Empty companion; it gets text only after a custom range is confirmed.
            RangeErrorItem t_RangeErrorItem2 = new RangeErrorItem();
            CustomRangeErrorList.Add(t_RangeErrorItem2);
        }
        /// <summary>
        /// 获取板卡传感器的量程图标
        /// </summary>
        /// <param name="boardPMType"></param>
        /// <returns></returns>
        private string GetRangeIcon(IXVOTRA.Common.Enum.BoardPMType boardPMType)
        {
            // Stays empty for board types not listed below.
            string t_imageName = string.Empty;
            switch (boardPMType)
            {
                case IXVOTRA.Common.Enum.BoardPMType.PI:
                    t_imageName = "intModule_Range_DrawingImage";
                    break;
                case IXVOTRA.Common.Enum.BoardPMType.PMH:
                    // For PMH boards the icon depends on the live controller board type. Any other
                    // board type leaves the name empty.
                    var t_ControllerBoardType = ControllerAPI.GetLiveData().BoardType;
                    if (t_ControllerBoardType == IXVOTRA.Common.Enum.ControllerBoardType.Gas)
                    {
                        t_imageName = "pmhModule_Range_DrawingImage";
                    }
                    else if (t_ControllerBoardType == IXVOTRA.Common.Enum.ControllerBoardType.Liquid)
                    {
                        t_imageName = "intModule_Range_DrawingImage";
                    }
                    break;
                case IXVOTRA.Common.Enum.BoardPMType.PML:
                    t_imageName = "pmlModule_Range_DrawingImage";
                    break;
                case IXVOTRA.Common.Enum.BoardPMType.ExtA:
                case IXVOTRA.Common.Enum.BoardPMType.ExtB:
                    t_imageName = "extModule_Range_DrawingImage";
                    break;
                case IXVOTRA.Common.Enum.BoardPMType.ATM:
                case IXVOTRA.Common.Enum.BoardPMType.BPM:
                    t_imageName = "atmModule_Range_DrawingImage";
                    break;
                default:
                    break;
            }
            return t_imageName;
        }
        /// <summary>
        /// 获取绝对误差量程
        /// </summary>
        /// <returns></returns>
        private string GetAbsRange(RangeError rangeError)
        {
            // Either limit being NaN, as on the placeholder barometer, yields "------".
            if (double.IsNaN(rangeError.RangeLowLimit) || double.IsNaN(rangeError.RangeUpperLimit)) return "------";
            string t_text = rangeError.RangeText;
            PressureUnit t_PressureUnit = Units.GetUnitById(rangeError.UnitId) as PressureUnit;
            double t_lowLimit = rangeError.RangeLowLimit;
            double t_UpperLimit = rangeError.RangeUpperLimit;
            // Shifts both limits by 100 kPa expressed in the range's own unit. Example: (0 ~ 200)
            // kPa with 2 decimals becomes (100 ~ 300) followed by the unit name and .a.
            double t_convertValue = Unit.Convert(100f, PressureUnit.kPa, t_PressureUnit);
            t_lowLimit = Math.Round(t_lowLimit + t_convertValue, rangeError.Decimals);
            t_UpperLimit = Math.Round(t_UpperLimit + t_convertValue, rangeError.Decimals);
            t_text = "(" + t_lowLimit.ToString() + " ~ " + t_UpperLimit.ToString() + ") " + t_PressureUnit.Name + ".a";
            return t_text;
        }
        /// <summary>
        /// 获取绝对误差的值
        /// </summary>
        /// <param name="rangeError"></param>
        /// <returns></returns>
        private string GetAbsError(RangeError rangeError)
        {
            // Returns "------" when the range has no error value, or when the barometer row shows
            // "------", as with the placeholder barometer.
            if (double.IsNaN(rangeError.ErrorValue) || string.Equals(this.AtmRangeError.Error, "------")) return "------";
            string t_text = rangeError.ErrorText;
            PressureUnit t_PressureUnit = Units.GetUnitById(rangeError.UnitId) as PressureUnit;
            double t_temp1 = 0, t_temp2 = 0, t_temp3 = 0;
            // Puts the range's error into its own unit. A relative error is taken over the span: 0
            // ~ 200 at 0.05 gives 200 × 0.05 × 0.01 = 0.1.
            if (!rangeError.IsAbsError)
            {
                //固定误差
                t_temp1 = (rangeError.RangeUpperLimit - rangeError.RangeLowLimit) * rangeError.ErrorValue * 0.01;
            }
            else
            {
                //绝对误差
                t_temp1 = rangeError.ErrorValue;
            }
            //获取大气压的绝对误差
            RangeError t_AtmRange = new RangeError();
            // Barometer source: the selected module range in module mode; in custom mode, the
            // absolute entry or the relative SubRangeError, chosen by CustomAtmRange.IsAbsError.
            if (!this.AtmRangeError.IsEdit) t_AtmRange = this.AtmRangeError.RangeList[this.AtmRangeError.SelectIndex];
            else t_AtmRange = this.CustomAtmRange.IsAbsError ? this.CustomAtmRange : this.CustomAtmRange.SubRangeError;

            // Same conversion for the barometer; for example, 80 ~ 120 at 0.1 gives 40 × 0.1 ×
            // 0.01 = 0.04.
            if (!t_AtmRange.IsAbsError)
            {
                //固定误差
                t_temp2 = (t_AtmRange.RangeUpperLimit - t_AtmRange.RangeLowLimit) * t_AtmRange.ErrorValue * 0.01;
            }
            else
            {
                //绝对误差
                t_temp2 = t_AtmRange.ErrorValue;
            }
            if (t_AtmRange.UnitId != rangeError.UnitId)
            {
                //如果两个单位不一样，则将大气压的误差单位转换成rangeError的单位
                PressureUnit t_PressureUnit2 = Units.GetUnitById(t_AtmRange.UnitId) as PressureUnit;
                t_temp2 = Unit.Convert(t_temp2, t_PressureUnit2, t_PressureUnit);
            }
            // The two errors combine as a root sum of squares: with 0.1 and 0.04, sqrt(0.01 +
            // 0.0016) is about 0.10770.
            t_temp3 = t_temp1 * t_temp1 + t_temp2 * t_temp2;
            double t_temp4 = Math.Sqrt(t_temp3);
            // An absolute-error range reports the combined value rounded to 5 decimals, with the
            // unit name and .a appended; the example above gives 0.1077.
            if (rangeError.IsAbsError)
            {
                t_text = Math.Round(t_temp4, 5).ToString() + " " + t_PressureUnit.Name + ".a";
            }
            else
            {
                //把大气压的范围转换成当前的单位值
                double t_temp5 = Unit.Convert(100f, PressureUnit.kPa, t_PressureUnit);
                // The percentage uses the span after the 100 kPa shift, which equals the original
                // span apart from rounding: 0 ~ 200 becomes 100 ~ 300, and 0.10770 / 200 × 100
                // gives 0.05385 %FS.
                double t_LowLimit = Math.Round(rangeError.RangeLowLimit + t_temp5, rangeError.Decimals);
                double t_UpperLimit = Math.Round(rangeError.RangeUpperLimit + t_temp5, rangeError.Decimals);
                t_text = Math.Round((t_temp4 / (t_UpperLimit - t_LowLimit)) * 100, 5).ToString() + " %FS";
            }
            return t_text;
        }
        /// <summary>
        /// 刷新量程信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="selectIndex"></param>
        public void RefreshRangeErrorItemInfo(int index, int selectIndex)
        {
            // index must point at an entry row (even) and selectIndex must be valid for its
            // RangeList; the companion at index + 1 is rewritten. An index of -1 or an empty list
            // does nothing.
            if (RangeErrorList.Count > 0 && index != -1)
            {
                this.RangeErrorList[index].SelectIndex = selectIndex;
                this.RangeErrorList[index].Range = this.RangeErrorList[index].RangeList[selectIndex].RangeText;
                this.RangeErrorList[index].Error = this.RangeErrorList[index].RangeList[selectIndex].ErrorText;

                this.RangeErrorList[index + 1].Range = this.RangeErrorList[index].PType == PressureType.Absolute ? this.RangeErrorList[index].Range : GetAbsRange(this.RangeErrorList[index].RangeList[selectIndex]);
                this.RangeErrorList[index + 1].Error = GetAbsError(this.RangeErrorList[index].RangeList[selectIndex]);
            }
        }
        /// <summary>
        /// Handles a choice in a custom entry's option list. In add status, option 0 starts a
        /// relative entry and option 1 an absolute one; once a range is entered, option 0 deletes
        /// and option 1 edits. A negative selectIndex, such as the initial -1, and an index of -1
        /// are ignored.
        /// </summary>
        public void RefreshCustomRangeErrorItemInfo(int index, int selectIndex)
        {
            if (CustomRangeErrorList.Count > 0 && index != -1 && selectIndex >= 0)
            {
                LanguageResource t_LanguageResource = LanguageHelper.LanguageResource;
                if (CustomRangeErrorList[index].IsAddStatus)
                {
                    bool t_isAbsError = selectIndex == 1;
                    RefreshCustomRangeError(index, t_isAbsError, true);
                }
                else
                {
                    if (selectIndex == 0)
                    {
                        // Deletion happens only after the confirm question. It restores the
                        // relative/absolute options, puts the entry back in add status and clears
                        // the companion's text.
                        QuestionDialog t_QuestionDialog = new QuestionDialog(t_LanguageResource["LAN_Tip"], t_LanguageResource["LAN_ConfirmDeleteTip"], "", "");
                        if (t_QuestionDialog.ShowDialog().Value)
                        {
                            CustomRangeErrorList[index].RangeList.Clear();
                            CustomRangeErrorList[index].RangeList.Add(new RangeError() { Index = 0, RangeText = t_LanguageResource["LAN_RelativeError"], IsAbsError = false });
                            CustomRangeErrorList[index].RangeList.Add(new RangeError() { Index = 1, RangeText = t_LanguageResource["LAN_AbsoluteError"], IsAbsError = true });
                            CustomRangeErrorList[index].IsAddStatus = true;
                            CustomRangeErrorList[index + 1].Range = string.Empty;
                            CustomRangeErrorList[index + 1].Error = string.Empty;
                        }
                    }
                    else if (selectIndex == 1)
                    {
                        // Editing keeps the error type chosen when the entry was added, read back
                        // from RangeList[0].
                        bool t_isAbsError = CustomRangeErrorList[index].RangeList[0].IsAbsError;
                        RefreshCustomRangeError(index, t_isAbsError, false);
                    }
                }
            }
        }
        /// <summary>
        /// 刷新自定义量程误差信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="isAbsError"></param>
        /// <param name="isAddStatus"></param>
        private void RefreshCustomRangeError(int index, bool isAbsError, bool isAddStatus)
        {
            LanguageResource t_LanguageResource = LanguageHelper.LanguageResource;
            string t_Title = isAbsError
                    ? LanguageHelper.CombineMultiLanguage(new List<string>() { t_LanguageResource["LAN_AbsoluteError"], t_LanguageResource["LAN_Colon"], t_LanguageResource["LAN_InstrumentRange"] })
                    : LanguageHelper.CombineMultiLanguage(new List<string>() { t_LanguageResource["LAN_RelativeError"], t_LanguageResource["LAN_Colon"], t_LanguageResource["LAN_InstrumentRange"] });
            KeyboardUnitRange t_keyboardUnitRange = new KeyboardUnitRange();
            // A new entry opens the dialog at 0 ~ 100 kPa with error 0; an edit opens it with the
            // values stored in RangeList[0].
            t_keyboardUnitRange.Lower = isAddStatus ? 0 : CustomRangeErrorList[index].RangeList[0].RangeLowLimit;
            t_keyboardUnitRange.Upper = isAddStatus ? 100 : CustomRangeErrorList[index].RangeList[0].RangeUpperLimit;
            int t_UnitId = isAddStatus ? PressureUnit.kPa.Id : CustomRangeErrorList[index].RangeList[0].UnitId;
            string t_UnitName = isAddStatus ? PressureUnit.kPa.Name : CustomRangeErrorList[index].RangeList[0].UnitName;
            double t_ErrorValue = isAddStatus ? 0 : CustomRangeErrorList[index].RangeList[0].ErrorValue;

            ErrorRangeKeyboard t_ErrorRangeKeyboard = new ErrorRangeKeyboard(t_Title, t_keyboardUnitRange, t_UnitId, t_UnitName, true, -1, isAbsError, t_ErrorValue);
            if (t_ErrorRangeKeyboard.ShowDialog().Value)
            {
                // The first confirmation swaps the options to delete and edit and marks the entry
                // as holding data; element 0 then stores the entered range, unit and error
                // alongside its delete label.
                if (isAddStatus)
                {
                    CustomRangeErrorList[index].RangeList.Clear();
                    CustomRangeErrorList[index].RangeList.Add(new RangeError() { Index = 0, RangeText = t_LanguageResource["LAN_Delete"] });
                    CustomRangeErrorList[index].RangeList.Add(new RangeError() { Index = 1, RangeText = t_LanguageResource["LAN_Edit"] });
                    CustomRangeErrorList[index].IsAddStatus = false;
                }
                CustomRangeErrorList[index].RangeList[0].IsAbsError = isAbsError;
                CustomRangeErrorList[index].RangeList[0].RangeLowLimit = t_ErrorRangeKeyboard.RangeUnitKeyBoardReturnValue.Lower;
                CustomRangeErrorList[index].RangeList[0].RangeUpperLimit = t_ErrorRangeKeyboard.RangeUnitKeyBoardReturnValue.Upper;
                CustomRangeErrorList[index].RangeList[0].UnitId = t_ErrorRangeKeyboard.UnitId;
                // Unlike the barometer edit, no .a suffix is added here; the unit text is used
                // exactly as the dialog returns it.
                CustomRangeErrorList[index].RangeList[0].UnitName = t_ErrorRangeKeyboard.UnitText;
                CustomRangeErrorList[index].RangeList[0].ErrorValue = t_ErrorRangeKeyboard.ErrorValue;
                // The display text is rounded with CustomAtmRange.Decimals; for example, limits 0
                // and 100 give (0 ~ 100) followed by the unit name.
                CustomRangeErrorList[index].Range = "(" + Math.Round(this.CustomRangeErrorList[index].RangeList[0].RangeLowLimit, this.CustomAtmRange.Decimals).ToString() + " ~ " + Math.Round(this.CustomRangeErrorList[index].RangeList[0].RangeUpperLimit, this.CustomAtmRange.Decimals).ToString() + ") " + this.CustomRangeErrorList[index].RangeList[0].UnitName;
                CustomRangeErrorList[index].Error = CustomRangeErrorList[index].RangeList[0].ErrorText;
                // The companion is computed against the current barometer, the same way as the
                // module rows.
                if (this.AtmRangeError.RangeList.Count > 0)
                {
                    CustomRangeErrorList[index + 1].Range = GetAbsRange(CustomRangeErrorList[index].RangeList[0]);
                    CustomRangeErrorList[index + 1].Error = GetAbsError(CustomRangeErrorList[index].RangeList[0]);
                }
                else
                {
                    CustomRangeErrorList[index + 1].Range = CustomRangeErrorList[index].RangeList[0].RangeText;
                    CustomRangeErrorList[index + 1].Error = CustomRangeErrorList[index].RangeList[0].ErrorText;
                }
            }
        }
        /// <summary>
        /// Opens the system settings window modally; nothing from it is read back here.
        /// </summary>
        public override void SystemSettings()
        {
            SystemSettingWindow SystemSettingWindow = new SystemSettingWindow();
            SystemSettingWindow.ShowDialog();
        }
        #endregion
    }
}
