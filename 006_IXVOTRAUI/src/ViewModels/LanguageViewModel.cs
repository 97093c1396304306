/*
 * Shows the built-in and custom languages as two selectable lists and applies the user's pick. The
 * constructor fills both lists once. Built-in languages come from SystemAPI, kept only when a XAML
 * resource file exists for them, or from SystemConfig's culture list when the API returns nothing.
 * Custom languages come from XAML files under the custom language folder. Selecting an item asks
 * LanguageHelper to switch culture, then re-marks every item in both lists against the culture in
 * UserConfig, so only the list of the chosen kind can show a selection. The first and last items
 * of each list also get corner and separator settings for a grouped look.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Policy;
using System.Windows;
using Application = System.Windows.Application;

namespace IXVOTRA.UI.ViewModels
{
    public class LanguageViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Built-in languages. The reload clears and refills this same instance rather than
        /// assigning a new list.
        /// </summary>
        private List<LanguageInfo> _LanguageList = new();

        private List<LanguageInfo> _CustomLanguageList = new();

        public IRelayCommand ItemSelectedCommand { get; private set; }
        public List<LanguageInfo> LanguageList
        {
            get { return _LanguageList; }
            set { SetProperty(ref _LanguageList, value); }
        }

        public List<LanguageInfo> CustomLanguageList
        {
            get { return _CustomLanguageList; }
            set { SetProperty(ref _CustomLanguageList, value); }
        }

        public LanguageViewModel()
        {
            ItemSelectedCommand = new RelayCommand<LanguageInfo>(ItemSelected);
            ReloadLanguageList();
        }
        void ItemSelected(LanguageInfo obj)
        {
            // Serialises selections on this instance so two quick taps cannot interleave the
            // switch and the re-marking.
            lock (this)
            {
                // Tapping the item that is already selected does nothing.
                if (!obj.IsSelected)
                {
                    // On failure no flags change, so the previous selection stays shown behind the
                    // error dialog.
                    bool ret = LanguageHelper.SetCurrentLanguage(obj.Code, obj.IsCustom);
                    if (!ret)
                    {
                        var language = LanguageHelper.LanguageResource;
                        InformationDialog dialog = new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Setting"], language["LAN_Failed"] }), false);
                        dialog.ShowDialog();
                    }
                    else
                    {
                        obj.IsSelected = true;
                        foreach (var l in LanguageList)
                        {
                            // The culture is read from UserConfig after the switch. Built-in items
                            // can be selected only when the chosen item is built-in, and custom
                            // items below only when it is custom, so a code present in both lists
                            // is marked in just one.
                            l.IsSelected = (l.Code == UserConfig.Instance.CurrentCulture && !obj.IsCustom);
                        }
                        foreach (var l in CustomLanguageList)
                        {
                            l.IsSelected = (l.Code == UserConfig.Instance.CurrentCulture && obj.IsCustom);
                        }
                    }
                }
            }
        }

        
        void ReloadLanguageList()
        {
            // The saved culture and its custom flag decide which item starts selected. A null code
            // falls back to the system default culture.
            string code = UserConfig.Instance.CurrentCulture;
            bool isCustom = UserConfig.Instance.IsCustomCulture;
            if (code == null)
            {
                code = SystemConfig.Instance.DefaultCulture;
            }

            LanguageList.Clear();

            List<NngLanguage> languages = SystemAPI.GetLanguages();
            // A null or empty API reply falls back to the configured culture list, which is taken
            // without checking for resource files.
            if (languages == null || languages.Count ==0)
            {
                var cultures = SystemConfig.Instance.Cultures;
                foreach (var culture in cultures)
                {
                    // ShortName is the first character of the culture name.
                    LanguageInfo info = new LanguageInfo
                    {
                        Code = culture.SystemCode,
                        Name = culture.Name ?? string.Empty,
                        ShortName = culture.Name.Substring(0, 1),
                        IsCustom = false,
                        IsSelected = (culture.SystemCode == code && !isCustom),
                    };
                    LanguageList.Add(info);
                }
            }
            else
            {
                for (int i = 0; i < languages.Count; i++)
                {
                    // The path is relative, so it resolves against the process working directory.
                    // A language whose file is missing is skipped.
                    string destFilePath = Path.Combine("resources\\languages", languages[i].CurrentLanguage + ".xaml");
                    if (File.Exists(destFilePath))
                    {
                        var culture = LanguageHelper.GetSystemCultureInfo(languages[i].CurrentLanguage);
                        LanguageInfo info = new LanguageInfo
                        {
                            Code = languages[i].CurrentLanguage,
                            Name = culture.Name?? string.Empty,
                            ShortName = culture.Name.Substring(0, 1),
                            IsCustom = false,
                            IsSelected = (languages[i].CurrentLanguage == code && !isCustom),
                        };
                        LanguageList.Add(info);
                    }
                }
            }

            // The custom list is cleared only when the folder exists, and the file search includes
            // subfolders.
            if(Directory.Exists(ConfigDefine.CustomLanguagePath))
            {
                CustomLanguageList.Clear();
                DirectoryInfo folder = new DirectoryInfo(ConfigDefine.CustomLanguagePath);
                foreach (FileInfo file in folder.GetFiles("*.xaml", SearchOption.AllDirectories))
                {
                    // Replace strips every ".xaml" occurrence from the name, so "abc.xaml" gives
                    // the code "abc".
                    string fileName = file.Name.Replace(".xaml", "");
                    if (!string.IsNullOrEmpty(file.Name))
                    {
                        var culture = LanguageHelper.GetCustomCultureInfo(fileName);
                        LanguageInfo info = new LanguageInfo
                        {
                            Code = fileName,
                            Name = culture.Name ?? string.Empty,
                            ShortName = culture.Name.Substring(0, 1),
                            IsCustom = true,
                            IsSelected = (fileName == code && isCustom),
                        };
                        CustomLanguageList.Add(info);
                    }
                }
            }

            // Styles the group. A single item gets all four corners rounded and no separator.
            // Otherwise the first item gets rounded top corners, and the last gets rounded bottom
            // corners and no separator. With three items, the middle one keeps the empty radius
            // and its separator.
            if (LanguageList != null && LanguageList.Count > 0)
            {
                if (LanguageList.Count == 1)
                {
                    LanguageList[0].IsShowSplitOffline = false;
                    LanguageList[0].StrCornerRadius = "5,5,5,5";
                }
                else
                {
                    LanguageList[0].StrCornerRadius = "5,5,0,0";
                    LanguageList[LanguageList.Count - 1].IsShowSplitOffline = false;
                    LanguageList[LanguageList.Count - 1].StrCornerRadius = "0,0,5,5";
                }
            }

            // The same grouping rules apply to the custom list.
            if(CustomLanguageList != null && CustomLanguageList.Count > 0)
            {
                if (CustomLanguageList.Count == 1)
                {
                    CustomLanguageList[0].IsShowSplitOffline = false;
                    CustomLanguageList[0].StrCornerRadius = "5,5,5,5";
                }
                else
                {
                    CustomLanguageList[0].StrCornerRadius = "5,5,0,0";
                    CustomLanguageList[CustomLanguageList.Count - 1].IsShowSplitOffline = false;
                    CustomLanguageList[CustomLanguageList.Count - 1].StrCornerRadius = "0,0,5,5";
                }
            }

           
        }

        public override void GoBack()
        {
            
            // Closes with a true result. Nothing is saved here, because selecting an item has
            // already applied the language.
            this.RaiseCloseRequest(true);
        }
    }

    /// <summary>
    /// Row model for both lists. Only IsSelected and IsShowSplitOffline raise change notifications,
    /// so changes to the plain properties after binding are not pushed to the view.
    /// </summary>
    public class LanguageInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string ShortName { get; set; } = string.Empty;
        public bool IsCustom { get; set; } = false;
        public string StrCornerRadius { get; set; } = string.Empty;

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref _IsSelected, value); }
        }

        /// <summary>
        /// The separator is shown by default; the reload turns it off for the last item of a list.
        /// </summary>
        private bool _IsShowSplitOffline = true;
        public bool IsShowSplitOffline
        {
            get { return _IsShowSplitOffline; }
            set { SetProperty(ref _IsShowSplitOffline, value); }
        }
    }
}
