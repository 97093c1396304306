/*
 * An on-screen keyboard window that edits one text value and hands it back through Result and
 * DialogResult. Each layout is a dictionary of four key rows, and LoadKeyBoardPattern copies it
 * into the four button panels; on-screen keys, Backspace, Space and typed text all pass through
 * shared insert and delete routines that apply the character and UTF-8 byte limits and keep a
 * masked display in step with the real password in Result. In Chinese mode letters go to a native
 * IME context; its composition string is written into the text box as a selected span that each
 * refresh replaces, and its candidates are loaded into CandidateList in pages at background
 * priority. Handwriting supplies candidates from the ink control instead, and _keyBoardInHandWrite
 * chooses which source RefreshCandidateList reads. Because tapping a button takes focus from the
 * text box, the caret and selection are saved on LostFocus and restored before the next edit.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using InputMethod.Controls;
using Localization;
using MaterialDesignThemesBase;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;

namespace Framework.Backup
{
    /// <summary>
    /// 字母键盘
    /// </summary>
    public partial class AlphabetKeyBoard : SettingWindow
    {
        /// <summary>
        /// Window title; applied in OnLoaded, not in the constructor.
        /// </summary>
        private string _keyboardTitle;
        /// <summary>
        /// Starting value passed by the caller; copied to Result and shown (masked for passwords)
        /// by InitKeyBoardInput.
        /// </summary>
        private string _currentValue;
        /// <summary>
        /// Character limit copied to KeyBoardInput.MaxLength; 0 means no limit, which is also what
        /// WPF's TextBox.MaxLength treats as unlimited.
        /// </summary>
        private int _maxStringLength;
        /// <summary>
        /// UTF-8 byte limit checked on insert and on confirm; -1 turns the check off, and only the
        /// length constructor with isBytesLength sets it.
        /// </summary>
        private int _maxBytesLength;
        /// <summary>
        /// When true the text box shows one mask character per real character and Result holds the
        /// real text, so every edit is applied to both at the same index.
        /// </summary>
        private bool _isPassWord;
        /// <summary>
        /// Blocks Chinese input: OnLoaded neither starts in the Chinese layout nor leaves the
        /// Chinese key enabled.
        /// </summary>
        private bool _isOnlyEnglish;
        /// <summary>
        /// Matches exactly one ASCII letter or an apostrophe; only such typed text is routed to the
        /// IME while the Chinese layout is active.
        /// </summary>
        private Regex _wordCheck;
        /// <summary>
        /// Layout currently on the keys; LoadKeyBoardPattern reads it and ChangePattern is the only
        /// place the code below changes it after load.
        /// </summary>
        private KeyBoardPattern _keyBoardPattern;
        /// <summary>
        /// Layout to return to from the digit sub-keyboard. While it is Chinese, character keys on
        /// the sub-keyboard first commit the top IME candidate, and RefreshCandidateList keeps
        /// reading the IME.
        /// </summary>
        private KeyBoardPattern _keyBoardMainPattern;
        /// <summary>
        /// Caret index saved when the text box loses focus, restored by RecoverKeyBoardInputStatus.
        /// </summary>
        private int _keyBoardCursorIndex;
        private int _keyBoardSelectionStart;
        private int _keyBoardSelectionLength;
        /// <summary>
        /// Set on focus loss and cleared after one restore, so a saved position is applied at most
        /// once.
        /// </summary>
        private bool _keyBoardIsLoseFocus;
        /// <summary>
        /// True while the handwriting area replaces the keys; it makes candidates come from the ink
        /// recognizer and stops RefreshCandidateList from touching the IME.
        /// </summary>
        private bool _keyBoardInHandWrite;
        /// <summary>
        /// Native IME context handle; IntPtr.Zero until InitIME creates one, which IMEAddStringKey
        /// uses as its signal to initialize.
        /// </summary>
        private IntPtr _imeContent;
        /// <summary>
        /// Shared initialization task so several keys typed before the IME is ready all await one
        /// InitIME run.
        /// </summary>
        private Task _imeInitTask;
        /// <summary>
        /// Raw candidate strings from the IME or from handwriting; the source list that
        /// RefreshStandardCandidateList pages into _candidates.
        /// </summary>
        private List<string> _candidateStrs;
        /// <summary>
        /// Items bound to CandidateList; rebuilt from _candidateStrs on each refresh.
        /// </summary>
        private ObservableCollection<CandidateItemInfo> _candidates;
        /// <summary>
        /// Items for the expanded memory list; their IsOperation and IsSelected drive the delete
        /// mode.
        /// </summary>
        private ObservableCollection<CandidateItemInfo> _memoryRecords;
        private MaterialDesignThemesBase.KeyboardMemoryType _memoryType;
        /// <summary>
        /// Memory entries behind both memory views; stays null when InitMemoryRecords finds none.
        /// </summary>
        private List<XKeyboardMemoryDataVM> _memoryRecordStrs;
        private IEnumerable _recommendList;
        /// <summary>
        /// Width of the one-line memory strip captured on load, split into six item widths.
        /// </summary>
        private double _memoryLineOneActualWidth;
        private const char _separator = ',';
        /// <summary>
        /// Number of candidates added per background dispatcher pass.
        /// </summary>
        private int _candidatePreviewLoad;
        /// <summary>
        /// Maximum number of IME candidates read, also passed to ImeSelectCandidate.
        /// </summary>
        private int _candidateCount;
        /// <summary>
        /// Terminator that ends each candidate inside the fixed char buffer filled by the IME.
        /// </summary>
        private const char _candidateRemoverSymbol = '\0';
        /// <summary>
        /// Text produced by the Enter key; typed Enter confirms the window instead of being
        /// inserted.
        /// </summary>
        private const string _enterSymbol = "\r";
        private const string _separatorWord = "分词";
        private const string _separatorSymbol = "'";
        /// <summary>
        /// Key label that returns from a sub-keyboard; GoSubKeyBoard compares button content to
        /// these label strings, so a key label doubles as its command.
        /// </summary>
        private const string _wordKeyboard = "abc";
        /// <summary>
        /// Key label that opens the digit sub-keyboard from a letter layout.
        /// </summary>
        private const string _symbolDigitalKeyboard = "#12";
        /// <summary>
        /// Key label on the symbol layout that switches to digits, matched in ToggleCase.
        /// </summary>
        private const string _digitalKeyboard = "123";
        /// <summary>
        /// Key label on the digit layouts that switches to symbols, matched in ToggleCase.
        /// </summary>
        private const string _symbolKeyboard = "#+=";
        private const string _handWriteLanguageDisplayName = "CultureName";
        /// <summary>
        /// Mask character repeated once per hidden password character.
        /// </summary>
        private const string _replaceStr = "●";
        private const string _spaceStr = " ";
        private const string _comma = ",";
        private const string _commaChinese = "，";
        private const string _period = ".";
        private const string _periodChinese = "。";
        private const string _exclamation = "!";
        private const string _exclamationChinese = "！";
        private const string _question = "?";
        private const string _questionChinese = "？";
        private const string _chineseSignal = "zh-";
        /// <summary>
        /// Label placed on the language key of the Chinese layout instead of the language image.
        /// </summary>
        private const string _chineseShow = "中";

        /// <summary>
        /// Chooses the DialogResult value in CloseWindow.
        /// </summary>
        private enum CloseButtonType
        {
            Cancel,
            Confirm
        }

        /// <summary>
        /// Keys of each layout dictionary; each maps to one of the LineOne to LineFour button
        /// panels.
        /// </summary>
        private enum RowType
        {
            RowOne,
            RowTwo,
            RowThree,
            RowFour
        }

        /// <summary>
        /// Layout identifiers; LoadKeyBoardPattern maps each one to a key dictionary and to the
        /// candidate or compound-unit strip.
        /// </summary>
        private enum KeyBoardPattern
        {
            Lower,
            Capital,
            Digital,
            DigitalChinese,
            Symbol,
            SymbolChinese,
            Chinese
        }

        /// <summary>
        /// 小写键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _lowerWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne, new List<object>{"q","w","e","r","t","y","u","i","o","p",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo, new List<object>{"a","s","d","f","g","h","j","k","l"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")}
            ,"z","x","c","v","b","n","m",",",".",new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")} } },
            {RowType.RowFour,new List<object>{_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 大写键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _capitalWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"Q","W","E","R","T","Y","U","I","O","P",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object> { "A", "S", "D", "F", "G", "H", "J", "K", "L"
            ,new Image{Width =40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage") } } },
            {RowType.RowThree,new List<object>{new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")}
            ,"Z","X","C","V","B","N","M",",",".",new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")} } },
            {RowType.RowFour,new List<object>{_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 汉字键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _chineseWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"q","w","e","r","t","y","u","i","o","p",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"a","s","d","f","g","h","j","k","l"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")}
            ,"z","x","c","v","b","n","m",",",".",new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")} } },
            {RowType.RowFour,new List<object>{_symbolDigitalKeyboard,_chineseShow,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 数字键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _digitalWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"1","2","3","4","5","6","7","8","9","0",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"-","+","*","/","(",")","=","\"","'"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_symbolKeyboard,"°",":",",","?","!",".","_","Ω","℃",_symbolKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 中文数字键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _digitalWordChinese = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"1","2","3","4","5","6","7","8","9","0",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"-","+","*","/","（","）","=","“”","‘’"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_symbolKeyboard,"°","：","，","？","！","。","——","Ω","℃",_symbolKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 符号键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _symbolWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"[","]","{","}","#","%","^","·","…","@",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{";","\\","|","~","<",">","$","&","`"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_digitalKeyboard,"°",":",",","?","!",".","_","+","=",_digitalKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 中文符号键盘形态键值对象
        /// </summary>
        private Dictionary<RowType, List<object>> _symbolWordChinese = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"[","]","{","}","#","%","^","·","……","@",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"；","、","|","~","《","》","$","&","`"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_digitalKeyboard,"°","：","，","？","！","。","——","+","=",_digitalKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

        /// <summary>
        /// 最终结果
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Observable item shared by the candidate strip and both memory views; property changes
        /// raised by SetProperty update bound templates.
        /// </summary>
        public class CandidateItemInfo : ObservableObject
        {
            /// <summary>
            /// Only filled for full-list memory items, from the memory data ID.
            /// </summary>
            private string _MemoryRecordID;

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
            /// Text shown on the item and inserted when it is tapped.
            /// </summary>
            private string _Value;

            public string Value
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
            /// Pixel width set by the code that builds the item, from the strip width and the text
            /// length.
            /// </summary>
            private double _ItemWidth;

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
            /// Index of the candidate in the IME list; passed back to ImeSelectCandidate and used
            /// to resume paging after the last loaded item.
            /// </summary>
            private int _ValueIndex;

            public int ValueIndex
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


            /// <summary>
            /// Toggled by tapping a memory item; MemoryDeleteAll only acts when at least one item
            /// has it set.
            /// </summary>
            private bool _IsSelected;

            public bool IsSelected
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


            /// <summary>
            /// True while the memory list is in delete mode; set and cleared for every item
            /// together.
            /// </summary>
            private bool _IsOperation;

            public bool IsOperation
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

        /// <summary>
        /// Every public constructor chains here, so the controls from InitializeComponent exist
        /// before their bodies run; those bodies run only after this one returns, which is why
        /// setup that reads their fields waits for Loaded.
        /// </summary>
        private AlphabetKeyBoard(bool isSourceInitialize = false) : base(isSourceInitialize)
        {
            _maxStringLength = 0;
            // -1 disables the byte limit until the length constructor sets one.
            _maxBytesLength = -1;
            _wordCheck = new Regex(@"^[A-Za-z']$"); //单个字母正则
            _keyBoardPattern = KeyBoardPattern.Lower;
            _keyBoardMainPattern = KeyBoardPattern.Lower;
            _imeContent = IntPtr.Zero;
            _candidateStrs = new List<string>();
            _candidates = new ObservableCollection<CandidateItemInfo>();
            _memoryRecords = new ObservableCollection<CandidateItemInfo>();
            // Ten candidates per background pass, out of at most one hundred read from the IME.
            _candidatePreviewLoad = 10;
            _candidateCount = 100;

            InitializeComponent();

            // Setup is deferred to Loaded because title, value and mode fields are assigned after
            // this constructor returns, and the memory strip needs its measured ActualWidth.
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Runs the setup in a fixed order: choose the starting layout, then fill the text box,
        /// then load keys, handwriting and memory rows.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The Chinese layout is remembered across keyboards through the shared status flag,
            // but never starts for English-only or password input.
            if (SystemStatusManager.Instance.IsChineseInputMethod && !_isOnlyEnglish && !_isPassWord)
            {
                _keyBoardPattern = KeyBoardPattern.Chinese;
            }
            //只允许英文输入
            if (_isOnlyEnglish)
            {
                ChineseInput.IsEnabled = false;
            }

            // Read before InitMemoryRecords, which divides this width among six items.
            this._memoryLineOneActualWidth = this.MemoryRecordListOneLine.ActualWidth;

            Title = _keyboardTitle;
            CandidateList.ItemsSource = _candidates;
            InitKeyBoardInput();
            InitKeyBoardContent();
            InitHandWriteContent();
            InitMemoryRecords();
        }
        /// <summary>
        /// No length limit: _maxStringLength stays 0 and _maxBytesLength stays -1.
        /// </summary>
        public AlphabetKeyBoard(string title, string currentValue, bool isPassWord = false, bool isOnlyEnglish = false,
            MaterialDesignThemesBase.KeyboardMemoryType memoryType = KeyboardMemoryType.None, IEnumerable recommendList = null) : this(false)
        {
            _keyboardTitle = title;
            _currentValue = currentValue;
            _isPassWord = isPassWord;
            _isOnlyEnglish = isOnlyEnglish;
            _memoryType = memoryType;
            _recommendList = recommendList;
        }

        /// <summary>
        /// valueLength becomes either a byte limit or a character limit, never both; the
        /// handwriting key can still be disabled later by password mode or by a failed language
        /// switch.
        /// </summary>
        public AlphabetKeyBoard(string title, string currentValue, int valueLength, bool isPassWord = false,
            bool isOnlyEnglish = false, bool isUseHand = true, bool isBytesLength = false, MaterialDesignThemesBase.KeyboardMemoryType memoryType = KeyboardMemoryType.None, IEnumerable recommendList = null) : this(false)
        {
            _keyboardTitle = title;
            _currentValue = currentValue;
            _isPassWord = isPassWord;
            _isOnlyEnglish = isOnlyEnglish;
            // Safe here because the chained constructor has already run InitializeComponent.
            HandWriteInput.IsEnabled = isUseHand;
            if (isBytesLength)
            {
                _maxBytesLength = valueLength;
            }
            else
            {
                _maxStringLength = valueLength;
            }
            _memoryType = memoryType;
            _recommendList = recommendList;
        }

        /// <summary>
        /// 初始化内存记录数据
        /// </summary>
        /// <returns></returns>
        private List<XKeyboardMemoryDataVM> InitMemoryDataList()
        {
            var result = new List<XKeyboardMemoryDataVM>();

            result = result.OrderByDescending(p => p.CreateDate).ToList();

            if (_recommendList != null)
            {
                var recValues = _recommendList.GetEnumerator();
                while (recValues.MoveNext())
                {
                    XKeyboardMemoryDataVM data = new XKeyboardMemoryDataVM() { MemoryValue = recValues.Current.ToString() };
                    result.Insert(0, data);
                }
            }

            return result;
        }

        /// <summary>
        /// 初始化记录列表
        /// </summary>
        private void InitMemoryRecords()
        {
            var memoryRecords = InitMemoryDataList();

            if (memoryRecords != null && memoryRecords.Count > 0)
            {
                MemoryDownList.Visibility = Visibility.Visible;
                MemoryOperation.Visibility = Visibility.Visible;
                _memoryRecordStrs = memoryRecords;

                InitMemoryRecordsOneLine();
            }
        }

        /// <summary>
        /// 初始化一行记录列表
        /// </summary>
        private void InitMemoryRecordsOneLine()
        {
            var xKeyboardMemoryDatas = _memoryRecordStrs.Take(6).ToList();
            List<CandidateItemInfo> infos = new List<CandidateItemInfo>();
            foreach (XKeyboardMemoryDataVM data in xKeyboardMemoryDatas)
            {
                infos.Add(new CandidateItemInfo() { Value = data.MemoryValue, ItemWidth = (this._memoryLineOneActualWidth - 50) / 6 });
            }
            this.MemoryRecordListOneLine.ItemsSource = infos;
        }

        /// <summary>
        /// 初始化记录列表
        /// </summary>
        private void InitMemoryRecordList()
        {
            this.MemoryRecordList.AllItemsSource = null;
            this._memoryRecords.Clear();
            foreach (var data in this._memoryRecordStrs)
            {
                this._memoryRecords.Add(new CandidateItemInfo() { Value = data.MemoryValue, MemoryRecordID = data.ID });
            }
            this.MemoryRecordList.AllItemsSource = this._memoryRecords;
        }

        /// <summary>
        /// 初始化键盘输入域
        /// </summary>
        private void InitKeyBoardInput()
        {
            var valueShow = string.Empty;
            if (_isPassWord && !string.IsNullOrEmpty(_currentValue))
            {
                for (int i = 0; i < _currentValue.Length; i++)
                {
                    valueShow += _replaceStr;
                }
            }
            else
            {
                valueShow = _currentValue;
            }
            Result = _currentValue;
            // Typed text and keys are intercepted so physical typing follows the same paths as the
            // on-screen keys.
            KeyBoardInput.PreviewTextInput += InputPreviewTextInput;
            KeyBoardInput.PreviewKeyDown += InputPreviewKeyDown;
            // Saves the caret whenever an on-screen button takes focus away.
            KeyBoardInput.LostFocus += RecordKeyBoardInputStatus;

            KeyBoardInput.Text = valueShow;
            KeyBoardInput.MaxLength = _maxStringLength;

            // Selecting everything makes the first key replace the starting value, since
            // AddValueToKeyBoardInput removes any selection first.
            KeyBoardInput.Focus();
            KeyBoardInput.SelectAll();
        }
        /// <summary>
        /// 输入域按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputPreviewKeyDown(object sender, KeyEventArgs e)
        {
            bool _isSout = false;
            switch (e.Key)
            {
                case Key.Back:
                    this.SubtractInput(null, null);
                    _isSout = true;
                    break;
                case Key.Space:
                    KeyBoardSpaceClick(null, null);
                    _isSout = true;
                    break;
            }
            e.Handled = _isSout;
        }
        /// <summary>
        /// 键盘输入拦截
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (_keyBoardPattern == KeyBoardPattern.Chinese && _wordCheck.IsMatch(e.Text) || e.Text == _enterSymbol)
            {
                switch (e.Text)
                {
                    case _enterSymbol:
                        ConfirmButtonClick(null, null);
                        break;
                    default:
                        // The regex guarantees exactly one character here, so the first char is
                        // the whole input.
                        char textChar = e.Text.ToCharArray()[0];
                        IMEAddStringKey(textChar);
                        break;
                }
            }
            else
            {
                AddValueToKeyBoardInput(e.Text);
            }
            // Always handled so the TextBox never inserts text on its own and bypasses the limits
            // and the mask.
            e.Handled = true;
        }
        /// <summary>
        /// 初始化手写内容
        /// </summary>
        private void InitHandWriteContent()
        {
            var selectLanguage = Configuration.UserConfig.Instance.HandWriteLanguageSelect ?? Configuration.SystemConfig.Instance.HandWriteCultures.FirstOrDefault(p => p.IsEnable == true);

            var isSwitchSuccess = SwitchLanguage(selectLanguage.CultureCode);

            if (isSwitchSuccess)
            {
                // The language button shows only the first character of the culture name.
                HandLanguage.Content = selectLanguage.CultureName.Substring(0, 1);
            }

            if (!isSwitchSuccess)
            {
                // A language that is not installed as an input language, or that the ink control
                // rejects, disables handwriting.
                HandWriteInput.IsEnabled = false;
            }
        }

        /// <summary>
        /// 记录键盘输入状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecordKeyBoardInputStatus(object sender, RoutedEventArgs e)
        {
            _keyBoardIsLoseFocus = true;
            _keyBoardCursorIndex = KeyBoardInput.CaretIndex;
            _keyBoardSelectionStart = KeyBoardInput.SelectionStart;
            _keyBoardSelectionLength = KeyBoardInput.SelectionLength;
        }

        /// <summary>
        /// 恢复键盘输入状态
        /// </summary>
        private void RecoverKeyBoardInputStatus()
        {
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
        /// 添加符号在输入框
        /// </summary>
        /// <param name="addValue"></param>
        private void AddValueToKeyBoardInput(string addValue)
        {
            RecoverKeyBoardInputStatus();
            var storageCaretIndex = KeyBoardInput.CaretIndex;
            //选中文本字符
            if (!KeyBoardInput.SelectedText.Equals(string.Empty))
            {
                var selectedTextLength = KeyBoardInput.SelectedText.Length;
                KeyBoardInput.Text = KeyBoardInput.Text.Remove(storageCaretIndex, selectedTextLength);
                if (_isPassWord)
                    Result = Result.Remove(storageCaretIndex, selectedTextLength);
            }
            // Trims the inserted text to the remaining room: with MaxLength 10 and 8 characters
            // present, adding abc inserts ab; a full box inserts nothing.
            if (KeyBoardInput.MaxLength != 0)
            {
                if (KeyBoardInput.Text.Length < KeyBoardInput.MaxLength)
                {
                    var currentCanAdd = KeyBoardInput.MaxLength - KeyBoardInput.Text.Length;
                    if (addValue.Length > currentCanAdd)
                    {
                        addValue = addValue.Remove(currentCanAdd);
                    }
                }
                else
                {
                    return;
                }
            }

            // The byte limit rejects the whole insertion rather than trimming it: with a limit of
            // 6, two ASCII characters (2 bytes) plus two Chinese characters (6 bytes) make 8 and
            // nothing is added.
            if (_maxBytesLength != -1 && Encoding.UTF8.GetBytes(KeyBoardInput.Text + addValue).Length > _maxBytesLength)
            {
                KeyBoardInput.CaretIndex = storageCaretIndex;
                return;
            }

            // Password mode inserts mask characters into the display and the real text into Result
            // at the same index, then moves the caret past the mask.
            if (_isPassWord)
            {
                //替换展示和结果
                var replaceStr = string.Empty;
                for (int i = 0; i < addValue.Length; i++)
                {
                    replaceStr += _replaceStr;
                }
                KeyBoardInput.Text = KeyBoardInput.Text.Insert(storageCaretIndex, replaceStr);
                Result = Result?.Insert(storageCaretIndex, addValue);
                KeyBoardInput.CaretIndex = storageCaretIndex + replaceStr.Length;
            }
            else
            {
                KeyBoardInput.Text = KeyBoardInput.Text.Insert(storageCaretIndex, addValue);

                KeyBoardInput.CaretIndex = storageCaretIndex + addValue.Length;
            }
        }
        /// <summary>
        /// 添加输入法输入的字符串
        /// </summary>
        /// <param name="addValue"></param>
        private void IMEAddValueToKeyBoardInput(string addValue)
        {
            RecoverKeyBoardInputStatus();
            var storageCaretIndex = KeyBoardInput.CaretIndex;
            //选中文本字符
            if (!KeyBoardInput.SelectedText.Equals(string.Empty))
            {
                var selectedTextLength = KeyBoardInput.SelectedText.Length;
                KeyBoardInput.Text = KeyBoardInput.Text.Remove(storageCaretIndex, selectedTextLength);
                if (_isPassWord)
                    Result = Result.Remove(storageCaretIndex, selectedTextLength);
            }
            KeyBoardInput.Text = KeyBoardInput.Text.Insert(storageCaretIndex, addValue);
            KeyBoardInput.Select(storageCaretIndex, addValue.Length);
        }

        /// <summary>
        /// 初始化键盘类型以及内容
        /// </summary>
        private void InitKeyBoardContent()
        {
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
        /// 加载键盘内容
        /// </summary>
        private void LoadKeyBoardPattern()
        {
            var currentKeyPattern = _lowerWord;
            gdCandidate.Visibility = Visibility.Visible;
            gdCompoundUnit.Visibility = Visibility.Collapsed;
            switch (_keyBoardPattern)
            {
                case KeyBoardPattern.Lower:
                    currentKeyPattern = _lowerWord;
                    break;
                case KeyBoardPattern.Capital:
                    currentKeyPattern = _capitalWord;
                    break;
                case KeyBoardPattern.Digital:
                    currentKeyPattern = _digitalWord;
                    break;
                case KeyBoardPattern.DigitalChinese:
                    break;
                case KeyBoardPattern.Symbol:
                    currentKeyPattern = _symbolWord;
                    if (!_keyBoardInHandWrite)
                    {
                        gdCandidate.Visibility = Visibility.Collapsed; //复合单元输入
                        gdCompoundUnit.Visibility = Visibility.Visible;
                    }
                    break;
                case KeyBoardPattern.SymbolChinese:
                    if (!_keyBoardInHandWrite)
                    {
                        gdCandidate.Visibility = Visibility.Collapsed; //复合单元输入
                        gdCompoundUnit.Visibility = Visibility.Visible;
                    }
                    break;
                case KeyBoardPattern.Chinese:
                    currentKeyPattern = _chineseWord;
                    break;
            }
            // All four rows are rewritten so no key keeps content from the previous layout.
            LoadLineContent(currentKeyPattern, RowType.RowOne);
            LoadLineContent(currentKeyPattern, RowType.RowTwo);
            LoadLineContent(currentKeyPattern, RowType.RowThree);
            LoadLineContent(currentKeyPattern, RowType.RowFour);
        }

        /// <summary>
        /// 加载一行数据
        /// </summary>
        /// <param name="contentValues"></param>
        /// <param name="lineNumber"></param>
        private void LoadLineContent(Dictionary<RowType, List<object>> contentValues, RowType lineNumber)
        {
            contentValues.TryGetValue(lineNumber, out List<object> contentValue);
            var lineInfo = LineOne.Children;
            switch (lineNumber)
            {
                case RowType.RowTwo:
                    lineInfo = LineTwo.Children;
                    break;
                case RowType.RowThree:
                    lineInfo = LineThree.Children;
                    break;
                case RowType.RowFour:
                    lineInfo = LineFour.Children;
                    break;
                default:
                    break;
            }
            for (int i = 0; i < lineInfo.Count; i++)
            {
                (lineInfo[i] as Button).Content = contentValue[i];
            }
        }

        /// <summary>
        /// 按键风格切换
        /// </summary>
        /// <param name="orderPattern"></param>
        private void ChangePattern(KeyBoardPattern orderPattern)
        {
            SystemStatusManager.Instance.IsChineseInputMethod = orderPattern == KeyBoardPattern.Chinese;
            _keyBoardPattern = orderPattern;
            LoadKeyBoardPattern();
        }

        /// <summary>
        /// 手写区清除
        /// </summary>
        private void HandWriteReset()
        {
            HandWrite.Strokes.Clear();
            _candidateStrs.Clear();
            RefreshCandidateList();
        }

        /// <summary>
        /// Receives handwriting candidates and replaces the previous ones; RefreshCandidateList
        /// skips the IME while handwriting is active.
        /// </summary>
        private void HandWriteCandidateCreated(object sender, List<string> e)
        {
            _candidateStrs.Clear();
            _candidateStrs.AddRange(e);
            RefreshCandidateList();
        }
        /// <summary>
        /// Finds an installed input language whose culture's parent has the given IETF tag; the
        /// loop does not stop at a match, so the last match wins, and null means none.
        /// </summary>
        private CultureInfo GetInstallCultureCode(string cultureCode)
        {
            CultureInfo result = null;
            var languageValues = System.Windows.Forms.InputLanguage.InstalledInputLanguages;
            for (int i = 0; i < languageValues.Count; i++)
            {
                if (languageValues[i].Culture.Parent.IetfLanguageTag == cultureCode)
                {
                    result = languageValues[i].Culture;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns false when no installed language matches or when the ink control throws while
        /// switching.
        /// </summary>
        private bool SwitchLanguage(string cultureCode)
        {
            bool state = false;
            CultureInfo cultureInfo = GetInstallCultureCode(cultureCode);

            if (cultureInfo != null)
            {
                try
                {
                    HandWrite.SwitchLanguage(cultureInfo);
                    state = true;
                }
                catch (Exception)
                {
                    state = false;
                }
            }
            return state;
        }

        /// <summary>
        /// 关闭提示框 Button.Canel Button.Confirm
        /// </summary>
        /// <param name="closeButtonType"></param>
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
        /// <summary>
        /// Key images were resolved from resources when the dictionaries were built, so they are
        /// rebuilt and the keys reloaded to pick up the new theme's images.
        /// </summary>
        public override void SwitchTheme()
        {
            base.SwitchTheme();
            HandWrite.RefreshStrokeColor();
            RefreshKeyboardIcon();
            LoadKeyBoardPattern();
        }

        /// <summary>
        /// Expanded and collapsed states are told apart by comparing ToolBlock's height with
        /// BigBox's; expanding fills the box and rebuilds the full list, and collapsing returns to
        /// the 80-pixel strip.
        /// </summary>
        private void MemoryExpand(object sender, RoutedEventArgs e)
        {
            if (this.ToolBlock.Height != this.BigBox.ActualHeight)
            {
                this.ToolBlock.Height = this.BigBox.ActualHeight;
                this.MemoryRecordListOneLine.Visibility = Visibility.Collapsed;
                this.MemoryRecordScroll.Visibility = Visibility.Visible;
                InitMemoryRecordList();
            }
            else
            {
                this.ToolBlock.Height = 80;
                this.MemoryRecordListOneLine.Visibility = Visibility.Visible;
                this.MemoryRecordScroll.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Enters delete mode: swaps the expand and edit buttons for close and delete and marks
        /// every item for operation.
        /// </summary>
        private void MemoryGoOperation(object sender, RoutedEventArgs e)
        {
            this.MemoryDownList.Visibility = Visibility.Collapsed;
            this.MemoryOperation.Visibility = Visibility.Collapsed;
            this.MemoryOperationClose.Visibility = Visibility.Visible;
            this.MemoryOperationDelete.Visibility = Visibility.Visible;

            // All is used to visit every item; the lambda returns true so All never stops early.
            _memoryRecords.All(p =>
            {
                p.IsOperation = true;
                return true;
            });
        }

        private void MemoryOutOperation(object sender, RoutedEventArgs e)
        {
            // With nothing left, the list is collapsed through MemoryExpand if currently
            // expanded, and its buttons are hidden. Hidden keeps layout space, unlike
            // Collapsed.
            if (this._memoryRecords.Count == 0)
            {
                if (this.ToolBlock.Height == this.BigBox.ActualHeight)
                    this.MemoryExpand(null, null);
                this.MemoryDownList.Visibility = Visibility.Hidden;
                this.MemoryOperation.Visibility = Visibility.Hidden;
            }
            else
            {
                this.MemoryDownList.Visibility = Visibility.Visible;
                this.MemoryOperation.Visibility = Visibility.Visible;
            }
            this.MemoryOperationClose.Visibility = Visibility.Hidden;
            this.MemoryOperationDelete.Visibility = Visibility.Hidden;

            _memoryRecords.All(p =>
            {
                p.IsOperation = false;
                return true;
            });
        }

        /// <summary>
        /// Acts only when at least one item is selected; it leaves delete mode, then reloads the
        /// entries from InitMemoryDataList and rebuilds both memory views.
        /// </summary>
        private async void MemoryDeleteAll(object sender, RoutedEventArgs e)
        {
            var languageHelper = Configuration.LanguageHelper.LanguageResource;
            var selectedInfos = _memoryRecords.Where(p => p.IsSelected == true).ToList();
            if (selectedInfos != null && selectedInfos.Count > 0)
            {
                var xKeyboardMemories = InitMemoryDataList();

                if (xKeyboardMemories != null)
                {
                    this.MemoryOutOperation(null, null);
                    _memoryRecordStrs = xKeyboardMemories;
                    InitMemoryRecordsOneLine();
                    InitMemoryRecordList();
                }
            }
        }

        /// <summary>
        /// 键盘输入添加内存
        /// </summary>
        /// <param name="result"></param>
        private void MemoryAdd(string result)
        {
            if (_memoryType != KeyboardMemoryType.None)
            {
                List<string> ddefaultRecords = new List<string>();
                if (_recommendList != null)
                {
                    var recValues = _recommendList.GetEnumerator();
                    while (recValues.MoveNext())
                    {
                        ddefaultRecords.Add(recValues.Current.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the tapped memory item's selection; the sender must be a Grid whose DataContext
        /// is a CandidateItemInfo.
        /// </summary>
        private void SelectMemoryRecord(object sender, MouseButtonEventArgs e)
        {
            var itemInfo = (sender as Grid).DataContext as CandidateItemInfo;
            itemInfo.IsSelected = !itemInfo.IsSelected;
        }

        /// <summary>
        /// 空格按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyBoardSpaceClick(object sender, RoutedEventArgs e)
        {
            if (_keyBoardPattern == KeyBoardPattern.Chinese && !_keyBoardInHandWrite)
            {
                var addValue = string.Empty;
                if (_candidates.Count > 0)
                {
                    addValue = _candidates[0].Value;
                }
                else
                {
                    addValue = _spaceStr;
                }
                AddValueToKeyBoardInput(addValue);
                IMEReset();
            }
            else
            {
                AddValueToKeyBoardInput(_spaceStr);
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// 切换键盘样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleCase(object sender, RoutedEventArgs e)
        {
            var eventContent = (sender as Button).Content;
            if (eventContent.GetType() == typeof(Image))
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
            else if (eventContent.GetType() == typeof(string))
            {
                switch (eventContent.ToString())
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
        /// 字母数字键盘输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CharacterKeyClick(object sender, RoutedEventArgs e)
        {
            var buttonEvent = sender as Button;
            var eventContent = buttonEvent.Content;
            if (eventContent.GetType() == typeof(string))
            {
                if (_keyBoardPattern == KeyBoardPattern.Chinese)
                {
                    // Only the first character of the label is sent to the IME.
                    IMEAddStringKey(eventContent.ToString().ToCharArray()[0]);
                }
                else if (_keyBoardMainPattern == KeyBoardPattern.Chinese)
                {
                    var addValue = string.Empty;
                    if (_candidates.Count > 0)
                    {
                        addValue = _candidates[0].Value;
                    }
                    addValue += eventContent.ToString();
                    AddValueToKeyBoardInput(addValue);
                    IMEReset();
                }
                else
                {
                    AddValueToKeyBoardInput(eventContent.ToString());
                }
            }
        }
        /// <summary>
        /// 切换中文键盘状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ChangeChinesePatternStatus(object sender, RoutedEventArgs e)
        {
            if (_keyBoardPattern != KeyBoardPattern.Chinese)
            {
                var button = ChineseInput;
                ProgressBar loading = new ProgressBar() { Style = (Style)FindResource("MaterialDesignCircularProgressBar"), Value = 0, IsIndeterminate = true, Width = 60, Height = 60 };
                button.Content = loading;

                await Task.Run(() =>
                {
                    InitIME();
                });
                ChangePattern(KeyBoardPattern.Chinese);
            }
            else
            {
                IMEReset();
                ChangePattern(KeyBoardPattern.Lower);
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// 候选项展示管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CandidateShowManager(object sender, RoutedEventArgs e)
        {
            if (_keyBoardInHandWrite)
            {
                if (HandWriteArea.Visibility == Visibility.Collapsed)
                {
                    HandWriteArea.Visibility = Visibility.Visible;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
                else
                {
                    HandWriteArea.Visibility = Visibility.Collapsed;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
            }
            else
            {
                if (KeyArea.Visibility == Visibility.Collapsed)
                {
                    KeyArea.Visibility = Visibility.Visible;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

                }
                else
                {
                    KeyArea.Visibility = Visibility.Collapsed;
                    CandidateAreaScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                }
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// With an IME composition pending, Backspace is sent to the IME as '\b' to edit the
        /// pinyin; otherwise it deletes the character before the caret or the selection, mirrored
        /// in Result for passwords.
        /// </summary>
        private void SubtractInput(object sender, RoutedEventArgs e)
        {
            if (_keyBoardPattern == KeyBoardPattern.Chinese && (IMECore.ImeGetInputStringLength(_imeContent) != 0))
            {
                IMEAddStringKey('\b');
            }
            else
            {
                var caretIndex = KeyBoardInput.CaretIndex;
                if (KeyBoardInput.SelectedText.Equals(string.Empty) && !KeyBoardInput.Text.Equals(string.Empty))
                {
                    if (caretIndex > 0)
                    {
                        KeyBoardInput.Text = KeyBoardInput.Text.Remove(caretIndex - 1, 1);
                        if (_isPassWord)
                            Result = Result.Remove(caretIndex - 1, 1);
                        KeyBoardInput.CaretIndex = caretIndex - 1;
                    }
                }
                else if (!KeyBoardInput.SelectedText.Equals(string.Empty))
                {
                    var selectedTextLength = KeyBoardInput.SelectedText.Length;
                    KeyBoardInput.Text = KeyBoardInput.Text.Remove(caretIndex, selectedTextLength);
                    if (_isPassWord)
                        Result = Result.Remove(caretIndex, selectedTextLength);
                    KeyBoardInput.CaretIndex = caretIndex;
                }
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// 候选按键处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CandidateButtonClick(object sender, RoutedEventArgs e)
        {
            var selectedInfo = (sender as Button).DataContext as CandidateItemInfo;
            _candidateStrs.Clear();
            if (!_keyBoardInHandWrite && IMECore.ImeSelectCandidate(_imeContent, selectedInfo.ValueIndex, _candidateCount))
            {
                IntPtr content = IMECore.ImeGetResultString(_imeContent);
                string result = Marshal.PtrToStringUni(content);
                AddValueToKeyBoardInput(result);
                // Saving the caret right after the insert makes the refresh inside IMEReset
                // restore it to the end of the committed text.
                RecordKeyBoardInputStatus(null, null);
                IMEReset();
                // Brings the keys back in case the candidate list was expanded over them.
                KeyArea.Visibility = Visibility.Visible;
                CandidateAreaScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
            else if (_keyBoardInHandWrite)
            {
                AddValueToKeyBoardInput(selectedInfo.Value);
                if (HandWriteArea.Visibility == Visibility.Collapsed)
                {
                    HandWriteArea.Visibility = Visibility.Visible;
                }
                RecordKeyBoardInputStatus(null, null);
                HandWriteReset();
            }
            else
            {
                // When the IME does not report a finished selection, the refresh re-reads the
                // updated composition and remaining candidates.
                RefreshCandidateList();
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// Inserts a memory value at the caret like typed text, so the same limits and masking
        /// apply.
        /// </summary>
        private void MemoryRecordButtonClick(object sender, RoutedEventArgs e)
        {
            var selectedInfo = (sender as Button).DataContext as CandidateItemInfo;
            AddValueToKeyBoardInput(selectedInfo.Value);
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// #12 remembers the current layout and opens digits; abc goes back to the remembered
        /// layout and resets the memory to Lower, so Chinese to #12 to abc returns to Chinese.
        /// </summary>
        private void GoSubKeyBoard(object sender, RoutedEventArgs e)
        {
            var selectValue = (sender as Button).Content.ToString();
            switch (selectValue)
            {
                case _symbolDigitalKeyboard:
                    _keyBoardMainPattern = _keyBoardPattern;
                    ChangePattern(KeyBoardPattern.Digital);
                    break;
                case _wordKeyboard:
                    ChangePattern(_keyBoardMainPattern);
                    _keyBoardMainPattern = KeyBoardPattern.Lower;
                    break;
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// Clears only the visible text; in non-password mode Result is read from the text on
        /// confirm, and the clear key is hidden for passwords.
        /// </summary>
        private void EmptyKeyBoardInput(object sender, RoutedEventArgs e)
        {
            KeyBoardInput.Text = string.Empty;
            if (_keyBoardPattern == KeyBoardPattern.Chinese)
            {
                IMEReset();
            }
            RecoverKeyBoardInputStatus();
        }
        /// <summary>
        /// With a composition pending, confirm keeps the typed pinyin as plain text by moving the
        /// caret to the end and resetting the IME, and the window stays open; otherwise it
        /// finalizes Result and closes.
        /// </summary>
        private void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            if (!_keyBoardInHandWrite && _keyBoardPattern == KeyBoardPattern.Chinese)
            {
                var imeComposeStr = IMECore.ImeGetComposeString(_imeContent);
                string composerStr = Marshal.PtrToStringUni(imeComposeStr);
                if (!string.IsNullOrEmpty(composerStr))
                {
                    // If the text is already over a limit the composition is left pending and
                    // nothing is committed.
                    if (KeyBoardInput.MaxLength != 0 && KeyBoardInput.Text.Length > KeyBoardInput.MaxLength)
                    {
                        return;
                    }
                    else if (_maxBytesLength != -1 && Encoding.UTF8.GetBytes(KeyBoardInput.Text).Length > _maxBytesLength)
                    {
                        return;
                    }

                    // Deselecting the composition before the reset keeps the refresh that follows
                    // from deleting it.
                    KeyBoardInput.Select(KeyBoardInput.Text.Length, 0);
                    KeyBoardInput.CaretIndex = KeyBoardInput.Text.Length;
                    RecordKeyBoardInputStatus(null, null);
                    IMEReset();
                    return;
                }
            }
            // In password mode Result has been maintained on every edit and the text box holds
            // only mask characters.
            if (!_isPassWord)
            {
                Result = KeyBoardInput.Text;
            }
            MemoryAdd(Result);
            CloseWindow(CloseButtonType.Confirm);
        }
        private void EraseTrackClick(object sender, RoutedEventArgs e) //笔划擦除
        {
            HandWriteReset();
        }
        /// <summary>
        /// Leaves handwriting: clears the ink while _keyBoardInHandWrite is still true, so the
        /// refresh does not touch the IME, and restores the compound-unit strip for the symbol
        /// layouts.
        /// </summary>
        private void GoMainInput(object sender, RoutedEventArgs e)
        {
            ToolBlock.Visibility = Visibility.Visible;
            HandWriteArea.Visibility = Visibility.Collapsed;
            KeyArea.Visibility = Visibility.Visible;
            EraseTrackClick(null, null);
            _keyBoardInHandWrite = false;
            if (_keyBoardPattern == KeyBoardPattern.Symbol || _keyBoardPattern == KeyBoardPattern.SymbolChinese)
            {
                gdCandidate.Visibility = Visibility.Collapsed; //复合单元输入
                gdCompoundUnit.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// In Chinese, any pending composition is dropped first, with the caret saved, because
        /// handwriting candidates replace the IME ones; the symbol layouts show the candidate strip
        /// that handwriting needs.
        /// </summary>
        private void GoHandWriteInput(object sender, RoutedEventArgs e)
        {
            if (_keyBoardPattern == KeyBoardPattern.Chinese)
            {
                RecordKeyBoardInputStatus(null, null);
                IMEReset();
            }
            _keyBoardInHandWrite = true;
            ToolBlock.Visibility = Visibility.Collapsed;
            KeyArea.Visibility = Visibility.Collapsed;
            HandWriteArea.Visibility = Visibility.Visible;
            if (_keyBoardPattern == KeyBoardPattern.Symbol || _keyBoardPattern == KeyBoardPattern.SymbolChinese)
            {
                gdCandidate.Visibility = Visibility.Visible;
                gdCompoundUnit.Visibility = Visibility.Collapsed;
            }
        }
        private void SelectHandLanguage(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Reveal copies Result into the text box and turns mask mode off, so later edits go to the
        /// text directly; hide reads the text back into Result and shows one mask character per
        /// character.
        /// </summary>
        private void CheckPassWordClick(object sender, RoutedEventArgs e)
        {
            if (_isPassWord)
            {
                KeyBoardInput.Text = Result;
                KeyBoardInput.CaretIndex = Result.Length;
                _isPassWord = false;
                var passwordButton = sender as Button;
                var image = new Image
                {
                    Width = 40,
                    Height = 40,
                    Source = (ImageSource)Application.Current.FindResource("password_display_iconDrawingImage")
                };
                passwordButton.Content = image;
            }
            else
            {
                Result = KeyBoardInput.Text;
                var replaceStr = string.Empty;
                for (int i = 0; i < Result.Length; i++)
                {
                    replaceStr += _replaceStr;
                }
                KeyBoardInput.Text = replaceStr;
                KeyBoardInput.CaretIndex = replaceStr.Length;
                _isPassWord = true;
                var passwordButton = sender as Button;
                var image = new Image
                {
                    Width = 40,
                    Height = 40,
                    Source = (ImageSource)Application.Current.FindResource("password_hide_iconDrawingImage")
                };
                passwordButton.Content = image;
            }
        }
        /// <summary>
        /// Plays the key tone when enabled, then closes with DialogResult false.
        /// </summary>
        private void CloseCancle(object sender, MouseButtonEventArgs e)
        {
            if (Configuration.UserConfig.Instance.IsEnableButtonTone)
                SoundHelper.PlayKeyTone();
            CloseWindow(CloseButtonType.Cancel);
        }
        /// <summary>
        /// Marking boundary feedback handled stops WPF from moving the window when a touch pan
        /// reaches the end of the scroll range.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #region Switch Control
        /// <summary>
        /// The IME calls must run in this order: word library root, then resources, then context;
        /// this runs on a worker thread from both IME entry points.
        /// </summary>
        private void InitIME()
        {
            var path = GetIMEPath();
            // The resource path is unescaped before it is passed to the IME as a char array.
            path = Uri.UnescapeDataString(path);
            IMECore.ImeSetWordLibraryRootDirectory(path.ToCharArray());
            IMECore.ImeLoadResources();
            _imeContent = IMECore.ImeCreateContext();
        }

        /// <summary>
        /// Returns the IME resource directory only when ImeCore.dll exists there, otherwise an
        /// empty string.
        /// </summary>
        private string GetIMEPath()
        {
            string result = string.Empty;
            var defaultPath = System.IO.Path.Combine(IXVOTRA.Common.ConfigDefine.Path_resources_ime, "ImeCore.dll");
            if (System.IO.File.Exists(defaultPath))
            {
                result = IXVOTRA.Common.ConfigDefine.Path_resources_ime;
            }
            return result;
        }

        /// <summary>
        /// Creates the IME on first use through one shared task, then sends the key and refreshes;
        /// the await resumes on the UI thread, so the text box can be touched afterwards.
        /// </summary>
        private async void IMEAddStringKey(char key)
        {
            if (_imeContent == IntPtr.Zero)
            {
                if (_imeInitTask == null)
                    _imeInitTask = Task.Run(() =>
                    {
                        InitIME();
                    });
                await _imeInitTask;
            }
            IMECore.ImeProcessKeyEx(_imeContent, 0, 0, key);
            RefreshCandidateList();
        }
        /// <summary>
        /// IME重置
        /// </summary>
        private void IMEReset()
        {
            IMECore.ImeResetContext(_imeContent);
            RefreshCandidateList();
        }

        /// <summary>
        /// 获取候选项
        /// </summary>
        private void ImeCandidate()
        {
            _candidateStrs.Clear();
            char[] candiateBuffer = new char[33];
            int count = IMECore.ImeGetCandidateCount(_imeContent);
            for (int i = 0; i < _candidateCount && i < count; i++)
            {
                IMECore.ImeGetCandidateString(_imeContent, i, candiateBuffer, 32);
                string imeCandidate = new string(candiateBuffer);
                _candidateStrs.Add(imeCandidate.Substring(0, imeCandidate.IndexOf(_candidateRemoverSymbol)));
            }
        }

        /// <summary>
        /// 刷新候选列表
        /// </summary>
        private void RefreshCandidateList()
        {
            if (!_keyBoardInHandWrite && (_keyBoardPattern == KeyBoardPattern.Chinese || _keyBoardMainPattern == KeyBoardPattern.Chinese))
            {
                var imeComposeStr = IMECore.ImeGetComposeString(_imeContent);
                string composerStr = Marshal.PtrToStringUni(imeComposeStr);
                if (composerStr != null)
                {
                    IMEAddValueToKeyBoardInput(composerStr);
                }
                ImeCandidate();
            }
            _candidates.Clear();
            if (_candidateStrs.Count == 0)
            {
                // Hidden rather than collapsed, so the strip keeps its layout space.
                CandidateShowManagerButton.Visibility = Visibility.Hidden;
            }
            else
            {
                CandidateShowManagerButton.Visibility = Visibility.Visible;
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new RefreshStandardCandidateListDelegate(RefreshStandardCandidateList), _candidateStrs);
            }
        }
        /// <summary>
        /// 刷新候选列表基础方法
        /// </summary>
        /// <param name="candidateStrs"></param>
        private void RefreshStandardCandidateList(List<string> candidateStrs)
        {
            // One width unit is a tenth of the strip less 50 pixels: an 850-pixel strip gives 80.
            var actualWidth = (CandidateList.ActualWidth - 50) / 10;
            var loadStart = _candidates.Count == 0 ? 0 : _candidates[_candidates.Count - 1].ValueIndex + 1;
            var loadCount = candidateStrs.Count;

            if (candidateStrs.Count - loadStart > _candidatePreviewLoad)
            {
                loadCount = _candidatePreviewLoad + loadStart;
            }
            for (int i = loadStart; i < loadCount; i++)
            {
                // Empty strings get no item, but the next page still starts after the last item
                // that was added.
                if (!candidateStrs[i].Equals(string.Empty))
                {
                    // Integer division gives lengths 1-3 one unit and lengths 4-7 two units, so a
                    // four-character candidate at 80 pixels per unit is 160 wide.
                    var sizeScale = candidateStrs[i].Length / 4;
                    var sizeWidth = (((int)sizeScale) + 1) * actualWidth;
                    _candidates.Add(new CandidateItemInfo() { Value = candidateStrs[i], ValueIndex = i, ItemWidth = sizeWidth });
                }
            }
            if (candidateStrs.Count > loadCount)
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new RefreshStandardCandidateListDelegate(RefreshStandardCandidateList), _candidateStrs);
        }
        /// <summary>
        /// 刷新键盘样式
        /// </summary>
        private void RefreshKeyboardIcon()
        {
            _lowerWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne, new List<object>{"q","w","e","r","t","y","u","i","o","p",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo, new List<object>{"a","s","d","f","g","h","j","k","l"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")}
            ,"z","x","c","v","b","n","m",",",".",new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")} } },
            {RowType.RowFour,new List<object>{_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

            _capitalWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"Q","W","E","R","T","Y","U","I","O","P",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object> { "A", "S", "D", "F", "G", "H", "J", "K", "L"
            ,new Image{Width =40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage") } } },
            {RowType.RowThree,new List<object>{new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")}
            ,"Z","X","C","V","B","N","M",",",".",new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")} } },
            {RowType.RowFour,new List<object>{_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

            _chineseWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"q","w","e","r","t","y","u","i","o","p",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"a","s","d","f","g","h","j","k","l"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")}
            ,"z","x","c","v","b","n","m",",",".",new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_upDrawingImage")} } },
            {RowType.RowFour,new List<object>{_symbolDigitalKeyboard,_chineseShow,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_symbolDigitalKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

            _digitalWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"1","2","3","4","5","6","7","8","9","0",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"-","+","*","/","(",")","=","\"","'"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_symbolKeyboard,"°",":",",","?","!",".","_","Ω","℃",_symbolKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

            _digitalWordChinese = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"1","2","3","4","5","6","7","8","9","0",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"-","+","*","/","（","）","=","“”","‘’"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_symbolKeyboard,"°","：","，","？","！","。","——","Ω","℃",_symbolKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

            _symbolWord = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"[","]","{","}","#","%","^","·","…","@",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{";","\\","|","~","<",">","$","&","`"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_digitalKeyboard,"°",":",",","?","!",".","_","+","=",_digitalKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };

            _symbolWordChinese = new Dictionary<RowType, List<object>>
        {
            {RowType.RowOne,new List<object>{"[","]","{","}","#","%","^","·","……","@",new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_deleteDrawingImage")} } },
            {RowType.RowTwo,new List<object>{"；","、","|","~","《","》","$","&","`"
            ,new Image{Width=40,Height=40,Source=(ImageSource)Application.Current.FindResource("keyboard_handwritingDrawingImage")} } },
            {RowType.RowThree,new List<object>{_digitalKeyboard,"°","：","，","？","！","。","——","+","=",_digitalKeyboard } },
            {RowType.RowFour,new List<object>{_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_languageDrawingImage")},new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_voiceDrawingImage")}
            ,_spaceStr,_wordKeyboard,new Image{Width=60,Height=60,Source=(ImageSource)Application.Current.FindResource("keyboard_Enter2_DrawingImage")} } }
        };
        }

        /// <summary>
        /// 刷新候选列表
        /// </summary>
        private delegate void RefreshStandardCandidateListDelegate(List<string> candidateStrs);
        #endregion
    }
}
