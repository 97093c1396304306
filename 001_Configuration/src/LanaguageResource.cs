/*
 * Switches the WPF application's language at run time by swapping merged resource dictionaries,
 * and looks up localized strings in the active one. SetCurrentLanguage first asks
 * SystemAPI.SetLanguage. Then, on the UI thread, it persists the new culture in UserConfig,
 * removes the old language, font and font-size dictionaries, and adds new ones loaded by
 * GetFileResource. GetFileResource falls back to embedded English resources when a file is missing
 * or fails to load. Font choices come from per-language _Config.json files read into
 * ExCultureInfo. After the swap, GetCurrentLanguageResource wraps the active dictionary in a new
 * LanguageResource so the indexer reads the new strings.
 */
using IXVOTRA.Common;
using IXVOTRA.NngClient.API;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Obdalio.Log;

namespace Configuration
{
    public static class LanguageHelper
    {
        /// <summary>
        /// Stays null until GetCurrentLanguageResource runs, and is replaced rather than updated on
        /// each switch, so callers should read LanguageResource again instead of keeping an old
        /// instance.
        /// </summary>
        static LanguageResource _LanguageResource;
        public static LanguageResource LanguageResource
        {
            get
            {
                return _LanguageResource;
            }
        }

        public static void GetCurrentLanguageResource()
        {
            //获得资源语言文件
            string fileName = UserConfig.Instance.CurrentCulture + ".xaml";
            // The file name is used as a regular-expression pattern searched anywhere in each
            // dictionary's source path. SingleOrDefault throws if two dictionaries match and gives
            // null if none does; with null the wrapper returns keys unchanged.
            var resourceDictionary = Application.Current.Resources.MergedDictionaries
                .Where(x => x.Source != null)
                .SingleOrDefault(x => Regex.Match(x.Source.OriginalString, fileName).Success);
            _LanguageResource = new LanguageResource(resourceDictionary);
        }

        public static void RemoteSettingOfCurrentLanguage(string language, bool isCustom)
        {
            SetCurrentLanguage(language, isCustom);
        }

        /// <summary>
        /// 设置当前语言
        /// </summary>
        /// <param name="language">文件名  foo.xaml</param>
        /// <returns></returns>
        public static bool SetCurrentLanguage(string language, bool isCustom)
        {
            // Nothing local changes unless this call reports success; on false the method returns
            // before touching UserConfig or the resources.
            if (!SystemAPI.SetLanguage(language, false, isCustom)) return false;

            // Invoke runs the swap synchronously on the UI thread, so when this method returns
            // true the dictionaries are already replaced.
            Application.Current.Dispatcher.Invoke(() =>
            {
                //以前的文件名
                string oldName = UserConfig.Instance.CurrentCulture + ".xaml";
                //以前的语言是否为自定义
                bool oldIsCustom = UserConfig.Instance.IsCustomCulture;
                //以前的字体信息
                ExCultureInfo oldCulture = oldIsCustom ? GetCustomCultureInfo(UserConfig.Instance.CurrentCulture) : GetSystemCultureInfo(UserConfig.Instance.CurrentCulture);
                //写入新的系统配置文件
                UserConfig.Instance.CurrentCulture = language;
                // The old file and font names must be captured above before these writes, because
                // they are derived from the values being overwritten. Save persists the requested
                // language even if its dictionary later falls back to English.
                UserConfig.Instance.IsCustomCulture = isCustom;
                UserConfig.Instance.Save();
                //新的文件名
                string newName = language + ".xaml";
                //获取新的字体文件
                ExCultureInfo newCulture = isCustom ? GetCustomCultureInfo(language) : GetSystemCultureInfo(language);

                //从资源集合中，删除对应的文件资源
                var resources = Application.Current.Resources;
                // Removal happens before adding, so only one language dictionary matches later
                // lookups; a second match would make SingleOrDefault throw on the next switch.
                var resourceDictionary = Application.Current.Resources.MergedDictionaries
                    .Where(x => x.Source != null)
                    .SingleOrDefault(x => Regex.Match(x.Source.OriginalString, oldName).Success);
                if (resourceDictionary != null)
                {
                    resources.MergedDictionaries.Remove(resourceDictionary);
                }

                //从资源集合中，删除对应的字体资源
                var fontDictionary = Application.Current.Resources.MergedDictionaries
                   .Where(x => x.Source != null)
                   .SingleOrDefault(x => Regex.Match(x.Source.OriginalString, oldCulture.FontCode).Success);
                if (fontDictionary != null)
                {
                    resources.MergedDictionaries.Remove(fontDictionary);
                }

                //从资源集合中，删除对应的字体大小资源
                var sizeFontDictionary = Application.Current.Resources.MergedDictionaries
                   .Where(x => x.Source != null)
                   .SingleOrDefault(x => Regex.Match(x.Source.OriginalString, oldCulture.FontSize).Success);
                if (sizeFontDictionary != null)
                {
                    resources.MergedDictionaries.Remove(sizeFontDictionary);
                }

                //添加新的资源文件
                resources.MergedDictionaries.Add(GetFileResource(ResourceType.Language, newName, isCustom));
                resources.MergedDictionaries.Add(GetFileResource(ResourceType.Font, newCulture.FontCode + ".xaml", isCustom));
                resources.MergedDictionaries.Add(GetFileResource(ResourceType.FontSize, newCulture.FontSize + ".xaml", isCustom));

                // This must run after the adds. If the language file fell back to English,
                // LoadDefaultResource has reset CurrentCulture to en-US, so this finds the
                // embedded Language/en-US.xaml dictionary by its pack URI.
                GetCurrentLanguageResource();
                LocalizationService.SetCulture(UserConfig.Instance.CurrentCulture);
            });
            return true;
        }


        /// <summary>
        /// 获取资源文件(语言、字体)
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static ResourceDictionary GetFileResource(ResourceType resourceType, string fileName, bool isCustom = false)
        {
            // Language files resolve under resources\languages or the custom language path. The
            // switch below replaces the path for Font and FontSize with the matching fonts folder.
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, isCustom ? ConfigDefine.CustomLanguagePath : "resources\\languages", fileName);
            switch (resourceType)
            {
                case ResourceType.Language:
                    break;
                case ResourceType.Font:
                case ResourceType.FontSize:
                    filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, isCustom ? ConfigDefine.CustomFontPath : "resources\\fonts", fileName);
                    break;
            }

            //如果文件不存在 则使用内置的资源
            if (!File.Exists(filePath))
            {
                return LoadDefaultResource(resourceType, fileName);
            }
            else
            {
                try
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // A file whose root is not a ResourceDictionary gives null here, so the
                        // next line throws and the catch below falls back to the default.
                        ResourceDictionary rd = XamlReader.Load(fs) as ResourceDictionary;
                        // Setting Source to the file path lets later lookups find and remove this
                        // dictionary by matching its Source.
                        rd.Source = new Uri(filePath);
                        return rd;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                    return LoadDefaultResource(resourceType, fileName);
                }
            }
        }

        /// <summary>
        /// 加载默认语言
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static ResourceDictionary LoadDefaultResource(ResourceType resourceType, string fileName)
        {
            string folderPath = "Language";
            switch (resourceType)
            {
                case ResourceType.Language:
                    folderPath = "Language";
                    fileName = "en-US.xaml";
                    UserConfig.Instance.CurrentCulture = "en-US";
                    UserConfig.Instance.IsCustomCulture = false;
                    break;
                case ResourceType.Font:
                    folderPath = "Font";
                    fileName = "Font.En.xaml";
                    break;
                case ResourceType.FontSize:
                    folderPath = "FontSize";
                    fileName = "FontSize.En.xaml";
                    break;
            }
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri($"pack://application:,,,/Localizations;component/{folderPath}/{fileName}");
            return rd;
        }

        /// <summary>
        /// 获取系统语言字体配置信息
        /// </summary>
        /// <param name="languageName"></param>
        /// <returns></returns>
        public static ExCultureInfo GetSystemCultureInfo(string languageName = "en-US")
        {
            // Reads <language>_Config.json from resources\languages, or en-US_Config.json if that
            // file is absent; if the English file is also absent, File.ReadAllText throws.
            string fileName = languageName + "_Config.json";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources\\languages", fileName);
            //如果文件不在本地，则默认为英语
            if (!File.Exists(path))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources\\languages", "en-US_Config.json");
            }
            return JsonSerializerHelper.Deserialize<ExCultureInfo>(File.ReadAllText(path));
        }

        /// <summary>
        /// 获取自定义语言字体配置信息
        /// </summary>
        /// <param name="languageName"></param>
        /// <returns></returns>
        public static ExCultureInfo GetCustomCultureInfo(string languageName)
        {
            string fileName = languageName + "_Config.json";
            // A missing custom config falls back to the built-in en-US settings, not to a built-in
            // config of the same language.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigDefine.CustomLanguagePath, fileName);
            //如果文件不在本地，则默认为英语
            if (!File.Exists(path))
            {
                return GetSystemCultureInfo("en-US");
            }
            return JsonSerializerHelper.Deserialize<ExCultureInfo>(File.ReadAllText(path));
        }

        /// <summary>
        /// 组合多语言字符串
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string CombineMultiLanguage(List<string> values)
        {
            if (values != null && values.Count > 0)
            {
                string value = string.Empty;
                // Words are joined by a space, except in zh-CN, zh-TW and ja-JP, where they are
                // run together. For example, ["Open", "File"] gives "Open File", or "OpenFile" in
                // those cultures. Null or empty lists give an empty string.
                string flag = " ";

                string currentCulture = UserConfig.Instance.CurrentCulture;

                if (currentCulture == "zh-CN" || currentCulture == "zh-TW" || currentCulture == "ja-JP")
                {
                    flag = string.Empty;
                }

                for (int i = 0; i < values.Count; i++)
                {
                    if (i == 0)
                    {
                        value += values[i];
                    }
                    else
                    {
                        value += flag + values[i];
                    }
                }
                return value;
            }
            return string.Empty;
        }
    }


    public class LanguageResource
    {
        private ResourceDictionary _LanguageResource { get; set; }

        /// <summary>
        /// Returns the key itself when there is no dictionary, the key is absent, or its value is
        /// not a string, so a missing translation shows the key text instead of throwing.
        /// </summary>
        public string this[string key]
        {
            get
            {
                if (_LanguageResource != null && _LanguageResource.Contains(key))
                {
                    var strValue = _LanguageResource[key] as string;
                    if (strValue != null) return strValue;
                }
                return key;
            }
        }

        public LanguageResource(ResourceDictionary rd)
        {
            this._LanguageResource = rd;
        }
    }
}
