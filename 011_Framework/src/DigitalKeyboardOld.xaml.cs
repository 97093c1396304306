/*
 * Runs a digit-only on-screen keyboard dialog that edits one value in one of several modes: a
 * plain number, a masked PIN checked against a list, a number inside a range, an IPv4 address in
 * four boxes, an integer time with a unit, a min/max pair, or a three-part size. Each public
 * constructor stores its inputs and then assigns CurrentPattern, whose setter runs PatternLoad to
 * enable keys and show the matching panel; the Loaded handler later wires key and focus events for
 * that mode. Physical keys and on-screen buttons both become a string or a tagged Image and go
 * through IdentifyKeyContent, which edits the focused box. Held Backspace and arrow buttons start
 * worker loops that act through Dispatcher.Invoke until mouse-up cancels them. Confirm validates
 * per mode, fills ReturnValue or the typed result properties, and closes with DialogResult true.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using MaterialDesignThemesBase;
using IXVOTRA.DataCenter;
using Image = System.Windows.Controls.Image;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.Common.Enum;

namespace Framework
{
    /// <summary>
    /// 输入法控件
    /// </summary>
    public partial class DigitalKeyboardOld : SettingWindow
    {
        #region 字段属性
        const string _zero = "0";
        const string _minus = "-";
        const string _plus = "+";
        const string _equal = "=";
        const string _dot = ".";
        /// <summary>
        /// AddInputIPV4 treats a key string equal to this carriage return like the dot: it moves
        /// focus to the next address box.
        /// </summary>
        const string _enterSymbol = "\r";
        const string _eSymbol = "e";
        /// <summary>
        /// EIBPreviewKeyDown upper-cases this to "C", which is the literal IdentifyKeyContent
        /// matches to clear the current box.
        /// </summary>
        const string _cSymbol = "c";
        const string _ESymbol = "E";
        /// <summary>
        /// ExpHandler inserts "E+" when the text already has a dot and ".E+" when it has none; for
        /// example "12" becomes "12.E+", after which digits form the exponent.
        /// </summary>
        const string _EPlus = "E+";
        const string _dotEPlus = ".E+";
        /// <summary>
        /// Every plus or minus key, on the main keys or the number pad, maps to this one token, and
        /// IdentifyKeyContent sends it to the sign toggle rather than inserting it.
        /// </summary>
        const string _plusSpritMinus = "+/-";
        const string _expSymbol = "EXP";
        /// <summary>
        /// Password mode shows one of these per typed digit while CurrentValue keeps the real
        /// digits at the same positions.
        /// </summary>
        const string _replaceSymbol = "●";

        const string _ipv4DefauleValue = "0.0.0.0";//输入法IPv4默认值
        /// <summary>
        /// These names must match the four box names in the markup: AddInputIPV4 strips
        /// _ipv4NameBase from a box name to get its index, so "IPV4Input3" gives 3, and rebuilds
        /// names from that index to move focus.
        /// </summary>
        const string _ipv4NameOne = "IPV4Input1";
        const string _ipv4NameTwo = "IPV4Input2";
        const string _ipv4NameThree = "IPV4Input3";
        const string _ipv4NameFour = "IPV4Input4";
        const string _ipv4NameBase = "IPV4Input";//输入法IPv4控件BaseName
        /// <summary>
        /// Accepts four groups of one to three digits; it does not limit a group to 255, which
        /// AddInputIPV4 enforces only while typing.
        /// </summary>
        const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";//Ipv4地址校验
        const string _ipv4Left = "Left";
        const string _ipv4Right = "Right";
        const char _ipv4Separator = '.';//IPv4分隔符
        /// <summary>
        /// Box indexes run 1 to 4 and wrap at both ends; each box holds at most 3 characters and
        /// its typed value is clamped to 255.
        /// </summary>
        const int _ipv4InputNumberMax = 4;
        const int _ipv4InputNumberMin = 1;
        const int _ipv4ValueMaxLength = 3;
        const int _ipv4ValueMax = 255;
        const int _ipv4ValueMin = 0;
        /// <summary>
        /// 关闭窗体类型
        /// </summary>
        enum CloseButtonType
        {
            /// <summary>
            /// CloseWindow turns Cancel into DialogResult false and Confirm into DialogResult true.
            /// </summary>
            Cancel,
            Confirm
        }

        /// <summary>
        /// 输入框变化表达式类型
        /// </summary>
        enum KeyboardPattern
        {
            /// <summary>
            /// 只数字
            /// </summary>
            OnlyDigital,
            /// <summary>
            /// 密码
            /// </summary>      
            OnlyDigitalPassWord,
            /// <summary>
            /// 范围
            /// </summary>
            Range,
            /// <summary>
            /// IPV4 uses four boxes, UnitValue and Time use one box with a unit list, UnitRange
            /// uses a min and a max box, and SpaceAreaSize uses three boxes; the other patterns use
            /// InputBox.
            /// </summary>
            IPV4,
            UnitValue,
            UnitRange,
            Time,
            SpaceAreaSize
        }

        /// <summary>
        /// 软键盘提示类型
        /// </summary>
        private string HintType { get; set; }
        /// <summary>
        /// 软键盘提示数据
        /// </summary>
        private string HintInfo { get; set; }

        /// <summary>
        /// 是否显示提示按钮
        /// </summary>
        public bool IsShowHint { get; set; }

        /// <summary>
        /// 显示提示
        /// </summary>
        public ICommand ShowHintCommand { get; set; }

        /// <summary>
        /// 密码检测集合
        /// </summary>
        private List<string> CheckPasswords { get; set; }
        /// <summary>
        /// 返回的结果值
        /// </summary>
        public string ReturnValue => CurrentValue;
        /// <summary>
        /// 返回的时间单位结果值
        /// </summary>
        public CustomTimeSpan TimeKeyboardReturnValue { get; private set; }
        /// <summary>
        /// 返回的范围单位结果值
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }

        /// <summary>
        /// 范围上限值
        /// </summary>
        public string UnitRangeMaxValue { get; set; }

        /// <summary>
        /// 范围下限值
        /// </summary>
        public string UnitRangeMinValue { get; set; }

        /// <summary>
        /// 范围界限单位值
        /// </summary>
        public string UnitRangeUnitValue { get; set; }
        /// <summary>
        /// 当前输入值
        /// </summary>
        string CurrentValue { get; set; }
        /// <summary>
        /// 当前输入范围
        /// </summary>
        public ValueRangeType KeyboardValueRange { get; set; }
        /// <summary>
        /// 场地尺寸
        /// </summary>
        public SpaceAreaSize SpaceAreaSizeValue { get; set; }
        /// <summary>
        /// 保留的小数位数
        /// </summary>
        int Accuracy { get; set; }
        /// <summary>
        /// 有效指数
        /// </summary>
        bool IsEnableExp { get; set; }
        /// <summary>
        /// 允许输入零，负数
        /// </summary>
        bool IsEnableNegative { get; set; }
        /// <summary>
        /// 可输入的范围描述
        /// </summary>
        string RangeDes { get; set; }
        /// <summary>
        /// 显示的标题
        /// </summary>
        object KeyboardTitle { get; set; }

        /// <summary>
        /// Assigning through CurrentPattern runs PatternLoad, so constructors set every field
        /// PatternLoad reads (RangeDes, IsEnableExp, IsEnableNegative, KeyboardValueRange,
        /// KeyboardTitle, HintInfo) before they assign the pattern.
        /// </summary>
        KeyboardPattern _currentPattern;
        /// <summary>
        /// 当前样式
        /// </summary>
        KeyboardPattern CurrentPattern
        {
            get => _currentPattern;
            set
            {
                _currentPattern = value;
                // Runs on every assignment, so setting the pattern twice reapplies the key states
                // and title a second time.
                PatternLoad();
            }
        }
        /// <summary>
        /// 是否为显示密码样式
        /// </summary>
        bool IsPassWord { get; set; }
        /// <summary>
        /// 是否可以为空
        /// </summary>
        bool IsCanEmpty { get; set; }
        /// <summary>
        /// 是否加密
        /// </summary>
        bool IsEncrypt = true;
        /// <summary>
        /// 输入长度 
        /// </summary>
        int MaxLength { get; set; } = 16;
        #endregion

        #region 构造函数

        /// <summary>
        /// Each public constructor chains here, so the markup is built before any named control is
        /// used, and the Loaded handler is attached once per window.
        /// </summary>
        private DigitalKeyboardOld(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            // Must come first: the constructors below touch Dot, UnitListComBox and the range and
            // size boxes, which exist only after the markup is loaded.
            InitializeComponent();
            // Event wiring waits for Loaded because the handlers attached depend on the pattern
            // that the calling constructor sets afterwards.
            Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// 范围键盘
        /// </summary>
        /// <param name="title"></param>
        /// <param name="keyboardValueRange"></param>
        /// <param name="currentValue"></param>
        public DigitalKeyboardOld(object title, ValueRangeType keyboardValueRange, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isCanEmpty = false, string hintType = "") : this(false)
        {
            CurrentValue = currentValue;
            KeyboardValueRange = keyboardValueRange;
            // Built before CurrentPattern is set because PatternLoad copies RangeDes into KBRange
            // for the Range pattern.
            RangeDes = keyboardValueRange.ToDecimalString(6);
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            IsCanEmpty = isCanEmpty;
            // Rounds the starting value to Accuracy before it is shown; with Accuracy 0 it
            // disables the dot key instead, and PatternLoad for Range leaves Dot untouched, so
            // that stays in force.
            FormatCurrentValue();
            CurrentPattern = KeyboardPattern.Range;
            // A non-empty hint type turns on the hint button and its command; ShowHint opens a
            // window only for "AltitudeDiff", so any other type gives a button that does nothing.
            if (!string.IsNullOrEmpty(hintType))
            {
                IsShowHint = true;
                HintType = hintType;
                ShowHintCommand = new RelayCommand(ShowHint);
            }
        }

        private void ShowHint()
        {
            if (HintType == "AltitudeDiff")
            {
                HeadHeightHintWindow hintWindow = new HeadHeightHintWindow(AltitudeTipInfoType.AltitudeDiff);
                // Opened modally, so the keyboard waits until the hint window closes.
                hintWindow.ShowDialog();
            }
        }

        public DigitalKeyboardOld(object title, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isPassWord = false, bool isEnableNegative = true, bool isCanEmpty = false, List<string> checkPasswords = null, bool isEncrypt = true, string hintInfo = "") : this(false)
        {
            CurrentValue = currentValue;
            KeyboardTitle = title;
            IsPassWord = isPassWord;
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            IsEnableNegative = isEnableNegative;
            IsCanEmpty = isCanEmpty;
            // This is the only constructor that sets HintInfo; PatternLoad shows it as the error
            // prompt in place of the language resource text, so it has to be set before
            // CurrentPattern.
            HintInfo = hintInfo;
            // With Accuracy 0 this disables Dot, and the OnlyDigital branch of PatternLoad does
            // not enable it again.
            FormatCurrentValue();
            if (IsPassWord)
            {
                // In password mode CurrentValue keeps the real digits while InputBox only shows
                // masks, and CheckResult later compares CurrentValue, or its hash, with
                // CheckPasswords.
                CurrentPattern = KeyboardPattern.OnlyDigitalPassWord;
                CheckPasswords = checkPasswords;
                // IsEncrypt only matters in password mode, so it is assigned here; otherwise it
                // keeps its default of true.
                IsEncrypt = isEncrypt;
            }
            else
            {
                CurrentPattern = KeyboardPattern.OnlyDigital;
            }
        }

        public DigitalKeyboardOld(object title, string value) : this(false)
        {
            KeyboardTitle = title;
            CurrentValue = value;

            Regex regex = new Regex(_ipv4AddressCheck);

            if (!regex.IsMatch(CurrentValue))
            {
                CurrentValue = _ipv4DefauleValue;
            }
            CurrentPattern = KeyboardPattern.IPV4;
        }

        public DigitalKeyboardOld(object title, CustomTimeSpan currentValue, bool isCanChangeUnit = true) : this(false)
        {
            KeyboardTitle = title;
            KeyboardValueRange = new ValueRangeType(1, Double.NaN, string.Empty, true, true, Double.NaN);
            if (currentValue != null)
            {
                CurrentValue = currentValue.TimeValue.ToString();
                // When the unit may change, the list comes from TimeUnit.GetTypeList for the
                // current unit; otherwise the list holds only the current unit, so the user cannot
                // pick another.
                if (isCanChangeUnit)
                {
                    UnitListComBox.ItemsSource = TimeUnit.GetTypeList(currentValue.TimeUnitID);
                }
                else
                {
                    UnitListComBox.ItemsSource = new List<TimeUnit> { currentValue.TimeUnit };
                }
            }

            // A missing value or an unknown unit makes seconds the selected unit; TimeConfirm also
            // falls back to seconds when nothing is selected.
            if (currentValue == null || currentValue.TimeUnit.IsUnknown())
            {
                UnitListComBox.SelectedItem = TimeUnit.Second;
            }
            else
            {
                UnitListComBox.SelectedItem = currentValue.TimeUnit;
            }
            CurrentPattern = KeyboardPattern.Time;
        }

        public DigitalKeyboardOld(object title, KeyboardUnitRange keyboardValue, ValueRangeType keyboardValueRange, int accuracy = -1, bool isEnableExp = false) : this(false)
        {
            // Accuracy is set first because both FormatLimitValue overloads below read it.
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            // Rounds the allowed bounds to Accuracy, or disables Dot when Accuracy is 0, before
            // RangeDes is built from the range.
            KeyboardValueRange = FormatLimitValue(keyboardValueRange);
            RangeDes = keyboardValueRange.ToDecimalString(6);
            // Because this result is non-null after construction, Confirm checks the typed min and
            // max against KeyboardValueRange before accepting them.
            RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            RangeSpanMinInput.Text = RangeUnitKeyBoardReturnValue.Lower.ToString();
            RangeSpanMaxInput.Text = RangeUnitKeyBoardReturnValue.Upper.ToString();
            CurrentPattern = KeyboardPattern.UnitRange;
        }

        public DigitalKeyboardOld(object title, MaterialDesignThemesBase.SpaceAreaSize spaceAreaSize, string unit) : this(false)
        {
            KeyboardTitle = title;
            SpaceAreaSizeLong.Text = spaceAreaSize.Long.ToString();
            SpaceAreaSizeWidth.Text = spaceAreaSize.Width.ToString();
            SpaceAreaSizeHeight.Text = spaceAreaSize.Height.ToString();
            // The unit is only displayed; Confirm builds the result with the unit "mm", not with
            // this text.
            SpaceAreaSizeUnit.Text = unit;
            CurrentPattern = KeyboardPattern.SpaceAreaSize;
        }

        /// <summary>
        /// 为输入框和键盘绑定键盘操作事件
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Attaches the key and focus handlers for the boxes of the current pattern and puts
            // the focus in the first one.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    InputBoxInit();
                    // A non-empty starting value is shown blue and fully selected, so the first
                    // digit typed replaces it; AddInputSingle deletes the selection and resets the
                    // colour.
                    if (InputBox != null && !string.IsNullOrEmpty(InputBox.Text))
                    {
                        InputBox.Foreground = (Brush)(new BrushConverter().ConvertFromString("#0053DE"));
                        InputBox.SelectAll();
                    }
                    break;
                case KeyboardPattern.IPV4:
                    IPV4InputInit();
                    break;
                case KeyboardPattern.UnitValue:
                case KeyboardPattern.Time:
                    UnitValueInputInit();
                    break;
                case KeyboardPattern.SpaceAreaSize:
                    SpaceAreaSizeInputInit();
                    break;
                case KeyboardPattern.UnitRange:
                    UnitRangeInputInit();
                    // Only the min box gets the blue, selected start; the max box relies on
                    // UnitRangeInputGotFocus to select its text when it gets focus.
                    if (RangeSpanMinInput != null && !string.IsNullOrEmpty(RangeSpanMinInput.Text))
                    {
                        RangeSpanMinInput.Foreground = (Brush)(new BrushConverter().ConvertFromString("#0053DE")); ;
                        RangeSpanMinInput.SelectAll();
                    }
                    break;
                default:
                    break;
            }
        }

        private void UnitRangeInputInit()
        {
            // Both boxes share one key handler and one focus handler; which box an edit goes to is
            // decided later from IsFocused.
            RangeSpanMinInput.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMaxInput.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMinInput.GotFocus += UnitRangeInputGotFocus;
            RangeSpanMaxInput.GotFocus += UnitRangeInputGotFocus;
            RangeSpanMinInput.Focus();

            // MaxLength (16 by default) is read by AddInputSingle, which enforces it for text set
            // in code as well as for typed text.
            RangeSpanMinInput.MaxLength = MaxLength;
            RangeSpanMaxInput.MaxLength = MaxLength;
        }

        private void SpaceAreaSizeInputInit()
        {
            // The size boxes reuse UnitRangeInputGotFocus, which selects all text on every focus
            // and hides the error prompt.
            SpaceAreaSizeLong.PreviewKeyDown += EIBPreviewKeyDown;
            SpaceAreaSizeWidth.PreviewKeyDown += EIBPreviewKeyDown;
            SpaceAreaSizeHeight.PreviewKeyDown += EIBPreviewKeyDown;
            SpaceAreaSizeLong.GotFocus += UnitRangeInputGotFocus;
            SpaceAreaSizeWidth.GotFocus += UnitRangeInputGotFocus;
            SpaceAreaSizeHeight.GotFocus += UnitRangeInputGotFocus;
            SpaceAreaSizeLong.Focus();

            SpaceAreaSizeLong.MaxLength = MaxLength;
            SpaceAreaSizeWidth.MaxLength = MaxLength;
            SpaceAreaSizeHeight.MaxLength = MaxLength;
        }


        private void UnitValueInputInit()
        {
            UnitValueInput.PreviewKeyDown += EIBPreviewKeyDown;
            // EIBGotFocus detaches itself after the first focus, so only the first focus selects
            // the whole value.
            UnitValueInput.GotFocus += EIBGotFocus;
            UnitValueInput.Text = CurrentValue;
            UnitValueInput.Focus();
        }

        private void IPV4InputInit()
        {
            IPV4Input1.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input2.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input3.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input4.PreviewKeyDown += EIBPreviewKeyDown;
            IPV4Input1.GotFocus += IPV4InputGotFocus;
            IPV4Input2.GotFocus += IPV4InputGotFocus;
            IPV4Input3.GotFocus += IPV4InputGotFocus;
            IPV4Input4.GotFocus += IPV4InputGotFocus;
            string[] currentValueList = CurrentValue.Split('.');
            IPV4Input1.Text = currentValueList[0];
            IPV4Input2.Text = currentValueList[1];
            IPV4Input3.Text = currentValueList[2];
            IPV4Input4.Text = currentValueList[3];

            IPV4Input1.GotFocus += IPV4InputGotFocus;
            IPV4Input2.GotFocus += IPV4InputGotFocus;
            IPV4Input3.GotFocus += IPV4InputGotFocus;
            IPV4Input4.GotFocus += IPV4InputGotFocus;

            IPV4Input1.Focus();
        }

        /// <summary>
        /// Attaches the key handler and the one-shot focus handler, then fills InputBox from
        /// CurrentValue.
        /// </summary>
        private void InputBoxInit()
        {
            InputBox.PreviewKeyDown += EIBPreviewKeyDown;
            InputBox.GotFocus += EIBGotFocus;
            if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                string disPlayText = string.Empty;
                // One mask per character, so a four-digit PIN shows four dots while CurrentValue
                // holds the digits.
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    disPlayText += _replaceSymbol;
                }
                InputBox.Text = disPlayText;
            }
            else
            {
                InputBox.Text = CurrentValue.ToString();
            }

            InputBox.Focus();

            // Caps the length that AddInputSingle will allow in InputBox.
            InputBox.MaxLength = MaxLength;
        }


        #endregion

        #region 通用方法       
        /// <summary>
        /// 样式加载
        /// </summary>
        void PatternLoad()
        {
            // Enables or disables the sign, exponent and dot keys and shows the panel for the
            // current pattern; keys not touched in a branch keep their state from the markup or
            // from FormatCurrentValue.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                    ExpButton.IsEnabled = IsEnableExp;
                    PlusOrMinus.IsEnabled = IsEnableNegative;
                    break;
                case KeyboardPattern.OnlyDigitalPassWord:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    // With Dot disabled, DotHandler inserts nothing in password mode, so a PIN
                    // stays digits only.
                    Dot.IsEnabled = false;
                    break;
                case KeyboardPattern.Range:
                    KBRange.Text = RangeDes;
                    ExpButton.IsEnabled = IsEnableExp;
                    // A lower bound of zero or more disables the sign key; a negative lower bound
                    // leaves it as the markup set it.
                    if (KeyboardValueRange.LowerValue >= 0)
                        PlusOrMinus.IsEnabled = false;
                    break;
                case KeyboardPattern.IPV4:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    Dot.IsEnabled = true;
                    IPV4Box.Visibility = Visibility.Visible;
                    break;
                case KeyboardPattern.Time:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    UnitBox.Visibility = Visibility.Visible;
                    Dot.IsEnabled = false;
                    break;
                case KeyboardPattern.UnitValue:
                    ExpButton.IsEnabled = false;
                    UnitBox.Visibility = Visibility.Visible;
                    Dot.IsEnabled = true;
                    break;
                case KeyboardPattern.UnitRange:
                    // The min/max panel replaces the single input box in this mode.
                    NormalInputBox.Visibility = Visibility.Collapsed;
                    KBRange.Text = RangeDes;
                    ExpButton.IsEnabled = IsEnableExp;
                    if (KeyboardValueRange.LowerValue >= 0)
                        PlusOrMinus.IsEnabled = false;
                    RangeSpanBox.Visibility = Visibility.Visible;
                    break;
                case KeyboardPattern.SpaceAreaSize:
                    PlusOrMinus.IsEnabled = false;
                    ExpButton.IsEnabled = false;
                    SpaceAreaSize.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
            // The title may be a string or any other object. Non-strings use ToString, and a null
            // title leaves the title empty.
            if (!Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock lanTextblock = new TextBlock { Text = KeyboardTitle.ToString() };
                Title = lanTextblock.Text;
            }
            else
            {
                Title = KeyboardTitle?.ToString();
            }

            // The default error prompt comes from the language resource key
            // "LAN_PleaseEnterCorrecValue" unless HintInfo was given.
            var lanReourceKeyboard = LanguageHelper.LanguageResource;

            //提示
            if (string.IsNullOrEmpty(HintInfo))
            {
                txbErrorPrompt.Text = lanReourceKeyboard["LAN_PleaseEnterCorrecValue"].ToString();
            }
            else
            {
                txbErrorPrompt.Text = HintInfo;
            }

            // Borderless transparent window settings are applied each time PatternLoad runs.
            Background = Brushes.Transparent;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
        }

        /// <summary>
        /// 保留小数位数变化
        /// <param name="value">变化前</param>
        /// <param name="accuracy">保留位数</param>
        /// </summary>
        private string RoundCurrentValue(string value, int accuracy)
        {
            // An accuracy of -1 means no rounding and returns the value unchanged. Otherwise a
            // number with more decimal digits than accuracy, as counted by DecimalDigitsRound, is
            // replaced by its rounded text; a number within the limit keeps its own text with no
            // padding.
            if (accuracy != -1)
            {
                if (Double.TryParse(value, out double currentValue))
                {
                    int dataDigits = DecimalDigitsRound.GetDataDigits(currentValue);
                    if (dataDigits > accuracy)
                    {
                        value = DecimalDigitsRound.Round(currentValue, accuracy);
                    }
                }
                else
                {
                    // An unparseable value, including an empty one, becomes empty whenever an
                    // accuracy is set.
                    value = string.Empty;
                }
            }
            return value;
        }

        /// <summary>
        /// 格式化当前值
        /// </summary>
        private void FormatCurrentValue()
        {
            // -1 leaves CurrentValue as given; 0 disables the dot key but does not round
            // CurrentValue, so "12.5" stays "12.5" until confirmation; any other value rounds
            // CurrentValue now.
            switch (Accuracy)
            {
                case -1:
                    break;
                case 0:
                    Dot.IsEnabled = false;
                    break;
                default:
                    CurrentValue = RoundCurrentValue(CurrentValue, Accuracy);
                    break;
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="closeButtonType"></param>
        void CloseWindow(CloseButtonType closeButtonType)
        {

            // Setting DialogResult gives ShowDialog its return value: false for cancel, true for
            // confirm.
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    DialogResult = false;
                    Close();
                    break;
                case CloseButtonType.Confirm:
                    DialogResult = true;
                    Close();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Input键盘操作

        /// <summary>
        /// 单位范围输入框获取焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnitRangeInputGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all on each focus makes the next digit replace the box's text, and hiding
            // the prompt clears an earlier validation error.
            TextBox textBox = sender as TextBox;
            textBox.SelectAll();
            ErrorPromptText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// IPV4输入框获取焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPV4InputGotFocus(object sender, RoutedEventArgs e)
        {
            // Runs when AddInputIPV4 moves focus to another box, so digits typed after the move
            // replace that box's value.
            TextBox textBox = sender as TextBox;
            textBox.SelectAll();
            ErrorPromptText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 窗口获取焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            textBox.SelectAll();
            // Detaching here makes the select-all happen only on the first focus; later focus
            // changes keep the user's caret.
            textBox.GotFocus -= EIBGotFocus;
            ErrorPromptText.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 键盘以及控件的监听事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Turns a physical key into the same content an on-screen button carries: digit and
            // symbol strings, or an Image with a tag for Backspace, Enter and the arrows.
            object keyContent = null;
            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    keyContent = _zero;
                    break;
                case Key.D1:
                case Key.NumPad1:
                    keyContent = "1";
                    break;
                case Key.D2:
                case Key.NumPad2:
                    keyContent = "2";
                    break;
                case Key.D3:
                case Key.NumPad3:
                    keyContent = "3";
                    break;
                case Key.D4:
                case Key.NumPad4:
                    keyContent = "4";
                    break;
                case Key.D5:
                case Key.NumPad5:
                    keyContent = "5";
                    break;
                case Key.D6:
                case Key.NumPad6:
                    keyContent = "6";
                    break;
                case Key.D7:
                case Key.NumPad7:
                    keyContent = "7";
                    break;
                case Key.D8:
                case Key.NumPad8:
                    keyContent = "8";
                    break;
                case Key.D9:
                case Key.NumPad9:
                    keyContent = "9";
                    break;
                case Key.Decimal:
                case Key.OemPeriod:
                    keyContent = _dot;
                    break;
                // Every plus and minus key becomes the sign-toggle token; none of them inserts a
                // character.
                case Key.OemPlus:
                case Key.OemMinus:
                case Key.Subtract:
                case Key.Add:
                    keyContent = _plusSpritMinus;
                    break;
                // IdentifyKeyContent acts only on the "Enter" tag, so Backspace, Left and Right
                // typed on a physical keyboard end up with no effect here; their repeat behaviour
                // comes from the on-screen buttons in LeftButtonDown.
                case Key.Back:
                    Image backspace = new Image();
                    backspace.Tag = "Backspace";
                    keyContent = backspace;
                    break;
                case Key.Enter:
                    Image enter = new Image();
                    enter.Tag = "Enter";
                    keyContent = enter;
                    break;
                case Key.Left:
                    Image leftMove = new Image();
                    leftMove.Tag = "LeftMove";
                    keyContent = leftMove;
                    break;
                case Key.Right:
                    Image rightMove = new Image();
                    rightMove.Tag = "RightMove";
                    keyContent = rightMove;
                    break;

                // The E key maps to the exponent command, not to a literal letter.
                case Key.E:
                    keyContent = _expSymbol;
                    break;
                case Key.C:
                    keyContent = _cSymbol.ToUpper();
                    break;
                default:
                    break;
            }
            if (!Equals(keyContent, null))
            {
                IdentifyKeyContent(keyContent);
            }
            // Marking every key handled keeps the TextBox from inserting characters itself, so all
            // edits pass through these handlers and other keys are swallowed.
            e.Handled = true;
        }
        #endregion

        #region 控件主要行为操作
        /// <summary>
        /// 辨认键盘内容
        /// </summary>
        /// <param name="keyContent"></param>
        void IdentifyKeyContent(object keyContent)
        {
            // Exact type checks are used, so content must be a string or an Image itself; anything
            // else is ignored.
            if (keyContent.GetType() == typeof(string))
            {
                switch (keyContent.ToString())
                {
                    case _expSymbol:
                        ExpHandler();
                        break;
                    case _dot:
                        DotHandler();
                        break;
                    case _plusSpritMinus:
                        PlusSpritMinusHandler();
                        break;
                    // Matches the upper-cased _cSymbol from EIBPreviewKeyDown, or a button whose
                    // content is "C", and clears the box.
                    case "C":
                        RemoveAllHandler();
                        break;
                    default:
                        // Digits and any other string fall through to insertion at the caret of
                        // the box that fits the pattern.
                        AddInputStr(keyContent.ToString());
                        break;
                }
                // Any string key hides the error prompt from a failed confirm.
                ErrorPromptText.Visibility = Visibility.Collapsed;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                Image contentBoImage = keyContent as Image;
                switch (contentBoImage.Tag as string)
                {
                    // Enter, from the physical key or an Image button tagged "Enter", runs the
                    // same validation as the confirm button.
                    case "Enter":
                        Confirm();
                        break;
                }
            }
        }

        /// <summary>
        /// 往输入框中添加一个内容
        /// </summary>
        /// <param name="addStr"></param>
        void AddInputStr(string addStr)
        {
            // Sends the text to the box that fits the pattern: IPv4 and the multi-box patterns
            // pick their focused box, and the remaining patterns use InputBox.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                AddInputIPV4(addStr);
            }
            else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
            {
                AddInputSingle(addStr, UnitValueInput);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                AddInputUnitRangeInput(addStr);
            }
            else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
            {
                AddInputSpaceAreaSizeInput(addStr);
            }
            else
            {
                AddInputSingle(addStr, InputBox);
            }
        }

        private void AddInputSingle(string addStr, TextBox textBox)
        {
            // The caret is read before the selection is removed, and the selection is removed
            // starting at that caret position.
            int textBoxIndex = textBox.CaretIndex;
            // Resets the colour from the "CommonTextNameColor" resource, clearing the blue start
            // or red error colour once editing begins.
            textBox.Foreground = (Brush)System.Windows.Application.Current.Resources["CommonTextNameColor"];
            //如果有部分选中，则先删除
            if (!textBox.SelectedText.Equals(string.Empty))
            {
                int selectedTextLength = textBox.SelectedText.Length;
                textBox.Text = textBox.Text.Remove(textBoxIndex, selectedTextLength);
            }
            //如果有最大长度，则截取添加字符串
            if (textBox.MaxLength != 0)
            {
                if (textBox.Text.Length < textBox.MaxLength)
                {
                    int remainingCanLength = textBox.MaxLength - textBox.Text.Length;
                    if (textBox.Text.Contains(_dot))
                    {
                        // The dot is not counted against the limit. With MaxLength 6 and text
                        // "12345", remaining is 1, so ".E+" is cut to "."; with "123.4", remaining
                        // becomes 1 + 1 = 2, so "E+" fits. A full text returns at once, whatever
                        // it contains.
                        remainingCanLength++;
                    }
                    if (addStr.Length > remainingCanLength)
                    {
                        addStr = addStr.Remove(remainingCanLength);
                    }
                }
                else
                {
                    return;
                }
            }
            if (CurrentPattern == KeyboardPattern.Range)
            {
                // A lone "0" is replaced by the first digit, so typing 5 gives "5" rather than
                // "05"; a dot or exponent is appended instead, giving "0." or "0.E+".
                if (textBox.Text == "0" && !addStr.Contains(_ESymbol) && addStr != _dot)
                {
                    textBox.Text = addStr;
                }
                else
                {
                    textBox.Text = textBox.Text.Insert(textBoxIndex, addStr);
                }
            }
            else if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                string disPlayAddText = string.Empty;
                for (int i = 0; i < addStr.Length; i++)
                {
                    disPlayAddText += _replaceSymbol;
                }
                // CurrentValue and the masked text get the same insert at the same index, which
                // keeps each real digit under its mask for later deletes and for the final check.
                CurrentValue = CurrentValue.Insert(textBoxIndex, addStr);
                textBox.Text = textBox.Text.Insert(textBoxIndex, disPlayAddText);
            }
            else
            {
                textBox.Text = textBox.Text.Insert(textBoxIndex, addStr);
            }
            // Places the caret just after the inserted text.
            textBox.CaretIndex = textBoxIndex + addStr.Length;
        }

        private void AddInputUnitRangeInput(string addStr)
        {
            // If neither box has focus, text goes to the max box.
            if (RangeSpanMinInput.IsFocused)
            {
                AddInputSingle(addStr, RangeSpanMinInput);
            }
            else
            {
                AddInputSingle(addStr, RangeSpanMaxInput);
            }
        }

        private void AddInputSpaceAreaSizeInput(string addStr)
        {
            // If no size box has focus, the text is dropped.
            if (SpaceAreaSizeLong.IsFocused)
            {
                AddInputSingle(addStr, SpaceAreaSizeLong);
            }
            else if (SpaceAreaSizeHeight.IsFocused)
            {
                AddInputSingle(addStr, SpaceAreaSizeHeight);
            }
            else if (SpaceAreaSizeWidth.IsFocused)
            {
                AddInputSingle(addStr, SpaceAreaSizeWidth);
            }
        }

        void AddInputIPV4(string addStr)
        {
            List<TextBox> inputBoxes = GetIPV4InputBoxes();
            // Uses the focused box, or the fourth box when none has focus.
            TextBox orderTextBox = inputBoxes.FirstOrDefault(p => p.IsFocused);
            if (orderTextBox == null)
            {
                orderTextBox = inputBoxes.FirstOrDefault(p => p.Name == _ipv4NameFour);
            }
            int currentIndex = Convert.ToInt32(orderTextBox.Name.Replace(_ipv4NameBase, string.Empty));
            // Only a single digit is inserted; dot, Left, Right and the carriage return only move
            // focus below.
            Regex regex = new Regex(@"^(\d){1}$");
            if (regex.IsMatch(addStr))
            {
                int textBoxIndex = orderTextBox.CaretIndex;
                if (orderTextBox.SelectedText != string.Empty)
                {
                    int selectedTextLength = orderTextBox.SelectedText.Length;
                    orderTextBox.Text = orderTextBox.Text.Remove(textBoxIndex, selectedTextLength);
                }
                // Digits are added only while the box has fewer than 3 characters, counted after
                // any selection is removed.
                if (orderTextBox.Text.Length < _ipv4ValueMaxLength)
                {
                    // Parsing drops leading zeros and caps the value: "0" then 5 gives "5", and
                    // "26" then 0 gives 260, which is stored as "255".
                    int ipvxValue = Convert.ToInt32(orderTextBox.Text.Insert(textBoxIndex, addStr));
                    if (ipvxValue > _ipv4ValueMax)
                    {
                        ipvxValue = _ipv4ValueMax;
                    }
                    orderTextBox.Text = ipvxValue.ToString();
                    orderTextBox.CaretIndex = textBoxIndex + addStr.Length;
                }
            }

            // Moves right after a dot, Right, the carriage return, or a digit that makes the box 3
            // characters long; from box 4 it wraps to box 1.
            if (addStr == _dot || addStr == _ipv4Right || (regex.IsMatch(addStr) && orderTextBox.Text.Length == _ipv4ValueMaxLength) || addStr == _enterSymbol)
            {
                if (currentIndex < _ipv4InputNumberMax)
                {
                    currentIndex++;
                }
                else if (currentIndex == _ipv4InputNumberMax)
                {
                    currentIndex = _ipv4InputNumberMin;
                }
                inputBoxes.FirstOrDefault(p => p.Name == (_ipv4NameBase + currentIndex.ToString()))?.Focus();
            }
            else if (addStr == _ipv4Left)
            {
                // Left moves one box back and wraps from box 1 to box 4.
                if (currentIndex > _ipv4InputNumberMin)
                {
                    currentIndex--;
                }
                else if (currentIndex == _ipv4InputNumberMin)
                {
                    currentIndex = _ipv4InputNumberMax;
                }
                inputBoxes.FirstOrDefault(p => p.Name == (_ipv4NameBase + currentIndex.ToString()))?.Focus();
            }
        }

        /// <summary>
        /// 根据键盘所在的位置删除输入框中的文本
        /// </summary>
        void SubtractInputStr(TextBox textBox)
        {
            // With no selection, deletes the character before the caret; with a selection, deletes
            // it from the caret on. In password mode CurrentValue gets the same delete, so digits
            // and masks stay aligned.
            int textBoxIndex = textBox.CaretIndex;
            if (textBox.SelectedText.Equals(string.Empty))
            {
                if (textBoxIndex > 0)
                {
                    textBox.Text = textBox.Text.Remove(textBoxIndex - 1, 1);
                    if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
                        CurrentValue = CurrentValue.Remove(textBoxIndex - 1, 1);
                    textBox.CaretIndex = textBoxIndex - 1;
                }
            }
            else
            {
                int selectedTextLength = textBox.SelectedText.Length;
                textBox.Text = textBox.Text.Remove(textBoxIndex, selectedTextLength);
                if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
                    CurrentValue = CurrentValue.Remove(textBoxIndex, selectedTextLength);
                textBox.CaretIndex = textBoxIndex;
            }

            //ipv4格式校验
            if (CurrentPattern == KeyboardPattern.IPV4 && textBox.Text == string.Empty)
            {
                textBox.Text = 0.ToString();
                textBox.CaretIndex = textBox.CaretIndex + 1;
            }
        }


        /// <summary>
        /// 与UI线程交互
        /// </summary>
        /// <param name="token"></param>
        void SubtractInputStrInMainThread(CancellationToken token)
        {
            //初始化移动步长
            int intervalStep = 50;
            //初始化移动时间(ms)
            int intervalTime = 200;

            // Runs on a worker thread started by LeftButtonDown; the controls are read and changed
            // only inside Dispatcher.Invoke.
            string inputStr = string.Empty;
            TextBox textBox = InputBox;
            // The target box is picked once, at press time, so holding Backspace keeps deleting in
            // that box even if focus moves.
            Dispatcher.Invoke(() =>
            {
                if (CurrentPattern == KeyboardPattern.IPV4)
                {
                    List<TextBox> inputBoxes = GetIPV4InputBoxes();
                    textBox = inputBoxes.FirstOrDefault(p => p.IsFocused) ?? inputBoxes.FirstOrDefault(p => p.Name == _ipv4NameFour);
                }
                else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
                {
                    textBox = UnitValueInput;
                }
                else if (CurrentPattern == KeyboardPattern.UnitRange)
                {
                    textBox = GetUnitRangeFoucsTextBox();
                }
                else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
                {
                    textBox = GetSpaceAreaSizeTextBox();
                }
            });
            // Repeats until mouse-up cancels the token. The pauses shrink by 50 ms from 200: 200,
            // 150, 100, then 50 ms for every later delete.
            while (true)
            {
                Dispatcher.Invoke(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        // This return leaves only the dispatched lambda; the loop exits on the
                        // token check that follows.
                        return;
                    }
                    SubtractInputStr(textBox);
                    inputStr = textBox.Text;
                    // Stops by itself once the box is empty. An IPv4 box is refilled with "0"
                    // right away, so in that mode only the button release stops it.
                    if (inputStr.Equals(string.Empty))
                        removeKeyTokenSource.Cancel();
                });
                if (token.IsCancellationRequested)
                    return;
                Thread.Sleep(intervalTime);
                if (intervalTime > 50)
                    intervalTime -= intervalStep;
            }
        }

        /// <summary>
        /// A new source is created on each Backspace press and cancelled by LeftButtonUp or by the
        /// loop when the box empties.
        /// </summary>
        CancellationTokenSource removeKeyTokenSource;
        /// <summary>
        /// 左移时间
        /// </summary>
        /// <param name="token"></param>
        void LeftMoveCareIndexThread(CancellationToken token)
        {
            //初始化移动步长
            int intervalStep = 50;
            //初始化移动时间(ms)
            int intervalTime = 200;
            // Holding Left moves the caret one place per tick, with the same 200, 150, 100, 50 ms
            // pauses as Backspace; in IPv4 mode each tick moves focus one box left, cycling
            // through the boxes.
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (CurrentPattern == KeyboardPattern.IPV4)
                    {
                        AddInputIPV4(_ipv4Left);
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
                    {
                        textBox = UnitValueInput;
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex--;
                        }
                        // Stops by itself once the caret reaches the start; if it already starts
                        // there, the first tick cancels.
                        if (textBox.CaretIndex == 0)
                            leftMoveCareIndexTokenSource.Cancel();
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitRange)
                    {
                        textBox = GetUnitRangeFoucsTextBox();
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex--;
                        }
                        if (textBox.CaretIndex == 0)
                            leftMoveCareIndexTokenSource.Cancel();
                    }
                    else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
                    {
                        textBox = GetSpaceAreaSizeTextBox();
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex--;
                        }
                        if (textBox.CaretIndex == 0)
                            leftMoveCareIndexTokenSource.Cancel();
                    }
                    else
                    {
                        if (textBox.CaretIndex > 0)
                        {
                            textBox.CaretIndex--;
                        }
                        if (textBox.CaretIndex == 0)
                            leftMoveCareIndexTokenSource.Cancel();
                    }
                });
                if (token.IsCancellationRequested)
                    return;
                Thread.Sleep(intervalTime);
                if (intervalTime > 50)
                    intervalTime -= intervalStep;
            }
        }

        /// <summary>
        /// Recreated on each Left press and cancelled by LeftButtonUp or when the caret reaches the
        /// start.
        /// </summary>
        CancellationTokenSource leftMoveCareIndexTokenSource;

        /// <summary>
        /// 右移时间
        /// </summary>
        /// <param name="token"></param>
        void RightMoveCareIndexThread(CancellationToken token)
        {
            //初始化移动步长
            int intervalStep = 50;
            //初始化移动时间(ms)
            int intervalTime = 200;
            // Holding Right moves the caret one place per tick, or in IPv4 mode moves focus one
            // box right.
            TextBox textBox = InputBox;
            while (true)
            {
                Dispatcher.Invoke(() =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    if (CurrentPattern == KeyboardPattern.IPV4)
                    {
                        AddInputIPV4(_ipv4Right);
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
                    {
                        textBox = UnitValueInput;
                        textBox.CaretIndex++;
                    }
                    else if (CurrentPattern == KeyboardPattern.UnitRange)
                    {
                        textBox = GetUnitRangeFoucsTextBox();
                        textBox.CaretIndex++;
                    }
                    else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
                    {
                        textBox = GetSpaceAreaSizeTextBox();
                        textBox.CaretIndex++;
                    }
                    else
                    {
                        textBox.CaretIndex++;
                    }
                    // Stops by itself once the caret reaches the end of the box's text.
                    if (textBox.CaretIndex == textBox.Text.Length)
                        rightMoveCareIndexTokenSource.Cancel();
                });
                if (token.IsCancellationRequested)
                    return;
                Thread.Sleep(intervalTime);
                if (intervalTime > 50)
                    intervalTime -= intervalStep;
            }
        }

        /// <summary>
        /// Recreated on each Right press and cancelled by LeftButtonUp or when the caret reaches
        /// the end.
        /// </summary>
        CancellationTokenSource rightMoveCareIndexTokenSource;
        /// <summary>
        /// 添加小数点
        /// </summary>
        private void DotHandler()
        {
            // Allows at most one dot per box, and only while Dot is enabled, so Accuracy 0 or the
            // password and time patterns block it. In IPv4 mode the dot is always passed on to
            // move to the next box.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;
                case KeyboardPattern.UnitValue:
                case KeyboardPattern.Time:
                    if (Dot.IsEnabled && !UnitValueInput.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;
                case KeyboardPattern.SpaceAreaSize:
                    // Checks the focused size box, or Width when none has focus, while
                    // AddInputSpaceAreaSizeInput then adds to a box only if one has focus.
                    if (Dot.IsEnabled && !GetSpaceAreaSizeTextBox().Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;
                case KeyboardPattern.UnitRange:
                    TextBox unitInputBox = RangeSpanMinInput;
                    if (RangeSpanMaxInput.IsFocused)
                    {
                        unitInputBox = RangeSpanMaxInput;
                    }
                    if (Dot.IsEnabled && !unitInputBox.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;
                case KeyboardPattern.IPV4:
                    AddInputIPV4(_dot);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 添加指数表达式
        /// </summary>
        private void ExpHandler()
        {
            // In UnitRange mode the focused box is used and in all other patterns InputBox;
            // PatternLoad disables ExpButton for every pattern except OnlyDigital, Range and
            // UnitRange, so only those can reach the insert.
            TextBox expTextBox = CurrentPattern == KeyboardPattern.UnitRange ? GetUnitRangeFoucsTextBox() : InputBox;
            // Allows one exponent per box.
            if (ExpButton.IsEnabled && !expTextBox.Text.Contains(_eSymbol.ToUpper()))
            {
                if (!expTextBox.Text.Contains(_dot))
                {
                    AddInputStr(_dotEPlus);
                }
                else
                {
                    AddInputStr(_EPlus);
                }
            }
        }

        /// <summary>
        /// 添加正负符号
        /// </summary>
        private void PlusSpritMinusInstert(TextBox orderTextBox)
        {
            // Does nothing while the sign key is disabled. Otherwise a selection is deleted first,
            // and the sign that changes depends on whether the caret is after the exponent marker.
            if (PlusOrMinus.IsEnabled)
            {
                int textBoxIndex = orderTextBox.CaretIndex;
                //如果有文本被选中，则先删除文本
                if (!orderTextBox.SelectedText.Equals(string.Empty))
                {
                    int slectedTextLength = orderTextBox.SelectedText.Length;
                    orderTextBox.Text = orderTextBox.Text.Remove(textBoxIndex, slectedTextLength);
                }
                string preStr = orderTextBox.Text.Substring(0, textBoxIndex);
                // Only the text before the caret is checked, so with the caret before "E" the sign
                // of the mantissa changes, and after it the sign of the exponent.
                if (preStr.Contains(_eSymbol.ToUpper()))
                {
                    int flagIndex = orderTextBox.Text.IndexOf(_eSymbol.ToUpper());
                    string rightStr = orderTextBox.Text.Substring(flagIndex + 1);
                    string leftStr = orderTextBox.Text.Substring(0, flagIndex + 1);
                    // Flips the exponent sign, for example "1.5E+3" becomes "1.5E-3"; with no sign
                    // yet a minus is added and the caret moves one place right.
                    if (rightStr.StartsWith(_plus))
                    {
                        rightStr = rightStr.Replace(_plus, _minus);
                    }
                    else if (rightStr.StartsWith(_minus))
                    {
                        rightStr = rightStr.Replace(_minus, _plus);
                    }
                    else
                    {
                        rightStr = _minus + rightStr;
                        textBoxIndex++;
                    }
                    orderTextBox.Text = leftStr + rightStr;
                }
                else
                {
                    // Flips the leading minus: "12" becomes "-12" with the caret one place right,
                    // and "-12" becomes "12" with it one place left. A lone "0" becomes "-" so
                    // that the next digit follows the sign.
                    if (orderTextBox.Text.StartsWith(_minus))
                    {
                        orderTextBox.Text = orderTextBox.Text.Remove(0, 1);
                        textBoxIndex--;
                    }
                    else if (orderTextBox.Text == _zero)
                    {
                        orderTextBox.Text = _minus;
                    }
                    else
                    {
                        orderTextBox.Text = _minus + orderTextBox.Text;
                        textBoxIndex++;
                    }
                }
                orderTextBox.CaretIndex = textBoxIndex;
            }
        }
        /// <summary>
        /// 添加正负符号
        /// </summary>
        private void PlusSpritMinusHandler()
        {
            // IPv4 and SpaceAreaSize fall through to InputBox, but PatternLoad disables the sign
            // key in both, so the toggle does nothing there.
            if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
            {
                PlusSpritMinusInstert(UnitValueInput);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                if (RangeSpanMinInput.IsFocused)
                {
                    PlusSpritMinusInstert(RangeSpanMinInput);
                }
                else
                {
                    PlusSpritMinusInstert(RangeSpanMaxInput);
                }
            }
            else
            {
                PlusSpritMinusInstert(InputBox);
            }
        }

        /// <summary>
        /// 清空所有文本
        /// </summary>
        private void RemoveAllHandler()
        {
            // Clears the box that fits the pattern; an IPv4 box is set to "0" rather than emptied,
            // so the address keeps four values.
            TextBox orderTextBox = InputBox;
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                List<TextBox> inputBoxes = GetIPV4InputBoxes();
                orderTextBox = inputBoxes.FirstOrDefault(p => p.IsFocused) ?? inputBoxes.FirstOrDefault(p => p.Name == _ipv4NameFour);
                orderTextBox.Text = _zero;
                orderTextBox.CaretIndex = orderTextBox.CaretIndex + 1;
            }
            else if (CurrentPattern == KeyboardPattern.UnitValue || CurrentPattern == KeyboardPattern.Time)
            {
                UnitValueInput.Text = string.Empty;
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                orderTextBox = GetUnitRangeFoucsTextBox();
                orderTextBox.Text = string.Empty;
            }
            // This check is a separate if, so every pattern except SpaceAreaSize also clears
            // InputBox after its own branch.
            if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
            {
                orderTextBox = GetSpaceAreaSizeTextBox();
                orderTextBox.Text = string.Empty;
            }
            else
            {
                InputBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// 键盘关闭按钮弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // Plays the key tone only when UserConfig enables button tones, then closes with
            // DialogResult false.
            if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        /// <summary>
        /// 确认
        /// </summary>
        void Confirm()
        {
            // Checks and stores the result for the current pattern and closes only when the input
            // is accepted; on failure it shows the prompt and plays the error sound, leaving the
            // window open.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                // Joins the four boxes with dots; each part was limited to 255 while typing, and
                // an emptied box was refilled with "0".
                CurrentValue = IPV4Input1.Text + _dot + IPV4Input2.Text + _dot + IPV4Input3.Text + _dot + IPV4Input4.Text;
                CloseWindow(CloseButtonType.Confirm);
            }
            else if (CurrentPattern == KeyboardPattern.Time)
            {
                TimeConfirm();
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                // A failed parse leaves 0, but empty boxes are rejected just below.
                Double.TryParse(RangeSpanMinInput.Text, out double valueOneDouble);
                Double.TryParse(RangeSpanMaxInput.Text, out double valueTwoDouble);
                // Rejects an empty box or a min above the max: "5" and "3" fail, while "3" and "3"
                // pass.
                if (string.IsNullOrEmpty(RangeSpanMinInput.Text) || string.IsNullOrEmpty(RangeSpanMaxInput.Text) || valueOneDouble > valueTwoDouble)
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }

                // Without an earlier result a new range is created and the bounds are not checked;
                // with one, both values must lie within KeyboardValueRange.
                if (RangeUnitKeyBoardReturnValue == null)
                {
                    RangeUnitKeyBoardReturnValue = new KeyboardUnitRange();
                }
                else
                {
                    if (valueOneDouble < KeyboardValueRange.LowerValue || valueTwoDouble > KeyboardValueRange.UpperValue)
                    {
                        ErrorPromptText.Visibility = Visibility.Visible;
                        SoundHelper.PlayErrorAudio();
                        return;
                    }
                }
                RangeUnitKeyBoardReturnValue.Lower = valueOneDouble;
                RangeUnitKeyBoardReturnValue.Upper = valueTwoDouble;
                CloseWindow(CloseButtonType.Confirm);
            }
            else if (CurrentPattern == KeyboardPattern.SpaceAreaSize)
            {
                double longLength = Double.NaN;
                double widthLength = Double.NaN;
                double heightHeigth = Double.NaN;
                // All three sizes must parse or nothing is stored; the short-circuit stops at the
                // first box that fails.
                if (!Double.TryParse(SpaceAreaSizeLong.Text, out longLength) ||
                    !Double.TryParse(SpaceAreaSizeWidth.Text, out widthLength) ||
                    !Double.TryParse(SpaceAreaSizeHeight.Text, out heightHeigth))
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }

                // The result always carries the unit "mm", whatever unit text was shown.
                SpaceAreaSizeValue = new MaterialDesignThemesBase.SpaceAreaSize(longLength, widthLength, heightHeigth, "mm");
                CloseWindow(CloseButtonType.Confirm);
            }
            else
            {
                // The single-box patterns are checked by CheckResult, which also sets CurrentValue
                // and so ReturnValue.
                bool checkResult = CheckResult();
                if (checkResult)
                {
                    CloseWindow(CloseButtonType.Confirm);
                }
                else
                {
                    ErrorPromptText.Visibility = Visibility.Visible;
                    // On failure the text turns red and is selected, so the next digit replaces
                    // the wrong value.
                    InputBox.Foreground = (Brush)(new BrushConverter().ConvertFromString("#FF0000"));
                    InputBox.CaretIndex = InputBox.Text.Length;
                    InputBox.SelectAll();
                    SoundHelper.PlayErrorAudio();
                }
            }
        }
        /// <summary>
        /// 时间单位确认
        /// </summary>
        void TimeConfirm()
        {
            // Only whole numbers parse here, which is why the Time pattern disables the dot key.
            if (int.TryParse(UnitValueInput.Text, out int timeValue))
            {
                // Falls back to seconds when no unit is selected.
                int timeUnitID = UnitListComBox.SelectedItem == null ? TimeUnit.Second.Id : ((TimeUnit)UnitListComBox.SelectedItem).Id;
                // Zero and negative values are marked red and selected; text that does not parse,
                // including empty text, only plays the error sound.
                if (timeValue > 0)
                {
                    TimeKeyboardReturnValue = new CustomTimeSpan
                    {
                        TimeValue = timeValue,
                        TimeUnitID = timeUnitID
                    };
                    CloseWindow(CloseButtonType.Confirm);
                }
                else
                {
                    UnitValueInput.Foreground = Brushes.Red;
                    UnitValueInput.CaretIndex = InputBox.Text.Length;
                    UnitValueInput.SelectAll();
                    SoundHelper.PlayErrorAudio();
                }
            }
            else
            {
                SoundHelper.PlayErrorAudio();
            }
        }


        /// <summary>
        ///检查结果是否正确
        /// </summary>
        /// <returns></returns>
        bool CheckResult()
        {
            // Decides whether the single-box input is valid and, on success, sets CurrentValue,
            // which ReturnValue exposes. Any pattern without its own case returns false.
            bool checkStatus = false;
            try
            {
                switch (CurrentPattern)
                {
                    case KeyboardPattern.OnlyDigital:
                        if (Double.TryParse(InputBox.Text, out double currentValue))
                        {
                            // A parseable number is stored rounded to Accuracy; with Accuracy -1
                            // the text is stored as typed.
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            checkStatus = true;
                        }
                        else if (IsCanEmpty && string.IsNullOrEmpty(InputBox.Text))
                        {
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            checkStatus = true;
                        }
                        else
                        {
                            checkStatus = false;
                        }
                        break;
                    case KeyboardPattern.OnlyDigitalPassWord:
                        // An empty PIN is always rejected, whatever IsCanEmpty says.
                        if (string.IsNullOrEmpty(InputBox.Text))
                        {
                            checkStatus = false;
                            CurrentValue = string.Empty;
                            return checkStatus;
                        }
                        // Takes as many leading characters of CurrentValue as the box shows masks;
                        // AddInputSingle and SubtractInputStr keep the two aligned.
                        string sourcePsw = string.IsNullOrEmpty(CurrentValue) ? string.Empty : CurrentValue.Substring(0, InputBox.Text.Length);//这里考虑到存储字符串的问题，做截取操作来确定密码
                        if (IsEncrypt)
                        {
                            // When IsEncrypt is set, the digits are passed through
                            // EncryptHelper.SHA1Encrypt and that result, not the digits, is
                            // compared and returned.
                            CurrentValue = EncryptHelper.SHA1Encrypt(sourcePsw);
                        }
                        else
                        {
                            CurrentValue = sourcePsw;
                        }
                        // The entry passes only if its value is in CheckPasswords; a null list
                        // fails every entry, and a failure clears CurrentValue.
                        if (CheckPasswords != null && CheckPasswords.Contains(CurrentValue))
                        {
                            checkStatus = true;
                        }
                        else
                        {
                            checkStatus = false;
                            CurrentValue = string.Empty;
                        }
                        break;
                    case KeyboardPattern.Range:
                        string inputValueString = InputBox.Text;
                        if (Double.TryParse(inputValueString, out currentValue))
                        {
                            // Converting a double to decimal throws OverflowException outside
                            // decimal's range, so "1E+30" goes to the catch below and fails;
                            // whether a bound itself is allowed is up to Contains.
                            if (KeyboardValueRange.Contains((decimal)currentValue))
                            {
                                checkStatus = true;
                                CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            }
                        }
                        else if (string.IsNullOrEmpty(inputValueString) && IsCanEmpty)
                        {
                            // An empty box passes only when IsCanEmpty is set, and the stored
                            // value is then empty.
                            checkStatus = true;
                            CurrentValue = string.Empty;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged as a warning and the check fails, keeping the window
                // open.
                ProgramLogHelper.Warn(ex.Message, "UI");
            }

            return checkStatus;
        }

        /// <summary>
        /// 获取所有IPV4输入框控件
        /// </summary>
        /// <returns></returns>
        List<TextBox> GetIPV4InputBoxes()
        {
            // Collects the direct TextBox children of IPV4InputBox in layout order; the names of
            // these boxes drive focus moves in AddInputIPV4.
            UIElementCollection uiElementCollection = IPV4InputBox.Children;
            List<TextBox> inputBoxes = new List<TextBox>();
            for (int i = 0; i < uiElementCollection.Count; i++)
            {
                if (uiElementCollection[i].GetType() == typeof(TextBox))
                {
                    inputBoxes.Add(uiElementCollection[i] as TextBox);
                }
            }
            return inputBoxes;
        }

        /// <summary>
        /// 获取单位输入框控件当前Focus控件
        /// </summary>
        /// <returns></returns>
        TextBox GetUnitRangeFoucsTextBox()
        {
            // When neither box has focus this gives the min box, while AddInputUnitRangeInput
            // sends text to the max box in that case.
            if (RangeSpanMaxInput.IsFocused)
            {
                return RangeSpanMaxInput;
            }
            else
            {
                return RangeSpanMinInput;
            }
        }

        /// <summary>
        /// Falls back to the Width box when no size box has focus.
        /// </summary>
        TextBox GetSpaceAreaSizeTextBox()
        {
            if (SpaceAreaSizeLong.IsFocused)
            {
                return SpaceAreaSizeLong;
            }
            else if (SpaceAreaSizeHeight.IsFocused)
            {
                return SpaceAreaSizeHeight;
            }
            else return SpaceAreaSizeWidth;
        }

        /// <summary>
        /// 键盘输入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // On-screen buttons carry the same string or tagged Image content that
            // EIBPreviewKeyDown builds, so both take one path.
            Button clickKeyBtn = sender as Button;
            IdentifyKeyContent(clickKeyBtn.Content);
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only Image buttons tagged Backspace, LeftMove or RightMove start a repeat loop; the
            // loop acts once right away, which is also what a single click does.
            Button clickKeyBtn = sender as Button;
            if (clickKeyBtn.Content.GetType() == typeof(Image))
            {
                switch ((clickKeyBtn.Content as Image).Tag as string)
                {
                    case "Backspace":
                        // A fresh token source is stored before the task starts, and the task
                        // reads this field when it starts, so a later press replaces the source
                        // that LeftButtonUp cancels.
                        removeKeyTokenSource = new CancellationTokenSource();
                        Task.Run(
                            () => SubtractInputStrInMainThread(removeKeyTokenSource.Token),
                            removeKeyTokenSource.Token);
                        break;
                    case "LeftMove":
                        leftMoveCareIndexTokenSource = new CancellationTokenSource();
                        Task.Run(
                            () => LeftMoveCareIndexThread(leftMoveCareIndexTokenSource.Token),
                            leftMoveCareIndexTokenSource.Token);
                        break;
                    case "RightMove":
                        rightMoveCareIndexTokenSource = new CancellationTokenSource();
                        Task.Run(
                            () => RightMoveCareIndexThread(rightMoveCareIndexTokenSource.Token),
                            rightMoveCareIndexTokenSource.Token);
                        break;
                }
                ErrorPromptText.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 鼠标左键弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button cancels its loop; the null checks cover a release without a
            // matching press.
            Button clickKeyBtn = sender as Button;
            if (clickKeyBtn.Content.GetType() == typeof(Image))
            {
                switch ((clickKeyBtn.Content as Image).Tag as string)
                {
                    case "Backspace":
                        removeKeyTokenSource?.Cancel();
                        break;
                    case "LeftMove":
                        leftMoveCareIndexTokenSource?.Cancel();
                        break;
                    case "RightMove":
                        rightMoveCareIndexTokenSource?.Cancel();
                        break;
                }
            }
        }

        /// <summary>
        /// 时间范围转换
        /// </summary>
        /// <param name="keyboardValueRange"></param>
        /// <returns></returns>
        ValueRangeType FormatLimitValue(ValueRangeType keyboardValueRange)
        {
            // Rounds both bounds to Accuracy by going through text and back: the bound is written
            // with ToString, rounded by RoundCurrentValue and parsed again. With Accuracy 0 it
            // only disables the dot key, and with -1 it leaves the range as given.
            switch (Accuracy)
            {
                case -1:
                    break;
                case 0:
                    Dot.IsEnabled = false;
                    break;
                default:
                    // double.Parse throws if RoundCurrentValue returns an empty string for a bound
                    // it cannot parse.
                    keyboardValueRange.LowerValue = double.Parse(RoundCurrentValue(keyboardValueRange.LowerValue.ToString(), Accuracy));
                    keyboardValueRange.UpperValue = double.Parse(RoundCurrentValue(keyboardValueRange.UpperValue.ToString(), Accuracy));
                    break;
            }
            return keyboardValueRange;
        }

        /// <summary>
        /// 时间范围转换
        /// </summary>
        /// <param name="keyboardValueRange"></param>
        KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {
            // Same steps as the overload above, applied to the starting min and max that are shown
            // in the two range boxes.
            switch (Accuracy)
            {
                case -1:
                    break;
                case 0:
                    Dot.IsEnabled = false;
                    break;
                default:
                    keyboardValueRange.Lower = double.Parse(RoundCurrentValue(keyboardValueRange.Lower.ToString(), Accuracy));
                    keyboardValueRange.Upper = double.Parse(RoundCurrentValue(keyboardValueRange.Upper.ToString(), Accuracy));
                    break;
            }
            return keyboardValueRange;
        }
        #endregion
    }
}
