/*
 * Runs a touch-and-keyboard dialog that edits a numeric lower/upper range with a unit, and returns
 * it in RangeUnitKeyBoardReturnValue when confirmed. The public constructor rounds the incoming
 * range, fills the min and max text blocks and assigns CurrentPattern, whose setter runs
 * PatternLoad to show the range panel and set the title and prompt. On-screen buttons
 * (KeyButtonClick) and physical keys (EIBPreviewKeyDown, attached on Loaded) both feed
 * IdentifyKeyContent, which dispatches to digit, dot, sign, clear, backspace and enter handlers.
 * These handlers edit whichever field IsInputMinValue selects, and while that field's overlay grid
 * is visible the next digit replaces its text instead of appending. Confirm rejects an empty or
 * inverted range by moving focus to the offending field, and otherwise stores both bounds and
 * closes with DialogResult true.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Google.Protobuf.Collections;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SwitchRangeKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchRangeKeyboard : Framework.SettingWindow
    {
        /// <summary>
        /// Read only by PatternLoad; when it is null or empty, the error prompt falls back to the
        /// LAN_PleaseEnterCorrecValue language resource.
        /// </summary>
        private string HintInfo { get; set; }
        /// <summary>
        /// Chooses the DialogResult in CloseWindow: Cancel closes with false, Confirm with true.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel = 0,
            Confirm = 1,
        }

        /// <summary>
        /// Decides which text block the editing handlers touch. OnlyDigital, OnlyDigitalPassWord
        /// and Range work on InputBox, while UnitValue works on the min or max range block picked
        /// by IsInputMinValue.
        /// </summary>
        private enum KeyboardPattern
        {
            ///<summary>
            /// 只输入数字
            ///</summary>
            OnlyDigital = 0,

            ///<summary>
            /// 登入密码界面
            ///</summary>
            OnlyDigitalPassWord = 1,

            ///<summary>
            /// 范围
            ///</summary>
            Range = 2,

            ///<summary>
            /// IP地址
            ///</summary>
            IPV4 = 3,

            /// <summary>
            /// 带单位键盘
            /// </summary>
            UnitValue = 4,

            /// <summary>
            /// 带单位范围(量程)键盘
            /// </summary>
            UnitRange = 5,

            /// <summary>
            /// 时间输入键盘（时分秒）
            /// </summary>
            Time = 6,
        }
        /// <summary>
        /// Exposes CurrentValue, which in this class is written only by the password branch of
        /// AddInputSingle. It holds the unmasked digits, while InputBox shows the mask.
        /// </summary>
        public string ReturnValue
        {
            get { return CurrentValue; }
        }
        /// <summary>
        /// Holds the starting range after FormatLimitValue. Confirm overwrites Lower and Upper only
        /// when the range passes its checks, just before closing with DialogResult true.
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }
        private string CurrentValue { get; set; }
        public MaterialDesignThemesBase.ValueRangeType KeyboardValueRange { get; set; }
        /// <summary>
        /// Caps how many characters AddInputSingle lets a field reach. It is checked only while the
        /// field's overlay is collapsed, because a visible overlay means the text is about to be
        /// replaced. The unit-range constructor lowers it from 16 to 9.
        /// </summary>
        public int MaxLength { get; set; } = 16;
        /// <summary>
        /// -1 means no rounding. 0 disables the dot key. Any other value rounds the starting bounds
        /// to that many decimal digits in FormatLimitValue.
        /// </summary>
        private int Accuracy { get; set; }
        /// <summary>
        /// Copied onto PlusOrMinus.IsEnabled by PatternLoad. PlusSpritMinusInstert then reads that
        /// button state to allow or block adding a minus sign.
        /// </summary>
        private bool IsEnableNegative { get; set; }
        private string RangeDes { get; set; }
        /// <summary>
        /// Kept as object so a caller can pass any title. PatternLoad turns it into the window
        /// title through ToString.
        /// </summary>
        private object KeyboardTitle { get; set; }

        /// <summary>
        /// True sends typed keys to the min field and false to the max field. The two border click
        /// handlers switch it, and so does Confirm when it points the user at a failing field.
        /// </summary>
        private bool IsInputMinValue { get; set; } = true;
        private KeyboardPattern _currentPattern;
        /// <summary>
        /// The setter runs PatternLoad immediately. Any field PatternLoad reads (KeyboardTitle,
        /// IsEnableNegative, RangeDes, HintInfo) must therefore be set before this property is
        /// assigned.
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
        /// These strings are what IdentifyKeyContent compares key content against. A button or key
        /// whose string content equals _dot or _plusSpritMinus goes to its handler; other strings
        /// are typed as text.
        /// </summary>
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
        private const string _plusSpritMinus = "+/-";
        private const string _expSymbol = "EXP";
        private const string _replaceSymbol = "●";

        private const string _ipv4DefauleValue = "0.0.0.0";
        private const string _ipv4NameOne = "IPV4Input1";
        private const string _ipv4NameTwo = "IPV4Input2";
        private const string _ipv4NameThree = "IPV4Input3";
        private const string _ipv4NameFour = "IPV4Input4";
        private const string _ipv4NameBase = "IPV4Input";
        private const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";

        private const string _ipv4Left = "Left";
        private const string _ipv4Right = "Right";
        private const char _ipv4Separator = '.';

        private const int _ipv4InputNumberMax = 4;
        private const int _ipv4InputNumberMin = 1;
        private const int _ipv4ValueMaxLength = 3;
        private const int _ipv4ValueMax = 255;
        private const int _ipv4ValueMin = 0;

        /// <summary>
        /// -1 is the value until a unit is chosen. UnitBorder_PreviewMouseLeftButtonUp replaces it
        /// with the unit picked in SelectUnitWindow.
        /// </summary>
        public int UnitId { get; set; } = -1;
        public string UnitText { get; set; } = string.Empty;

        /// <summary>
        /// InitializeComponent creates the named elements (RangeSpanMinInput, Dot, PlusOrMinus and
        /// so on), so it must run before the public constructor touches them. The Loaded handler
        /// runs later, after the window is shown.
        /// </summary>
        private SwitchRangeKeyboard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            InitializeComponent();
            this.Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// 带单位的量程输入
        /// </summary>
        /// <param name="title"></param>
        /// <param name="keyboardValue"></param>
        /// <param name="unitId"></param>
        /// <param name="unitText"></param>
        /// <param name="isEnableNegative"></param>
        /// <param name="accuracy"></param>
        public SwitchRangeKeyboard(object title, KeyboardUnitRange keyboardValue, int unitId, string unitText = "", bool isEnableNegative = true, int accuracy = -1) : this(false)
        {
            // Set first because FormatLimitValue, two lines down, switches on Accuracy.
            Accuracy = accuracy;
            // The title, unit and negative flag are stored before CurrentPattern is assigned,
            // since that assignment runs PatternLoad, which reads them.
            KeyboardTitle = title;
            UnitId = unitId;
            UnitText = unitText;
            IsEnableNegative = isEnableNegative;
            // The range is rounded before being shown. For example, with Accuracy 2, a Lower of
            // 1.5 has no more than 2 decimal digits and stays 1.5. A Lower with more digits is
            // replaced by DecimalDigitsRound.Round's result.
            RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            // The bounds are shown with the current culture's ToString. Confirm reads them back
            // with double.TryParse under the same culture.
            RangeSpanMinInput.Text = RangeUnitKeyBoardReturnValue.Lower.ToString();
            RangeSpanMaxInput.Text = RangeUnitKeyBoardReturnValue.Upper.ToString();
            txbUnitText.Text = UnitText;
            // Assigning the pattern runs PatternLoad, which shows RangeSpanBox and applies
            // IsEnableNegative to the sign key.
            CurrentPattern = KeyboardPattern.UnitValue;
            // Set after the pattern, so it affects only later typing, not the starting text filled
            // in above.
            MaxLength = 9;
        }
        /// <summary>
        /// When loading in UnitValue mode, attaches the physical-key handlers and, if the min field
        /// has text, preselects it. The min field's overlay is shown and its colours marked active,
        /// so the first digit typed replaces the starting lower bound.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.UnitValue:
                    InputUnitRangeInit();
                    if (RangeSpanMinInput != null && !string.IsNullOrEmpty(RangeSpanMinInput.Text))
                    {
                        RangeSpanMinBackground.Visibility = Visibility.Visible;
                        IsInputMinValue = true;
                        RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        // This fixed brush marks the active field's border. Confirm and both
                        // border click handlers apply the same brush to whichever field they
                        // activate.
                        RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                        RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// PreviewKeyDown on a border fires only while keyboard focus is on that border or inside
        /// it. Each border then forwards keys to EIBPreviewKeyDown, which edits the field selected
        /// by IsInputMinValue, not necessarily the focused one.
        /// </summary>
        private void InputUnitRangeInit()
        {
            RangeSpanMinBorder.PreviewKeyDown += new KeyEventHandler(EIBPreviewKeyDown);
            RangeSpanMaxBorder.PreviewKeyDown += new KeyEventHandler(EIBPreviewKeyDown);
        }

        /// <summary>
        /// Applies pattern-specific UI, then sets the window title from KeyboardTitle and the error
        /// prompt from HintInfo or the language resource. It reads fields at the moment
        /// CurrentPattern is assigned, so later changes to them are not shown.
        /// </summary>
        private void PatternLoad()
        {
            var resources = LanguageHelper.LanguageResource;
            switch (CurrentPattern)
            {
                case KeyboardPattern.UnitValue:
                    // RangeDes is displayed as set when the pattern is assigned. If it is still
                    // null, KBRange is left with null text.
                    KBRange.Text = RangeDes;
                    PlusOrMinus.IsEnabled = IsEnableNegative;
                    RangeSpanBox.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
            // A title that is not a string is shown through its ToString. A null title reaches the
            // else branch and leaves the title empty.
            if (!Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock title = new TextBlock { Text = KeyboardTitle.ToString() };
                this.Title = title.Text;
            }
            else
            {
                this.Title = KeyboardTitle?.ToString();
            }
            // The prompt text is set here but stays hidden until a failed Confirm makes
            // ErrorPromptText visible.
            if (string.IsNullOrEmpty(HintInfo))
            {
                this.txbErrorPrompt.Text = resources["LAN_PleaseEnterCorrecValue"];
            }
            else
            {
                this.txbErrorPrompt.Text = HintInfo;
            }
        }
        /// <summary>
        /// 处理精度保留
        /// </summary>
        /// <param name="value"></param>
        /// <param name="accuracy"></param>
        /// <returns></returns>
        private string RoundCurrentValue(string value, int accuracy)
        {
            // With -1 the string is returned unchanged. Otherwise a value that does not parse as a
            // double becomes an empty string. A parsed value is rounded only when it has more
            // decimal digits than accuracy, so 1.5 with accuracy 2 comes back as the same "1.5".
            if (accuracy != -1)
            {
                double numberTemp;
                var isDouble = double.TryParse(value, out numberTemp);
                if (isDouble)
                {
                    // GetDataDigits gives the number of decimal digits, compared against accuracy
                    // to decide whether rounding is needed.
                    var digits = DecimalDigitsRound.GetDataDigits(numberTemp);
                    if (digits > accuracy)
                    {
                        value = DecimalDigitsRound.Round(numberTemp, accuracy);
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
        /// Setting DialogResult ends the ShowDialog call and gives the caller the outcome, then the
        /// base WindowClosed is called with this window.
        /// </summary>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    this.DialogResult = false;
                    this.WindowClosed(this, null);
                    break;
                case CloseButtonType.Confirm:
                    this.DialogResult = true;
                    this.WindowClosed(this, null);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Turns a physical key into the same content an on-screen button would carry. Digits
        /// become their digit string, period keys become the dot, and both plus and minus keys
        /// become the sign toggle. Backspace and Enter become an Image whose Tag names the action.
        /// </summary>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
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
                // Every plus or minus key toggles the sign rather than typing a character. For
                // example, "12" becomes "-12", and another press returns it to "12".
                case Key.OemPlus:
                case Key.OemMinus:
                case Key.Subtract:
                case Key.Add:
                    keyContent = _plusSpritMinus;
                    break;
                case Key.Back:
                    // Wrapped in an Image with a Tag so the key follows the same branch in
                    // IdentifyKeyContent as an image-content button.
                    keyContent = new Image { Tag = "Backspace" };
                    break;
                case Key.Enter:
                    keyContent = new Image { Tag = "Enter" };
                    break;
                // Only C is mapped among letter keys; it clears the active field through
                // RemoveAllHandler.
                case Key.C:
                    keyContent = "C";
                    break;
                default:
                    break;
            }
            if (!Equals(keyContent, null))
            {
                IdentifyKeyContent(keyContent);
            }
            // Marked handled even when the key was not mapped. No key pressed over these borders
            // reaches other handlers further along the route.
            e.Handled = true;
        }

        /// <summary>
        /// Uses exact type checks, so only string content or a plain Image is acted on, and any
        /// other content does nothing. String keys hide the error prompt after they are handled.
        /// Image keys leave it as it is, so a failed Enter can show the prompt.
        /// </summary>
        private void IdentifyKeyContent(object keyContent)
        {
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
                        // Any other string, including each digit, is appended to the active field
                        // as typed text.
                        AddInputStr(keyContent.ToString());
                        break;
                }
                ErrorPromptText.Visibility = Visibility.Collapsed;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                var image = keyContent as Image;
                if (image.Tag is string tag)
                {
                    switch (tag)
                    {
                        case "Backspace":
                            RemoveInput();
                            break;
                        case "Enter":
                            Confirm();
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// In UnitValue mode the text goes to the min or max field. In every other pattern it goes
        /// to InputBox.
        /// </summary>
        private void AddInputStr(string addStr)
        {
            if (CurrentPattern == KeyboardPattern.UnitValue)
            {
                AddInputUnitRangeInput(addStr);
            }
            else
            {
                AddInputSingle(addStr, InputBox, InputBackground);
            }
        }

        /// <summary>
        /// Appends or replaces text in one field. When the overlay grid is visible, the new text
        /// replaces the field and the overlay is hidden; otherwise it is appended. The length limit
        /// applies only to appending. For example, with MaxLength 9, a collapsed "123456789"
        /// ignores another digit, but the same text with its overlay visible is replaced.
        /// </summary>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            if (textBackground.Visibility == Visibility.Collapsed && textBlock.Text.Length >= MaxLength)
                return;
            // Resets the colour to normal input text. This also clears the red that Confirm sets
            // on an inverted lower bound.
            textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            if (CurrentPattern == KeyboardPattern.Range)
            {
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = addStr;
                    textBackground.Visibility = Visibility.Collapsed;
                }
                else
                    textBlock.Text += addStr;
            }
            else if (CurrentPattern == KeyboardPattern.OnlyDigitalPassWord)
            {
                // Builds one mask character per input character. The real digits go to
                // CurrentValue, so ReturnValue yields the digits while the box shows only the
                // mask.
                string PassWord = string.Empty;
                for (int index = 0; index < addStr.Length; index++)
                {
                    PassWord += "●";
                }
                if (textBackground.Visibility == Visibility.Visible)
                {
                    CurrentValue = addStr;
                    textBlock.Text = PassWord;
                    textBackground.Visibility = Visibility.Collapsed;
                }
                else
                {
                    CurrentValue += addStr;
                    textBlock.Text += PassWord;
                }
            }
            else
            {
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = addStr;
                    textBackground.Visibility = Visibility.Collapsed;
                }
                else
                    textBlock.Text += addStr;

            }
        }
        /// <summary>
        /// Sends the text to the field chosen by IsInputMinValue, using that field's own overlay
        /// grid to decide between replacing and appending.
        /// </summary>
        private void AddInputUnitRangeInput(string addStr)
        {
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
        /// Backspace on the active field. With its overlay visible, the whole text is cleared;
        /// otherwise only the last character is removed. An empty field is left unchanged. The
        /// overlay stays visible after a clear, so the next digit still replaces.
        /// </summary>
        private void RemoveInput()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    if (string.IsNullOrEmpty(InputBox.Text))
                        return;
                    else if (InputBackground.Visibility == Visibility.Visible)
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
                        if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                            return;
                        else if (RangeSpanMinBackground.Visibility == Visibility.Visible)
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
                        else if (RangeSpanMaxBackground.Visibility == Visibility.Visible)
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
        /// Adds a decimal point only when the Dot button is enabled (FormatLimitValue disables it
        /// for Accuracy 0) and the active field has no point yet. A field therefore never holds two
        /// points.
        /// </summary>
        private void DotHandler()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    if (Dot.IsEnabled == true && InputBox.Text.Contains(".") == false)
                    {
                        AddInputStr(_dot);
                    }
                    break;
                case KeyboardPattern.UnitValue:
                    if (Dot.IsEnabled)
                    {
                        if (IsInputMinValue)
                        {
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
        }

        /// <summary>
        /// Toggles a leading minus on one field. A field at full length that starts with a minus
        /// can still lose it, but a full-length positive value cannot gain one. For example, with
        /// MaxLength 9, "-12345678" becomes "12345678" while "123456789" stays unchanged. Removing
        /// a minus at full length does not check PlusOrMinus.IsEnabled.
        /// </summary>
        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            if (textBackground.Visibility == Visibility.Collapsed && textBlock.Text.Length == MaxLength && textBlock.Text.StartsWith(_minus))
            {
                textBlock.Text = textBlock.Text.Remove(0, 1);
            }
            else if (textBackground.Visibility == Visibility.Collapsed && textBlock.Text.Length >= MaxLength)
                return;
            else
            {
                if (PlusOrMinus.IsEnabled)
                {
                    // A selected field is emptied first, so the toggle below turns it into "-" and
                    // the user types the digits after it.
                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        textBlock.Text = string.Empty;
                        textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        textBackground.Visibility = Visibility.Collapsed;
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
        }
        /// <summary>
        /// Sends the sign toggle to the min or max field in UnitValue mode, and to InputBox in
        /// every other pattern.
        /// </summary>
        private void PlusSpritMinusHandler()
        {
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
        /// Clears the active field for the current pattern. The last line clears InputBox as well,
        /// including in UnitValue mode.
        /// </summary>
        private void RemoveAllHandler()
        {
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
                default:
                    break;
            }
            InputBox.Text = string.Empty;
        }

        /// <summary>
        /// Acts only in UnitValue mode; in every other pattern, Enter and the confirm button have
        /// no effect. The checks run in order: empty min, empty max, then min greater than max.
        /// Text that fails to parse, such as "-" or ".", leaves its value at 0 and is compared as
        /// 0. Equal bounds such as 5 and 5 are accepted.
        /// </summary>
        private void Confirm()
        {
            if (CurrentPattern == KeyboardPattern.UnitValue)
            {
                double MinValue;
                double.TryParse(RangeSpanMinInput.Text, out MinValue);
                double MaxValue;
                double.TryParse(RangeSpanMaxInput.Text, out MaxValue);
                // An empty min field takes priority. The min field is made active, its overlay on
                // the max side is hidden, the prompt is shown and the error sound plays.
                if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                {
                    RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMaxBackground.Visibility = Visibility.Collapsed;
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }
                else if (string.IsNullOrEmpty(RangeSpanMaxInput.Text))
                {
                    RangeSpanMaxBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMinBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Collapsed;
                    IsInputMinValue = false;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }
                else if (MinValue > MaxValue)
                {
                    RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
                    RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
                    RangeSpanMinInput.Foreground = (Brush)new BrushConverter().ConvertFromString("#FF0000");
                    RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    RangeSpanMinBackground.Visibility = Visibility.Visible;
                    RangeSpanMaxBackground.Visibility = Visibility.Collapsed;
                    RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                    RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
                    IsInputMinValue = true;
                    ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                    return;
                }
                else
                {
                    // Creates a range object if none was supplied, so the successful path below
                    // always has an object to write into.
                    if (RangeUnitKeyBoardReturnValue == null)
                    {
                        RangeUnitKeyBoardReturnValue = new KeyboardUnitRange();
                    }
                    RangeUnitKeyBoardReturnValue.Lower = MinValue;
                    RangeUnitKeyBoardReturnValue.Upper = MaxValue;
                    // The bounds are stored before closing, so the result is already in place when
                    // ShowDialog returns true.
                    CloseWindow(CloseButtonType.Confirm);
                }
            }
        }

        #region 按钮

        /// <summary>
        /// Every on-screen key passes its Content to the shared dispatcher: digit and symbol
        /// buttons as strings, and Backspace/Enter as Image content with a Tag.
        /// </summary>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            IdentifyKeyContent(button.Content);
        }

        /// <summary>
        /// Plays the key tone only when the user setting enables it, then closes with DialogResult
        /// false and leaves the range unchanged.
        /// </summary>
        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            if (UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }

        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }
        #endregion

        /// <summary>
        /// Changes the passed range in place and returns the same object. With Accuracy 0, only the
        /// dot key is disabled and the bounds are not rounded, so a lower bound of 1.5 is still
        /// shown as 1.5.
        /// </summary>
        private KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {
            switch (Accuracy)
            {
                case -1:
                    break;
                case 0:
                    Dot.IsEnabled = false;
                    break;
                default:
                    // Each bound is formatted, rounded as a string by RoundCurrentValue, and
                    // parsed back to a double.
                    keyboardValueRange.Lower = double.Parse(RoundCurrentValue(keyboardValueRange.Lower.ToString(), Accuracy));
                    keyboardValueRange.Upper = double.Parse(RoundCurrentValue(keyboardValueRange.Upper.ToString(), Accuracy));
                    break;
            }
            return keyboardValueRange;
        }

        /// <summary>
        /// Each tap on the single-value box toggles its overlay, switching between replacing the
        /// whole text and appending to it. It also hides any error prompt.
        /// </summary>
        private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Collapsed;
            if (InputBackground.Visibility == Visibility.Visible)
            {
                InputBackground.Visibility = Visibility.Collapsed;
            }
            else
            {
                InputBackground.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Makes the min field active and highlights it. A tap on an already-selected min field
        /// deselects it. Otherwise the min field is selected and the max overlay is hidden, so at
        /// most one field is selected after this handler.
        /// </summary>
        private void RangeSpanMinBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Collapsed;
            IsInputMinValue = true;
            RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMinBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMaxBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
            if (RangeSpanMinBackground.Visibility == Visibility.Visible)
            {
                RangeSpanMinBackground.Visibility = Visibility.Collapsed;
            }
            else
            {
                RangeSpanMinBackground.Visibility = Visibility.Visible;
                RangeSpanMaxBackground.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Mirrors the min handler for the max field. It sends keys to the max field, highlights it
        /// and toggles its overlay, hiding the min overlay when selecting.
        /// </summary>
        private void RangeSpanMaxBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Collapsed;
            IsInputMinValue = false;
            RangeSpanMaxInput.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinInput.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMaxTip.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            RangeSpanMinTip.Foreground = (Brush)Application.Current.Resources["CommonTextContentColor"];
            RangeSpanMaxBorder.BorderBrush = (Brush)new BrushConverter().ConvertFromString("#0053DE");
            RangeSpanMinBorder.BorderBrush = (Brush)Application.Current.Resources["KeyboardCommonBackground"];
            if (RangeSpanMaxBackground.Visibility == Visibility.Visible)
            {
                RangeSpanMaxBackground.Visibility = Visibility.Collapsed;
            }
            else
            {
                RangeSpanMaxBackground.Visibility = Visibility.Visible;
                RangeSpanMinBackground.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens the unit picker with the current UnitId. Only on a true dialog result are UnitId,
        /// UnitText and the label updated from the picker's SelectUnitViewModel; a cancelled picker
        /// keeps the previous unit. The unit is kept in these public properties, not in
        /// RangeUnitKeyBoardReturnValue.
        /// </summary>
        private void UnitBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelectUnitWindow selectUnitWindow = new SelectUnitWindow("", UnitId, true);
            if (selectUnitWindow.ShowDialog().Value)
            {
                UnitId = (selectUnitWindow.DataContext as SelectUnitViewModel).SelectUnitID;
                UnitText = (selectUnitWindow.DataContext as SelectUnitViewModel).SelectUnit;
                txbUnitText.Text = UnitText;
            }
        }
    }

}
