/*
 * Backs a dialog for picking one handwriting language. At construction it copies the available
 * cultures from the system configuration into an observable list and marks the user's saved
 * choice. The select command leaves only the chosen entry enabled. The confirm command then copies
 * the enabled entry into the user configuration, saves it and calls the base class's Cancel.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Framework
{
    /// <summary>
    /// 手写语言选择
    /// </summary>
    public class HandWriteLanguageViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 语言集合
        /// </summary>
        private ObservableCollection<HandWriteCultureInfo> _handWriteLanguages;
        /// <summary>
        /// 语言集合
        /// </summary>
        public ObservableCollection<HandWriteCultureInfo> HandWriteLanguages
        {
            get => _handWriteLanguages;
            // SetProperty raises change notification, so a view bound to HandWriteLanguages picks
            // up the new collection that InitData assigns.
            set => SetProperty(ref _handWriteLanguages, value);
        }

        /// <summary>
        /// 语言切换
        /// </summary>
        public ICommand ItemSelectCommand { get; private set; }

        /// <summary>
        /// 确认命令
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 手写语言最大允许存储的数量
        /// </summary>
        private const int _maxValue = 3;

        /// <summary>
        /// 分组符
        /// </summary>
        private const char _separator = ',';

        /// <summary>
        /// 构造函数
        /// </summary>
        public HandWriteLanguageViewModel()
        {
            // The list is filled before the commands exist, so each item's starting IsEnable state
            // is already set when the view first binds.
            InitData();
            ItemSelectCommand = new RelayCommand<HandWriteCultureInfo>(ItemSelect);
            ConfirmCommand = new RelayCommand(Confirm);
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            string selectLanguage = string.Empty;
            // Assumes at most one item is enabled; ItemSelect keeps that true, and if none is
            // enabled nothing is saved and the window stays open.
            var select = HandWriteLanguages.FirstOrDefault(p => p.IsEnable);
            if (select == null)
            {
                return;
            }
            // A new ExHandWriteCultureInfo holding copied values is stored, not the list item, so
            // later changes to the list don't alter the saved selection.
            UserConfig.Instance.HandWriteLanguageSelect = new ExHandWriteCultureInfo()
            {
                IsEnable = select.IsEnable,
                CultureCode = select.CultureCode,
                CultureName=select.CultureName
            };

            UserConfig.Instance.Save();
            // Save and Cancel run only when an enabled item was found.
            base.Cancel();
        }

        /// <summary>
        /// Makes obj the single enabled entry; a null argument changes nothing.
        /// </summary>
        private void ItemSelect(HandWriteCultureInfo obj)
        {
            if (obj != null)
            {
                obj.IsEnable = true;

                // All is used only to walk the sequence: the lambda always returns true, so every
                // item with a different CultureCode is reached and disabled. Items sharing obj's
                // code keep their state.
                HandWriteLanguages.Where(p => p.CultureCode != obj.CultureCode).All(p =>
                {
                    p.IsEnable = false;
                    return true;
                });
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            var languages = SystemConfig.Instance.HandWriteCultures;
            // Unavailable cultures are dropped before the list is built, so they can never be
            // chosen.
            languages = languages.Where(p => p.IsAvailable).ToList();
            HandWriteLanguages = new ObservableCollection<HandWriteCultureInfo>();
            for (int i = 0; i < languages.Count; i++)
            {
                // Each entry starts with the system's IsEnable. With no saved user choice,
                // whatever the system marks enabled shows as enabled, which may be several entries
                // or none.
                HandWriteCultureInfo handWrite = new HandWriteCultureInfo()
                {
                    CultureCode = languages[i].CultureCode,
                    CultureName = languages[i].CultureName,
                    IsEnable = languages[i].IsEnable,
                    ShortName = languages[i].CultureName.Substring(0, 1),
                };
                HandWriteLanguages.Add(handWrite);
            }

            var languageSelect= UserConfig.Instance.HandWriteLanguageSelect;
            if (languageSelect!=null)
            {
                // Everything is cleared first so only the saved code ends up enabled. If that code
                // is no longer available, nothing stays enabled, and Confirm then returns without
                // saving.
                HandWriteLanguages.Where(p => p.IsEnable).ToList().ForEach(p => p.IsEnable = false);
                var selected = HandWriteLanguages.FirstOrDefault(p => p.CultureCode== languageSelect.CultureCode);
                if (selected != null)
                {
                    selected.IsEnable = true;
                }
            }
        }


        /// <summary>
        /// Only IsEnable raises change notification, so check marks follow ItemSelect. The other
        /// properties are set once in InitData.
        /// </summary>
        public class HandWriteCultureInfo : ObservableObject
        {
            /// <summary>
            /// 语言对应标识
            /// </summary>
            public string CultureCode { get; set; }

            /// <summary>
            /// 语言名字
            /// </summary>
            public string CultureName { get; set; }

            /// <summary>
            /// 短名
            /// </summary>
            public string ShortName { get; set; }

            /// <summary>
            /// 是否选中
            /// </summary>
            private bool _isEnable;
            /// <summary>
            /// 是否选中
            /// </summary>
            public bool IsEnable
            {
                get => _isEnable;
                set => SetProperty(ref _isEnable, value);
            }
        }
    }
}
