/*
 * A numeric keypad dialog takes a password from physical keys or on-screen buttons and checks it
 * against a list of accepted values. Keystrokes and button clicks both become a key content object
 * (a string for characters, or an Image tagged Backspace or Enter), and IdentifyKeyContent routes
 * it to append, delete, clear or confirm. CurrentValue is kept in step with InputBox.Text while
 * typing. InputBackground's visibility marks a replace mode in which the next character overwrites
 * the text instead of appending. Confirm optionally SHA1-hashes the value and looks it up in
 * CheckPasswords, closing with DialogResult true on a match and showing an error otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Configuration;
using IXVOTRA.DataCenter;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SpecialPasswordKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialPasswordKeyboard : Framework.SettingWindow
    {
        const string _zero = "0";
        private const string _minus = "-";
        const string _plus = "+";
        const string _equal = "=";
        const string _dot = ".";
        const string _cSymbol = "c";
        /// <summary>
        /// The plus and minus keys map to this string, and IdentifyKeyContent passes it to
        /// AddInputStr like any other text, so all three characters are appended.
        /// </summary>
        const string _plusSpritMinus = "+/-";
        const string _replaceSymbol = "●";
        private string HintInfo { get; set; }

        /// <summary>
        /// AddInputSingle stops appending once the text reaches this length, but replace mode still
        /// accepts a key because it leaves a single entry.
        /// </summary>
        public int MaxLength { get; set; } = 16;

        /// <summary>
        /// Accepted values compared by exact string match in CheckResult; when null, no input can
        /// pass.
        /// </summary>
        private List<string> CheckPasswords { get; set; }

        /// <summary>
        /// 对外接口
        /// </summary>
        public string ReturnValue
        {
            get { return CurrentValue; }
        }

        /// <summary>
        /// Mirrors InputBox.Text while typing; after a successful check it holds the hashed value
        /// if IsEncrypt is set, and after a failed check it is restored to the plain typed text.
        /// </summary>
        private string CurrentValue { get; set; }

        private string KeyboardTitle { get; set; }

        /// <summary>
        /// 密码是否要加密
        /// </summary>
        bool IsEncrypt = true;

        /// <summary>
        /// Setup that reads the fields is deferred to Loaded, so the values assigned in the public
        /// constructor body are in place by then.
        /// </summary>
        private SpecialPasswordKeyboard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            InitializeComponent();
            this.Loaded += OnWindowLoaded;
        }

        /// <summary>
        /// currentValue must not be null, since InputBoxInit calls ToString on it when the window
        /// loads.
        /// </summary>
        public SpecialPasswordKeyboard(string title, string currentValue = "", List<string> checkPasswords = null, bool isEncrypt = true, string hintInfo = "") : this(false)
        {
            CurrentValue = currentValue;
            KeyboardTitle = title;
            HintInfo = hintInfo;
            CheckPasswords = checkPasswords;
            IsEncrypt = isEncrypt;
        }

        void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // A non-empty starting value shows InputBackground, which puts the box in replace mode
            // so the first keystroke overwrites the preset text.
            InputBoxInit();
            if (InputBox != null && !string.IsNullOrEmpty(InputBox.Text))
            {
                InputBackground.Visibility = Visibility.Visible;
            }
            PlusOrMinus.IsEnabled = false;
            Dot.IsEnabled = false;

            this.Title = KeyboardTitle;

            LanguageResource lanRes = LanguageHelper.LanguageResource;
            if (string.IsNullOrEmpty(HintInfo))
            {
                txbErrorPrompt.Text = lanRes["LAN_PleaseEnterCorrecValue"];
            }
            else
            {
                txbErrorPrompt.Text = this.HintInfo;
            }
        }

        /// <summary>
        /// 对输入框初始化
        /// </summary>
        private void InputBoxInit()
        {
            InputBox.Text = CurrentValue.ToString();
            // The handler marks every key as handled, so this element receives no default keyboard
            // processing.
            NormalInputBox.PreviewKeyDown += new KeyEventHandler(EIBPreviewKeyDown);
        }

        /// <summary>
        /// 窗口结束
        /// </summary>
        /// <param name="closeButtonType"></param>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // DialogResult is set before WindowClosed is raised; values other than Cancel and
            // Confirm do nothing.
            switch (closeButtonType)
            {
                case CloseButtonType.Cancel:
                    {
                        this.DialogResult = false;
                        this.WindowClosed(this, null);
                    }
                    break;
                case CloseButtonType.Confirm:
                    {
                        this.DialogResult = true;
                        this.WindowClosed(this, null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 键盘监听事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EIBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Stays null for unmapped keys, which are then ignored but still marked handled.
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
                case Key.Add:
                case Key.Subtract:
                case Key.OemPlus:
                case Key.OemMinus:
                    keyContent = _plusSpritMinus;
                    break;
                case Key.Back:
                    // Wrapping the key in an Image with a Tag matches on-screen buttons whose
                    // Content is an Image, so both paths share IdentifyKeyContent.
                    keyContent = new Image() { Tag = "Backspace" };
                    break;
                case Key.Enter:
                    keyContent = new Image() { Tag = "Enter" };
                    break;
                case Key.C:
                    // "C" clears the whole entry rather than being typed.
                    keyContent = "C";
                    break;
            }

            if (!object.Equals(keyContent, null))
            {
                IdentifyKeyContent(keyContent);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 判断按键类型,并触发相应事件
        /// </summary>
        /// <param name="keyContent"></param>
        private void IdentifyKeyContent(object keyContent)
        {
            // Exact type checks; only the string branch hides the error prompt, so Backspace and
            // Enter leave it as it is.
            if (keyContent.GetType() == typeof(string))
            {
                switch (keyContent.ToString())
                {
                    case "C":
                        RemoveAllHandler();
                        break;
                    default:
                        AddInputStr(keyContent.ToString());
                        break;
                }
                ErrorPromptText.Visibility = Visibility.Hidden;
            }
            else if (keyContent.GetType() == typeof(Image))
            {
                Image img = keyContent as Image;
                // Image tags other than Backspace and Enter fall through with no effect.
                switch (img.Tag as string)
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
        /// 添加输入的字符串
        /// </summary>
        /// <param name="addStr"></param>
        private void AddInputStr(string addStr)
        {
            AddInputSingle(addStr, InputBox, InputBackground);
        }

        /// <summary>
        /// 单个输入型
        /// </summary>
        /// <param name="addStr"></param>
        /// <param name="textBlock"></param>
        /// <param name="textBackground"></param>
        private void AddInputSingle(string addStr, TextBlock textBlock, Grid textBackground)
        {
            // The length limit applies only in append mode. Example: with MaxLength 16 and 16
            // characters, a key is ignored when InputBackground is hidden, but replaces the text
            // with that one character when it is visible.
            if (textBackground.Visibility == Visibility.Hidden && textBlock.Text.Length >= MaxLength) return;

            // Restores the normal colour after Confirm turned the text red on a failed check.
            textBlock.Foreground = (Brush)Application.Current.Resources["KeyboardInputTextForeground"];
            //范围输入型 首次输入 会清空已有内容
            if (textBackground.Visibility == Visibility.Visible)
            {
                textBlock.Text = addStr;
                // Leaving replace mode here makes every later key append.
                textBackground.Visibility = Visibility.Hidden;
                CurrentValue = addStr;
            }
            else
            {
                textBlock.Text += addStr;
                CurrentValue += addStr;
            }
        }

        /// <summary>
        /// 删除输入数值
        /// </summary>
        private void RemoveInput()
        {
            // Nothing happens on empty text. In replace mode Backspace clears everything;
            // otherwise both the box and CurrentValue lose their last character, for example "123"
            // becomes "12". This relies on CurrentValue having the same length as the box text.
            if (string.IsNullOrEmpty(InputBox.Text)) return;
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
        }

        /// <summary>
        /// 删除所有输入
        /// </summary>
        private void RemoveAllHandler()
        {
            // InputBackground is not changed, so if replace mode was on, the next key still
            // replaces.
            InputBox.Text = string.Empty;
            CurrentValue = string.Empty;
        }

        /// <summary>
        /// 最终值确认
        /// </summary>
        private void Confirm()
        {
            // On failure the text turns red and replace mode is switched on, so the next key
            // overwrites the wrong entry and AddInputSingle restores the colour.
            bool result = CheckResult();

            if (result)
            {
                CloseWindow(CloseButtonType.Confirm);
            }
            else
            {
                ErrorPromptText.Visibility = Visibility.Visible;
                InputBox.Foreground = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#FF0000");
                InputBackground.Visibility = Visibility.Visible;
                // 播放错误音频
                MaterialDesignThemesBase.SoundHelper.PlayErrorAudio();
            }
        }

        /// <summary>
        /// 检查最终结果是否OK
        /// </summary>
        /// <returns></returns>
        private bool CheckResult()
        {
            bool successful = false;
            try
            {
                // Empty input fails at once and clears CurrentValue.
                if (string.IsNullOrEmpty(InputBox.Text))
                {
                    successful = false;
                    CurrentValue = string.Empty;
                    return false;
                }

                string str = string.IsNullOrEmpty(CurrentValue) ? string.Empty : CurrentValue;

                if (IsEncrypt == true)
                {
                    CurrentValue = EncryptHelper.SHA1Encrypt(str);
                }
                else
                {
                    CurrentValue = str;
                }

                // List.Contains uses exact, case-sensitive string equality against the possibly
                // hashed value.
                if (CheckPasswords != null && CheckPasswords.Contains(CurrentValue))
                {
                    successful = true;
                }
                else
                {
                    successful = false;
                    // Putting back the plain text lets further editing and Backspace work on what
                    // the user typed rather than on the hash.
                    CurrentValue = str;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the method returns false, because successful becomes
                // true only after a match.
                ProgramLogHelper.Warn(ex.Message, "UI");
            }

            return successful;
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyButtonClick(object sender, RoutedEventArgs e)
        {
            Button senderButton = sender as Button;
            // Button content is either a string or an Image and is passed through unchanged; the
            // sender is assumed to be a Button.
            IdentifyKeyContent(senderButton.Content);
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // The key tone plays only when enabled in user config, and the dialog then closes with
            // DialogResult false.
            if (Configuration.UserConfig.Instance.IsEnableButtonTone) MaterialDesignThemesBase.SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }

        /// <summary>
        /// 确认按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseConfirm(object sender, RoutedEventArgs e)
        {
            Confirm();
        }

        /// <summary>
        /// Clicking the input box switches between replace mode and append mode and hides the error
        /// prompt.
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
        /// Chooses the DialogResult that CloseWindow sets before closing.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel,
            Confirm
        }
    }
}
