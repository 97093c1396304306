using System.Collections.Generic;
using System.IO;

namespace IXVOTRA.Updater.Config
{
    /// <summary>
    /// What this run updates: the installation (DeployRoot from the launch arguments), the
    /// package's folders under its assets folder (host: program, resources, tools, config and Data
    /// of the program; controller, modules/&lt;loader&gt; and electrical: firmware images), whether the
    /// controller is the liquid one, and the update items found.
    /// </summary>
    public class UpgradeFirmwareConfig
    {
        public static UpgradeFirmwareConfig Instance { get; } = new UpgradeFirmwareConfig();

        public string DeployRootPath { get; private set; } = string.Empty;

        public string UpdateHostPath { get; private set; } = string.Empty;

        public string UpdateControllerPath { get; private set; } = string.Empty;

        public string UpdateModulesPath { get; private set; } = string.Empty;

        public string UpdateElectricalPath { get; private set; } = string.Empty;

        public bool IsLiquidControl { get; private set; }

        public List<UpdateItem> updateItems = new List<UpdateItem>();

        /// <summary>takes DeployRoot and IsLiquidControl from the launch arguments and the package folders from assetsPath</summary>
        public void Load(string assetsPath, Dictionary<string, string> args)
        {
            DeployRootPath = args.TryGetValue("DeployRoot", out string? deployRoot) ? deployRoot : string.Empty;
            IsLiquidControl = args.TryGetValue("IsLiquidControl", out string? isLiquid) && bool.TryParse(isLiquid, out bool value) && value;
            UpdateHostPath = Path.Combine(assetsPath, "host");
            UpdateControllerPath = Path.Combine(assetsPath, "controller");
            UpdateModulesPath = Path.Combine(assetsPath, "modules");
            UpdateElectricalPath = Path.Combine(assetsPath, "electrical");
            updateItems.Clear();
        }
    }
}
