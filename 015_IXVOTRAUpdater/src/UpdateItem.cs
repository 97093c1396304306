using System.Collections.Generic;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// One line of the update list: a component, its version texts, the packages offered for it
    /// and the updater that installs the chosen one.
    /// </summary>
    public class UpdateItem
    {
        public string Name { get; private set; }

        /// <summary>whether the item can be updated (the program: its package holds a readable program; others: packages are offered)</summary>
        public bool Status { get; private set; }

        public string NewVersionText { get; private set; } = string.Empty;

        public string OldVersionText { get; private set; } = string.Empty;

        public List<IVersionInfo> VersionInfos { get; private set; } = new List<IVersionInfo>();

        public IUpdater Updater { get; private set; }

        /// <summary>set for a module that may not be upgraded; its updater then only reads the module's SPRC</summary>
        public bool IsForbidUpgrade { get; private set; }

        public string ForbidUpgradeSN { get; private set; } = string.Empty;

        public UpdateItem(string name, bool status, string newVersionText, string oldVersionText, IUpdater updater)
        {
            Name = name;
            Status = status;
            NewVersionText = newVersionText;
            OldVersionText = oldVersionText;
            Updater = updater;
        }

        /// <summary>a device: its current version as displayed and the packages offered for it</summary>
        public UpdateItem(string name, string displayText, List<IVersionInfo> versionInfos, IUpdater updater)
        {
            Name = name;
            OldVersionText = displayText;
            VersionInfos = versionInfos;
            Status = versionInfos.Count > 0;
            Updater = updater;
        }

        public void SetForbidUpgrade(string sn)
        {
            IsForbidUpgrade = true;
            ForbidUpgradeSN = sn;
        }
    }
}
