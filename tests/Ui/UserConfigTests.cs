using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Module;
using Xunit;

namespace IXVOTRA.Tests.Ui
{
    public class UserConfigTests
    {
        // The theme and the unit-conversion page chosen by the user are saved (006 DisplayViewModel,
        // PressureUnitConversionViewModel) and read back from the same file at the next start.
        [Fact]
        public void Save_WritesTheSettingsTheNextStartReads()
        {
            string before = File.Exists(UserConfig.FilePath) ? File.ReadAllText(UserConfig.FilePath) : null;
            try
            {
                UserConfig.Instance.Theme = ThemeType.Dark;
                UserConfig.Instance.BaseUnitId = 7;
                UserConfig.Instance.PressureUnitConvertInfos = new List<NngUnit> { new NngUnit { Id = 7, Name = "kPa" } };
                UserConfig.Instance.Save();

                var saved = JsonSerializerHelper.Deserialize<UserConfig>(File.ReadAllText(UserConfig.FilePath));
                Assert.Equal(ThemeType.Dark, saved.Theme);
                Assert.Equal(7, saved.BaseUnitId);
                Assert.Equal("kPa", Assert.Single(saved.PressureUnitConvertInfos).Name);
            }
            finally
            {
                if (before == null) File.Delete(UserConfig.FilePath);
                else File.WriteAllText(UserConfig.FilePath, before);
            }
        }

        // The start with no culture saved (006 AppInitializer.SettingsInitialize): the config beside the exe names
        // the font and font-size dictionaries, and the Localizations assembly holds them with en-US
        // (LanguageHelper.LoadDefaultResource, pack://application:,,,/Localizations;component/...).
        [Fact]
        public void Start_WithNoCultureSaved_FindsEnglishAndItsFontDictionaries()
        {
            ExCultureInfo culture = LanguageHelper.GetSystemCultureInfo(null);
            var names = new List<string>();
            using (var reader = new ResourceReader(Assembly.Load("Localizations").GetManifestResourceStream("Localizations.g.resources")))
                foreach (DictionaryEntry entry in reader) names.Add((string)entry.Key);
            Assert.Contains("language/en-us.baml", names);
            Assert.Contains(("font/" + culture.FontCode + ".baml").ToLowerInvariant(), names);
            Assert.Contains(("fontsize/" + culture.FontSize + ".baml").ToLowerInvariant(), names);
        }
    }
}
