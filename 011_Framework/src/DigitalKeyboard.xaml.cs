/*
 * Implements a modal on-screen numeric keypad window. Its constructors choose one of five modes:
 * plain number, masked password, number checked against a range, IPv4 address in four boxes, or a
 * lower/upper pair checked against a range. Each constructor stores its arguments and then assigns
 * CurrentPattern, whose setter runs PatternLoad to enable or disable keys, set the title and fill
 * the prompt; OnWindowLoaded later fills the input fields. Physical keys and on-screen button
 * clicks both become a content object for IdentifyKeyContent, which routes digits, dot, sign,
 * clear, backspace and enter to the handler for the current mode. Confirm validates, and on
 * success closes with a true DialogResult, after which callers read ReturnValue or
 * RangeUnitKeyBoardReturnValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Configuration;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;

namespace Framework
{
    /// <summary>
    /// DigitalKeyboard.xaml
    /// </summary>
    public partial class DigitalKeyboard : SettingWindow
    {
        /// <summary>
        /// Hint category that ShowHint passes to HeadHeightHintWindow; only the range constructor
        /// sets it, and only when it is given a hint type other than Unknow.
        /// </summary>
        private IXVOTRA.Common.Enum.AltitudeTipInfoType HintType { get; set; }
        /// <summary>
        /// Custom prompt text from the plain-number constructor; when non-empty, PatternLoad shows
        /// it instead of the range description or the generic localized prompt.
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
        /// 密码匹配
        /// </summary>
        private List<string> CheckPasswords { get; set; }
        /// <summary>
        /// 窗体对象值
        /// </summary>
        public string ReturnValue
        {
            // Exposes CurrentValue as Confirm leaves it: the rounded number in plain and range
            // modes, the dotted address in IPv4 mode, and for an accepted password the SHA1 form
            // when encryption is on. After a cancel it still holds the last stored value.
            get
            {
                return CurrentValue;
            }
        }
        /// <summary>
        /// 上下限数字键盘窗体对象值
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }
        /// <summary>
        /// 窗体当前值
        /// </summary>
        private string CurrentValue { get; set; }
        /// <summary>
        /// 数值范围
        /// </summary>
        public ValueRangeType KeyboardValueRange { get; set; }
        /// <summary>
        /// 数值精度
        /// </summary>
        private int Accuracy { get; set; }
        /// <summary>
        /// 是否启用科学计数法
        /// </summary>
        private bool IsEnableExp { get; set; }
        /// <summary>
        /// 是否启用负数
        /// </summary>
        private bool IsEnableNegative { get; set; }
        /// <summary>
        /// 范围描述
        /// </summary>
        private string RangeDes { get; set; }
        /// <summary>
        /// Title passed to a constructor; PatternLoad turns it into the window Title, using
        /// ToString for non-string objects, and leaves Title null when this is null.
        /// </summary>
        private object KeyboardTitle { get; set; }
        /// <summary>
        /// 最大输入长度
        /// </summary>
        public int MaxLength 
        { 
            // Length cap that is checked only while a field is in append mode (its background
            // overlay hidden); replace mode ignores it. The UnitRange constructor lowers it to 12.
            get;
            set;
        } = 16;
        /// <summary>
        /// 用于标识是否是最小值
        /// </summary>
        private bool IsInputMinValue { get; set; } = true;
        /// <summary>
        /// 键盘样式
        /// </summary>
        private KeyboardPattern _currentPattern;
        /// <summary>
        /// Every assignment runs PatternLoad, so a constructor must set each field PatternLoad
        /// reads (range, description, sign flag, title, hint text) before assigning this. The
        /// password constructor's CheckPasswords and IsEncrypt are not read there, so they can be
        /// set afterwards.
        /// </summary>
        private KeyboardPattern CurrentPattern
        {
            get
            {
                return _currentPattern;
            }
            set
            {
                _currentPattern = value;
                PatternLoad();
            }
        }
        /// <summary>
        /// Read in the plain-number constructor to choose between the masked password mode and the
        /// plain digit mode.
        /// </summary>
        private bool IsPassWord { get; set; }
        /// <summary>
        /// 是否允许为空
        /// </summary>
        private bool IsCanEmpty { get; set; }
        /// <summary>
        /// 是否进行加密
        /// </summary>
        private bool IsEncrypt = true;
        #region 键盘内容常量
        /// <summary>
        /// 0
        /// </summary>
        private const string _zero = "0";

        /// <summary>
        /// 负数
        /// </summary>
        private const string _minus = "-";

        /// <summary>
        /// 正数
        /// </summary>
        private const string _plus = "+";

        /// <summary>
        /// 等于
        /// </summary>
        private const string _equal = "=";

        /// <summary>
        /// 小数点
        /// </summary>
        private const string _dot = ".";

        /// <summary>
        /// 回车符号
        /// </summary>
        private const string _enterSymbol = "\r";

        /// <summary>
        /// E符号
        /// </summary>
        private const string _eSymbol = "e";

        /// <summary>
        /// c符号
        /// </summary>
        private const string _cSymbol = "c";

        /// <summary>
        /// 大写E符号
        /// </summary>
        private const string _ESymbol = "E";

        /// <summary>
        /// E+符号
        /// </summary>
        private const string _EPlus = "E+";

        /// <summary>
        /// .E+符号
        /// </summary>
        private const string _dotEPlus = ".E+";

        /// <summary>
        /// +/-符号
        /// </summary>
        private const string _plusSpritMinus = "+/-";

        /// <summary>
        /// EXP
        /// </summary>
        private const string _expSymbol = "EXP";

        #endregion

        #region 字符变更需要更改的常量

        /// <summary>
        /// Mask character shown once per entered digit in password mode. The real digits live in
        /// CurrentValue, and each password edit changes the mask text and CurrentValue by the same
        /// number of characters, so the two stay the same length.
        /// </summary>
        private const string _replaceSymbol = "●";

        #endregion

        #region ipv4 keyboard
        /// <summary>
        /// 默认值
        /// </summary>
        private const string _ipv4DefauleValue = "0.0.0.0";
        /// <summary>
        /// 第一位键盘输入框
        /// </summary>
        private const string _ipv4NameOne = "IPV4Input1";
        /// <summary>
        /// 第二位键盘输入框
        /// </summary>
        private const string _ipv4NameTwo = "IPV4Input2";
        /// <summary>
        /// 第三位键盘输入框
        /// </summary>
        private const string _ipv4NameThree = "IPV4Input3";
        /// <summary>
        /// 第四位键盘输入框
        /// </summary>
        private const string _ipv4NameFour = "IPV4Input4";
        /// <summary>
        /// 输入框名字前缀
        /// </summary>
        private const string _ipv4NameBase = "IPV4Input";
        /// <summary>
        /// 正则验证ip地址
        /// </summary>
        private const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";
        /// <summary>
        /// 左按键标识
        /// </summary>
        private const string _ipv4Left = "Left";
        /// <summary>
        /// 右按键标识
        /// </summary>
        private const string _ipv4Right = "Right";
        /// <summary>
        /// 分割符
        /// </summary>
        private const char _ipv4Separator = '.';
        /// <summary>
        /// 输入框数量最大值
        /// </summary>
        private const int _ipv4InputNumberMax = 4;
        /// <summary>
        /// 输入框数量最小值
        /// </summary>
        private const int _ipv4InputNumberMin = 1;
        /// <summary>
        /// ipv4字符串长度
        /// </summary>
        private const int _ipv4ValueMaxLength = 3;
        /// <summary>
        /// ipv4数值限制最大值
        /// </summary>
        private const int _ipv4ValueMax = 255;
        /// <summary>
        /// ipv4数值限制最小值
        /// </summary>
        private const int _ipv4ValueMin = 0;
        #endregion

        #region 键盘模式
        /// <summary>
        /// 键盘样式
        /// </summary>
        private enum KeyboardPattern
        {
            /// <summary>
            /// 单纯数字
            /// </summary>
            OnlyDigital = 0,
            /// <summary>
            /// 密码
            /// </summary>
            OnlyDigitalPassWord = 1,
            /// <summary>
            /// 有范围
            /// </summary>
            Range = 2,
            /// <summary>
            /// IPV4
            /// </summary>
            IPV4 = 3,
            /// <summary>
            /// 自带单位的范围
            /// </summary>
            UnitValue = 4,
            /// <summary>
            /// 自带单位的范围
            /// </summary>
            UnitRange = 5,
            /// <summary>
            /// 时间控件
            /// </summary>
            Time = 6
        }
        #endregion

        #region 关闭按钮状态
        /// <summary>
        /// 关闭的按钮类型
        /// </summary>
        private enum CloseButtonType
        {
            /// <summary>
            /// 取消
            /// </summary>
            Cancel = 0,
            /// <summary>
            /// 确定
            /// </summary>
            Confirm = 1
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 基础构造
        /// </summary>
        /// <param name="isSourceInitialize"></param>
        private DigitalKeyboard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            // InitializeComponent has to run first, because the public constructors touch named
            // controls such as Dot, InputBox and RangeSpanMinInput as soon as this call returns.
            this.InitializeComponent();
            // Field filling waits until the window has loaded; OnWindowLoaded picks the setup for
            // whichever pattern the calling constructor assigned.
            this.Loaded += OnWindowLoaded;
        }
        /// <summary>
        /// 构造数字控件:有范围的数字控件
        /// </summary>
        /// <param name="title"></param>
        /// <param name="keyboardValueRange"></param>
        /// <param name="currentValue"></param>
        /// <param name="accuracy">大于等于0，代表精度，默认-1值无限制</param>
        /// <param name="isEnableExp"></param>
        /// <param name="isCanEmpty"></param>
        /// <param name="hintType"></param>
        public DigitalKeyboard(object title, ValueRangeType keyboardValueRange, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isCanEmpty = false, AltitudeTipInfoType hintType = AltitudeTipInfoType.Unknow) : this()
        {
            // Current value, range, description, accuracy and title are stored before
            // FormatCurrentValue and before the CurrentPattern assignment, because both of those
            // read them.
            this.CurrentValue = currentValue;
            this.KeyboardValueRange = keyboardValueRange;
            this.RangeDes = keyboardValueRange.ToDecimalString(6);
            this.Accuracy = accuracy;
            this.IsEnableExp = isEnableExp;
            this.KeyboardTitle = title;
            this.IsCanEmpty = isCanEmpty;
            // With Accuracy 0 this only disables the dot key. With a positive accuracy it rounds
            // the preset value and turns non-numeric preset text into an empty string.
            FormatCurrentValue();
            CurrentPattern = KeyboardPattern.Range;
            // A hint type other than Unknow turns on the hint flag and binds ShowHintCommand to
            // ShowHint; otherwise IsShowHint stays false and the command stays null.
            if (hintType != AltitudeTipInfoType.Unknow)
            {
                this.IsShowHint = true;
                this.HintType = hintType;
                this.ShowHintCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(this.ShowHint);
            }
        }

        /// <summary>
        /// Opens the hint window modally for HintType and waits until it closes; its dialog result
        /// leads to no action here.
        /// </summary>
        private void ShowHint()
        {

            HeadHeightHintWindow headHeightHintWindow = new HeadHeightHintWindow(HintType);
            if (headHeightHintWindow.ShowDialog().Value)
            {

            }
        }

        /// <summary>
        /// 构造数字控件：无范围的数字输入
        /// </summary>
        /// <param name="title"></param>
        /// <param name="currentValue"></param>
        /// <param name="accuracy">大于等于0，代表精度，默认-1值无限制</param>
        /// <param name="isEnableExp"></param>
        /// <param name="isPassWord"></param>
        /// <param name="isEnableNegative"></param>
        /// <param name="isCanEmpty"></param>
        /// <param name="checkPasswords"></param>
        /// <param name="isEncrypt"></param>
        /// <param name="hintInfo"></param>
        public DigitalKeyboard(object title, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isPassWord = false, bool isEnableNegative = true, bool isCanEmpty = false,List<string> checkPasswords=null,bool isEncrypt=true, string hintInfo = "") : this()
        {
            
            // Follows the same order as the range constructor: every value PatternLoad reads is
            // assigned before CurrentPattern.
            this.CurrentValue = currentValue;
            this.KeyboardTitle = title;
            this.IsPassWord = isPassWord;
            this.Accuracy = accuracy;
            this.IsEnableExp = isEnableExp;
            this.IsEnableNegative = isEnableNegative;
            this.IsCanEmpty = isCanEmpty;
            this.HintInfo = hintInfo;
            FormatCurrentValue();
            // Only password mode keeps the check list and the encryption flag for CheckResult;
            // otherwise they keep their defaults (no list, encryption on) and are never consulted.
            if (IsPassWord)
            {
                CurrentPattern = KeyboardPattern.OnlyDigitalPassWord;
                this.CheckPasswords = checkPasswords;
                this.IsEncrypt = isEncrypt;
            }
            else
            {
                CurrentPattern = KeyboardPattern.OnlyDigital;
            }
        }

        /// <summary>
        /// 构造IPV4控件
        /// </summary>
        /// <param name="title"></param>
        /// <param name="value"></param>
        public DigitalKeyboard(object title, string value) : this()
        {
            KeyboardTitle = title;
            CurrentValue = value;
            //验证格式是否正确
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(_ipv4AddressCheck);
            if (!regex.IsMatch(this.CurrentValue))
            {
                CurrentValue = _ipv4DefauleValue;
            }
            CurrentPattern = KeyboardPattern.IPV4;
        }

        /// <summary>
        /// 构建上下限测量值输入框
        /// </summary>
        /// <param name="title">键盘标识</param>
        /// <param name="keyboardValue">当前输入值</param>
        /// <param name="keyboardValueRange">键盘数值范围</param>
        /// <param name="accuracy">数值精度</param>
        /// <param name="isEnableExp">是否启用科学计数法</param>
        public DigitalKeyboard(object title, KeyboardUnitRange keyboardValue, ValueRangeType keyboardValueRange, int accuracy = -1, bool isEnableExp = false) : this()
        {
            // Accuracy is set before both FormatLimitValue calls, because they round by it or, at
            // 0, disable the dot key.
            this.Accuracy = accuracy;
            this.IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            this.KeyboardValueRange = FormatLimitValue(keyboardValueRange);
            // The six-decimal description becomes the KBRange label and the default prompt text in
            // PatternLoad.
            this.RangeDes = keyboardValueRange.ToDecimalString(6);
            // The rounded preset pair becomes the result object: the two text fields start from
            // its Lower and Upper values, and Confirm later overwrites them.
            this.RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            this.RangeSpanMinInput.Text = RangeUnitKeyBoardReturnValue.Lower.ToString();
            this.RangeSpanMaxInput.Text = RangeUnitKeyBoardReturnValue.Upper.ToString();
            CurrentPattern = KeyboardPattern.UnitRange;
            // Set after PatternLoad has run; the cap of 12 applies separately to the lower field
            // and to the upper field.
            this.MaxLength = 12;
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// 窗体显示之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            //初始化当前值
            switch (CurrentPattern)
            {
                // The three single-box modes share the same load-time setup.
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    InputBoxInit();
                    // A non-empty preset turns on the background overlay, which puts the box in
                    // replace mode, so the first digit typed overwrites the preset instead of
                    // being appended to it.
                    if (this.InputBox != null && !string.IsNullOrEmpty(InputBox.Text))
                    {
                        InputBackground.Visibility = Visibility.Visible;
                    }
                    break;
                case KeyboardPattern.IPV4:
                    // Fills the four address boxes and puts the focus in the first one.
                    IPV4InputInit();
                    break;
                case KeyboardPattern.UnitRange:
                    InputUnitRangeInit();
                    // With a preset lower value, the lower field starts as the active field in
                    // replace mode: blue border, highlighted tip and text, and the upper value
                    // greyed. The first key press then overwrites the preset lower bound.
                    if (this.RangeSpanMinInput != null && !string.IsNullOrEmpty(RangeSpanMinInput.Text))
                    {
                        RangeSpanMinBackground.Visibility = Visibility.Visible;
                        IsInputMinValue = true;
                        RangeSpanMinTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                        RangeSpanMinInput.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    }
                    break;
                // UnitValue and Time get no load-time setup here.
                case KeyboardPattern.UnitValue:
                    break;
                case KeyboardPattern.Time:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化输入框
        /// </summary>
        private void InputBoxInit()
        {
            // Password mode shows one mask character per stored digit, so a four-digit preset
            // appears as four mask characters, while CurrentValue keeps the digits themselves.
            if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                //密码
                string passwordContent = string.Empty;
                for (int i = 0; i < CurrentValue.Length; i++)
                {
                    passwordContent += _replaceSymbol;
                }
                InputBox.Text = passwordContent;
            }
            else
            {
                InputBox.Text = CurrentValue.ToString();
            }
            // Physical key presses over the single box go through EIBPreviewKeyDown, which
            // converts them into keypad content.
            NormalInputBox.PreviewKeyDown += EIBPreviewKeyDown;
        }

        /// <summary>
        /// Hooks all four boxes to the key translator and to the select-all focus handler, splits
        /// CurrentValue on dots into parts 0 to 3, and then focuses the first box.
        /// </summary>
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
            //拆分数值显示
            string[] value = this.CurrentValue.Split(_ipv4Separator);
            IPV4Input1.Text = value[0];
            IPV4Input2.Text = value[1];
            IPV4Input3.Text = value[2];
            IPV4Input4.Text = value[3];
            IPV4Input1.GotFocus += IPV4InputGotFocus;
            IPV4Input2.GotFocus += IPV4InputGotFocus;
            IPV4Input3.GotFocus += IPV4InputGotFocus;
            IPV4Input4.GotFocus += IPV4InputGotFocus;
            //获取默认光标
            IPV4Input1.Focus();
        }

        /// <summary>
        /// Key presses over either range field use the same translator. Which field receives the
        /// input is decided by IsInputMinValue, not by keyboard focus.
        /// </summary>
        private void InputUnitRangeInit()
        {
            RangeSpanMinBorder.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMaxBorder.PreviewKeyDown += EIBPreviewKeyDown;
        }
        /// <summary>
        /// 装载键盘样式
        /// </summary>
        private void PatternLoad()
        {
            // Per-mode key setup. Password mode disables sign and dot, so only digit keys add
            // characters. Range and UnitRange disable the sign key when the lower bound is 0 or
            // more; for example, a range of 0 to 100 never offers a minus.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                    // Plain mode follows the constructor's isEnableNegative flag; the other modes
                    // never re-enable the sign key here.
                    PlusOrMinus.IsEnabled = IsEnableNegative;
                    break;
                case KeyboardPattern.OnlyDigitalPassWord:
                    PlusOrMinus.IsEnabled = false;
                    Dot.IsEnabled = false;
                    break;
                case KeyboardPattern.Range:
                    KBRange.Text = RangeDes;
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        PlusOrMinus.IsEnabled = false;
                    }
                    break;
                case KeyboardPattern.IPV4:
                    PlusOrMinus.IsEnabled = false;
                    Dot.IsEnabled = true;
                    IPV4Box.Visibility = Visibility.Visible;
                    break;
                case KeyboardPattern.UnitRange:
                    // UnitRange hides the single box and shows the two-field panel in its place.
                    NormalInputBox.Visibility = Visibility.Hidden;
                    KBRange.Text = RangeDes;
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        PlusOrMinus.IsEnabled = false;
                    }
                    RangeSpanBox.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
            //装载标题
            if (!Object.Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock tbTitle = new TextBlock()
                {
                    Text = KeyboardTitle.ToString()
                };
                Title = tbTitle.Text;
            }
            else
            {
                Title = KeyboardTitle?.ToString();
            }
            var res = Configuration.LanguageHelper.LanguageResource;
            // Prompt precedence: explicit HintInfo first, then the range description for Range and
            // UnitRange, then the generic localized message.
            if (string.IsNullOrEmpty(HintInfo))
            {
                //装载提示信息
                if (
                    (CurrentPattern == KeyboardPattern.Range || CurrentPattern == KeyboardPattern.UnitRange)
                     && !string.IsNullOrEmpty(RangeDes))
                {
                    this.txbErrorPrompt.Text = RangeDes;
                }
                else
                    this.txbErrorPrompt.Text = res["LAN_PleaseEnterCorrecValue"];
            }
            else
            {
                this.txbErrorPrompt.Text = this.HintInfo;
            }
        }

        /// <summary>
        /// 格式化当前的值
        /// </summary>
        /// <returns></returns>
        private string RoundCurrentValue(string value, int accuracy)
        {
            // Accuracy -1 returns the text unchanged, even when it is not a number. For any other
            // accuracy, non-numeric text becomes an empty string (for example "abc" with accuracy
            // 2 gives ""). A number is rounded only when DecimalDigitsRound.GetDataDigits reports
            // more digits than the accuracy allows; otherwise the original text comes back.
            if (accuracy != -1)
            {
                if (double.TryParse(value, out double v))
                {
                    var valueAccuracy = DecimalDigitsRound.GetDataDigits(v);
                    if (valueAccuracy > accuracy)
                    {
                        value = DecimalDigitsRound.Round(v, accuracy);
                    }
                }
                else
                {
                    value = string.Empty;
                }
            }

            return value;
        }

        /// <summary>
        /// 格式化CurrentValue的显示
        /// </summary>
        private void FormatCurrentValue()
        {
            // Accuracy 0 disables the dot key but leaves the preset as given, -1 changes nothing,
            // and any other accuracy rounds the preset through RoundCurrentValue.
            switch (Accuracy)
            {
                case 0:
                    Dot.IsEnabled = false;
                    break;
                case -1:
                    break;
                default:
                    CurrentValue = RoundCurrentValue(CurrentValue, Accuracy);
                    break;
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="closeButtonType"></param>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // Both outcomes set DialogResult before calling WindowClosed, so the caller can tell a
            // confirm from a cancel by the dialog result.
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    this.DialogResult = false;
                    WindowClosed(this, null);
                    break;
                case CloseButtonType.Confirm:
                    this.DialogResult = true;
                    WindowClosed(this, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ipv4获得焦点处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IPV4InputGotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the whole box each time it gains focus. With text selected, varinsert
            // removes the selection before its three-character check, so a full box such as 192
            // can still be retyped. It also hides the error prompt on every focus change.
            TextBox textBox = sender as TextBox;
            textBox.SelectAll();
            //ipv4隐藏错误提示
            ErrorPromptText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 输入框第一次获得焦点的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBGotFocus(object sender, RoutedEventArgs e)
        {
            // Runs only once per box, because it unsubscribes itself after selecting all; later
            // focus changes keep the caret and the selection as they are.
            TextBox textBox = sender as TextBox;
            textBox.SelectAll();
            textBox.GotFocus -= EIBGotFocus;
            //隐藏错误提示
            ErrorPromptText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Translates a physical key into the content an on-screen button carries: a digit
            // string, the dot, the +/- toggle, C, or an Image tagged Backspace or Enter. Both
            // input paths therefore share IdentifyKeyContent.
            object content = null;
            switch (e.Key)
            {
                //虚拟键盘数字0
                case Key.NumPad0:
                case Key.D0:
                    content = "0";
                    break;
                //虚拟键盘数字1
                case Key.NumPad1:
                case Key.D1:
                    content = "1";
                    break;
                //虚拟键盘数字2
                case Key.NumPad2:
                case Key.D2:
                    content = "2";
                    break;
                //虚拟键盘数字3
                case Key.NumPad3:
                case Key.D3:
                    content = "3";
                    break;
                //虚拟键盘数字4
                case Key.NumPad4:
                case Key.D4:
                    content = "4";
                    break;
                //虚拟键盘数字5
                case Key.NumPad5:
                case Key.D5:
                    content = "5";
                    break;
                //虚拟键盘数字6
                case Key.NumPad6:
                case Key.D6:
                    content = "6";
                    break;
                //虚拟键盘数字7
                case Key.NumPad7:
                case Key.D7:
                    content = "7";
                    break;
                //虚拟键盘数字8
                case Key.NumPad8:
                case Key.D8:
                    content = "8";
                    break;
                //虚拟键盘数字9
                case Key.NumPad9:
                case Key.D9:
                    content = "9";
                    break;
                //虚拟键盘数字.
                case Key.Decimal:
                case Key.OemPeriod:
                    content = _dot;
                    break;
                //虚拟键盘数字-
                case Key.Subtract:
                case Key.OemMinus:
                case Key.Add:
                case Key.OemPlus:
                    content = _plusSpritMinus;
                    break;
                //退格
                case Key.Back:
                    // Backspace and Enter are wrapped in Images because IdentifyKeyContent
                    // recognises these two actions by an Image's Tag, the same way as the image
                    // buttons.
                    content = new Image() { Tag = "Backspace" };
                    break;
                //回车
                case Key.Enter:
                    content = new Image() { Tag = "Enter" };
                    break;
                // Only the C key clears the input; other letter keys produce no content and are
                // dropped.
                case Key.C:
                    content = "C";
                    break;
                default:
                    break;
            }

            if (!Object.Equals(content, null))
            {
                IdentifyKeyContent(content);
            }

            // Every key, mapped or not, is marked handled, which ends its routing as a key event
            // here.
            e.Handled = true;
        }

        /// <summary>
        /// 键盘按钮被点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // Passes the clicked button's Content on unchanged. A button must carry either a
            // string (a digit, '.', '+/-', 'C' or a navigation word) or an Image tagged Backspace
            // or Enter; any other content type is ignored.
            Button clickButton = sender as Button;
            IdentifyKeyContent(clickButton.Content);
        }

        /// <summary>
        /// 识别按键内容:包含数字内容以及功能按键
        /// </summary>
        /// <param name="keyContent"></param>
        private void IdentifyKeyContent(object keyContent)
        {
            #region 正常情况
            // The exact-type checks mean only a plain string or a plain Image is recognised.
            // Strings other than dot, +/- and C fall through to AddInputStr, which in IPv4 mode
            // also reacts to Left, Right and the carriage return.
            if (keyContent.GetType() == typeof(string))
            {
                //识别按下的是什么符号
                switch (keyContent.ToString())
                {
                    case _dot:
                        DotHandler();
                        break;
                    case _plusSpritMinus:
                        PlusSpritMinusHandler();
                        break;
                    case "C":
                        RemoveAllHandler();
                        break;
                    default:
                        AddInputStr(keyContent.ToString());
                        break;
                }
                //控件输入隐藏错误提示
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
            #endregion

            #region 按键实际的show info内容换成了image,所以需要转换实际内容
            else if (keyContent.GetType() == typeof(Image))
            {
                // Image content is identified by its Tag. Unknown tags do nothing and, unlike
                // string keys, leave the error prompt as it is.
                Image tag = keyContent as Image;
                switch (tag.Tag as string)
                {
                    case "Backspace":
                        //回退
                        RemoveInput();
                        break;
                    case "Enter":
                        //回车
                        Confirm();
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// 开始新增字符
        /// </summary>
        /// <param name="addStr"></param>
        private void AddInputStr(string addStr)
        {
            // Routes a character to the field that owns it in the current mode: the focused IPv4
            // box, the active range field, or the single input box used by the plain, password and
            // range modes.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                AddInputIPV4(addStr);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                //最大值，最小值
                AddInputUnitRangeInput(addStr);
            }
            else
            {
                AddInputSingle(addStr, InputBox, InputBackground);
            }
        }
        /// <summary>
        /// 输入单个
        /// </summary>
        /// <param name="addStr"></param>
        /// <param name="textBlock"></param>
        /// <param name="textBackground"></param>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            // In append mode (overlay hidden) a full field ignores the key; in replace mode the
            // key always goes in, because it replaces the text. With MaxLength 16, a 16-character
            // entry takes nothing more until backspace, C or a tap on the box changes that.
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength)
                return;
            // Resets the text colour, which undoes the red set by a failed Confirm.
            textBlock.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            // Range, plain and UnitRange fields all follow the same replace-or-append rule; only
            // password mode differs.
            if (CurrentPattern == KeyboardPattern.Range)//新增内容需要实体化
            {
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = addStr;
                    textBackground.Visibility = Visibility.Hidden;
                }
                else
                    textBlock.Text += addStr;
            }
            else if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                // Password input updates the hidden digits and the mask together, one mask
                // character per added character, so RemoveInput can trim both by one.
                string passwordContent = string.Empty;
                for (int i = 0; i < addStr.Length; i++)
                {
                    passwordContent += _replaceSymbol;
                }
                if (textBackground.Visibility == Visibility.Visible)
                {
                    // Replace mode restarts the secret from this key: a preset of 1234 followed by
                    // 5 leaves CurrentValue as 5.
                    CurrentValue = addStr;
                    textBlock.Text = passwordContent;
                    textBackground.Visibility = Visibility.Hidden;
                }
                else
                {
                    CurrentValue += addStr;
                    textBlock.Text += passwordContent;
                }
            }
            else
            {
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = addStr;
                    textBackground.Visibility = Visibility.Hidden;
                }
                else
                    textBlock.Text += addStr;
            }
        }
        /// <summary>
        /// 输入上下限值
        /// </summary>
        /// <param name="addStr"></param>
        private void AddInputUnitRangeInput(string addStr)
        {
            // IsInputMinValue, set by the field taps and by Confirm's error paths, picks the
            // field. Each field has its own overlay, so replace mode is tracked per field.
            if (IsInputMinValue)
            {
                AddInputSingle(addStr, RangeSpanMinInput, RangeSpanMinBackground);
            }
            else
            {
                AddInputSingle(addStr, RangeSpanMaxInput, RangeSpanMaxBackground);
            }
        }

        /// <summary>
        /// 输入IPV4使用
        /// </summary>
        /// <param name="addStr"></param>
        private void AddInputIPV4(string addStr)
        {
            //获取控件
            var textBoxId = GetIPV4InputBoxes();
            //获取当前获得焦点控件
            TextBox tempTextBox = textBoxId.FirstOrDefault(p => p.IsFocused);
            //如果没有按下任何一个输入框，则默认第四个
            if (tempTextBox == null)
            {
                // When no box has focus, the fourth box receives the key.
                tempTextBox = textBoxId.FirstOrDefault(p => p.Name == _ipv4NameFour);
            }
            // The box number comes from the name suffix, so IPV4Input3 gives 3; this depends on
            // each box being named IPV4Input followed by its number.
            int currentIndex = Convert.ToInt32(tempTextBox.Name.Replace(_ipv4NameBase, string.Empty));
            //输入文本数字
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^(\d){1}$");
            // Only a single digit is inserted; the dot, the carriage return, Left and Right only
            // move the focus.
            if (regex.IsMatch(addStr))
            {
                varinsert();
            }
            //判断是否跳转下一个 3位输入满，按分隔符，回车
            if (
                    (addStr == ".") ||
                    (regex.IsMatch(addStr) && tempTextBox.Text.Length==_ipv4ValueMaxLength)||
                    (addStr == "\r")||
                    (addStr == _ipv4Right)
                )
            {
                // Focus moves forward on a dot, a carriage return, Right, or any digit while the
                // box holds three characters, wrapping from box 4 to box 1. A digit on a full box
                // with no selection is not inserted but still moves focus: 192 followed by 1 jumps
                // to the next box and the 1 is lost.
                switch (currentIndex)
                {
                    case _ipv4InputNumberMin:
                        currentIndex++;
                        break;
                    case _ipv4InputNumberMax:
                        currentIndex = _ipv4InputNumberMin;
                        break;
                    default:
                        currentIndex++;
                        break;
                }
                textBoxId.FirstOrDefault(p => p.Name == _ipv4NameBase + currentIndex.ToString()).Focus();
            }
            else if (addStr == _ipv4Left)//按下左键向左移动，第一个则跳到最后一个
            {
                // Left moves back one box, wrapping from box 1 to box 4.
                switch (currentIndex)
                {
                    case _ipv4InputNumberMin:
                        currentIndex = _ipv4InputNumberMax;
                        break;
                    default:
                        currentIndex--;
                        break;
                }
                textBoxId.FirstOrDefault(p => p.Name == _ipv4NameBase + currentIndex.ToString()).Focus();
            }
          // Inserts the digit at the caret after removing any selection, but only while the box
          // holds fewer than three characters. Convert.ToInt32 drops leading zeros and the result
          // is capped at 255: 25 plus 9 gives 255, and 0 with the caret after it plus 5 gives 5.
          void varinsert()
            {
                //插入数值
                //插入点
                int position = tempTextBox.CaretIndex;
                if (tempTextBox.SelectedText != string.Empty)
                {
                    int selectLength = tempTextBox.SelectedText.Length;
                    tempTextBox.Text = tempTextBox.Text.Remove(position, selectLength);
                }
                if (tempTextBox.Text.Length < 3)
                {
                    int tempValue = Convert.ToInt32(tempTextBox.Text.Insert(position, addStr));
                    if (tempValue > _ipv4ValueMax)
                    {
                        tempValue = _ipv4ValueMax;
                    }
                    tempTextBox.Text = tempValue.ToString();

                    //在光标插入位置插入数据后光标顺延
                    tempTextBox.CaretIndex = position + addStr.Length;
                }
            }
        }

        /// <summary>
        /// 删除最后字符
        /// </summary>
        private void SubtractInputStr(TextBox textBox)
        {
            // With nothing selected, deletes the character before the caret if the caret is past
            // the start; otherwise deletes the selection. In IPv4 mode an emptied box is refilled
            // with 0, so backspace never leaves an address box empty.
            int position = textBox.CaretIndex;
            if (textBox.SelectedText.Equals(string.Empty))
            {
                // _zero.Length - 1 is 0, so this only checks that the caret is after the first
                // position.
                if (position > _zero.Length - 1)
                {
                    textBox.Text = textBox.Text.Remove(position - 1, 1);
                    textBox.CaretIndex = position - 1;
                }
            }
            else
            {
                int selectLength = textBox.SelectedText.Length;
                textBox.Text = textBox.Text.Remove(position, selectLength);
                textBox.CaretIndex = position;
            }
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                if (textBox.Text == string.Empty)
                {
                    textBox.Text = "0";
                    textBox.CaretIndex += 1;
                }
            }
        }

        /// <summary>
        /// 回退
        /// </summary>
        private void RemoveInput()
        {
            // Backspace. In replace mode it clears the whole field, so the preset is discarded at
            // once; in append mode it drops the last character. In IPv4 mode it edits at the caret
            // of the focused box, or of the fourth box when none has focus.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    if (string.IsNullOrEmpty(InputBox.Text))
                        return;
                    if (InputBackground.Visibility == Visibility.Visible)
                    {
                        InputBox.Text = string.Empty;
                    }
                    else
                    {
                        InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
                    }
                    break;
                // The password branch trims CurrentValue in step with the mask, so the two stay
                // the same length.
                case KeyboardPattern.OnlyDigitalPassWord:
                    if (string.IsNullOrEmpty(InputBox.Text))
                        return;
                    if (InputBackground.Visibility == Visibility.Visible)
                    {
                        InputBox.Text = string.Empty;
                        CurrentValue = string.Empty;
                    }
                    else
                    {
                        InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
                        CurrentValue = CurrentValue.Remove(CurrentValue.Length - 1);
                    }
                    break;
                case KeyboardPattern.IPV4:
                    var textBoxId = GetIPV4InputBoxes();
                    TextBox tempTextBox = textBoxId.FirstOrDefault(p => p.IsFocused) ?? textBoxId.FirstOrDefault(p => p.Name == _ipv4NameFour);
                    SubtractInputStr(tempTextBox);
                    break;
                // UnitRange edits only the active field chosen by IsInputMinValue.
                case KeyboardPattern.UnitRange:
                    if (IsInputMinValue)
                    {
                        if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                            return;
                        if (RangeSpanMinBackground.Visibility == Visibility.Visible)
                        {
                            RangeSpanMinInput.Text = string.Empty;
                        }
                        else
                        {
                            RangeSpanMinInput.Text = RangeSpanMinInput.Text.Remove(RangeSpanMinInput.Text.Length - 1);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(RangeSpanMaxInput.Text))
                            return;
                        if (RangeSpanMaxBackground.Visibility == Visibility.Visible)
                        {
                            RangeSpanMaxInput.Text = string.Empty;
                        }
                        else
                        {
                            RangeSpanMaxInput.Text = RangeSpanMaxInput.Text.Remove(RangeSpanMaxInput.Text.Length - 1);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 处理点字符
        /// </summary>
        private void DotHandler()
        {
            // Allows at most one dot per field, and none while the dot key is disabled (accuracy 0
            // or password mode). IPv4 skips both checks, because there the dot moves focus to the
            // next box.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    {
                        if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
                        {
                            AddInputStr(_dot);
                        }
                        break;
                    }
                case KeyboardPattern.UnitRange:
                    {
                        if (Dot.IsEnabled)
                        {
                            if (IsInputMinValue)
                            {
                                //最小值开启输入
                                if (!RangeSpanMinInput.Text.Contains(_dot))
                                {
                                    AddInputStr(_dot);
                                }
                            }
                            else
                            {
                                if (!RangeSpanMaxInput.Text.Contains(_dot))
                                {
                                    AddInputStr(_dot);
                                }
                            }
                        }
                        break;
                    }
                case KeyboardPattern.IPV4:
                    {
                        AddInputIPV4(_dot);
                        break;
                    }                    
                default:
                    break;
            }
        }

        /// <summary>
        /// 插入正负数标识
        /// </summary>
        /// <param name="textBlock"></param>
        /// <param name="textBackground"></param>
        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            // Toggles a leading minus. A field already at MaxLength can still lose its minus but
            // cannot gain one: with MaxLength 12, "-12345678901" becomes "12345678901", while a
            // 12-digit positive value stays as it is.
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length == MaxLength && textBlock.Text.StartsWith(_minus))
            {
                textBlock.Text=textBlock.Text.Remove(0, 1);
            }
            else
            {
                if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength)
                    return;
                // Below the cap the toggle works only while the sign key is enabled. In replace
                // mode the old text is dropped first, so the result is a lone minus.
                if (PlusOrMinus.IsEnabled)
                {
                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        textBlock.Text = string.Empty;
                        textBlock.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        textBackground.Visibility = Visibility.Hidden;
                    }
                    if (textBlock.Text.StartsWith(_minus))
                    {
                        textBlock.Text = textBlock.Text.Remove(0, 1);
                    }
                    else
                    {
                        // A lone 0 becomes "-" rather than "-0", so the digits can be typed next;
                        // "5" becomes "-5" and "-5" becomes "5".
                        if (textBlock.Text == _zero)
                        {
                            textBlock.Text = _minus;
                        }
                        else
                        {
                            textBlock.Text = _minus + textBlock.Text;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理正负数字标识
        /// </summary>
        private void PlusSpritMinusHandler()
        {
            // UnitRange toggles the sign of the active range field; every other mode applies the
            // toggle to InputBox.
            if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                if (IsInputMinValue)
                {
                    PlusSpritMinusInstert(RangeSpanMinInput, RangeSpanMinBackground);
                }
                else
                {
                    PlusSpritMinusInstert(RangeSpanMaxInput, RangeSpanMaxBackground);
                }
            }
            else
            {
                PlusSpritMinusInstert(InputBox, InputBackground);
            }
        }

        /// <summary>
        /// 删除全部字符
        /// </summary>
        private void RemoveAllHandler()
        {
            // C key: clears the field of the current mode, and in password mode the hidden digits
            // too; in IPv4 mode the focused box, or the fourth box, is reset to 0.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    InputBox.Text = string.Empty;
                    break;
                case KeyboardPattern.OnlyDigitalPassWord:
                    InputBox.Text = string.Empty;
                    CurrentValue = string.Empty;
                    break;
                case KeyboardPattern.IPV4:
                    var textBoxId = GetIPV4InputBoxes();
                    TextBox tempTextBox = textBoxId.FirstOrDefault(p => p.IsFocused) ?? textBoxId.FirstOrDefault(p => p.Name == _ipv4NameFour);
                    tempTextBox.Text = _zero;
                    tempTextBox.CaretIndex+=1;
                    break;
                case KeyboardPattern.UnitRange:
                    if (IsInputMinValue)
                    {
                        RangeSpanMinInput.Text = string.Empty;
                    }
                    else
                    {
                        RangeSpanMaxInput.Text = string.Empty;
                    }
                    break;
                default:
                    break;
            }
            // Runs for every mode, including modes that do not show the single box.
            InputBox.Text = string.Empty;
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            // Final validation per mode. Only a successful path closes the window with
            // DialogResult true; each failure keeps the window open, shows the error prompt and
            // plays the error sound.
            if (CurrentPattern == KeyboardPattern.IPV4)
            {
                CurrentValue = IPV4Input1.Text + _ipv4Separator + IPV4Input2.Text + _ipv4Separator + IPV4Input3.Text + _ipv4Separator + IPV4Input4.Text;
                CloseWindow(CloseButtonType.Confirm);
            }
            else if (CurrentPattern == KeyboardPattern.UnitRange)
            {
                // A failed parse leaves 0, so text such as a lone "-" passes the emptiness checks
                // below and counts as 0.
                Double.TryParse(this.RangeSpanMinInput.Text, out double inputMinValue);
                Double.TryParse(this.RangeSpanMaxInput.Text, out double inputMaxValue);
                //校验键入值
                if (string.IsNullOrEmpty(this.RangeSpanMinInput.Text))
                {
                    // An empty lower field is reported first: it becomes the active field with the
                    // blue border, and the upper field loses its overlay.
                    RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMinTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else if (string.IsNullOrEmpty(this.RangeSpanMaxInput.Text))
                {
                    // An empty upper field gets the same handling with the roles swapped.
                    RangeSpanMaxBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMinBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMaxTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Hidden;
                    IsInputMinValue = false;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else if (inputMinValue > inputMaxValue)
                {
                    // A lower value above the upper, such as 10 and 5, turns the lower value red
                    // and shows its overlay, so the next digit replaces it.
                    RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMinInput.Foreground = (System.Windows.Media.Brush)new BrushConverter().ConvertFromString("#FF0000");
                    RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Visible;
                    RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    RangeSpanMinTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else
                {
                    // Without a preset result object, a new one is created and the allowed range
                    // is not checked. With one, the lower value must be at least the range's
                    // LowerValue and the upper value at most its UpperValue: with a range of 0 to
                    // 100, -5 fails on the lower field and 150 on the upper.
                    if (RangeUnitKeyBoardReturnValue == null)
                    {
                        RangeUnitKeyBoardReturnValue = new KeyboardUnitRange();
                    }
                    else
                    {
                        if (inputMinValue < KeyboardValueRange.LowerValue)
                        {
                            RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                            RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                            RangeSpanMinInput.Foreground = (System.Windows.Media.Brush)new BrushConverter().ConvertFromString("#FF0000");
                            RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                            RangeSpanMinBackground.Visibility = Visibility.Visible;
                            RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                            RangeSpanMinTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                            RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                            IsInputMinValue = true;
                            ErrorPromptText.Visibility = Visibility.Visible;
                            SoundHelper.PlayErrorAudio();
                            return;
                        }

                        if (inputMaxValue > KeyboardValueRange.UpperValue)
                        {
                            RangeSpanMaxBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                            RangeSpanMinBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                            RangeSpanMaxInput.Foreground = (System.Windows.Media.Brush)new BrushConverter().ConvertFromString("#FF0000");
                            RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                            RangeSpanMaxBackground.Visibility = Visibility.Visible;
                            RangeSpanMinBackground.Visibility = Visibility.Hidden;
                            RangeSpanMaxTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                            RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                            IsInputMinValue = false;
                            ErrorPromptText.Visibility = Visibility.Visible;
                            SoundHelper.PlayErrorAudio();
                            return;
                        }
                    }
                    // The bounds are stored as parsed, without rounding to Accuracy.
                    RangeUnitKeyBoardReturnValue.Lower = inputMinValue;
                    RangeUnitKeyBoardReturnValue.Upper = inputMaxValue;

                    CloseWindow(CloseButtonType.Confirm);
                }
            }
            else
            {
                // Single-box modes defer to CheckResult, which also stores the accepted value in
                // CurrentValue.
                bool result = CheckResult();
                if (result)
                {
                    CloseWindow(CloseButtonType.Confirm);
                }
                else
                {
                    //显示错误提示
                    ErrorPromptText.Visibility = Visibility.Visible;
                    // Red text plus the overlay keeps the rejected entry visible; the next key
                    // replaces it, and AddInputSingle restores the normal colour.
                    InputBox.Foreground = (System.Windows.Media.Brush)new BrushConverter().ConvertFromString("#FF0000");
                    InputBackground.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
            }
        }

        /// <summary>
        /// 检验操作
        /// </summary>
        /// <returns></returns>
        private bool CheckResult()
        {
            // Returns whether the single-box entry is acceptable and, when it is, leaves the final
            // value in CurrentValue. Any exception is logged as a warning and counts as a failure.
            bool checkResult = false;
            try
            {
                switch (CurrentPattern)
                {
                    case KeyboardPattern.OnlyDigital:
                        // Plain mode accepts anything double.TryParse accepts. An empty box passes
                        // only with IsCanEmpty and yields an empty CurrentValue, because
                        // RoundCurrentValue maps empty text to empty text for every accuracy.
                        if (double.TryParse(InputBox.Text, out _))
                        {
                            //确保值定位单精度
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            checkResult = true;
                        }
                        else if (IsCanEmpty && string.IsNullOrEmpty(InputBox.Text))
                        {
                            //确保值定位单精度
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            checkResult = true;
                        }
                        else
                        {
                            checkResult = false;
                        }
                        break;
                    case KeyboardPattern.OnlyDigitalPassWord:
                        // In password mode, empty input fails and also wipes the stored digits.
                        if (string.IsNullOrEmpty(InputBox.Text))
                        {
                            checkResult = false;
                            CurrentValue = string.Empty;
                            return false;
                        }
                        var currentContent=string.IsNullOrEmpty(CurrentValue) ? string.Empty : CurrentValue;
                        // With encryption on, the SHA1 form of the digits is compared against
                        // CheckPasswords, so the list must hold values in that same form; with
                        // encryption off, the plain digits are compared. A null list never
                        // matches.
                        if (IsEncrypt)
                        {
                            CurrentValue = Configuration.EncryptHelper.SHA1Encrypt(currentContent);
                        }
                        else
                        {
                            CurrentValue = currentContent;
                        }
                        if (CheckPasswords!=null && CheckPasswords.Contains(CurrentValue))
                        {
                            checkResult = true;
                        }
                        else
                        {
                            checkResult = false;
                            // On a mismatch the plain digits are restored, so further typing and
                            // backspace keep working on the real entry rather than on the hash.
                            CurrentValue = currentContent;
                        }
                        break;
                    case KeyboardPattern.Range:
                        var checkValueStr = InputBox.Text;
                        // Range mode: the number must parse and lie within KeyboardValueRange. The
                        // unrounded value is tested and only the stored result is rounded. A
                        // number outside the decimal range makes the cast throw, and the catch
                        // turns that into a failure.
                        if (Double.TryParse(checkValueStr, out double checkValue))
                        {
                            if (KeyboardValueRange.Contains((decimal)checkValue))
                            {
                                checkResult = true;
                                CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            }
                        }
                        else if (string.IsNullOrEmpty(checkValueStr) && IsCanEmpty)
                        {
                            // An empty box is accepted only with IsCanEmpty; any other unparseable
                            // text, such as a lone "-", leaves the result false.
                            checkResult = true;
                            CurrentValue = string.Empty;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ProgramLogHelper.Warn(ex.Message,"UI");
            }

            return checkResult;
        }

        /// <summary>
        /// 获得ipv4 输入文本框
        /// </summary>
        /// <returns></returns>
        private List<TextBox> GetIPV4InputBoxes()
        {
            // Collects the direct children of IPV4InputBox whose exact type is TextBox, in child
            // order, and skips everything else. The callers then find a box by focus or by name.
            var checkAllEle = IPV4InputBox.Children;
            List<TextBox> textBoxes = new List<TextBox>();
            for (int i = 0; i < checkAllEle.Count; i++)
            {
                if (checkAllEle[i].GetType() == typeof(TextBox))
                {
                    textBoxes.Add(checkAllEle[i] as TextBox);
                }   
            }
            return textBoxes;
        }


        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseCancle(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Plays the key tone only when the user setting enables button tones, then closes as a
            // cancel; CurrentValue is not touched.
            if (Configuration.UserConfig.Instance.IsEnableButtonTone)
                MaterialDesignThemesBase.SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            // The confirm button follows the same path as the Enter key.
            Confirm();
        }

        /// <summary>
        /// 极限值校订
        /// </summary>
        /// <param name="keyboardValueRange"></param>
        /// <returns></returns>
        private ValueRangeType FormatLimitValue(ValueRangeType keyboardValueRange)
        {
            // Rounds both bounds to Accuracy through RoundCurrentValue and Double.Parse. At
            // accuracy 0 the bounds stay unrounded and only the dot key is disabled; at -1 nothing
            // changes. The adjusted range is returned for the caller to store.
            switch (Accuracy)
            {
                case 0:
                    Dot.IsEnabled = false;
                    break;
                case -1:
                    break;
                default:
                    keyboardValueRange.LowerValue = Double.Parse(RoundCurrentValue(keyboardValueRange.LowerValue.ToString(), Accuracy));
                    keyboardValueRange.UpperValue = Double.Parse(RoundCurrentValue(keyboardValueRange.UpperValue.ToString(), Accuracy));
                    break;
            }
            return keyboardValueRange;
        }

        /// <summary>
        /// 极限值校订
        /// </summary>
        /// <param name="keyboardValueRange"></param>
        /// <returns></returns>
        private KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {
            // Applies the same rounding rule as the range overload to the preset Lower and Upper
            // values that later fill the two fields.
            switch (Accuracy)
            {
                case 0:
                    Dot.IsEnabled = false;
                    break;
                case -1:
                    break;
                default:
                    keyboardValueRange.Lower = Double.Parse(RoundCurrentValue(keyboardValueRange.Lower.ToString(), Accuracy));
                    keyboardValueRange.Upper = Double.Parse(RoundCurrentValue(keyboardValueRange.Upper.ToString(), Accuracy));
                    break;
            }
            return keyboardValueRange;
        }

        /// <summary>
        /// A tap toggles replace mode: with the overlay shown the next digit replaces the text, and
        /// with it hidden digits are appended. The error prompt is hidden either way.
        /// </summary>
        private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //隐藏错误提示
            ErrorPromptText.Visibility = Visibility.Hidden;
            if (this.InputBackground.Visibility == Visibility.Visible)
            {
                this.InputBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                this.InputBackground.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Tapping the lower field makes it the target of key input and highlights it. Each tap
        /// toggles its overlay, and turning the overlay on also hides the upper field's overlay.
        /// </summary>
        private void RangeSpanMinBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //隐藏错误确认
            ErrorPromptText.Visibility = Visibility.Hidden;
            IsInputMinValue = true;
            RangeSpanMinInput.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
            if (RangeSpanMinBackground.Visibility == Visibility.Visible)
            {
                RangeSpanMinBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                RangeSpanMinBackground.Visibility = Visibility.Visible;
                RangeSpanMaxBackground.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Mirrors the lower-field handler for the upper field; setting IsInputMinValue to false
        /// sends key input to the upper value.
        /// </summary>
        private void RangeSpanMaxBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //隐藏错误确认
            ErrorPromptText.Visibility = Visibility.Hidden;
            IsInputMinValue = false;
            RangeSpanMaxInput.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMaxTip.Foreground = (System.Windows.Media.Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMaxBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMinBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
            if (RangeSpanMaxBackground.Visibility == Visibility.Visible)
            {
                RangeSpanMaxBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                RangeSpanMaxBackground.Visibility = Visibility.Visible;
                RangeSpanMinBackground.Visibility = Visibility.Hidden;
            }
        }
        #endregion
    }
}
