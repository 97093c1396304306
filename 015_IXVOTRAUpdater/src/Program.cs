using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using IXVOTRA.Updater.Config;
using IXVOTRA.Updater.Helper;
using Obdalio.Log;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// IXVOTRA.Updater.exe "DeployRoot=...;HostApp=...;ControllerHardware=...;Controller=...;
    /// Theme=...;Language=...;IsLiquidControl=...;ModuleVersion=...;ModuleType=...;ModuleSN=...;"
    /// as the remote's update command starts it from the unpacked package
    /// (&lt;package&gt;/IXVOTRA.Updater/), the program and firmware lying in &lt;package&gt;/assets.
    /// Lists what the package updates, then installs each item's package (a device: the first one
    /// offered, with firmware matching the newest) one after the other.
    /// </summary>
    public static class Program
    {
        /// <summary>the pressure module types the updater flashes</summary>
        private static readonly BoardPMType[] _ModuleTypes = { BoardPMType.PMH, BoardPMType.PML, BoardPMType.ExtA, BoardPMType.ATM };

        [STAThread]
        public static int Main(string[] args)
        {
            var arguments = Load(string.Join(" ", args), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "assets"));
            LoadLanguage(arguments);
            PlatformManager.LoadExternalAssemblies();
            PlatformManager.Initialize();

            ProgramUpdater.AnalysisVersion(arguments);
            ControllerUpdater.AnalysisVersion(arguments);
            foreach (var moduleType in _ModuleTypes)
                PressureModuleUpdater.AnalysisVersion(arguments, moduleType);
            ElectricalModuleUpdater.AnalysisVersion(arguments);

            bool result = true;
            foreach (var item in UpgradeFirmwareConfig.Instance.updateItems)
            {
                if (!item.Status)
                    continue;
                if (item.VersionInfos.Count > 0)
                    item.Updater.UpgradeFilePath = item.VersionInfos[0].Path;
                bool updated = item.Updater.Execute(Info, Progress);
                LogHelper.Info($"{item.Name} {item.ForbidUpgradeSN} {(item.Updater as PressureModuleUpdater)?.SPRC}: {(updated ? "updated" : "not updated")}");
                result &= updated;
            }
            PlatformManager.Unitialize();
            return result ? 0 : 1;
        }

        /// <summary>the launch text's key=value pairs; sets UpgradeFirmwareConfig from them and the package's assets folder</summary>
        public static Dictionary<string, string> Load(string launchText, string assetsPath)
        {
            var arguments = CommonHelper.ParseKeyValuePairFromText(launchText, ';');
            UpgradeFirmwareConfig.Instance.Load(assetsPath, arguments);
            return arguments;
        }

        /// <summary>the item names and step texts: the language the launch names (resources/languages beside the updater, else the built-in English)</summary>
        private static void LoadLanguage(Dictionary<string, string> arguments)
        {
            var application = new Application();
            if (arguments.TryGetValue("Language", out string? language))
                UserConfig.Instance.CurrentCulture = language;
            application.Resources.MergedDictionaries.Add(LanguageHelper.GetFileResource(ResourceType.Language, UserConfig.Instance.CurrentCulture + ".xaml"));
            LanguageHelper.GetCurrentLanguageResource();
        }

        private static void Info(UpgradeComponentType componentType, string languageKey, string id)
        {
            LogHelper.Info($"{componentType}: {LanguageHelper.LanguageResource[languageKey]} {id}");
        }

        private static double Progress(double maximum, double value)
        {
            double percent = maximum > 0 ? value / maximum * 100 : 0;
            Console.WriteLine($"{percent:F0}%");
            return percent;
        }
    }
}
