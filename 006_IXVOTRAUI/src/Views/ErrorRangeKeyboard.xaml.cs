/*
 * Implements a modal on-screen keyboard for entering a lower and upper bound with a unit, followed
 * by an error value for that span. Key presses arrive either from button clicks or from physical
 * keys and pass through IdentifyKeyContent. The digit, dot, sign, clear and backspace handlers
 * edit whichever field IsInputMinValue selects. Confirm then validates the pair, stores it in
 * RangeUnitKeyBoardReturnValue and opens a nested DigitalKeyboard for the error value. Only the
 * UnitValue pattern is set up here, so most other-pattern branches only touch the single InputBox.
 */
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ErrorRangeKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorRangeKeyboard : SettingWindow
    {
        /// <summary>
        /// Only password-mode input in AddInputSingle assigns CurrentValue, so in the UnitValue
        /// pattern this stays at its initial value.
        /// </summary>
        public string ReturnValue { get { return CurrentValue; } }
        /// <summary>
        /// Holds the range passed to the constructor after accuracy formatting, and is overwritten
        /// with the typed bounds and unit on a successful Confirm.
        /// </summary>
        public KeyboardUnitRange RangeUnitKeyBoardReturnValue { get; private set; }
        /// <summary>
        /// Length cap for a field once it is in append mode; the public constructor lowers it to 9
        /// characters.
        /// </summary>
        public int MaxLength { get; set; } = 16;

        private string HintInfo { get; set; }
        private string CurrentValue { get; set; }
        public ValueRangeType KeyboardValueRange { get; set; }
        private int Accuracy { get; set; }
        private bool IsEnableNegative { get; set; }
        /// <summary>
        /// Selects which of the two range fields receives keys; true targets the lower bound.
        /// </summary>
        private bool IsInputMinValue { get; set; } = true;
        private string RangeDes { get; set; }
        private object KeyboardTitle { get; set; }
        private bool _IsAbsError = false;     //是否是绝对误差
        /// <summary>
        /// Zero means no error value was given, so a default is offered at confirm. A nonzero value
        /// is clamped into the allowed band first. After the nested keyboard confirms, it holds the
        /// entered value rounded to five decimals.
        /// </summary>
        public double ErrorValue=0;             //如果误差指定
        private KeyboardPattern _currentPattern;
        /// <summary>
        /// Assigning the pattern immediately runs PatternLoad, so every field PatternLoad reads
        /// must already be set before the assignment.
        /// </summary>
        private KeyboardPattern CurrentPattern { get => _currentPattern; set { _currentPattern = value; PatternLoad(); } }
        private enum KeyboardPattern
        {
            OnlyDigital,
            OnlyDigitalPassWord,
            Range,
            IPV4,
            UnitValue,
            UnitRange,
            Time
        }
        private enum CloseButtonType
        {
            Cancel,
            Confirm
        }
        public int UnitId { get; set; } = -1;
        public string UnitText { get; set; } = string.Empty;
        const string _zero = "0";
        const string _minus = "-";
        const string _plus = "+";
        const string _equal = "=";
        const string _dot = ".";
        const string _enterSymbol = "\r";
        const string _eSymbol = "e";
        const string _cSymbol = "c";
        const string _ESymbol = "E";
        const string _EPlus = "E+";
        const string _dotEPlus = ".E+";
        const string _plusSpritMinus = "+/-";
        const string _expSymbol = "EXP";
        const string _replaceSymbol = "●";

        const string _ipv4DefauleValue = "0.0.0.0";
        const string _ipv4NameOne = "IPV4Input1";
        const string _ipv4NameTwo = "IPV4Input2";
        const string _ipv4NameThree = "IPV4Input3";
        const string _ipv4NameFour = "IPV4Input4";
        const string _ipv4NameBase = "IPV4Input";
        const string _ipv4AddressCheck = @"^(\d){1,3}.(\d){1,3}.(\d){1,3}.(\d){1,3}$";
        const string _ipv4Left = "Left";
        const string _ipv4Right = "Right";
        const char _ipv4Separator = '.';
        const int _ipv4InputNumberMax = 4;
        const int _ipv4InputNumberMin = 1;
        const int _ipv4ValueMaxLength = 3;
        const int _ipv4ValueMax = 255;
        const int _ipv4ValueMin = 0;

        /// <summary>
        /// Shared setup for the public constructor. Key handlers are attached in OnWindowLoaded
        /// rather than here, so the XAML elements they refer to are fully loaded.
        /// </summary>
        private ErrorRangeKeyboard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            InitializeComponent();
            this.Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// Accuracy is assigned before FormatLimitValue because its switch depends on it. Title and
        /// IsEnableNegative are assigned before CurrentPattern because the setter's PatternLoad
        /// reads them. _IsAbsError and ErrorValue are only read at confirm, so setting them last is
        /// enough.
        /// </summary>
        public ErrorRangeKeyboard(object title, KeyboardUnitRange keyboardValue, int unitId, string unitText = "", bool isEnableNegative = true, int accuracy = -1, bool isAbsError = false, double errorValue=0) : this()
        {
            this.Accuracy = accuracy;
            this.KeyboardTitle = title;
            this.UnitId = unitId;
            this.UnitText = unitText;
            this.IsEnableNegative = isEnableNegative;
            this.RangeUnitKeyBoardReturnValue = FormatLimitValue(keyboardValue);
            // The formatted bounds prefill both fields, so confirming without typing returns the
            // original range.
            this.RangeSpanMinInput.Text = this.RangeUnitKeyBoardReturnValue.Lower.ToString();
            this.RangeSpanMaxInput.Text = this.RangeUnitKeyBoardReturnValue.Upper.ToString();
            this.txbUnitText.Text = UnitText;
            this.CurrentPattern = KeyboardPattern.UnitValue;
            this.MaxLength = 9;
            this._IsAbsError = isAbsError;
            ErrorValue = errorValue;
        }

        /// <summary>
        /// Starts with the lower-bound field active and its background shown, which puts it in
        /// replace mode. The first typed key overwrites the prefilled value instead of appending to
        /// it.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.UnitValue:
                    this.InputUnitRangeInit();
                    if (this.RangeSpanMinInput != null && !string.IsNullOrEmpty(this.RangeSpanMinInput.Text))
                    {
                        this.RangeSpanMinBackground.Visibility = Visibility.Visible;
                        this.IsInputMinValue = true;
                        // Active field colors: the chosen field uses the input foreground and the
                        // blue border, while the other field gets the plain content color.
                        this.RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                        this.RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                        this.RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                        this.RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    }
                    break;
            }
        }
        /// <summary>
        /// Physical keys are routed to the same handling as on-screen buttons through the borders
        /// of both range fields.
        /// </summary>
        private void InputUnitRangeInit()
        {
            this.RangeSpanMinBorder.PreviewKeyDown += EIBPreviewKeyDown; 
            this.RangeSpanMaxBorder.PreviewKeyDown += EIBPreviewKeyDown;
        }

        /// <summary>
        /// Shows the range box, enables or disables the sign key according to IsEnableNegative, and
        /// sets the title and error prompt text.
        /// </summary>
        private void PatternLoad()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.UnitValue:
                    KBRange.Text = RangeDes;
                    this.PlusOrMinus.IsEnabled = IsEnableNegative;
                    this.RangeSpanBox.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }

            // Any non-null title is shown as text. A null title leaves the title empty in the else
            // branch.
            if (!object.Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock txb = new TextBlock()
                {
                    Text = KeyboardTitle.ToString(),
                };
                Title = txb.Text;
            }
            else
            {
                Title = KeyboardTitle?.ToString();
            }
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            // With no hint supplied, the prompt falls back to the localized generic message.
            if (string.IsNullOrEmpty(HintInfo))
            {
                txbErrorPrompt.Text = languageResource["LAN_PleaseEnterCorrecValue"];
            }
            else
            {
                txbErrorPrompt.Text = HintInfo;
            }
        }
       
        /// <summary>
        /// With accuracy -1 the text is returned unchanged. Otherwise text that does not parse
        /// becomes empty, and a number with more decimals than allowed is rounded. Example:
        /// accuracy 2 and "3.14159" has 5 digits &gt; 2, so it is rounded by
        /// DecimalDigitsRound.Round to 2 decimals.
        /// </summary>
        private string RoundCurrentValue(string value, int accuracy)
        {
            if (accuracy != -1)
            {
                if (Double.TryParse(value, out double temp))
                {
                    int digits = DecimalDigitsRound.GetDataDigits(temp);
                    if (digits > accuracy)
                    {
                        value = DecimalDigitsRound.Round(temp, accuracy);
                    }
                }
                else
                {
                    value = String.Empty;
                }
            }
            return value;
        }

        /// <summary>
        /// Cancel closes immediately with DialogResult false. Confirm does not close yet; it first
        /// asks for the error value in a second keyboard, and the window stays open if that
        /// keyboard is cancelled.
        /// </summary>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    DialogResult = false;
                    this.WindowClosed(this, null);
                    break;
                case CloseButtonType.Confirm:
                    var languageResource = Configuration.LanguageHelper.LanguageResource;
                    // The absolute-error flag picks the caption and the unit: an absolute error is
                    // shown in the chosen unit, a relative one in %FS.
                    string title= _IsAbsError ? languageResource["LAN_Precision"] : languageResource["LAN_Accuracy"];
                    string unit = _IsAbsError ? " " + this.UnitText : " %FS";
                    // FS is the span of the confirmed range. Example: Lower 0, Upper 100 gives FS
                    // 100. For an absolute error the allowed band is 100*0.00001 = 0.001 up to
                    // 100*0.1 = 10 in the unit. For a relative error it is fixed at 0.001 to 10
                    // %FS.
                    double FS= RangeUnitKeyBoardReturnValue.Upper - RangeUnitKeyBoardReturnValue.Lower;
                    double minAcc = _IsAbsError ? FS * 0.00001 : 0.001;
                    double maxAcc = _IsAbsError ? FS * 0.1 : 10;
                    string defautAcc = string.Empty;
                    // With no preset value the default is the lower limit of the band. A preset
                    // value is clamped first. Example: FS 100, absolute, preset 20 becomes 10 and
                    // is shown as "10".
                    if (ErrorValue==0)
                        defautAcc = _IsAbsError ? Math.Round(FS * 0.00001,5).ToString() : "0.001";
                    else
                    {
                        if (ErrorValue < minAcc)
                            ErrorValue = minAcc;
                        else if (ErrorValue > maxAcc)
                            ErrorValue = maxAcc;
                        defautAcc = Math.Round(ErrorValue, 5).ToString();
                    }
                    DigitalKeyboard keyboard1 = new
                        DigitalKeyboard(title,
                                        new ValueRangeType(minAcc, maxAcc, unit),
                                        defautAcc);
                    // Only when the nested keyboard confirms is its text parsed, rounded to five
                    // decimals and the dialog closed with DialogResult true.
                    if (keyboard1.ShowDialog().Value)
                    {
                        ErrorValue = Math.Round(double.Parse(keyboard1.ReturnValue), 5);
                        DialogResult = true;
                        this.WindowClosed(this, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps hardware keys onto the same content values the on-screen buttons carry. Both plus
        /// and minus keys toggle the sign. Backspace and Enter are wrapped in an Image tagged like
        /// the image buttons, so IdentifyKeyContent treats them the same way. Every key is marked
        /// handled, including unmapped ones, so none pass on to the focused element.
        /// </summary>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            object keyContent = null;
            switch (e.Key)
            {
                case Key.D0: case Key.NumPad0: keyContent = _zero; break;
                case Key.D1: case Key.NumPad1: keyContent = "1"; break;
                case Key.D2: case Key.NumPad2: keyContent = "2"; break;
                case Key.D3: case Key.NumPad3: keyContent = "3"; break;
                case Key.D4: case Key.NumPad4: keyContent = "4"; break;
                case Key.D5: case Key.NumPad5: keyContent = "5"; break;
                case Key.D6: case Key.NumPad6: keyContent = "6"; break;
                case Key.D7: case Key.NumPad7: keyContent = "7"; break;
                case Key.D8: case Key.NumPad8: keyContent = "8"; break;
                case Key.D9: case Key.NumPad9: keyContent = "9"; break;
                case Key.Decimal: case Key.OemPeriod: keyContent = _dot; break;
                case Key.Subtract: case Key.OemMinus: case Key.OemPlus: case Key.Add: keyContent = _plusSpritMinus; break;
                case Key.Back:
                    Image img1 = new Image();
                    img1.Tag = "Backspace";
                    keyContent = img1;
                    break;
                case Key.Enter:
                    Image img2 = new Image();
                    img2.Tag = "Enter";
                    keyContent = img2;
                    break;
                // Key.C produces the uppercase "C" string, which IdentifyKeyContent treats as
                // clear-field.
                case Key.C: keyContent = "C"; break;
                default:
                    break;
            }

            if (!object.Equals(keyContent, null))
            {
                IdentifyKeyContent(keyContent);
            }
            e.Handled = true;
        }

        /// <summary>
        /// String content is an editing key: dot, sign toggle, clear, or a digit to append. Image
        /// content is dispatched by its Tag to backspace or Enter. Type checks are exact, so other
        /// content types are ignored. Only string keys hide the error prompt.
        /// </summary>
        private void IdentifyKeyContent(object keyContent)
        {
            if (keyContent.GetType() == typeof(string))
            {
                switch (keyContent.ToString())
                {
                    case _dot: DotHandler(); break;
                    case _plusSpritMinus: PlusSpritMinusHandler(); break;
                    case "C": RemoveAllHandler(); break;
                    default:
                        AddInputStr(keyContent.ToString());
                        break;
                }
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                Image img = keyContent as Image;
                switch (img.Tag as string)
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

        /// <summary>
        /// In UnitValue mode input goes to the active range field; other patterns use the single
        /// InputBox.
        /// </summary>
        private void AddInputStr(string addStr)
        {
            if (CurrentPattern == KeyboardPattern.UnitValue)
            {
                AddInputUnitRangeInput(addStr);
            }
            else
            {
                AddInputSingle(addStr, this.InputBox, this.InputBackground);
            }
        }

        /// <summary>
        /// A visible background means replace mode: the next key replaces the whole text and
        /// switches the field to append mode. The length cap is checked only in append mode, so
        /// replacing always succeeds. In password mode the real digits accumulate in CurrentValue
        /// and the box shows one ● per character.
        /// </summary>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength) return;
            textBlock.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];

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
                string replaceStr = string.Empty;

                for (int i = 0; i < addStr.Length; i++)
                {
                    replaceStr += _replaceSymbol;
                }

                if (textBackground.Visibility == Visibility.Visible)
                {
                    CurrentValue = addStr;
                    textBlock.Text = replaceStr;
                    textBackground.Visibility = Visibility.Hidden;
                }
                else
                {
                    CurrentValue += addStr;
                    textBlock.Text += replaceStr;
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
        /// IsInputMinValue, set by field clicks and by Confirm's validation, decides which field
        /// receives the character.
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
        /// In replace mode backspace clears the whole field; in append mode it drops the last
        /// character. An empty field returns early, so Remove is never called on an empty string.
        /// </summary>
        private void RemoveInput()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.OnlyDigitalPassWord:
                case KeyboardPattern.Range:
                    if (string.IsNullOrEmpty(InputBox.Text)) return;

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
                        if (string.IsNullOrEmpty(RangeSpanMinInput.Text))
                        {
                            return;
                        }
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
                        {
                            return;
                        }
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
        /// The dot key only works when the Dot button is enabled (FormatLimitValue disables it for
        /// accuracy 0), and it adds at most one dot per field.
        /// </summary>
        private void DotHandler()
        {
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Toggles a leading minus. At the length cap a leading minus can still be removed, but a
        /// new one is refused. In replace mode the field is cleared first. Examples: "12" → "-12",
        /// "-12" → "12", "0" → "-", and an empty field becomes "-". Nothing happens when the sign
        /// key is disabled.
        /// </summary>
        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length == MaxLength && textBlock.Text.StartsWith("-"))
            {
                textBlock.Text = textBlock.Text.Remove(0, 1);
                return;
            }
            else if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength)
            {
                return;
            }
            else
            {
                if (PlusOrMinus.IsEnabled)
                {
                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        textBlock.Text = string.Empty;
                        textBlock.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                        textBackground.Visibility = Visibility.Hidden;
                    }
                    if (textBlock.Text.StartsWith("-"))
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
        /// The sign toggle applies to the active range field in UnitValue mode, and to InputBox
        /// otherwise.
        /// </summary>
        private void PlusSpritMinusHandler()
        {
            if (CurrentPattern == KeyboardPattern.UnitValue)
            {
                if (IsInputMinValue)
                {
                    PlusSpritMinusInstert(this.RangeSpanMinInput, this.RangeSpanMinBackground);
                }
                else
                {
                    PlusSpritMinusInstert(this.RangeSpanMaxInput, this.RangeSpanMaxBackground);
                }
            }
            else
            {
                PlusSpritMinusInstert(this.InputBox, this.InputBackground);
            }
            
        }

        /// <summary>
        /// Empties only the active range field in UnitValue mode; the other bound keeps its text.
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
            // InputBox is cleared whatever the pattern.
            InputBox.Text = string.Empty;
        }

        /// <summary>
        /// Checks run in a fixed order: empty lower bound, then empty upper bound, then lower
        /// greater than upper. Each failure moves focus to the field to correct, shows the prompt
        /// and plays the error sound. Text that does not parse gives 0 from TryParse.
        /// </summary>
        private void Confirm()
        {
            if (this.CurrentPattern== KeyboardPattern.UnitValue)
            {
                double.TryParse(RangeSpanMinInput.Text, out double MinValue);
                double.TryParse(RangeSpanMaxInput.Text, out double MaxValue);
                if (string.IsNullOrEmpty(this.RangeSpanMinInput.Text))
                {
                    this.RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                    this.RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"];
                    this.RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                    this.RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    this.RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    this.IsInputMinValue = true;
                    this.ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else if (string.IsNullOrEmpty(this.RangeSpanMaxInput.Text))
                {
                    this.RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                    this.RangeSpanMinBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"];
                    this.RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                    this.RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    this.RangeSpanMinBackground.Visibility = Visibility.Hidden;
                    this.IsInputMinValue = false;
                    this.ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else if(MinValue>MaxValue)
                {
                    this.RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
                    this.RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"];
                    this.RangeSpanMinInput.Foreground= (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0000");
                    this.RangeSpanMaxInput.Foreground= (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    this.RangeSpanMinBackground.Visibility = Visibility.Visible;
                    this.RangeSpanMaxBackground.Visibility = Visibility.Hidden;
                    this.RangeSpanMinTip.Foreground= (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
                    this.RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
                    this.IsInputMinValue = true;
                    this.ErrorPromptText.Visibility = Visibility.Visible;
                    SoundHelper.PlayErrorAudio();
                }
                else
                {
                    // A valid pair is stored together with the current unit text before the
                    // error-value step runs.
                    if (this.RangeUnitKeyBoardReturnValue == null)
                    {
                        this.RangeUnitKeyBoardReturnValue = new KeyboardUnitRange();
                    }
                    this.RangeUnitKeyBoardReturnValue.Lower = MinValue;
                    this.RangeUnitKeyBoardReturnValue.Upper = MaxValue;
                    this.RangeUnitKeyBoardReturnValue.Symbol = UnitText;
                    CloseWindow(CloseButtonType.Confirm);
                }
                
            }
            
        }

        /// <summary>
        /// Each on-screen key passes its Content, either text or an Image, into the shared
        /// dispatcher.
        /// </summary>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            IdentifyKeyContent(btn.Content);
        }

        /// <summary>
        /// Plays the key tone only when the user setting enables it, then closes as cancelled.
        /// </summary>
        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            if(UserConfig.Instance.IsEnableButtonTone) SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// The confirm button follows the same path as the Enter key.
        /// </summary>
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }
        /// <summary>
        /// Accuracy -1 leaves the bounds as they are. Accuracy 0 only disables the dot key, so
        /// bounds are not rounded. Any other value rounds both bounds through RoundCurrentValue.
        /// Example: accuracy 1 turns 2.46 into 2.5. The same instance is returned after its bounds
        /// are updated.
        /// </summary>
        private KeyboardUnitRange FormatLimitValue(KeyboardUnitRange keyboardValueRange)
        {
            switch (Accuracy)
            {
                case -1:
                    break;
                case 0:
                    this.Dot.IsEnabled = false;
                    break;
                default:
                    keyboardValueRange.Lower = Double.Parse(RoundCurrentValue(keyboardValueRange.Lower.ToString(), Accuracy));
                    keyboardValueRange.Upper = Double.Parse(RoundCurrentValue(keyboardValueRange.Upper.ToString(), Accuracy));
                    break;
            }
            return keyboardValueRange;
        }


      
        /// <summary>
        /// Each click on the single input box flips it between replace and append mode.
        /// </summary>
        private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            if (InputBackground.Visibility == Visibility.Visible)
            {
                InputBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                InputBackground.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Makes the lower field active. A first click from the other field turns on replace mode
        /// and turns it off on the upper field. Clicking the already-active field again flips its
        /// replace mode, so two clicks return to append mode.
        /// </summary>
        private void RangeSpanMinBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ErrorPromptText.Visibility = Visibility.Hidden;
            this.IsInputMinValue = true;
            this.RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            this.RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
            this.RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            this.RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
            this.RangeSpanMinBorder.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
            this.RangeSpanMaxBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"];
            if (this.RangeSpanMinBackground.Visibility == Visibility.Visible)
            {
                this.RangeSpanMinBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                this.RangeSpanMinBackground.Visibility = Visibility.Visible;
                this.RangeSpanMaxBackground.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same as the lower-field handler, mirrored: the upper field becomes active and its
        /// replace mode is toggled.
        /// </summary>
        private void RangeSpanMaxBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ErrorPromptText.Visibility = Visibility.Hidden;
            this.IsInputMinValue = false;
            this.RangeSpanMaxInput.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            this.RangeSpanMinInput.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
            this.RangeSpanMaxTip.Foreground = (SolidColorBrush)Application.Current.Resources["KeyboardInputTextForeground"];
            this.RangeSpanMinTip.Foreground = (SolidColorBrush)Application.Current.Resources["CommonTextContentColor"];
            this.RangeSpanMaxBorder.BorderBrush= (SolidColorBrush)new BrushConverter().ConvertFromString("#0053DE");
            this.RangeSpanMinBorder.BorderBrush = (SolidColorBrush)Application.Current.Resources["KeyboardCommonBackground"];
            if (this.RangeSpanMaxBackground.Visibility == Visibility.Visible)
            {
                this.RangeSpanMaxBackground.Visibility = Visibility.Hidden;
            }
            else
            {
                this.RangeSpanMaxBackground.Visibility = Visibility.Visible;
                this.RangeSpanMinBackground.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Opens the unit picker starting from the current unit. Only an OK result updates the unit
        /// id, its text and the label. UnitText is later stored as the range symbol and used as the
        /// absolute-error unit suffix.
        /// </summary>
        private void UnitBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SelectUnitWindow window = new SelectUnitWindow(string.Empty, UnitId,true);
            if (window.ShowDialog().Value)
            {
                UnitId = (window.DataContext as SelectUnitViewModel).SelectUnitID;
                UnitText = (window.DataContext as SelectUnitViewModel).SelectUnit;
                txbUnitText.Text = UnitText;
            }
        }

    }
}
