/*
 * Tests configuration loading and saving against process-wide managers. The user-settings and
 * licence tests point ConfigDefine's folders at fresh temporary directories and restore them in
 * finally blocks. For user settings, the in-memory caches are emptied by reflection to act as a
 * restart, so values must come back from disk. The Config collection keeps these tests from
 * running beside anything else, since they change shared paths.
 */
using IXVOTRA.BLL.AuthoriaztionManager;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using System.Reflection;
using Xunit;

namespace IXVOTRA.Tests.Config
{
    /// <summary>Config tests move the process-wide config folders, so nothing else runs beside them.</summary>
    [CollectionDefinition("Config", DisableParallelization = true)]
    public class ConfigCollection
    {
    }

    [Collection("Config")]
    public class ConfigTests
    {
        [Fact]
        public void ShippedManufacturerFilesAreReadFromWhereConfigDefineLooks()
        {
            MfrConfigManager.LoadProduct();

            // Relies on the manufacturer files shipped with the repository, read from the default
            // folders.
            Assert.Equal("00000001", MfrConfigManager.GetProductInfoConfig().SN);
            Assert.Equal(PressureMedium.Gas, MfrConfigManager.GetCommonBoardFeatureConfig().Medium);
        }

        [Fact]
        public void UserSettingSavedIsReadBackAfterReload()
        {
            string custom = ConfigDefine.ConfigPath_Current_User_Custom, dflt = ConfigDefine.ConfigPath_Current_User_Default;
            string root = Path.Combine(Path.GetTempPath(), "ixv_user_" + Guid.NewGuid().ToString("N"));
            ConfigDefine.ConfigPath_Current_User_Custom = Path.Combine(root, "Custom");
            ConfigDefine.ConfigPath_Current_User_Default = Path.Combine(root, "Default");
            try
            {
                ClearUserConfigs();
                UserConfigManager.SetCloudServiceConfig(new CloudServiceConfig { Enable = true, GroupName = "G1", TenantName = "T1" });

                // Emptying the caches means LoadConfig can only return what SetCloudServiceConfig
                // wrote to the temporary folders.
                ClearUserConfigs(); // a restart: nothing in memory
                UserConfigManager.LoadConfig();

                var config = UserConfigManager.GetCloudServiceConfig();
                Assert.True(config.Enable);
                Assert.Equal("T1", config.TenantName);
            }
            finally
            {
                ConfigDefine.ConfigPath_Current_User_Custom = custom;
                ConfigDefine.ConfigPath_Current_User_Default = dflt;
                // Clearing and reloading after the paths are restored brings the real settings
                // back into memory for later tests.
                ClearUserConfigs();
                UserConfigManager.LoadConfig();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void LicencePromptsBeforeExpiryAndAsksForTheCodeAfterIt()
        {
            string mfr = ConfigDefine.ConfigPath_Current_Mfr;
            string root = Path.Combine(Path.GetTempPath(), "ixv_mfr_" + Guid.NewGuid().ToString("N"));
            ConfigDefine.ConfigPath_Current_Mfr = root;
            // Entity is a single shared instance, so its Enable flag and dates are reset in
            // finally.
            var manager = AuthorizationExpirationManager.Entity;
            try
            {
                manager.Enable = true;
                manager.ResetAllDate();

                // 30 days ahead gives no prompt. 3 days ahead prompts without a code, and a date
                // already past prompts and also asks for the code.
                manager.SetDateByNumber(0, DateTime.Today.AddDays(30));
                Assert.False(manager.isNeedPrompt);

                manager.SetDateByNumber(0, DateTime.Today.AddDays(3));
                Assert.True(manager.isNeedPrompt);
                Assert.False(manager.IsNeedPassword);

                manager.SetDateByNumber(0, DateTime.Today.AddDays(-1));
                Assert.True(manager.isNeedPrompt);
                Assert.True(manager.IsNeedPassword);

                // the accepted code marks the reached date authorised
                manager.AuthorizePromptDate();
                Assert.False(manager.IsNeedPassword);
            }
            finally
            {
                manager.ResetAllDate();
                manager.Enable = false;
                ConfigDefine.ConfigPath_Current_Mfr = mfr;
                Directory.Delete(root, true);
            }
        }

        private static void ClearUserConfigs()
        {
            foreach (var name in new[] { "_UserConfigs_Custom", "_UserConfigs_Default" })
            {
                // Reads the private static caches by name. If either field is renamed, GetField
                // returns null and the call throws.
                var configs = (Dictionary<string, SettingCollections>)typeof(UserConfigManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                configs.Clear();
            }
        }
    }
}
