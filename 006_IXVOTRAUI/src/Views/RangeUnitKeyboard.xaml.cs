/*
 * Shows a modal on-screen keypad for editing a numeric lower and upper bound, with a unit picker
 * and a pressure-type choice. The public constructor rounds the incoming KeyboardUnitRange to
 * Accuracy and fills the two fields. It then sets the UnitValue pattern, whose setter lays out the
 * window. On load, the physical-key handler is attached and the minimum field is preselected.
 * Screen buttons and physical keys both end in IdentifyKeyContent, which edits whichever field
 * IsInputMinValue selects. Enter or the confirm button runs Confirm, which validates both fields,
 * writes them into RangeUnitKeyBoardReturnValue and closes with DialogResult true; cancel closes
 * with false.
 */
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Obdalio.Core;
namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// RangeUnitKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class RangeUnitKeyboard : SettingWindow
    {
        /// <summary>
        /// Chosen by CloseWindow: Cancel sets DialogResult false and Confirm sets it true.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel,
            Confirm
        }

        #region 自定义按键键值

        /// <summary>
        /// Selects which branch the shared key handlers take. The public constructor always sets
        /// UnitValue; the other members choose the single-InputBox branches.
        /// </summary>
        private enum KeyboardPattern
        {
            OnlyDigital,
            OnlyDigitalPassWord,
            Range,
            IPV4,
            UnitValue,
            UnitRange,
            Time,
        }

        private KeyboardPattern _currentPattern;

        #endregion

        #region 局部常量

        private const string _zero = "0";
        private const string _minus = "-";
        private const string _plus = "+";
        private const string _equal = "=";
        private const string _dot = ".";
        private const string _enterSymbol = "\r";
        private const string _eSymbol = "e";
        private const string _cSymbol = "c";
        private const string _ESymbol = "E";
        private const string _EPlus = "E+";
        private const string _dotEPlus = ".E+";
        /// <summary>
        /// Token for the sign-toggle action; the Add, Subtract, OemPlus and OemMinus keys are all
        /// mapped to it.
        /// </summary>
        private const string _plusSpritMinus = "+/-";
        private const string _expSymbol = "EXP";
        /// <summary>
        /// In password mode each typed character is shown as this mark, while the real characters
        /// are kept in CurrentValue.
        /// </summary>
        private const string _replaceSymbol = "●";

        /// <summary>
        /// IPV4展示默认值
        /// </summary>
        private const string _ipv4DefauleValue = "0.0.0.0";

        /// <summary>
        /// IPV4输入框前缀
        /// </summary>
        private const string _ipv4NameOne = "IPV4Input1";

        /// <summary>
        /// IPV4输入框前缀
        /// </summary>
        private const string _ipv4NameTwo = "IPV4Input2";

        /// <summary>
        /// IPV4输入框前缀
        /// </summary>
        private const string _ipv4NameThree = "IPV4Input3";

        /// <summary>
        /// IPV4输入框前缀
        /// </summary>
        private const string _ipv4NameFour = "IPV4Input4";

        /// <summary>
        /// IPV4输入框前缀
        /// </summary>
        private const string _ipv4NameBase = "IPV4Input";

        /// <summary>
        /// IPV4输入校验正则表达式
        /// </summary>
        private const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";

        /// <summary>
        /// IPV4输入框名前缀
        /// </summary>
        private const string _ipv4Left = "Left";

        /// <summary>
        /// IPV4输入框名前缀
        /// </summary>
        private const string _ipv4Right = "Right";

        /// <summary>
        /// IPV4字符分割符
        /// </summary>
        private const char _ipv4Separator = '.';

        /// <summary>
        /// IPV4输入框个数最大值
        /// </summary>
        private const int _ipv4InputNumberMax = 4;

        /// <summary>
        /// IPV4输入框个数最小值
        /// </summary>
        private const int _ipv4InputNumberMin = 1;

        /// <summary>
        /// IPV4输入框值的最大长度
        /// </summary>
        private const int _ipv4ValueMaxLength = 3;

        /// <summary>
        /// IPV4输入框值的最大值
        /// </summary>
        private const int _ipv4ValueMax = 255;

        /// <summary>
        /// IPV4输入框值的最小值
        /// </summary>
        private const int _ipv4ValueMin = 0;

        #endregion

        #region 字段设置

        private string HintInfo { get; set; }

        /// <summary>
        /// Returns CurrentValue, which only the password branch of AddInputSingle fills; the range
        /// result is read from RangeUnitKeyBoardReturnValue instead.
        /// </summary>
        public string ReturnValue
        {
            get { return CurrentValue; }
        }

        /// <summary>
        /// Holds the same instance passed to the constructor (after FormatLimitValue). Confirm
        /// therefore writes the accepted bounds into the caller's object, creating a new one only
        /// if it is null.
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }

        /// <summary>
        /// Holds the unmasked characters in password mode, where the visible box shows only mask
        /// symbols.
        /// </summary>
        private string CurrentValue { get; set; }

        /// <summary>
        /// 取值范围类型
        /// </summary>
        public ValueRangeType KeyboardValueRange { get; set; }

        /// <summary>
        /// Assigning this property also runs PatternLoad, so every field PatternLoad reads must be
        /// set before the assignment. Writing _currentPattern directly would skip the layout.
        /// </summary>
        private KeyboardPattern CurrentPattern
        {
            get => _currentPattern;
            set
            {
                _currentPattern = value;
                PatternLoad();
            }
        }

        /// <summary>
        /// -1 means no rounding. 0 disables the Dot key, so only whole numbers can be typed. A
        /// positive value is the decimal-place limit used by FormatLimitValue.
        /// </summary>
        private int Accuracy { get; set; }

        private bool IsEnableNegative { get; set; }

        private string RangeDes { get; set; }

        /// <summary>
        /// 键盘标题
        /// </summary>
        private object KeyboardTitle { get; set; }

        /// <summary>
        /// Backed by PTypeProperty, so bindings see changes; the registered default is Gauge until
        /// the constructor assigns the caller's value.
        /// </summary>
        public PressureType PType
        {
            get
            {
                return (PressureType)GetValue(PTypeProperty);
            }
            set
            {
                SetValue(PTypeProperty, value);
            }
        }

        public static readonly DependencyProperty PTypeProperty =
            DependencyProperty.Register(
                "PType",
                typeof(PressureType),
                typeof(RangeUnitKeyboard),
                new PropertyMetadata(PressureType.Gauge));

        /// <summary>
        /// Character limit that applies only while a field is in append mode; the public
        /// constructor lowers it from 16 to 9.
        /// </summary>
        public int MaxLength
        {
            get; set;
        } = 16;

        /// <summary>
        /// Routes every edit to the minimum field when true and to the maximum field when false;
        /// the field clicks and the failed checks in Confirm switch it.
        /// </summary>
        private bool IsInputMinValue
        {
            get; set;
        } = true;

        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitId
        {
            // Stays -1 until the constructor or the unit picker assigns an ID; it is passed to
            // SelectUnitWindow as the current choice.
            get; set;
        } = -1;

        public string UnitText
        {
            get; set;
        } = string.Empty;

        #endregion

        /// <param name="isSourceInitialize">是否原始构造</param>
        private RangeUnitKeyboard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            // Named controls exist only after InitializeComponent, which is why the public
            // constructor chains here before touching RangeSpanMinInput and the others.
            InitializeComponent();
            // Key hooks and the initial field selection wait for Loaded, when the window is laid
            // out.
            Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        /// <param name="title"></param>
        /// <param name="keyboardValue"></param>
        /// <param name="unitId"></param>
        /// <param name="unitText"></param>
        /// <param name="isEnableNegative"></param>
        /// <param name="accuracy"></param>
        /// <param name="pressureType"></param>
        public RangeUnitKeyboard(object title, KeyboardUnitRange keyboardValue, int unitId, string unitText = "", bool isEnableNegative = true, int accuracy = -1,
            PressureType pressureType = PressureType.Gauge)
        : this(false)
        {
            // Accuracy must be set before FormatLimitValue runs, because that method reads it to
            // decide on rounding or disabling the Dot key.
            Accuracy = accuracy;
            KeyboardTitle = title;
            UnitId = unitId;
            UnitText = unitText;
            IsEnableNegative = isEnableNegative;
            // A null keyboardValue is not accepted: the Lower read on the next line throws.
            RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            RangeSpanMinInput.Text = RangeUnitKeyBoardReturnValue.Lower.ToString();
            RangeSpanMaxInput.Text = RangeUnitKeyBoardReturnValue.Upper.ToString();
            txbUnitText.Text = UnitText;
            // Set after IsEnableNegative and KeyboardTitle, because the setter runs PatternLoad,
            // which reads both.
            CurrentPattern = KeyboardPattern.UnitValue;
            MaxLength = 9;
            PType = pressureType;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.UnitValue:
                    // Attaches the key handlers; doing this on Loaded ties physical keys to the
                    // two field borders only.
                    InputUnitRangeInit();

                    // Marks the minimum field as selected, so the first digit replaces the
                    // preloaded value instead of appending. For example, a shown "0" followed by 5
                    // becomes "5", not "05".
                    if (RangeSpanMinInput != null && !string.IsNullOrEmpty(RangeSpanMinInput.Text))
                    {
                        RangeSpanMinBackground.Visibility = Visibility.Visible;
                        IsInputMinValue = true;
                        RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                        RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    }
                    break;
                default:
                    break;
            }
        }

        private void InputUnitRangeInit()
        {
            RangeSpanMinBorder.PreviewKeyDown += EIBPreviewKeyDown;
            RangeSpanMaxBorder.PreviewKeyDown += EIBPreviewKeyDown;
        }

        private void PatternLoad()
        {
            // The resource is indexed by key to get the localized default error prompt.
            LanguageResource CommonResx = (LanguageResource)LanguageHelper.LanguageResource;

            switch (CurrentPattern)
            {
                case KeyboardPattern.UnitValue:
                    KBRange.Text = RangeDes;
                    // When negatives are not allowed the sign button is disabled, and
                    // PlusSpritMinusInstert checks that same IsEnabled flag before adding a minus.
                    PlusOrMinus.IsEnabled = IsEnableNegative;
                    RangeSpanBox.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }

            // A string title is copied into Title; any other object uses its ToString, and a null
            // title leaves Title null.
            if (!Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock textBlock = new TextBlock { Text = KeyboardTitle.ToString() };
                Title = textBlock.Text;
            }
            else
            {
                Title = KeyboardTitle?.ToString();
            }

            // Without a HintInfo, the localized LAN_PleaseEnterCorrecValue text is used for the
            // error prompt.
            if (string.IsNullOrEmpty(HintInfo))
                txbErrorPrompt.Text = CommonResx["LAN_PleaseEnterCorrecValue"];
            else
                txbErrorPrompt.Text = HintInfo;
        }

        /// <summary>
        /// 使用精度对值进行校正
        /// </summary>
        /// <param name="value">初始值</param>
        /// <param name="accuracy">保留精度</param>
        /// <returns>返回为string类型的数据</returns>
        private string RoundCurrentValue(string value, int accuracy)
        {
            // -1 disables rounding, so the text is returned unchanged.
            if (accuracy != -1)
            {
                if (double.TryParse(value, out var inputValue))
                {
                    var dataDigits = DecimalDigitsRound.GetDataDigits(inputValue);
                    // Rounds only when GetDataDigits reports more digits than allowed; the text is
                    // then replaced by DecimalDigitsRound.Round's result.
                    if (dataDigits > accuracy)
                    {
                        value = DecimalDigitsRound.Round(inputValue, accuracy);
                    }
                }
                else
                {
                    // Text that does not parse as a double comes back empty.
                    value = string.Empty;
                }
            }

            return value;
        }

        #region 关闭处理函数

        /// <summary>
        /// Sets DialogResult first, then calls WindowClosed with this window.
        /// </summary>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    DialogResult = false;
                    WindowClosed(this, null);
                    break;
                case CloseButtonType.Confirm:
                    DialogResult = true;
                    WindowClosed(this, null);
                    break;
            }
        }

        #endregion

        #region 处理输入框新输入

        /// <summary>
        /// Translates physical keys into the same tokens the on-screen buttons send. Main-row and
        /// numpad digits share a case, and both plus and minus keys toggle the sign.
        /// </summary>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    IdentifyKeyContent(_zero);
                    break;

                case Key.D1:
                case Key.NumPad1:
                    IdentifyKeyContent("1");
                    break;

                case Key.D2:
                case Key.NumPad2:
                    IdentifyKeyContent("2");
                    break;

                case Key.D3:
                case Key.NumPad3:
                    IdentifyKeyContent("3");
                    break;

                case Key.D4:
                case Key.NumPad4:
                    IdentifyKeyContent("4");
                    break;

                case Key.D5:
                case Key.NumPad5:
                    IdentifyKeyContent("5");
                    break;

                case Key.D6:
                case Key.NumPad6:
                    IdentifyKeyContent("6");
                    break;

                case Key.D7:
                case Key.NumPad7:
                    IdentifyKeyContent("7");
                    break;

                case Key.D8:
                case Key.NumPad8:
                    IdentifyKeyContent("8");
                    break;

                case Key.D9:
                case Key.NumPad9:
                    IdentifyKeyContent("9");
                    break;

                case Key.Decimal:
                case Key.OemPeriod:
                    IdentifyKeyContent(_dot);
                    break;

                case Key.Add:
                case Key.Subtract:
                case Key.OemPlus:
                case Key.OemMinus:
                    IdentifyKeyContent(_plusSpritMinus);
                    break;

                case Key.Back:
                    // Backspace and Enter are wrapped in Images tagged with the action name,
                    // because IdentifyKeyContent dispatches those two actions by Image tag.
                    Image backspace = new Image { Tag = "Backspace" };
                    IdentifyKeyContent(backspace);
                    break;

                case Key.Enter:
                    Image enter = new Image { Tag = "Enter" };
                    IdentifyKeyContent(enter);
                    break;

                case Key.C:
                    // Sent as "C", which IdentifyKeyContent treats as clear-all, not as a digit.
                    IdentifyKeyContent("C");
                    break;
            }
            // Every key is marked handled, mapped or not, so none continues to handlers that skip
            // handled events.
            e.Handled = true;
        }



        /// <summary>
        /// 区分按键
        /// </summary>
        /// <param name="keyContent">输入的值</param>
        private void IdentifyKeyContent(object keyContent)
        {
            // The check is an exact type match. Content that is neither exactly string nor exactly
            // Image falls through and does nothing.
            if (keyContent.GetType() == typeof(string))
            {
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
                // Any string key hides a shown error prompt; Image keys leave it, so a failed
                // Enter keeps the message visible.
                ErrorPromptText.Visibility = Visibility.Hidden;
                return;
            }

            if (keyContent.GetType() == typeof(Image))
            {
                Image image = keyContent as Image;
                // Tags other than Backspace and Enter are ignored.
                switch (image!.Tag as string)
                {
                    case "Backspace":
                        RemoveInput();
                        break;
                    case "Enter":
                        Confirm();
                        break;
                }
            }
        }

        /// <summary>
        /// 合计输入板块的新输入
        /// </summary>
        /// <param name="addStr">输入的值</param>
        private void AddInputStr(string addStr)
        {
            // In UnitValue mode input goes to the min or max field; every other pattern writes to
            // the single InputBox.
            if (CurrentPattern == KeyboardPattern.UnitValue)
            {
                AddInputUnitRangeInput(addStr);
                return;
            }

            AddInputSingle(addStr, InputBox, InputBackground);
        }

        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            // The length limit applies only in append mode. A selected field (background visible)
            // is replaced, so the check is skipped. With MaxLength 9, a tenth appended digit is
            // dropped.
            if (textBackground.Visibility == Visibility.Hidden &&
                textBlock.Text.Length >= MaxLength)
                return;

            textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            // A visible background marks the field as selected: the new text replaces it and the
            // selection is cleared; otherwise the text is appended.
            if (CurrentPattern == KeyboardPattern.Range)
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
                // Builds one mask symbol per typed character.
                var pwdshow = String.Empty;
                for (int i = 0; i < addStr.Length; i++)
                {
                    pwdshow += _replaceSymbol;
                }
                if (textBackground.Visibility == Visibility.Visible)
                {
                    CurrentValue = addStr;
                    textBlock.Text = pwdshow;
                    textBackground.Visibility = Visibility.Hidden;
                }
                else
                {
                    CurrentValue += addStr;
                    textBlock.Text += pwdshow;
                }
            }
            else
            {
                // UnitValue and the other non-password patterns use this replace-or-append rule.
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = addStr;
                    textBackground.Visibility = Visibility.Hidden;
                }
                else textBlock.Text += addStr;
            }
        }

        private void AddInputUnitRangeInput(string addStr)
        {
            // IsInputMinValue decides which field and matching background receive the text.
            if (IsInputMinValue)
            {
                AddInputSingle(addStr, RangeSpanMinInput, RangeSpanMinBackground);
            }
            else
            {
                AddInputSingle(addStr, RangeSpanMaxInput, RangeSpanMaxBackground);
            }
        }

        #endregion

        #region 处理按键功能

        /// <summary>
        /// backspace
        /// </summary>
        private void RemoveInput()
        {
            // Only the four listed patterns react; any other pattern leaves the text untouched.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:

                    if (string.IsNullOrEmpty(InputBox.Text)) return;
                    // A selected field is cleared entirely; otherwise only the last character is
                    // removed. Empty text returns early, so Remove never sees length zero.
                    if (InputBackground.Visibility == Visibility.Visible)
                    {
                        InputBox.Text = string.Empty;
                    }
                    else
                    {
                        InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
                    }
                    break;
                case KeyboardPattern.UnitValue:
                    if (IsInputMinValue)
                    {
                        if (string.IsNullOrEmpty(RangeSpanMinInput.Text)) return;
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
                        if (string.IsNullOrEmpty(RangeSpanMaxInput.Text)) return;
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
            }
        }

        /// <summary>
        /// 处理小数点
        /// </summary>
        private void DotHandler()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    // A dot is added only when the Dot key is enabled and the box has none yet.
                    // Accuracy 0 disables the key, so whole numbers stay whole.
                    if (!Dot.IsEnabled || InputBox.Text.Contains(_dot)) break;
                    AddInputStr(_dot);
                    break;
                case KeyboardPattern.UnitValue:
                    if (!Dot.IsEnabled) break;
                    if (IsInputMinValue)
                    {
                        // Each bound may hold one dot, checked on the field currently being
                        // edited.
                        if (RangeSpanMinInput.Text.Contains(_dot)) break;
                        AddInputStr(_dot);
                    }
                    else
                    {
                        if (RangeSpanMaxInput.Text.Contains(_dot)) break;
                        AddInputStr(_dot);
                    }
                    break;
            }
        }

        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            // At full length with a leading minus, the minus is stripped even if the sign button
            // is disabled. For example, with MaxLength 9, "-12345678" becomes "12345678".
            if (textBackground.Visibility == Visibility.Hidden &&
                textBlock.Text.Length == MaxLength &&
                textBlock.Text.StartsWith(_minus))
            {
                textBlock.Text = textBlock.Text.Remove(0, 1);
            }
            else if (textBackground.Visibility == Visibility.Hidden &&
                     textBlock.Text.Length >= MaxLength)
            {
                return;
            }
            else if (PlusOrMinus.IsEnabled)
            {
                // A selected field is cleared and leaves selection mode before the sign is
                // applied, so toggling a selected "25" yields "-".
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = string.Empty;
                    textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    textBackground.Visibility = Visibility.Hidden;
                }

                if (textBlock.Text.StartsWith(_minus))
                {
                    textBlock.Text = textBlock.Text.Remove(0, 1);
                }
                else if (textBlock.Text == _zero)
                {
                    textBlock.Text = _minus;
                }
                else
                {
                    textBlock.Text = _minus + textBlock.Text;
                }
            }
        }

        private void PlusSpritMinusHandler()
        {
            // Picks the field the same way AddInputUnitRangeInput does, so the sign goes where
            // digits would.
            if (CurrentPattern == KeyboardPattern.UnitValue)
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
        /// C键
        /// </summary>
        private void RemoveAllHandler()
        {
            // Clears only the active field in UnitValue mode.
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    InputBox.Text = string.Empty;
                    break;
                case KeyboardPattern.UnitValue:
                    if (IsInputMinValue)
                    {
                        RangeSpanMinInput.Text = string.Empty;
                    }
                    else
                    {
                        RangeSpanMaxInput.Text = string.Empty;
                    }
                    break;
            }
            // InputBox is cleared after the switch as well, whatever the pattern.
            InputBox.Text = string.Empty;
        }


        /// <summary>
        /// Does nothing outside UnitValue mode. Checks run in order: empty minimum, empty maximum,
        /// then minimum above maximum. The first failure selects the offending field, shows the
        /// prompt, plays the error sound and returns without closing.
        /// </summary>
        private void Confirm()
        {
            if (CurrentPattern == KeyboardPattern.UnitValue)
            {
                // A failed parse leaves 0, so a field holding only "-" or "." is not empty and
                // counts as 0. These parse with the current culture's number format.
                _ = double.TryParse(RangeSpanMinInput.Text, out var lower);
                _ = double.TryParse(RangeSpanMaxInput.Text, out var upper);
                // The minimum field is made active and the maximum selection is hidden, so the
                // next digit goes to the minimum.
                if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                {
                    RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }

                if (string.IsNullOrEmpty(RangeSpanMaxInput.Text))
                {
                    RangeSpanMaxBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMinBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Hidden;
                    IsInputMinValue = false;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }
                // Equal bounds pass; only a lower value above the upper one is rejected, with the
                // minimum shown in red and reselected for replacement.
                if (lower > upper)
                {
                    RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMinInput.Foreground = (Brush)new BrushConverter().ConvertFromString("#FF0000");
                    RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Visible;
                    RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }

                //键盘返回值
                RangeUnitKeyBoardReturnValue ??= new KeyboardUnitRange();
                // Writes into the object held since construction, so the caller's
                // KeyboardUnitRange sees the new bounds.
                RangeUnitKeyBoardReturnValue.Lower = lower;
                RangeUnitKeyBoardReturnValue.Upper = upper;

                CloseWindow(CloseButtonType.Confirm);
                return;
            }
        }


        #endregion

        #region XAML事件处理函数

        /// <summary>
        /// 数字按键单击事件
        /// </summary>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // Passes the button's Content, so a text label or tagged Image follows the same
            // dispatch as a physical key.
            Button button = sender as Button;
            IdentifyKeyContent(button!.Content);
        }

        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // The key tone plays only when the user setting enables button tones.
            if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
            // Cancel writes nothing into RangeUnitKeyBoardReturnValue, although FormatLimitValue
            // may already have rounded its bounds at construction.
            CloseWindow(CloseButtonType.Cancel);
        }

        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            // Runs the same validation as the Enter key, so an invalid range keeps the window
            // open.
            Confirm();
        }

        #endregion

        /// <summary>
        /// 按精度对值进行调整加载
        /// </summary>
        /// <param name="keyboardValueRange">取值范围</param>
        private KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {

            // Accuracy 0 only disables the Dot key and leaves fractional incoming bounds as they
            // are; any other value besides -1 rounds both bounds in place on the caller's object.
            switch (Accuracy)
            {
                case -1:
                    break;
                case 0:
                    Dot.IsEnabled = false;
                    break;
                default:

                    // The bound goes through text so RoundCurrentValue can round it, then is
                    // parsed back to a double.
                    keyboardValueRange.Lower = double.Parse(RoundCurrentValue(keyboardValueRange.Lower.ToString(), Accuracy));

                    keyboardValueRange.Upper = double.Parse(RoundCurrentValue(keyboardValueRange.Upper.ToString(), Accuracy));
                    break;
            }

            return keyboardValueRange;
        }

        private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            // Clicking the box toggles its selection: selected means the next key replaces the
            // text, unselected means it appends.
            if (InputBackground.Visibility == Visibility.Visible)
            {
                InputBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                InputBackground.Visibility = Visibility.Visible;
            }
        }

        private void RangeSpanMinBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            // Makes the minimum the input target and restyles both fields so the active one is
            // highlighted.
            IsInputMinValue = true;
            RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
            // A second click on a selected minimum switches it to append mode. Selecting it hides
            // the maximum's selection, so at most one field is selected.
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

        private void RangeSpanMaxBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            // Mirror of the minimum click handler: makes the maximum the target and restyles both
            // fields.
            IsInputMinValue = false;
            RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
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

        private void UnitBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the unit picker with the current UnitId as its initial choice.
            SelectUnitWindow unitWindow = new SelectUnitWindow(string.Empty, UnitId);

            // The ID and text are copied only when the picker returns true; otherwise the previous
            // unit stays.
            if (unitWindow.ShowDialog().Value)
            {
                UnitId = (unitWindow.DataContext as ViewModels.SelectUnitViewModel).SelectUnitID;
                UnitText = (unitWindow.DataContext as ViewModels.SelectUnitViewModel).SelectUnit;
                txbUnitText.Text = UnitText;
            }
        }

        /// <summary>
        /// The RadioButton Tag must be the exact name of a PressureType member, such as Gauge
        /// or Absolute, or Enum.Parse throws.
        /// </summary>
        private void rbPressureType_Click(object sender, RoutedEventArgs e)
        {
            string pressureType = (sender as RadioButton).Tag.ToString();

            // Assigning PType goes through SetValue, so anything bound to PTypeProperty sees the
            // new choice.
            PType = (PressureType)Enum.Parse(typeof(PressureType), pressureType);
        }
    }
}
