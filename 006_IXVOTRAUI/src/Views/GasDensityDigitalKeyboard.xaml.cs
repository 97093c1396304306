/*
 * Modal numeric keypad that collects one value, checks it against a value range and, once the
 * dialog closes with a true result, returns it as a string through ReturnValue. On-screen buttons
 * and physical keys both become a key object: a string, an Image tagged Backspace or Enter, or a
 * StackPanel tagged with a preset density. IdentifyKeyContent takes that object and edits
 * InputBox. The visibility of InputBackground is shared state: while it is visible the box is in a
 * waiting state, and the next digit or sign replaces the text instead of appending to it. Confirm
 * validates the entry through CheckResult, then either closes the window or flags the entry and
 * returns the box to the waiting state.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Framework;
using IXVOTRA.Common;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// GasDensityDigitalKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class GasDensityDigitalKeyboard : SettingWindow
    {
        #region Private fileds
        /// <summary>
        /// Selects whether CloseWindow ends the dialog with DialogResult false or true.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel,
            Confirm,
        }

        /// <summary>
        /// EIBPreviewKeyDown emits _zero, _dot and _plusSpritMinus, and IdentifyKeyContent and the
        /// sign logic compare against the same constants, so the keyboard and the handlers stay in
        /// step.
        /// </summary>
        private const string _zero = "0";

        private const string _minus = "-";

        private const string _plus = "+";

        private const string _dot = ".";

        private const string _ESymbol = "E";

        private const string _EPlus = "E+";

        private const string _dotEPlus = ".E+";

        private const string _plusSpritMinus = "+/-";

        private const string _expSymbol = "EXP";
        #endregion

        #region Dependency properties
        /// <summary>
        /// Preset densities for the Air, Nitrogen, Water and Oil buttons; the registered defaults
        /// of 0 are overwritten by the public constructor, whose own defaults come from
        /// ConstantDefine.
        /// </summary>
        public static readonly DependencyProperty AirValueProperty =
            DependencyProperty.Register("AirValue", typeof(double), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(0d));

        public static readonly DependencyProperty NitrogenValueProperty =
            DependencyProperty.Register("NitrogenValue", typeof(double), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(0d));

        public static readonly DependencyProperty WaterValueProperty =
            DependencyProperty.Register("WaterValue", typeof(double), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(0d));

        public static readonly DependencyProperty OilValueProperty =
            DependencyProperty.Register("OilValue", typeof(double), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(0d));

        public static readonly DependencyProperty IsGasBoardProperty =
            DependencyProperty.Register("IsGasBoard", typeof(bool), typeof(GasDensityDigitalKeyboard), new PropertyMetadata(true));
        #endregion

        #region Private C# property
        /// <summary>
        /// 当前输入数值
        /// </summary>
        private string CurrentValue { get; set; }

        public double AirValue
        {
            get { return (double)GetValue(AirValueProperty); }
            set { SetValue(AirValueProperty, value); }
        }

        public double NitrogenValue
        {
            get { return (double)GetValue(NitrogenValueProperty); }
            set { SetValue(NitrogenValueProperty, value); }
        }

        public double WaterValue
        {
            get { return (double)GetValue(WaterValueProperty); }
            set { SetValue(WaterValueProperty, value); }
        }

        public double OilValue
        {
            get { return (double)GetValue(OilValueProperty); }
            set { SetValue(OilValueProperty, value); }
        }

        public bool IsGasBoard
        {
            get { return (bool)GetValue(IsGasBoardProperty); }
            set { SetValue(IsGasBoardProperty, value); }
        }

        /// <summary>
        /// 返回值
        /// </summary>
        public string ReturnValue => CurrentValue;

        /// <summary>
        /// 数字按键数值区间
        /// </summary>
        public MaterialDesignThemesBase.ValueRangeType KeyboardValueRange { get; set; }

        /// <summary>
        /// 精确度，整型为小数点后位数；-1为无限制
        /// </summary>
        private int Accuracy { get; set; }

        /// <summary>
        /// 是否允许负数
        /// </summary>
        private bool IsEnableNegative { get; set; }

        /// <summary>
        /// AddInputSingle stops appending at this many characters, and PlusSpritMinusInstert will
        /// not prepend a minus once the text is this long, though it can still remove one.
        /// </summary>
        private int MaxLength { get; set; } = 16;

        /// <summary>
        /// 数值范围的文字描述
        /// </summary>
        private string RangeDes { get; set; }

        /// <summary>
        /// 键入数字界面标题
        /// </summary>
        private object KeyboardTitle { get; set; }

        /// <summary>
        /// Decides whether CheckResult accepts an empty box; the public constructor sets it to
        /// false, so an empty entry is rejected.
        /// </summary>
        private bool IsCanEmpty { get; set; }
        #endregion

        #region Constructed functions
        /// <summary>
        /// Runs first through this(), before the public constructor fills CurrentValue and the
        /// range, which is why display setup waits for the Loaded event instead of running here.
        /// </summary>
        private GasDensityDigitalKeyboard() : base(false)
        {
            InitializeComponent();

            Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// Stores the starting text, the range and its six-decimal description, sets Accuracy to -1
        /// (no rounding) and stores the title, then copies the preset densities into the dependency
        /// properties; with Accuracy at -1, FormatCurrentValue leaves CurrentValue unchanged.
        /// </summary>
        public GasDensityDigitalKeyboard(object title, MaterialDesignThemesBase.ValueRangeType keyboardValueRange, string currentValue = "", double airValue = ConstantDefine.AirDensityInMetric, double nitrogenValue = ConstantDefine.NitrogenDensityInMetric, double waterValue = ConstantDefine.WaterDensityInMetric, double oilValue = ConstantDefine.OilDensityInMetric, bool isGasBoard = true) : this()
        {
            CurrentValue = currentValue;
            KeyboardValueRange = keyboardValueRange;
            RangeDes = keyboardValueRange.ToDecimalString(6);

            Accuracy = -1;
            KeyboardTitle = title;
            IsCanEmpty = false;

            AirValue = airValue;
            NitrogenValue = nitrogenValue;
            WaterValue = waterValue;
            OilValue = oilValue;
            IsGasBoard = isGasBoard;

            FormatCurrentValue();
        }
        #endregion

        #region Window model
        /// <summary>
        /// InputBoxInit runs twice, but it removes EIBPreviewKeyDown before adding it, so
        /// NormalInputBox holds one subscription and each key press reaches IdentifyKeyContent once.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            InputBoxInit();
            PatternLoad();

            InputBoxInit();
            // A non-empty starting value is shown in the waiting state, so the first key press
            // replaces it instead of appending to it.
            if (InputBox != null)
            {
                if (!String.IsNullOrEmpty(InputBox.Text))
                {
                    InputBackground.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Copies CurrentValue into InputBox, the TextBlock that every editing method reads and
        /// writes, and routes NormalInputBox's key presses to EIBPreviewKeyDown.
        /// </summary>
        private void InputBoxInit()
        {
            InputBox.Text = CurrentValue.ToString();

            //当前的输入框（有光标的那个）
            NormalInputBox.PreviewKeyDown -= EIBPreviewKeyDown;
            NormalInputBox.PreviewKeyDown += EIBPreviewKeyDown;
        }

        private void PatternLoad()
        {
            KBRange.Text = RangeDes;

            // A lower bound of zero or more means no negative value can pass CheckResult, so the
            // sign key is disabled and PlusSpritMinusInstert adds no minus.
            if (KeyboardValueRange.LowerValue >= 0)
            {
                PlusOrMinus.IsEnabled = false;
            }

            if (!object.Equals(KeyboardTitle, null) && KeyboardTitle.GetType() == typeof(string))
            {
                TextBlock s = new TextBlock
                {
                    Text = KeyboardTitle.ToString()
                };

                Title = s.Text;
            }
            else
            {
                // This path also runs when KeyboardTitle is null, which leaves the title empty.
                Title = KeyboardTitle?.ToString();
            }

            txbErrorPrompt.Text = Configuration.LanguageHelper.LanguageResource["LAN_PleaseEnterCorrecValue"];
        }

        #region 格式化
        /// <summary>
        /// Returns value unchanged when accuracy is -1. Otherwise unparsable text becomes empty,
        /// and a number whose digit count from GetDataDigits exceeds accuracy is replaced by its
        /// rounded string; for example, with accuracy 2, a 1.2345 counted as four digits becomes
        /// Round(1.2345, 2).
        /// </summary>
        private string RoundCurrentValue(string value, int accuracy)
        {
            if (accuracy != -1)
            {
                if (double.TryParse(value, out double d))
                {
                    //根据输入值，确定输入值的精度，如果输入值的精度大于设定精度，则四舍五入
                    var outputDigits = Configuration.DecimalDigitsRound.GetDataDigits(d);
                    if (outputDigits > accuracy)
                    {
                        //输入值处理
                        value = Configuration.DecimalDigitsRound.Round(d, accuracy);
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
        /// Applies Accuracy to the starting value: -1 keeps it as is, 0 disables the dot key so no
        /// fraction can be typed, and any other count rounds it through RoundCurrentValue.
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
        #endregion

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // DialogResult is set before WindowClosed is called, so the caller sees true only
            // after CheckResult has accepted the value (and CurrentValue holds it) and false from
            // the cancel handler.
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
        /// 所有输入框通用键盘事件tag设置
        /// </summary>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Turns a physical key into the same objects the on-screen buttons carry: digits and
            // the dot as strings, any plus or minus key as the sign toggle, Back and Enter as
            // tagged Image objects, and C as clear.
            object tagObj = null;

            switch (e.Key)
            {
                case Key.D0:
                case Key.NumPad0:
                    tagObj = _zero;
                    break;
                case Key.D1:
                case Key.NumPad1:
                    tagObj = "1";
                    break;
                case Key.D2:
                case Key.NumPad2:
                    tagObj = "2";
                    break;
                case Key.D3:
                case Key.NumPad3:
                    tagObj = "3";
                    break;
                case Key.D4:
                case Key.NumPad4:
                    tagObj = "4";
                    break;
                case Key.D5:
                case Key.NumPad5:
                    tagObj = "5";
                    break;
                case Key.D6:
                case Key.NumPad6:
                    tagObj = "6";
                    break;
                case Key.D7:
                case Key.NumPad7:
                    tagObj = "7";
                    break;
                case Key.D8:
                case Key.NumPad8:
                    tagObj = "8";
                    break;
                case Key.D9:
                case Key.NumPad9:
                    tagObj = "9";
                    break;
                case Key.Decimal:
                case Key.OemPeriod:
                    tagObj = _dot;
                    break;
                case Key.OemMinus:
                case Key.Add:
                case Key.Subtract:
                case Key.OemPlus:
                    tagObj = _plusSpritMinus;
                    break;
                case Key.Back:
                    tagObj = new Image()
                    {
                        Tag = "Backspace"
                    };
                    break;
                case Key.Enter:
                    tagObj = new Image()
                    {
                        Tag = "Enter"
                    };
                    break;
                case Key.C:
                    tagObj = "C";
                    break;
                default:
                    break;
            }

            if (!object.Equals(tagObj, null))
            {
                IdentifyKeyContent(tagObj);
            }

            // Every key is marked handled, including unmapped ones, so no key reaches
            // NormalInputBox's own handling and all edits go through IdentifyKeyContent.
            e.Handled = true;
        }

        /// <summary>
        /// 标签内容识别，由通用键盘事件和xaml外部事件共同调用
        /// </summary>
        /// <param name="keyContent"></param>
        private void IdentifyKeyContent(object keyContent)
        {
            // Dispatches on the exact runtime type, so an object of any other type, including a
            // subclass of Image or StackPanel, matches no branch and is ignored.
            if (keyContent.GetType() == typeof(string))
            {
                //添加字符串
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

                // Any string key hides the error prompt, but a red foreground left by a failed
                // Confirm stays until AddInputSingle resets the colour.
                ErrorPromptText.Visibility = Visibility.Collapsed;

            }
            else if (keyContent.GetType() == typeof(Image))
            {
                //Image图片类型
                Image img = keyContent as Image;
                switch (img.Tag as string)
                {
                    case "Backspace":
                        //退格
                        RemoveInput();
                        ErrorPromptText.Visibility = Visibility.Collapsed;
                        break;
                    case "Enter":
                        //回车
                        Confirm();
                        break;
                    default:
                        break;
                }
            }
            else if (keyContent.GetType() == typeof(StackPanel))
            {
                //含有  空气密度、N2密度按钮类型
                var stackPanel = keyContent as StackPanel;
                // Each preset button clears the box and inserts its density as formatted by
                // double.ToString, so, for example, an Air value of 1.205 replaces any earlier
                // entry with 1.205, whether or not the box was in the waiting state.
                switch (stackPanel.Tag as string)
                {
                    case "Air":
                        RemoveAllHandler();
                        AddInputStr(AirValue.ToString());

                        break;
                    case "Nitrogen":
                        RemoveAllHandler();
                        AddInputStr(NitrogenValue.ToString());

                        break;
                    case "Water":
                        RemoveAllHandler();
                        AddInputStr(WaterValue.ToString());

                        break;
                    case "Oil":
                        RemoveAllHandler();
                        AddInputStr(OilValue.ToString());

                        break;
                    default:
                        break;
                }
                ErrorPromptText.Visibility = Visibility.Collapsed;

            }
        }

        /// <summary>
        /// 添加输入字符串
        /// </summary>
        /// <param name="addStr">增加的字符串</param>
        private void AddInputStr(string addStr)
        {
            AddInputSingle(addStr, InputBox, InputBackground);

        }

        /// <summary>
        /// 添加输入字符串：统一调用
        /// </summary>
        /// <param name="addStr">增加的字符串</param>
        /// <param name="textBlock">添加的目标框</param>
        /// <param name="textBackground">背景灰底</param>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            // In append mode, a box that already holds MaxLength characters ignores the key; in
            // the waiting state the length check is skipped because the key replaces the text.
            if (textBackground.Visibility == Visibility.Collapsed && textBlock.Text.Length >= MaxLength) return;

            // Resets the colour, undoing the red set by a failed Confirm.
            textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];

            if (textBackground.Visibility == Visibility.Visible)
            {
                //等待输入状态
                textBlock.Text = addStr;
                textBackground.Visibility = Visibility.Collapsed;
            }
            else
            {
                //直接输入
                textBlock.Text += addStr;
            }
        }

        /// <summary>
        /// 退格:统一操作
        /// </summary>
        private void RemoveInput()
        {
            // An empty box has nothing to delete. In the waiting state Backspace clears the whole
            // text but leaves the grey background up; otherwise it drops the last character, so
            // "-12" becomes "-1".
            if (String.IsNullOrEmpty(InputBox.Text)) return;

            if (InputBackground.Visibility == Visibility.Visible)
            {
                //等待输入状态
                InputBox.Text = String.Empty;
            }
            else
            {
                InputBox.Text = InputBox.Text.Remove(InputBox.Text.Length - 1);
            }
        }

        /// <summary>
        /// "."事件
        /// </summary>
        private void DotHandler()
        {
            // Allows at most one dot, and none once FormatCurrentValue has disabled the key for
            // Accuracy 0. The check reads the displayed text even in the waiting state, so a shown
            // value that already contains a dot blocks the key.
            if (Dot.IsEnabled && !InputBox.Text.Contains(_dot))
            {
                AddInputStr(_dot);
            }
        }

        /// <summary>
        /// "+ / -"统一操作
        /// </summary>
        /// <param name="textBlock">文本框</param>
        /// <param name="textBackground">灰度Grid</param>
        private void PlusSpritMinusInstert(TextBlock textBlock, Grid textBackground)
        {
            // A full box that starts with a minus can still drop it, even with the sign key
            // disabled; a full box without a minus ignores the toggle.
            if (textBackground.Visibility == Visibility.Collapsed && textBlock.Text.Length == MaxLength && textBlock.Text.StartsWith(_minus))
            {
                textBlock.Text = textBlock.Text.Remove(0, 1);
            }
            else if (textBackground.Visibility == Visibility.Collapsed && textBlock.Text.Length >= MaxLength)
            {
                return;
            }
            else  //文本框中文本长度需要小于等于16
            {
                // With the sign key enabled, the waiting state is first cleared to an empty box
                // and then the sign flips: "12" becomes "-12", "-12" becomes "12", and both "0"
                // and an empty box become "-".
                if (PlusOrMinus.IsEnabled)
                {
                    if (textBackground.Visibility == Visibility.Visible)
                    {
                        textBlock.Text = String.Empty;
                        textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
                        textBackground.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock.Text.StartsWith(_minus))
                    {
                        //文本框中以“-”开头，说明正在转化为正数输入，去掉“-”
                        textBlock.Text = textBlock.Text.Remove(0, 1);

                    }

                    else if (textBlock.Text == _zero)
                    {
                        //转换为负数，加负号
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
        /// "+ / -"事件
        /// </summary>
        private void PlusSpritMinusHandler()
        {
            PlusSpritMinusInstert(InputBox, InputBackground);
        }

        /// <summary>
        /// C事件
        /// </summary>
        private void RemoveAllHandler()
        {
            // Clears only the text; the waiting state and any red colour stay as they were.
            InputBox.Text = String.Empty;
        }

        /// <summary>
        /// “确定”事件
        /// </summary>
        private void Confirm()
        {
            //判断键入数值是否在量程内
            bool isOutRange = CheckResult();

            // CheckResult returns true when the entry is accepted, so this branch closes the
            // dialog with a positive result.
            if (isOutRange)
            {
                CloseWindow(CloseButtonType.Confirm);
            }
            else
            {
                // On rejection the prompt and red text appear and the grey background returns,
                // which puts the box back in the waiting state so the next key starts a fresh
                // entry.
                ErrorPromptText.Visibility = Visibility.Visible;

                InputBox.Foreground = (Brush)new BrushConverter().ConvertFromString("#FF0000");

                InputBackground.Visibility = Visibility.Visible;
                MaterialDesignThemesBase.SoundHelper.PlayErrorAudio();
            }
        }

        /// <summary>
        /// Accepts text that parses as a double lying inside KeyboardValueRange (compared as a
        /// decimal) and stores it in CurrentValue after RoundCurrentValue. An empty box passes only
        /// when IsCanEmpty is set. Any other text, such as a lone "-", returns false and leaves
        /// CurrentValue unchanged.
        /// </summary>
        private bool CheckResult()
        {
            bool result = false;

            try
            {
                var value = InputBox.Text;

                bool isNum = double.TryParse(value, out double doubleValue);


                if (isNum)
                {
                    if (KeyboardValueRange.Contains((decimal)doubleValue))
                    {
                        result = true;
                        CurrentValue = RoundCurrentValue(InputBox.Text, Accuracy);
                    }
                }
                else if (String.IsNullOrEmpty(value) && IsCanEmpty)
                {
                    result = true;
                    CurrentValue = String.Empty;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised during the check is logged as a warning, and the entry is
                // treated as rejected.
                DataCenter.ProgramLogHelper.Warn(ex.Message, "UI");
            }

            return result;
        }
        #region 事件
        /// <summary>
        /// 数字键盘
        /// </summary>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            // The clicked button's Content object, not the button itself, selects the action in
            // IdentifyKeyContent.
            var bt = sender as Button;

            IdentifyKeyContent(bt.Content);
        }

        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // The key tone plays only when the user configuration enables button tones.
            if (Configuration.UserConfig.Instance.IsEnableButtonTone) MaterialDesignThemesBase.SoundHelper.PlayKeyTone();

            CloseWindow(CloseButtonType.Cancel);
        }

        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        private void NormalInputBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the box hides the error prompt and toggles the waiting state, so the user
            // can either keep editing the shown value or let the next key replace it.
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
        #endregion
    }
}
