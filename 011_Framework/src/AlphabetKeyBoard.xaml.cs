/*
 * Implements a WPF on-screen keyboard dialog that edits one text value and returns it through
 * Result and DialogResult. Each key press reaches AddValueToKeyBoardInput, which applies the
 * character or UTF-8 byte limit and the password masking. In Chinese mode, letter and digit keys
 * are instead sent as simulated key presses to a TSF input method. Its candidate event fills
 * _candidateStrs and _candidates, and picking a candidate inserts the text and presses the
 * matching digit key so the input method commits the same choice. The constructor stores the
 * settings and OnLoaded sets up the input method, text box and layout; the row tables that
 * LoadKeyBoardPattern reads are built by RefreshKeyboardIcon, which SwitchTheme runs before
 * reloading the layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using InputSimulatorEx;
using InputSimulatorEx.Native;
using IngameIME_Sharp;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Framework
{
    /// <summary>
    /// AlphabetKeyBoard.xaml 的交互逻辑,用于字母键盘的输入界面。
    /// </summary>
    public partial class AlphabetKeyBoard : SettingWindow
    {
        /// <summary>
        /// 键盘页的主界面,存储输入的值
        /// </summary>
        public string Result { get; set; }

        #region 初始化内容
        /// <summary>
        /// 在窗体加载完成后,添加键盘布局内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Chinese mode is restored from the persisted system flag only when the keyboard is
            // neither English-only nor a password box. The input method is created once, lazily,
            // because InitIME binds it to this window's handle.
            if (SystemStatusManager.Instance.IsChineseInputMethod
                && !_isOnlyEnglish
                && !_isPassWord)
            {
                // The pattern is set to Chinese before ChangePattern runs. With no candidates yet,
                // ChangePattern sends no Escape and only persists the flag and loads the Chinese
                // layout.
                _keyBoardPattern = KeyBoardPattern.Chinese;
                if (_imeApi == null)
                {
                    InitIME();
                }

                ChangePattern(KeyBoardPattern.Chinese);
                SwitchToLanguageMode("zh-CN");
            }

            // English-only keyboards disable the Chinese toggle, so the user cannot switch into
            // Chinese mode.
            if (_isOnlyEnglish)
            {
                ChineseInput.IsEnabled = false;
            }

            // Order matters here. InitKeyBoardInput fills and focuses the text box, and
            // InitKeyBoardContent then loads the key layout. InitHandWriteContent runs last and
            // disables the handwriting button, whatever the constructor set from isUseHand.
            this.Title = _keyboardTitle;
            CandidateList.ItemsSource = _candidates;
            InitKeyBoardInput();
            InitKeyBoardContent();
            InitHandWriteContent();
        }

        //标题
        private string _keyboardTitle;

        //传入值
        private string _currentValue;

        //最大长度限制
        private int _maxStringLength = 0;

        //最大字节数限制
        private int _maxBytesLength = -1;

        //是否为密码输入
        private bool _isPassWord;

        //只支持英文输入
        private bool _isOnlyEnglish;

        /// <summary>
        /// Matches strings made only of ASCII letters and digits, and also the empty string. In
        /// Chinese mode it decides which key strings go to the input method; anything else, such as
        /// "," or ".", is inserted directly.
        /// </summary>
        private readonly Regex _wordCheck = new Regex("^[0-9a-zA-Z]*$");

        //当前模式
        private KeyBoardPattern _keyBoardPattern;

        //作为子键盘时,存储主键盘模式
        private KeyBoardPattern _keyBoardMainPattern = KeyBoardPattern.Lower;

        //光标位置
        private int _keyBoardCursorIndex = 0;

        //选中位置
        private int _keyBoardSelectionStart = 0;

        /// <summary>
        /// This field and the caret and selection-start fields hold the text box state that
        /// RecoverKeyBoardInputStatus puts back when _keyBoardIsLoseFocus is set.
        /// </summary>
        private int _keyBoardSelectionLength = 0;

        //失去焦点
        private bool _keyBoardIsLoseFocus = false;

        //手写状态标签
        private bool _keyBoardInHandWrite = false;

        //输入法
        private BaseIME_Sharp _imeApi;

        //键盘模拟
        private InputSimulator _inputSim;

        //当前输入法语言
        private string _CurrentLanguage;

        //当前输入法候选词
        private List<string> _candidateStrs;

        //当前输入法界面上展示的候选词
        private ObservableCollection<CandidateItemInfo> _candidates;

        /// <summary>
        /// The maximum number of candidates added to the display in each background dispatcher pass
        /// of RefreshStandardCandidateList.
        /// </summary>
        private int _candidatePreviewLoad = 10;

        /// <summary>
        /// Counts how many entries of the candidate string list have been processed so far.
        /// RefreshCandidateList resets it to zero before the first pass.
        /// </summary>
        private int _candidateCount = 0;

        private const Char _candidateRemoverSymbol = '\0';

        /// <summary>
        /// Text input equal to a carriage return is treated as Enter and confirms the dialog in
        /// every mode.
        /// </summary>
        private const string _enterSymbol = "\r";

        /// <summary>
        /// These labels double as identifiers. GoSubKeyBoard and ToggleCase compare a button's
        /// Content against them to choose the page to open, so a label and its table entry must
        /// stay identical.
        /// </summary>
        private const string _wordKeyboard = "abc";
        private const string _symbolDigitalKeyboard = "#12";
        private const string _digitalKeyboard = "123";
        private const string _symbolKeyboard = "#+=";

        /// <summary>
        /// The mask shown for each hidden password character, one per character of Result.
        /// </summary>
        private const string _replaceStr = "●";

        /// <summary>
        /// The text inserted by Space in Chinese mode when no candidate is displayed.
        /// </summary>
        private const string _spaceStr = " ";

        /// <summary>
        /// Shown on the Chinese layout's language key where the other layouts show the language
        /// icon.
        /// </summary>
        private const string _chineseShow = "中";

        //小写键盘
        private Dictionary<RowType, List<Object>> _lowerWord;

        //大写键盘
        private Dictionary<RowType, List<Object>> _capitalWord;

        //中文键盘
        private Dictionary<RowType, List<Object>> _chineseWord;

        //数字键盘
        private Dictionary<RowType, List<Object>> _digitalWord;

        //符号键盘
        private Dictionary<RowType, List<Object>> _symbolWord;

        /// <summary>
        /// Creates both candidate collections before InitializeComponent and hooks Loaded, so later
        /// setup runs only once the window exists. The flag is passed straight to the SettingWindow
        /// base.
        /// </summary>
        private AlphabetKeyBoard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            _candidateStrs = new List<string>();
            _candidates = new ObservableCollection<CandidateItemInfo>();
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="title">键盘标题</param>
        /// <param name="currentValue">键盘初始值</param>
        /// <param name="valueLength">键盘输出值最大长度</param>
        /// <param name="isPassWord">是否作为密码输入用法</param>
        /// <param name="isOnlyEnglish">是否仅支持英文输入模式</param>
        /// <param name="isUseHand">是否支持手写板模式</param>
        /// <param name="isBytesLength">输入值的最大长度单位是否按照字节数</param>
        public AlphabetKeyBoard(string title, string currentValue, int valueLength, bool isPassWord = false, bool isOnlyEnglish = false, bool isUseHand = true, bool isBytesLength = false)
            :this(false)
        {
            // valueLength becomes either a byte limit or a character limit, and the other keeps
            // its default: MaxLength 0 means no character limit and -1 means no byte limit. For
            // example, isBytesLength true with 10 gives _maxBytesLength 10 and MaxLength 0, so
            // AddValueToKeyBoardInput takes its byte branch.
            this._keyboardTitle = title;
            this._currentValue = currentValue;
            this._isPassWord = isPassWord;
            this._isOnlyEnglish = isOnlyEnglish;
            HandWriteInput.IsEnabled = isUseHand;
            if (isBytesLength)
            {
                _maxBytesLength = valueLength;
            }
            else
            {
                _maxStringLength = valueLength;
            }
        }

        /// <summary>
        /// 初始化输入值及輸入限制
        /// </summary>
        private void InitKeyBoardInput()
        {
            //初始化输入值
            string tempStr = string.Empty;
            // In password mode the box shows one mask per character of the initial value, while
            // Result keeps the real text. For example, "ab1" is shown as three masks.
            if (_isPassWord && !string.IsNullOrEmpty(_currentValue))
            {
                for (int i = 0; i < _currentValue.Length; i++)
                {
                    tempStr += _replaceStr;
                }
            }
            else
            {
                tempStr = _currentValue;
            }

            // Result starts as the real initial value in both modes. For a non-password box it is
            // overwritten from the text box when the user confirms.
            Result = _currentValue;
            // Physical keyboard input is intercepted here, so it goes through the same limit,
            // masking and input method paths as the on-screen keys.
            KeyBoardInput.PreviewTextInput += InputPreviewTextInput;
            KeyBoardInput.PreviewKeyDown += InputPreviewKeyDown;
            KeyBoardInput.Text = tempStr;
            //设置输入框的输入限制
            KeyBoardInput.MaxLength = _maxStringLength;
            //强制焦点在输入框
            KeyBoardInput.Focus();
            // Selecting everything lets the first key replace the initial value, because
            // AddValueToKeyBoardInput removes the selected text before inserting.
            KeyBoardInput.SelectAll();
        }

        //输入屏蔽预按键

        private void InputPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Backspace and Space are routed to the on-screen handlers and marked handled, so the
            // TextBox does not apply them a second time. All other keys pass through unchanged.
            bool handled = false;
            switch (e.Key)
            {
                case Key.Back:
                    SubtractInput(null, null);
                    handled = true;
                    break;
                case Key.Space:
                    KeyBoardSpaceClick(null, null);
                    handled = true;
                    break;
                default:
                    break;
            }

            e.Handled = handled;
        }

        /// <summary>
        /// 屏蔽不符合规则的输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // In Chinese mode, ASCII letters and digits go to the input method as simulated keys.
            // Enter confirms in any mode, and any other text goes through AddValueToKeyBoardInput.
            // Setting Handled means the TextBox never inserts the raw text itself.
            if ((_keyBoardPattern == KeyBoardPattern.Chinese && _wordCheck.IsMatch(e.Text)) || e.Text == _enterSymbol)
            {
                switch (e.Text)
                {
                    case _enterSymbol:
                        ConfirmButtonClick(null, null);
                        break;
                    default:
                        // Only the first character of the composed text is sent to the input
                        // method.
                        char tempChar = e.Text.ToCharArray()[0];
                        IMEAddStringKey(tempChar);
                        break;
                }
            }
            else
            {
                AddValueToKeyBoardInput(e.Text);
            }
            e.Handled = true;
        }

        /// <summary>
        /// 初始化手写界面的字符数据
        /// </summary>
        private void InitHandWriteContent()
        {
            // Turns off the handwriting button for every keyboard instance.
            HandWriteInput.IsEnabled = false;
        }

        #endregion
        #region 输入内容处理逻辑

        #region 键盘输入及模式切换

        /// <summary>
        /// 恢复键盘输入状态
        /// </summary>
        private void RecoverKeyBoardInputStatus()
        {
            // Does nothing unless focus was recorded as lost. It then refocuses the box, puts back
            // the caret and selection, and clears the flag so the state is restored only once.
            if (_keyBoardIsLoseFocus)
            {
                KeyBoardInput.Focus();
                KeyBoardInput.CaretIndex = _keyBoardCursorIndex;
                KeyBoardInput.SelectionStart = _keyBoardSelectionStart;
                KeyBoardInput.SelectionLength = _keyBoardSelectionLength;
                _keyBoardIsLoseFocus = false;
            }
        }

        /// <summary>
        /// 拼接输入键盘内容
        /// </summary>
        /// <param name="addValue"></param>
        private void AddValueToKeyBoardInput(string addValue)
        {
            // Focus and caret are restored first, so CaretIndex is current before it is used as
            // the insertion point.
            RecoverKeyBoardInputStatus();
            int cursorIndex = KeyBoardInput.CaretIndex;
            //使用插入值代替原有值
            if (!KeyBoardInput.SelectedText.Equals(string.Empty))
            {
                // The selection is removed starting at the caret index. In password mode Result is
                // cut at the same place, which works because the box holds exactly one mask per
                // Result character. For example, "hello" with "ll" selected and the caret at 2
                // becomes "heo", and adding "X" then gives "heXo".
                int validLength = KeyBoardInput.SelectedText.Length;
                KeyBoardInput.Text = KeyBoardInput.Text.Remove(cursorIndex, validLength);
                if (_isPassWord)
                    Result = Result.Remove(cursorIndex, validLength);
            }
            //优先处理输入最大限制
            if (!KeyBoardInput.MaxLength.Equals(0))
            {
                // The character limit truncates what is added rather than rejecting it. For
                // example, with MaxLength 8, a text length of 6 and "abcd" added, maxLen is 2 and
                // only "ab" is inserted; a full box adds nothing.
                if (KeyBoardInput.Text.Length >= KeyBoardInput.MaxLength)
                {
                    return;
                }
                else
                {
                    var maxLen = KeyBoardInput.MaxLength - KeyBoardInput.Text.Length;
                    if (addValue.Length > maxLen)
                    {
                        addValue = addValue.Remove(maxLen);
                    }
                }
            }
            //设置为输入最大字节数限制,优先采用字符串长度限制逻輯
            else
            {
                // The byte limit is measured in UTF-8 on the real value, which is Result in
                // password mode, and rejects the whole addition instead of truncating it. For
                // example, with a limit of 10, "abcdefgh" (8 bytes) plus one CJK character (3
                // bytes) is 11 bytes, so nothing is inserted.
                if (_maxBytesLength != -1 && System.Text.Encoding.UTF8.GetBytes((_isPassWord ? Result : KeyBoardInput.Text) + addValue).Length > _maxBytesLength)
                {
                    KeyBoardInput.CaretIndex = cursorIndex;
                    return;
                }
            }
            // In password mode, masks go into the box and the real text goes into Result at the
            // same index, keeping the two the same length.
            if (_isPassWord)//隐藏输入值
            {
                string tempStr = string.Empty;
                for (int i = 0; i < addValue.Length; i++)
                {
                    tempStr += _replaceStr;
                }
                KeyBoardInput.Text = KeyBoardInput.Text.Insert(cursorIndex, tempStr);
                Result = Result?.Insert(cursorIndex, addValue);
                KeyBoardInput.CaretIndex = cursorIndex + tempStr.Length;
            }
            else
            {
                // The caret is moved past the inserted text, so the next key continues after it.
                KeyBoardInput.Text = KeyBoardInput.Text.Insert(cursorIndex, addValue);
                KeyBoardInput.CaretIndex = cursorIndex + addValue.Length;
            }
        }

        private void InitKeyBoardContent()
        {
            // Password boxes disable Chinese and handwriting input, hide the clear button and show
            // the reveal/hide toggle.
            if (_isPassWord)
            {
                ChineseInput.IsEnabled = false;
                HandWriteInput.IsEnabled = false;
                ClearButton.Visibility = Visibility.Collapsed;
                CheckPassWord.Visibility = Visibility.Visible;
            }
            LoadKeyBoardPattern();
        }


        /// <summary>
        /// 按指定模式,加载键盘内容
        /// </summary>
        private void LoadKeyBoardPattern()
        {
            // The lowercase table is the default. The DigitalChinese and SymbolChinese cases
            // assign no table, so they keep it.
            Dictionary<RowType, List<Object>> currentKeyDispose = _lowerWord;

            // The candidate strip is shown in handwriting mode and the paging buttons are hidden
            // there. The compound-unit grid appears only in the symbol patterns outside
            // handwriting.
            gdCandidate.Visibility = _keyBoardInHandWrite ? Visibility.Visible : Visibility.Collapsed;
            gdCompoundUnit.Visibility = Visibility.Collapsed;
            btnPageUp.Visibility = _keyBoardInHandWrite ? Visibility.Collapsed : Visibility.Visible;
            btnPageDown.Visibility = _keyBoardInHandWrite ? Visibility.Collapsed : Visibility.Visible;
            switch (_keyBoardPattern)
            {
                case KeyBoardPattern.Lower:
                    currentKeyDispose = _lowerWord;
                    break;
                case KeyBoardPattern.Capital:
                    currentKeyDispose = _capitalWord;
                    break;
                case KeyBoardPattern.Digital:
                    currentKeyDispose = _digitalWord;
                    break;
                case KeyBoardPattern.DigitalChinese:
                    break;
                case KeyBoardPattern.Symbol:
                    currentKeyDispose = _symbolWord;
                    gdCompoundUnit.Visibility = _keyBoardInHandWrite
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                    break;
                case KeyBoardPattern.SymbolChinese:
                    gdCompoundUnit.Visibility = _keyBoardInHandWrite
                        ? Visibility.Collapsed
                        : Visibility.Visible;
                    break;
                case KeyBoardPattern.Chinese:
                    currentKeyDispose = _chineseWord;
                    gdCandidate.Visibility = Visibility.Visible;
                    break;
                default:
                    //执行加载小写键盘模式
                    break;
            }
            // Each of the four rows is written into its matching panel. The tables must be built
            // before this runs.
            LoadLineContent(currentKeyDispose, RowType.RowOne);
            LoadLineContent(currentKeyDispose, RowType.RowTwo);
            LoadLineContent(currentKeyDispose, RowType.RowThree);
            LoadLineContent(currentKeyDispose, RowType.RowFour);
        }

        private void LoadLineContent(Dictionary<RowType, List<object>> contentValues, RowType lineNumber)
        {
            // Writes the i-th table entry into the i-th button of the panel, looping over the
            // panel's child count. Each table row therefore needs at least as many entries as its
            // panel has children, and every child must be a Button. RowOne uses the default
            // LineOne panel.
            contentValues.TryGetValue(lineNumber, out var contents);
            UIElementCollection pContents = LineOne.Children;
            switch (lineNumber)
            {
                case RowType.RowTwo:
                    pContents = LineTwo.Children;
                    break;
                case RowType.RowThree:
                    pContents = LineThree.Children;
                    break;
                case RowType.RowFour:
                    pContents = LineFour.Children;
                    break;
            }
            for (int i = 0; i < pContents.Count; i++)
            {
                (pContents[i] as Button).Content = contents[i];
            }
        }

        /// <summary>
        /// Leaving Chinese mode while a composition is pending clears both candidate lists and
        /// sends Escape, so the input method drops the composition.
        /// </summary>
        private void ChangePattern(KeyBoardPattern orderPattern)
        {
            if (!_keyBoardInHandWrite && _keyBoardPattern == KeyBoardPattern.Chinese)
            {
                if (_candidateStrs.Count > 0)
                {
                    _candidateStrs.Clear();
                    _candidates.Clear();
                    if (_inputSim == null)
                        _inputSim = new InputSimulator();
                    _inputSim.Keyboard.KeyPress(VirtualKeyCode.ESCAPE);
                }
            }
            //持久化一次,存储当前输入模式
            SystemStatusManager.Instance.IsChineseInputMethod = orderPattern == KeyBoardPattern.Chinese;
            // The Chinese flag is persisted before the switch, and OnLoaded reads it the next time
            // a keyboard opens.
            _keyBoardPattern = orderPattern;
            LoadKeyBoardPattern();
        }

        /// <summary>
        /// 重置手写界面
        /// </summary>
        private void HandWriteReset()
        {
            // Clears the pad strokes and the candidate strings. RefreshCandidateList then empties
            // the displayed list and schedules no pass, because no strings are left.
            HandWrite.Strokes.Clear();
            _candidateStrs.Clear();
            RefreshCandidateList();
        }


        /// <summary>
        /// 手写面板输出候选词刷新函数,输出候选词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandWriteCandidateCreated(object sender, List<string> e)
        {
            // The recognizer's results replace the whole list, and the refresh then shows them in
            // paged background passes.
            _candidateStrs.Clear();
            _candidateStrs.AddRange(e);
            RefreshCandidateList();
        }

        /// <summary>
        /// 根据输入法语言类型获取输入法信息
        /// </summary>
        /// <param name="cultureCode">语言类型 zh-CN en-US</param>
        /// <returns>成功转换后返回输入法语言对象,否则返回null</returns>
        private CultureInfo GetInstallCultureCode(string cultureCode)
        {
            // Compares the Parent culture's IETF tag, not the installed culture's own tag. If
            // several installed languages match, the last one wins; if none match, the result is
            // null.
            CultureInfo result = null;
            var cultures = System.Windows.Forms.InputLanguage.InstalledInputLanguages;
            for (int i = 0; i < cultures.Count; i++)
            {
                if (cultures[i].Culture.Parent.IetfLanguageTag == cultureCode)
                {
                    result = cultures[i].Culture;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据languageType 切换系统环境
        /// </summary>
        /// <param name="cultureCode">语言类型</param>
        /// <returns>切换成功返回true</returns>
        private bool SwitchLanguage(string cultureCode)
        {
            // Any exception from the handwriting pad's language switch is caught and reported as
            // false. A language that is not installed also gives false without calling the pad.
            bool switchResult = false;
            CultureInfo toChangeCultureCode = GetInstallCultureCode(cultureCode); //返回支持手写识别转换的语言环境

            if (toChangeCultureCode != null)
            {
                try
                {
                    HandWrite.SwitchLanguage(toChangeCultureCode);
                    switchResult = true;
                }
                catch (Exception)
                {
                    switchResult = false;
                }
            }

            return switchResult;
        }

        /// <summary>
        /// 确认或取消退出
        /// </summary>
        /// <param name="closeButtonType"></param>
        private void CloseWindow(CloseButtonType closeButtonType)
        {
            // While a composition is pending in Chinese key mode, closing commits or cancels the
            // composition and returns without closing. Confirm inserts the first candidate,
            // trimmed, and presses the 1 key so the input method commits that same candidate.
            // Cancel presses Escape.
            if (!_keyBoardInHandWrite && _keyBoardPattern == KeyBoardPattern.Chinese)
            {
                if (_candidateStrs.Count > 0)
                {
                    if (_inputSim == null)
                        _inputSim = new InputSimulator();

                    if (closeButtonType == CloseButtonType.Confirm)
                    {
                        AddValueToKeyBoardInput(_candidateStrs[0].TrimEnd());
                        RefreshCandidateList();
                        // VK_1 is looked up by name, which gives the digit-1 key that picks the
                        // first candidate in the input method.
                        _inputSim.Keyboard.KeyPress((VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), "VK_1"));
                    }
                    else
                    {
                        _inputSim.Keyboard.KeyPress(VirtualKeyCode.ESCAPE);
                    }
                    return;
                }
            }
            // When no composition is pending, DialogResult is set and the base class's
            // WindowClosed is called.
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
            }
        }

        /// <summary>
        /// 切換主题
        /// </summary>
        public override void SwitchTheme()
        {
            // The key tables are rebuilt so their icon images take the current theme resources,
            // and then the layout is reloaded. RefreshKeyboardIcon must come before
            // LoadKeyBoardPattern, because the latter reads the tables.
            base.SwitchTheme();
            this.HandWrite.RefreshStrokeColor();
            RefreshKeyboardIcon();
            this.LoadKeyBoardPattern();
        }

        #endregion

        #region 按键单击

        /// <summary>
        /// 空格按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyBoardSpaceClick(object sender, RoutedEventArgs e)
        {
            // In Chinese key mode, Space inserts the first displayed candidate, or a space when
            // there is none. The physical Space key also arrives here through InputPreviewKeyDown.
            if (_keyBoardPattern == KeyBoardPattern.Chinese && !_keyBoardInHandWrite)
            {
                string outStr = string.Empty;
                if (_candidates.Count > 0)
                {
                    outStr = _candidates[0].Value;
                }
                else
                {
                    outStr = _spaceStr;
                }
                AddValueToKeyBoardInput(outStr);
            }
            else
            {
                AddValueToKeyBoardInput(" ");
            }
            RecoverKeyBoardInputStatus();
        }

        /// <summary>
        /// 大小写切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleCase(object sender, RoutedEventArgs e)
        {
            // Image content means the shift key, which toggles only between Lower and Capital;
            // other patterns are left unchanged. String content "#+=" or "123" flips between the
            // symbol and digit pages.
            Object button = (sender as Button).Content;
            if (button.GetType() == typeof(Image))
            {
                if (_keyBoardPattern == KeyBoardPattern.Capital)
                {
                    ChangePattern(KeyBoardPattern.Lower);
                }
                else if (_keyBoardPattern == KeyBoardPattern.Lower)
                {
                    ChangePattern(KeyBoardPattern.Capital);
                }
            }
            else if (button.GetType() == typeof(string))
            {
                switch (button.ToString())
                {
                    case _symbolKeyboard:
                        ChangePattern(KeyBoardPattern.Symbol);
                        break;
                    case _digitalKeyboard:
                        ChangePattern(KeyBoardPattern.Digital);
                        break;
                }
            }
            RecoverKeyBoardInputStatus();
        }

        /// <summary>
        /// 同用字母按钮组点击事件,根据不同模式输出不同内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CharacterKeyClick(object sender, RoutedEventArgs e)
        {
            // Keys whose content is an image are ignored here. In Chinese mode letters and digits
            // go to the input method, and punctuation is inserted directly.
            Button button = sender as Button;
            Object buttonContent = button.Content;
            if (buttonContent.GetType() == typeof(string))
            {
                if (_keyBoardPattern == KeyBoardPattern.Chinese)
                {
                    if (_wordCheck.IsMatch(buttonContent.ToString()))
                    {
                        IMEAddStringKey(buttonContent.ToString().ToCharArray()[0]);
                    }
                    else
                    {
                        AddValueToKeyBoardInput(buttonContent.ToString());
                    }
                }
                else if (_keyBoardMainPattern == KeyBoardPattern.Chinese)
                {
                    // On a sub-keyboard opened from Chinese mode, the first displayed candidate,
                    // if any, is inserted ahead of the key's text in a single insertion.
                    string outStr = string.Empty;
                    if (_candidates.Count > 0)
                    {
                        outStr = _candidates[0].Value;
                    }
                    outStr += buttonContent.ToString();
                    AddValueToKeyBoardInput(outStr);
                }
                else
                {
                    AddValueToKeyBoardInput(buttonContent.ToString());
                }
            }
        }

        /// <summary>
        /// 切换中文模式按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ChangeChinesePatternStatus(object sender, RoutedEventArgs e)
        {
            // A spinner replaces the toggle's content while the input method is set up. Entering
            // Chinese also switches the system input language to zh-CN and leaving switches it to
            // en-US; SwitchToLanguageMode does nothing if that language is not installed.
            if (_keyBoardPattern != KeyBoardPattern.Chinese)
            {
                Button l_openCloseButton = ChineseInput;
                ProgressBar l_progressBar = new ProgressBar()
                {
                    Style = (Style)FindResource("MaterialDesignCircularProgressBar"),
                    Value = 0d,
                    IsIndeterminate = true,
                    Width = 60,
                    Height = 60
                };
                l_openCloseButton.Content = l_progressBar;

                if (_imeApi == null)
                {
                    InitIME();
                }

                ChangePattern(KeyBoardPattern.Chinese);
                SwitchToLanguageMode("zh-CN");
            }
            else
            {
                ChangePattern(KeyBoardPattern.Lower);
                SwitchToLanguageMode("en-US");
            }
            RecoverKeyBoardInputStatus();
        }

        #region 减少按鈕

        /// <summary>
        /// 删除光标前一位,减少按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubtractInput(object sender, RoutedEventArgs e)
        {
            // While a composition is pending, Backspace is sent to the input method to edit the
            // pinyin rather than the box.
            if (_keyBoardPattern == KeyBoardPattern.Chinese && !_keyBoardInHandWrite && _candidates.Count > 0)
            {
                if (_inputSim == null)
                {
                    _inputSim = new InputSimulator();
                }
                _inputSim.Keyboard.KeyPress(VirtualKeyCode.BACK);
            }
            else
            {
                var cursorIndex = KeyBoardInput.CaretIndex;
                if (KeyBoardInput.SelectedText.Equals(string.Empty) && !KeyBoardInput.Text.Equals(string.Empty))//删除前一位
                {

                    // With no selection, this deletes the character before the caret. For example,
                    // "abc" with the caret at 2 becomes "ac" with the caret at 1. At caret 0
                    // nothing changes. In password mode Result is edited at the same index.
                    if (cursorIndex > 0)
                    {
                        KeyBoardInput.Text = KeyBoardInput.Text.Remove(cursorIndex - 1, 1);
                        if (_isPassWord) Result = Result.Remove(cursorIndex - 1, 1);
                        KeyBoardInput.CaretIndex = cursorIndex - 1;
                    }
                }
                else if (!KeyBoardInput.SelectedText.Equals(string.Empty))//选中全部并删除
                {
                    // With a selection, the selected run is removed starting at the caret index,
                    // and the caret stays there.
                    var replaceLen = KeyBoardInput.SelectedText.Length;
                    KeyBoardInput.Text = KeyBoardInput.Text.Remove(cursorIndex, replaceLen);
                    if (_isPassWord) Result = Result.Remove(cursorIndex, replaceLen);
                    KeyBoardInput.CaretIndex = cursorIndex;
                }
            }
            RecoverKeyBoardInputStatus();
        }

        #endregion 

        /// <summary>
        /// 候选字符点击事件,向输入框拼接候选词组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CandidateButtonClick(object sender, RoutedEventArgs e)
        {
            // The candidate comes from the button's DataContext, and anything that is not a
            // candidate is ignored. The string list is cleared first, so the refreshes below
            // schedule no display pass.
            CandidateItemInfo candidateItem = (sender as Button).DataContext as CandidateItemInfo;
            if (candidateItem == null)
                return;

            _candidateStrs.Clear();
            if (!_keyBoardInHandWrite && _keyBoardPattern == KeyBoardPattern.Chinese)
            {
                // The text is inserted trimmed. The digit key for ValueIndex + 1 then makes the
                // input method commit the same candidate; for example, ValueIndex 2 parses "VK_3".
                string addString = candidateItem.Value.Trim();
                AddValueToKeyBoardInput(addString);
                RefreshCandidateList();
                KeyArea.Visibility = Visibility.Visible;

                CandidateAreaScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                if (_inputSim == null)
                    _inputSim = new InputSimulator();

                VirtualKeyCode KeyCode = (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), "VK_" + (candidateItem.ValueIndex + 1).ToString());
                _inputSim.Keyboard.KeyPress(KeyCode);

            }
            else if (_keyBoardInHandWrite)
            {
                // Handwriting candidates are inserted untrimmed, and the pad is reset for the next
                // character.
                AddValueToKeyBoardInput(candidateItem.Value);
                if (HandWriteArea.Visibility == Visibility.Collapsed)
                {
                    HandWriteArea.Visibility = Visibility.Visible;
                }
                HandWriteReset();
            }
            else
            {
                RefreshCandidateList();
            }

            RecoverKeyBoardInputStatus();
        }

        /// <summary>
        /// 切换键盘模式按钮组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoSubKeyBoard(object sender, RoutedEventArgs e)
        {
            // "#12" remembers the current pattern and opens the digit page, and "abc" returns to
            // the remembered pattern and resets it to Lower. For example, Chinese then "#12" gives
            // Digital with Chinese remembered; "abc" then restores Chinese.
            string buttonContent = (sender as Button).Content.ToString();
            switch (buttonContent)
            {
                case _symbolDigitalKeyboard:
                    _keyBoardMainPattern = this._keyBoardPattern;
                    ChangePattern(KeyBoardPattern.Digital);
                    break;
                case _wordKeyboard:
                    ChangePattern(_keyBoardMainPattern);
                    _keyBoardMainPattern = KeyBoardPattern.Lower;
                    break;
                default:
                    break;
            }
            RecoverKeyBoardInputStatus();
        }

        /// <summary>
        /// 清空输入框内容按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EmptyKeyBoardInput(object sender, RoutedEventArgs e)
        {
            // Only the visible text is cleared. Password boxes hide this button, and for other
            // boxes Result is read from the text at confirm.
            KeyBoardInput.Text = string.Empty;
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// 密码输入界面确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            // For non-password boxes Result is taken from the text box. For password boxes Result
            // was already kept in step with every edit.
            if (!_isPassWord)
            {
                Result = KeyBoardInput.Text;
            }
            CloseWindow(CloseButtonType.Confirm);
        }

        #endregion

        #region 手写被点击界面事件

        /// <summary>
        /// 清空手写板内容,清除划动轨迹的按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraseTrackClick(object sender, RoutedEventArgs e)
        {
            HandWriteReset();
        }

        /// <summary>
        /// 按鈕Abc,从手写键盘切换到主界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoMainInput(object sender, RoutedEventArgs e)
        {
            // Leaving handwriting erases the pad first. The candidate strip is shown only in
            // Chinese, and the symbol patterns show the compound-unit grid instead.
            EraseTrackClick(null, null);
            _keyBoardInHandWrite = false;
            KeyArea.Visibility = Visibility.Visible;
            HandWriteArea.Visibility = Visibility.Collapsed;
            gdCandidate.Visibility = _keyBoardPattern == KeyBoardPattern.Chinese ? Visibility.Visible : Visibility.Collapsed;
            btnPageUp.Visibility = Visibility.Visible;
            btnPageDown.Visibility = Visibility.Visible;

            if (_keyBoardPattern == KeyBoardPattern.Symbol || _keyBoardPattern == KeyBoardPattern.SymbolChinese)
            {
                gdCandidate.Visibility = Visibility.Collapsed;
                gdCompoundUnit.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 按鈕Abc,从主界面切换到手写键盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoHandWriteInput(object sender, RoutedEventArgs e)
        {
            // Handwriting hides the key area and the paging buttons and always shows the candidate
            // strip. In the symbol patterns it also hides the compound-unit grid.
            _keyBoardInHandWrite = true;
            KeyArea.Visibility = Visibility.Collapsed;
            HandWriteArea.Visibility = Visibility.Visible;

            gdCandidate.Visibility = Visibility.Visible;

            btnPageUp.Visibility = Visibility.Collapsed;
            btnPageDown.Visibility = Visibility.Collapsed;
            if (_keyBoardPattern == KeyBoardPattern.Symbol || _keyBoardPattern == KeyBoardPattern.SymbolChinese)
            {
                gdCandidate.Visibility = Visibility.Visible;
                gdCompoundUnit.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 语种切换,预留
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectHandLanguage(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 密码显示按钮

        /// <summary>
        /// 密码输入显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckPassWordClick(object sender, RoutedEventArgs e)
        {
            // _isPassWord itself is the toggle state. Revealing writes Result into the box and
            // turns masking off, so later edits go only to the box. Hiding copies the box text
            // back into Result and masks it again. The button icon is swapped each time.
            if (_isPassWord)
            {
                KeyBoardInput.Text = Result;
                KeyBoardInput.CaretIndex = Result.Length;
                _isPassWord = false;
                Button passWord_Button = sender as Button;
                Image passWord_Button_Image = new Image();
                passWord_Button_Image.Width = 40;
                passWord_Button_Image.Height = 40;
                passWord_Button_Image.Source = Application.Current.FindResource("password_display_iconDrawingImage") as DrawingImage;

                passWord_Button.Content = passWord_Button_Image;
            }
            else
            {
                Result = KeyBoardInput.Text;
                string maskString = string.Empty;
                for (int i = 0; i < Result.Length; i++)
                {
                    maskString += _replaceStr;
                }
                KeyBoardInput.Text = maskString;
                KeyBoardInput.CaretIndex = maskString.Length;
                _isPassWord = true;
                Button passWord_Button = sender as Button;
                Image passWord_Button_Image = new Image();
                passWord_Button_Image.Width = 40;
                passWord_Button_Image.Height = 40;
                passWord_Button_Image.Source = Application.Current.FindResource("password_hide_iconDrawingImage") as DrawingImage;
                passWord_Button.Content = passWord_Button_Image;
            }
        }
        #endregion

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            // Plays the key tone when the user setting enables it, then takes the cancel path of
            // CloseWindow.
            if (Configuration.UserConfig.Instance.IsEnableButtonTone) //判断是否启用按钮音效
                MaterialDesignThemesBase.SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }

        #endregion
        #region  输入法

        /// <summary>
        /// 初始化输入法
        /// </summary>
        private void InitIME()
        {
            // Creates the TSF input method bound to this window's handle, subscribes to its
            // candidate event, and enables it in full-screen mode.
            _imeApi = new TSF();
            _imeApi.Initialize(new WindowInteropHelper(this).Handle);
            _imeApi.m_candidateListWrapper.eventCandidateList += M_candidateListWrapper_eventCandidateList;
            _imeApi.setState(true);

            _imeApi.setFullScreen(true);
        }

        /// <summary>
        /// Fills and displays the whole candidate list in one pass, without the paging that
        /// RefreshStandardCandidateList uses.
        /// </summary>
        private void M_candidateListWrapper_eventCandidateList(refCandidateList list)
        {
            _candidateStrs.Clear();
            foreach (var candidate in list.Candidates)
            {
                _candidateStrs.Add(candidate);
            }

            // unit is a tenth of the list width less 50. Length / 4 is integer division, so each
            // started group of four characters adds one unit. For example, a width of 1050 gives a
            // unit of 100; a 5-character candidate is 200 wide and a 3-character one is 100.
            double unit = (this.CandidateList.ActualWidth - 50) / 10;

            _candidates.Clear();
            for (int i = 0; i < _candidateStrs.Count; i++)
            {
                // Empty strings are skipped, but ValueIndex keeps the original position, so the
                // digit-key commit still addresses the right candidate.
                if (!_candidateStrs[i].Equals(string.Empty))
                {
                    double fill = _candidateStrs[i].Length / 4;
                    double width = ((Int32)(fill + 1)) * unit;
                    _candidates.Add(new CandidateItemInfo()
                    {
                        Value = _candidateStrs[i],
                        ValueIndex = i,
                        ItemWidth = width
                    });
                }
            }
        }

        /// <summary>
        /// Requires an exact culture-name match among the installed input languages. Only then does
        /// it switch the current input language and record it in _CurrentLanguage.
        /// </summary>
        private void SwitchToLanguageMode(string cultureType)
        {
            var installedLanguage = System.Windows.Forms.InputLanguage.InstalledInputLanguages;

            if (installedLanguage.Cast<System.Windows.Forms.InputLanguage>().Any(i => i.Culture.Name == cultureType))
            {
                System.Windows.Forms.InputLanguage.CurrentInputLanguage = System.Windows.Forms.InputLanguage.FromCulture(CultureInfo.GetCultureInfo(cultureType));
                _CurrentLanguage = cultureType;
            }
        }

        /// <summary>
        /// Locking on this serializes calls that simulate key presses.
        /// </summary>
        private void IMEAddStringKey(char key)
        {
            Monitor.Enter(this);
            try
            {
                VirtualKeyCode KeyCode;
                // The key name is "VK_" plus the uppercase character, so 'a' gives VK_A and '5'
                // gives VK_5. A character with no such name throws in Enum.Parse and is logged
                // below.
                KeyCode = (VirtualKeyCode)Enum.Parse(typeof(VirtualKeyCode), "VK_" + key.ToString().ToUpper());
                if (_inputSim == null) //50~52 ms
                {
                    _inputSim = new InputSimulator();
                }
                _inputSim.Keyboard.KeyPress(KeyCode);
            }
            catch (Exception ex)
            {
                IXVOTRA.DataCenter.ProgramLogHelper.Error(ex, "UI");
            }
            Monitor.Exit(this);
        }

        /// <summary>
        /// Clears the display and resets the progress count, then schedules the first background
        /// pass if there are strings. The list is passed by reference, so later changes to it are
        /// seen by the pending passes.
        /// </summary>
        private void RefreshCandidateList()
        {
            _candidates.Clear();
            _candidateCount = 0;
            if (_candidateStrs.Count > 0)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new RefreshStandardCandidateListDelegate(RefreshStandardCandidateList), _candidateStrs);
            }
        }

        /// <summary>
        /// Lets RefreshStandardCandidateList be queued on the dispatcher with the candidate list as
        /// its argument.
        /// </summary>
        private delegate void RefreshStandardCandidateListDelegate(List<string> candidateStrs);

        //标准输出版
        private void RefreshStandardCandidateList(List<string> candidateStrs)
        {
            // Each pass adds at most _candidatePreviewLoad items and then queues itself for the
            // rest at Background priority. For example, 25 strings are shown as indexes 0–9, then
            // 10–19, then 20–24, because the remaining 5 are not more than 10.
            double unit = (this.CandidateList.ActualWidth - 50) / 10;

            int itemCount = candidateStrs.Count;
            if (candidateStrs.Count - _candidateCount > _candidatePreviewLoad)
            {
                itemCount = _candidatePreviewLoad + _candidateCount;
            }

            for (int i = _candidateCount; i < itemCount; i++)
            {
                if (!candidateStrs[i].Equals(string.Empty))
                {
                    double fill = candidateStrs[i].Length / 4;
                    double width = ((int)(fill + 1)) * unit;

                    _candidates.Add(new CandidateItemInfo()
                    {
                        Value = candidateStrs[i],
                        ValueIndex = i,
                        ItemWidth = width
                    });
                }
            }
            _candidateCount = itemCount;
            if (candidateStrs.Count > _candidateCount)
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new RefreshStandardCandidateListDelegate(RefreshStandardCandidateList), _candidateStrs);

        }

        /// <summary>
        /// Tells CloseWindow whether the dialog ends with a false or a true DialogResult.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel = 0,
            Confirm = 1,
        }

        /// <summary>
        /// Lower, Capital, Digital, Symbol and Chinese select tables in LoadKeyBoardPattern.
        /// DigitalChinese and SymbolChinese keep the lowercase table there.
        /// </summary>
        private enum KeyBoardPattern
        {
            Lower = 0,
            Capital = 1,
            Digital = 2,
            DigitalChinese = 5,
            Symbol = 3,
            SymbolChinese = 6,
            Chinese = 4,
        }

        /// <summary>
        /// Keys of the layout tables. RowOne to RowFour fill the LineOne to LineFour panels.
        /// </summary>
        private enum RowType
        {
            RowOne = 0,
            RowTwo = 1,
            RowThree = 2,
            RowFour = 3,
        }

        /// <summary>
        /// A bindable candidate shown in CandidateList. SetProperty from ObservableObject raises a
        /// change notification only when the value actually changes.
        /// </summary>
        public class CandidateItemInfo : ObservableObject
        {
            private string _MemoryRecordID;

            private string _Value;

            private double _ItemWidth;

            private int _ValueIndex;

            private bool _IsSelected;

            private bool _IsOperation;

            public string MemoryRecordID
            {
                get
                {
                    return _MemoryRecordID;
                }
                set
                {
                    SetProperty(ref _MemoryRecordID, value);
                }
            }


            /// <summary>
            /// The candidate text, which is inserted on click or by Space.
            /// </summary>
            public String Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    SetProperty(ref _Value, value);
                }
            }

            /// <summary>
            /// The display width worked out from the text length in multiples of one tenth of the
            /// list width.
            /// </summary>
            public double ItemWidth
            {
                get
                {
                    return _ItemWidth;
                }
                set
                {
                    SetProperty(ref _ItemWidth, value);
                }
            }

            /// <summary>
            /// The candidate's position in the full string list. A click presses the digit key for
            /// this index plus one.
            /// </summary>
            public Int32 ValueIndex
            {
                get
                {
                    return _ValueIndex;
                }
                set
                {
                    SetProperty(ref _ValueIndex, value);
                }
            }

            public Boolean IsSelected
            {
                get
                {
                    return _IsSelected;
                }
                set
                {
                    SetProperty(ref _IsSelected, value);
                }
            }
            public Boolean IsOperation
            {
                get
                {
                    return _IsOperation;
                }
                set
                {
                    SetProperty(ref _IsOperation, value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Marking the boundary feedback handled stops the window from being dragged along when a
        /// touch scroll passes the end of the scroll viewer.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Sends Page Up to the input method to show the previous candidate page. The simulator is
        /// created on first use, as elsewhere.
        /// </summary>
        private void btnPageUp_Click(object sender, RoutedEventArgs e)
        {
            if (_inputSim == null)
            {
                _inputSim = new InputSimulator();
            }
            _inputSim.Keyboard.KeyPress(VirtualKeyCode.PRIOR);
        }

        /// <summary>
        /// Sends Page Down to the input method to show the next candidate page.
        /// </summary>
        private void btnPageDown_Click(object sender, RoutedEventArgs e)
        {
            if (_inputSim == null)
            {
                _inputSim = new InputSimulator();
            }
            _inputSim.Keyboard.KeyPress(VirtualKeyCode.NEXT);
        }


        /// <summary>
        /// 刷新键盘图标颜色
        /// </summary>
        private void RefreshKeyboardIcon()
        {
            //刷新小写键盘
            _lowerWord = new Dictionary<RowType, List<Object>>();
            // Every call rebuilds all five tables with images fetched again from the application
            // resources, so a theme change picks up the new drawings. Each table gets its own
            // Image instances, since a WPF element can have only one parent.
            _lowerWord.Add(RowType.RowOne, new List<object>() { "q", "w", "e", "r", "t", "y", "u", "i", "o", "p", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage } });
            _lowerWord.Add(RowType.RowTwo, new List<object>() { "a", "s", "d", "f", "g", "h", "j", "k", "l", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage } });
            _lowerWord.Add(RowType.RowThree, new List<object>() { new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_upDrawingImage") as DrawingImage }, "z", "x", "c", "v", "b", "n", "m", ",", ".", new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_upDrawingImage") as DrawingImage } });
            _lowerWord.Add(RowType.RowFour, new List<object>() { _symbolDigitalKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage }, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage }, " ", _symbolDigitalKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage } });



            //刷新大写键盘

            _capitalWord = new Dictionary<RowType, List<Object>>();
            // The capital table has the same slots as the lowercase one, so the shift key changes
            // only the letters.
            _capitalWord.Add(RowType.RowOne, new List<Object>() { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage } });
            _capitalWord.Add(RowType.RowTwo, new List<Object>() { "A", "S", "D", "F", "G", "H", "J", "K", "L", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage } });
            _capitalWord.Add(RowType.RowThree, new List<Object>() { new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_upDrawingImage") as DrawingImage }, "Z", "X", "C", "V", "B", "N", "M", ",", ".", new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_upDrawingImage") as DrawingImage } });
            _capitalWord.Add(RowType.RowFour, new List<Object>() { _symbolDigitalKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage }, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage }, " ", _symbolDigitalKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage } });



            //刷新中文键盘

            _chineseWord = new Dictionary<RowType, List<Object>>();
            // The Chinese table matches the lowercase one except that its language slot shows the
            // "中" label.
            _chineseWord.Add(RowType.RowOne, new List<Object>() { "q", "w", "e", "r", "t", "y", "u", "i", "o", "p", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage } });
            _chineseWord.Add(RowType.RowTwo, new List<Object>() { "a", "s", "d", "f", "g", "h", "j", "k", "l", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage } });
            _chineseWord.Add(RowType.RowThree, new List<Object>() { new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_upDrawingImage") as DrawingImage }, "z", "x", "c", "v", "b", "n", "m", ",", ".", new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_upDrawingImage") as DrawingImage } });
            _chineseWord.Add(RowType.RowFour, new List<Object>() { _symbolDigitalKeyboard, _chineseShow, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage }, " ", _symbolDigitalKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage } });

            //刷新数字符号键盘
            _digitalWord = new Dictionary<RowType, List<Object>>();
            // Row three starts and ends with "#+=", which ToggleCase matches to open the symbol
            // page. Row four's "abc" keys return to the main pattern through GoSubKeyBoard.
            _digitalWord.Add(RowType.RowOne, new List<object>() { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage } });
            _digitalWord.Add(RowType.RowTwo, new List<object>() { "-", "+", "*", "/", "(", ")", "=", "\"", "'", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage } });
            _digitalWord.Add(RowType.RowThree, new List<object>() { _symbolKeyboard, "°", ":", ",", "?", "!", ".", "_", "Ω", "℃", _symbolKeyboard });
            _digitalWord.Add(RowType.RowFour, new List<object>() { _wordKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage }, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage }, " ", _wordKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage } });

            //刷新符号键盘
            _symbolWord = new Dictionary<RowType, List<Object>>();
            // Row three's "123" entries lead back to the digit page through ToggleCase.
            _symbolWord.Add(RowType.RowOne, new List<object>() { "[", "]", "{", "}", "#", "%", "^", "·", "…", "@", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_deleteDrawingImage") as DrawingImage } });
            _symbolWord.Add(RowType.RowTwo, new List<object>() { ";", @"\", "|", "~", "<", ">", "$", "&", "`", new Image() { Width = 40, Height = 40, Source = Application.Current.FindResource("keyboard_handwritingDrawingImage") as DrawingImage } });
            _symbolWord.Add(RowType.RowThree, new List<object>() { _digitalKeyboard, "°", ":", ",", "?", "!", ".", "_", "+", "=", _digitalKeyboard });
            _symbolWord.Add(RowType.RowFour, new List<object>() { _wordKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_languageDrawingImage") as DrawingImage }, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_voiceDrawingImage") as DrawingImage }, " ", _wordKeyboard, new Image() { Width = 60, Height = 60, Source = Application.Current.FindResource("keyboard_Enter2_DrawingImage") as DrawingImage } });
        }
    }
}
