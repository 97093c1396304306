/*
 * Shows a modal on-screen keypad for entering a setpoint and checks the entry against a value
 * range. The public constructor stores the title, range, initial value and decimal accuracy, and
 * rounds the initial value. It then assigns the pattern, whose setter sets up the range label,
 * sign key, title and prompt. On-screen buttons and physical keys both go through
 * IdentifyKeyContent, which edits InputBox, while the visibility of InputBackground is the shared
 * state that decides whether a key replaces the shown text or appends to it. Enter checks the
 * text, stores it in CurrentValue (read through ReturnValue) and closes with DialogResult true; a
 * failed check marks the text red and keeps the window open.
 */
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using Configuration;
using MaterialDesignThemesBase;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVOTRA.UI.Views
{
    public partial class SetpointKeyboard
    {

        /// <summary>
        /// Chooses the DialogResult that CloseWindow sets: false for Cancel, true for Confirm.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel,
            Confirm
        }

        /// <summary>
        /// Only OnlyDigital and Range have cases in the switches below; with any other pattern,
        /// loading, deleting and the dot key do nothing and Enter always fails the check.
        /// </summary>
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

        /// <summary>
        /// Backing field for CurrentPattern; assign through the property so that PatternLoad runs.
        /// </summary>
        private KeyboardPattern _CurrentPattern;

        #region Public Property

        /// <summary>
        /// CurrentValue changes only in the constructor and after a passing check, so after Cancel
        /// this still holds the formatted initial value.
        /// </summary>
        public string ReturnValue => CurrentValue;

        #endregion

        #region Private Property

        private string CurrentValue { get; set; }
        /// <summary>
        /// Caps the length only when appending (highlight hidden); a replacing key is allowed even
        /// on a full box.
        /// </summary>
        public int MaxLength { get; set; } = 16;
        public ValueRangeType KeyboardValueRange { get; set; }
        /// <summary>
        /// -1 means no rounding; 0 disables the dot key; any other value is the number of decimals
        /// kept by RoundCurrentValue.
        /// </summary>
        private int Accuracy { get; set; }
        private bool IsEnableExp { get; set; }
        private bool IsEnableNegative { get; set; }
        private string RangeDes { get; set; }
        private object KeyboardTitle { get; set; }

        /// <summary>
        /// The setter always reruns PatternLoad, which touches controls and reads RangeDes,
        /// KeyboardValueRange and KeyboardTitle, so set it only after InitializeComponent and after
        /// those members.
        /// </summary>
        private KeyboardPattern CurrentPattern
        {
            get
            {
                return _CurrentPattern;
            }
            set
            {
                _CurrentPattern = value;
                PatternLoad();
            }
        }

        /// <summary>
        /// Lets an empty box pass the check and return an empty value instead of failing.
        /// </summary>
        private bool IsCanEmpty { get; set; }

        #region 常量区域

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

        #endregion

        #endregion

        #region Contructor
        /// <summary>
        /// Every public constructor chains here so that InitializeComponent creates the controls
        /// before FormatCurrentValue and PatternLoad use Dot, PlusOrMinus and the text blocks.
        /// </summary>
        private SetpointKeyboard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            this.InitializeComponent();
            this.Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// 范围输入初始化
        /// </summary>
        /// <param name="title">标题项</param>
        /// <param name="keyboardValueRange">取值范围</param>
        /// <param name="currentValue">当前值 为""则不显示</param>
        /// <param name="accuracy">小数点后保留位数 为-1则不修改</param>
        /// <param name="isEnableExp">是否启用指数输入 false则不启用</param>
        /// <param name="isCanEmpty">是否允许空值       false：检查值为空将提示异常码。  true：提示通过</param>
        public SetpointKeyboard(object title, ValueRangeType keyboardValueRange, string currentValue = "", int accuracy = -1, bool isEnableExp = false, bool isCanEmpty = false) : this()
        {
            // The fields must be filled before FormatCurrentValue and the pattern assignment
            // below, because both read them.
            CurrentValue = currentValue;
            KeyboardValueRange = keyboardValueRange;
            RangeDes = keyboardValueRange.ToDecimalString(6);
            Accuracy = accuracy;
            IsEnableExp = isEnableExp;
            KeyboardTitle = title;
            IsCanEmpty = isCanEmpty;
            FormatCurrentValue();
            // Assigning the pattern last runs PatternLoad with all range, title and accuracy
            // fields already set.
            CurrentPattern = KeyboardPattern.Range;
        }
        #endregion

        #region Method
        /// <summary>
        /// The initial text is pushed into InputBox only once the window has loaded, so it shows
        /// the value already rounded by FormatCurrentValue.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    InputBoxInit();
                    // A non-empty initial value starts highlighted, so the first key replaces it;
                    // an empty one starts in append mode.
                    if (InputBox != null && !string.IsNullOrEmpty(InputBox.Text))
                    {
                        InputBackground.Visibility = Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keyboard input is caught on NormalInputBox and routed through the same path as the
        /// on-screen buttons.
        /// </summary>
        private void InputBoxInit()
        {
            InputBox.Text = CurrentValue.ToString();
            NormalInputBox.PreviewKeyDown += EIBPreviewKeyDown;
        }

        private void PatternLoad()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                    if (IsEnableNegative)
                    {
                        PlusOrMinus.IsEnabled = true;
                    }
                    else
                    {
                        PlusOrMinus.IsEnabled = false;
                    }
                    break;
                case KeyboardPattern.Range:
                    KBRange.Text = RangeDes;
                    // When LowerValue is below zero the sign key keeps the state it already has;
                    // it is only changed here for a range starting at zero or above.
                    if (KeyboardValueRange.LowerValue >= 0)
                    {
                        // NaN means there is no special value; a negative special value still
                        // needs the sign key even when the range itself starts at zero or above.
                        if (double.IsNaN(KeyboardValueRange.SpecialValue) || KeyboardValueRange.SpecialValue >= 0)
                        {
                            PlusOrMinus.IsEnabled = false;
                        }
                        else
                        {
                            PlusOrMinus.IsEnabled = true;
                        }
                    }
                    break;
                default:
                    break;
            }
            // A string title is used as it is. Any other title object is turned into text with
            // ToString, and a null title leaves the title empty.
            if (KeyboardTitle != null && KeyboardTitle.GetType()==typeof(string))
            {
                var txb = new TextBlock { Text = KeyboardTitle.ToString() };
                this.Title = txb.Text;
            }
            else
            {
                this.Title = KeyboardTitle?.ToString();
            }

            // The range text doubles as the error prompt; the localized generic message is used
            // only when there is no range text.
            if (!string.IsNullOrEmpty(RangeDes))
            {
                txbErrorPrompt.Text = RangeDes;
            }
            else
            {
                txbErrorPrompt.Text = LanguageHelper.LanguageResource["LAN_PleaseEnterCorrecValue"];
            }
        }

        /// <summary>
        /// With accuracy -1 the text is returned untouched, even if it is not a number; otherwise a
        /// number with more digits than GetDataDigits allows for accuracy is rounded with
        /// DecimalDigitsRound.Round, and anything unparsable becomes empty.
        /// </summary>
        private string RoundCurrentValue(string value, int accuracy)
        {
            if (accuracy != -1)
            {
                if (double.TryParse(value, out double inputDouble))
                {
                    var difff = DecimalDigitsRound.GetDataDigits(inputDouble);
                    if (difff > accuracy)
                    {
                        value = DecimalDigitsRound.Round(inputDouble, accuracy);
                    }
                }
                else
                {
                    // Example: accuracy 2 and text "-" (a lone sign) fails to parse and yields "".
                    value = string.Empty;
                }
            }

            return value;
        }

        /// <summary>
        /// Accuracy 0 only disables the dot key and does not round, so an initial "3.5" stays
        /// "3.5"; positive accuracies round the initial value now.
        /// </summary>
        private void FormatCurrentValue()
        {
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

        #endregion

        #region 执行动作
        /// <summary>
        /// 关闭按钮处理
        /// </summary>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // DialogResult is set before WindowClosed is called, so the caller of ShowDialog sees
            // the chosen result.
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

        /// <summary>
        /// 识别内容
        /// </summary>
        /// <param name="keyContent"></param>
        private void IdentifyKeyContent(object keyContent)
        {
            // Buttons carry either text or an Image as content; the type check is exact, so other
            // content types are ignored.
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
                // Any text key clears the error prompt; the image keys (Backspace, Enter) leave it
                // as it is.
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
            else if (keyContent.GetType() == typeof(Image))
            {

                var image = keyContent as Image;
                // These tags match both the images on the buttons and the ones built in
                // EIBPreviewKeyDown for the Back and Enter keys.
                switch (image.Tag as string)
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
        /// 填充数据
        /// </summary>
        /// <param name="addStr"></param>
        private void AddInputStr(string addStr)
        {
            AddInputSingle(addStr, InputBox, InputBackground);
        }

        /// <summary>
        /// 删除内容
        /// </summary>
        private void RemoveInput()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    if (string.IsNullOrEmpty(InputBox.Text))
                        return;

                    // In replace mode Backspace clears the whole text but leaves the highlight
                    // visible, so the next key still replaces rather than appends.
                    if (InputBackground.Visibility == Visibility.Visible)
                    {
                        InputBox.Text = string.Empty;
                    }
                    else
                    {
                        InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// 添加小数点 改用pattern处理
        /// </summary>
        private void DotHandler()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    // A second dot is refused by looking at the current text, even in replace
                    // mode: with "1.5" highlighted, the dot key does nothing.
                    if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
                    {
                        AddInputStr(_dot);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 添加+-
        /// </summary>
        private void PlusSpritMinusHandler()
        {
            PlusSpritMinusInstert(InputBox, InputBackground);
        }

        /// <summary>
        /// 清空文本
        /// </summary>
        private void RemoveAllHandler()
        {
            switch (CurrentPattern)
            {
                case KeyboardPattern.OnlyDigital:
                case KeyboardPattern.Range:
                    InputBox.Text = string.Empty;
                    break;
                default:
                    break;
            }
            // The text is cleared for every pattern; the highlight state is left as it was.
            InputBox.Text = string.Empty;
        }

        /// <summary>
        /// 确认操作
        /// </summary>
        private void Confirm()
        {
            // Success closes the window; failure keeps it open for correction.
            var checkResult = CheckResult();
            if (checkResult)
            {
                CloseWindow(CloseButtonType.Confirm);
            }
            else
            {
                // Showing the highlight after a failure makes the next key replace the rejected
                // text, and AddInputSingle then resets the red color.
                ErrorPromptText.Visibility = Visibility.Visible;
                InputBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0000");
                InputBackground.Visibility = Visibility.Visible;
                SoundHelper.PlayErrorAudio();
            }
        }

        /// <summary>
        /// 检查是否 符合范围
        /// </summary>
        /// <returns></returns>
        private bool CheckResult()
        {
            // Stays false unless a case below proves the text valid, so unknown patterns and
            // exceptions count as failures.
            bool isSucceed = false;
            try
            {
                switch (CurrentPattern)
                {
                    case KeyboardPattern.OnlyDigital:
                        // Any text that parses as a double passes, with no range check;
                        // CurrentValue then holds the rounded text.
                        if (double.TryParse(InputBox.Text, out _)) //此处处理负数。并且是double数字皆可
                        {
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            isSucceed = true;
                        }
                        else if (IsCanEmpty && string.IsNullOrEmpty(InputBox.Text))
                        {
                            // With empty text RoundCurrentValue returns "" for any accuracy, so
                            // CurrentValue becomes empty.
                            CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            isSucceed = true;
                        }
                        else
                        {
                            isSucceed = false;
                        }
                        break;
                    case KeyboardPattern.Range:
                        var str = InputBox.Text;
                        if (double.TryParse(str, out double inputDouble))
                        {
                            // The value must parse and lie in the range; a parsable value outside
                            // it leaves isSucceed false, and CurrentValue keeps its old value.
                            if (KeyboardValueRange.Contains((decimal)inputDouble))
                            {
                                isSucceed = true;
                                CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                            }
                        }
                        else
                        {
                            // An empty box passes only when IsCanEmpty is set; partial text such
                            // as "-" or "." fails to parse and is rejected here.
                            if (string.IsNullOrEmpty(str) && IsCanEmpty)
                            {
                                isSucceed = true;
                                CurrentValue = string.Empty;
                            }
                        }

                        break;
                }
            }
            catch (Exception ob)
            {
                // Exceptions such as an OverflowException when converting the parsed double to
                // decimal are logged as warnings, and the entry is rejected.
                ProgramLogHelper.Warn(ob.Message, "UI");
            }

            return isSucceed;
        }

        #endregion

        #region private method
        /// <summary>
        /// 输入框 事件预处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            object msg = null;
            // Maps physical keys onto the same contents the on-screen buttons carry, so both paths
            // share IdentifyKeyContent.
            switch (e.Key)
            {
                case Key.NumPad0:
                case Key.D0:
                    msg = _zero;
                    break;
                case Key.NumPad1:
                case Key.D1:
                    msg = "1";
                    break;
                case Key.NumPad2:
                case Key.D2:
                    msg = "2";
                    break;
                case Key.NumPad3:
                case Key.D3:
                    msg = "3";
                    break;
                case Key.NumPad4:
                case Key.D4:
                    msg = "4";
                    break;
                case Key.NumPad5:
                case Key.D5:
                    msg = "5";
                    break;
                case Key.NumPad6:
                case Key.D6:
                    msg = "6";
                    break;
                case Key.NumPad7:
                case Key.D7:
                    msg = "7";
                    break;
                case Key.NumPad8:
                case Key.D8:
                    msg = "8";
                    break;
                case Key.NumPad9:
                case Key.D9:
                    msg = "9";
                    break;
                case Key.Decimal:
                case Key.OemPeriod:
                    msg = _dot;
                    break;
                case Key.Add:
                case Key.OemPlus:
                case Key.Subtract:
                case Key.OemMinus:
                    // Both plus and minus keys toggle the sign rather than setting it.
                    msg = _plusSpritMinus;
                    break;
                case Key.Back:
                    // An Image tagged like the on-screen button stands in for the Backspace key so
                    // IdentifyKeyContent treats it the same way.
                    var backspaceImg = new Image();
                    backspaceImg.Tag = "Backspace";
                    msg = backspaceImg;
                    break;
                case Key.Enter:
                    var enterImg = new Image();
                    enterImg.Tag = "Enter";
                    msg = enterImg;
                    break;
                case Key.C:
                    msg = "C";
                    break;
            }
            if (msg != null)
            {
                IdentifyKeyContent(msg);
            }
            // Every key is marked handled, mapped or not, so the box never receives raw keystrokes
            // and unmapped keys are dropped.
            e.Handled = true;
        }

        /// <summary>
        /// 填充信息
        /// </summary>
        /// <param name="addStr"></param>
        /// <param name="textBlock"></param>
        /// <param name="textBackground"></param>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            // Example: with MaxLength 16 and 16 characters shown without the highlight, further
            // keys are ignored.
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength)
                return;

            // Resetting the foreground removes the red color set by a failed Confirm.
            textBlock.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["KeyboardInputTextForeground"];

            // Both branches do the same thing: in replace mode the key replaces the text and ends
            // replace mode, otherwise it is appended.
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
        /// 处理正负号
        /// </summary>
        /// <param name="textBlock"></param>
        /// <param name="textBackground"></param>
        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            // At full length a leading minus can still be removed, which shortens the text; this
            // works even when the sign key is disabled.
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length == MaxLength && textBlock.Text.StartsWith(_minus))
            {
                textBlock.Text = textBlock.Text.Remove(0, 1);
                return;
            }

            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength)
                return;

            // The sign key state, set from the range, controls whether any sign can be added.
            if (PlusOrMinus.IsEnabled)
            {
                // In replace mode the sign starts a new entry: the text is cleared and the color
                // reset, then the minus is added below.
                if (textBackground.Visibility == Visibility.Visible)
                {
                    textBlock.Text = string.Empty;
                    textBlock.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["KeyboardInputTextForeground"];
                    textBackground.Visibility = Visibility.Hidden;
                }

                // Examples: "12" becomes "-12", "-12" becomes "12", "0" becomes "-", and a
                // highlighted "5" becomes "-".
                if (textBlock.Text.StartsWith(_minus))
                {
                    textBlock.Text = textBlock.Text.Remove(0, 1);
                }
                else if (textBlock.Text == "0")
                {
                    textBlock.Text = _minus;
                }
                else
                {
                    textBlock.Text = _minus + textBlock.Text;
                }
            }
        }

        #endregion

        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // The clicked button's content (text or Image) is passed on as it is, so its Content
            // must match what IdentifyKeyContent expects.
            var b = sender as Button;
            IdentifyKeyContent(b.Content);
        }

        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // The key tone plays only when button tones are enabled in the user settings.
            if (UserConfig.Instance.IsEnableButtonTone)
                SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        /// <summary>
        /// Clicking the box switches between replace mode (highlight shown) and append mode.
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

        private void SetpointLimitButtonUp(object sender, MouseButtonEventArgs e)
        {
            ErrorPromptText.Visibility = Visibility.Hidden;
            // Re-adding the current text replaces it with itself, which ends replace mode and
            // resets the color while keeping the value.
            if (InputBackground.Visibility == Visibility.Visible)
                AddInputStr(InputBox.Text);
            SetpointLimitWindow setpointLimitWindow = new SetpointLimitWindow();
            bool? res = setpointLimitWindow.ShowDialog();
            // The range is rebuilt only when the limit window returns true.
            if (res.Value)
            {
                NngTargetInfo target = ControllerAPI.GetTargetInfo();
                string unit = " " + target.UnitText;
                // NaN means there is no special value; with zero input enabled, 0 becomes the
                // range's special value.
                double zeroValue = target.InputZeroEnable ? 0.0 : double.NaN;
                // The sign key state is recomputed from the new range.
                ValueRangeType newKeyboardValueRange = new ValueRangeType(target.Lrv, target.Urv, unit, true, true, zeroValue);
                KeyboardValueRange = newKeyboardValueRange;
                // Unlike PatternLoad, this sets the key both ways. Example: Lrv -10 enables it;
                // Lrv 0 with special value 0 disables it.
                PlusOrMinus.IsEnabled = newKeyboardValueRange.LowerValue < 0 || (!double.IsNaN(newKeyboardValueRange.SpecialValue) && newKeyboardValueRange.SpecialValue < 0);
                // The range text, error prompt and range label all get the new range; the text
                // already entered is not checked again until Enter.
                RangeDes = newKeyboardValueRange.ToDecimalString(6);
                txbErrorPrompt.Text = RangeDes;
                KBRange.Text = RangeDes;
            }

        }

    }
}
