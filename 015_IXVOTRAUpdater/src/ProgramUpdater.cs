/*
 * Applies a staged software update by copying folders from an update root over the deployed
 * installation. It first backs up the current program into a numbered recovery folder. The
 * constructor derives every source and target path. Execute then handles program, resources,
 * tools, config and data in that order, skipping any staging folder that is missing or empty and
 * reporting each stage through the info and progress delegates. Recovery folders are named with a
 * five-digit index and a version token. MoveCurrentProramToRecover uses the highest index to pick
 * the next one or wrap back to the start. AnalysisVersion adds this updater to the shared update
 * list when the arguments ask for a host update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXVOTRA.Common;
using IXVOTRA.Updater.Helper;
using Obdalio.Log;

namespace IXVOTRA.Updater
{
    public class ProgramUpdater : IUpdater
    {
        public const string FOLDER_PROGRAM_NAME = "program";
        public const string FOLDER_RESOURCES_NAME = "resources";
        public const string FOLDER_TOOLS_NAME = "tools";
        public const string FOLDER_CONFIG_NAME = "config";
        public const string FOLDER_BOOT_NAME = "boot";
        public const string FOLDER_CURRENT_NAME = "current";
        public const string FOLDER_RECVOVER_NAME = "recover";
        public const string FOLDER_DATA_NAME = "Data";

        public string ProgramPath { get; private set; }

        public string ResourcesPath { get; private set; }

        public string ToolsPath { get; private set; }

        public string ConfigPath { get; private set; }

        public string BootPath { get; private set; }

        public string CurrentDirPath { get; private set; }

        public string RecoveryDirPath { get; private set; }

        public string DataPath { get; private set; }

        public string UpdatingProgramPath { get; private set; }

        public string UpdatingResourcesPath { get; private set; }

        public string UpdatingToolsPath { get; private set; }

        public string UpdatingConfigPath { get; private set; }

        public string UpdatingBootPath { get; private set; }

        public string UpdatingDataPath { get; private set; }

        public string UpgradeFilePath { get; set; } = string.Empty;

        public ProgramUpdater(string deployRootPath, string updatingRootPath)
        {            
            // Deploy paths are built by plain concatenation, so deployRootPath must end with a
            // directory separator: "C:\app\" gives "C:\app\program", but "C:\app" gives
            // "C:\appprogram".
            ProgramPath = deployRootPath + FOLDER_PROGRAM_NAME;
            ResourcesPath = deployRootPath + FOLDER_RESOURCES_NAME;
            ToolsPath = deployRootPath + FOLDER_TOOLS_NAME;
            ConfigPath = deployRootPath + FOLDER_CONFIG_NAME;
            BootPath = deployRootPath + FOLDER_BOOT_NAME;
            // The current and recover folders sit inside the program folder, not directly under
            // the deploy root.
            CurrentDirPath = Path.Combine(ProgramPath, ProgramUpdater.FOLDER_CURRENT_NAME);
            RecoveryDirPath = Path.Combine(ProgramPath, ProgramUpdater.FOLDER_RECVOVER_NAME);
            DataPath = deployRootPath + FOLDER_DATA_NAME;

            // Staging paths use Path.Combine, so updatingRootPath needs no trailing separator.
            UpdatingProgramPath = Path.Combine(updatingRootPath, FOLDER_PROGRAM_NAME);
            UpdatingBootPath = Path.Combine(updatingRootPath, FOLDER_BOOT_NAME);
            UpdatingResourcesPath = Path.Combine(updatingRootPath, FOLDER_RESOURCES_NAME);
            UpdatingToolsPath = Path.Combine(updatingRootPath, FOLDER_TOOLS_NAME);
            UpdatingConfigPath = Path.Combine(updatingRootPath, FOLDER_CONFIG_NAME);
            UpdatingDataPath = Path.Combine(updatingRootPath, FOLDER_DATA_NAME);
        }

        public bool Execute(UpdateInfoDelegate updateInfo, UpdateProgressDelegate updateProgress)
        {
            if(Directory.Exists(UpdatingProgramPath) && Directory.GetFileSystemEntries(UpdatingProgramPath).Length > 0)
            {
                updateInfo.Invoke(UpgradeComponentType.Program, "LAN_BackingUpSW", string.Empty);
                // The backup runs before the copy, so the previous program is kept in recover if
                // the copy fails. Execute then returns false and skips the later folders.
                MoveCurrentProramToRecover();
                updateInfo.Invoke(UpgradeComponentType.Program, "LAN_UpgradeMainSW", string.Empty);
                if (!CopyUpdatingProgramToCurrent(UpdatingProgramPath, CurrentDirPath, updateProgress))
                    return false;
            }

            if (Directory.Exists(UpdatingResourcesPath) && Directory.GetFileSystemEntries(UpdatingResourcesPath).Length > 0)
            {
                updateInfo.Invoke(UpgradeComponentType.Program, "LAN_UpgradeResorce", string.Empty);
                if (!CopyUpdatingProgramToCurrent(UpdatingResourcesPath, ResourcesPath, updateProgress))
                    return false;
            }

            if (Directory.Exists(UpdatingToolsPath) && Directory.GetFileSystemEntries(UpdatingToolsPath).Length > 0)
            {
                updateInfo.Invoke(UpgradeComponentType.Program, "LAN_UpgradeTools", string.Empty);
                // The result of this copy is ignored, so a failed tools copy does not stop the
                // remaining steps.
                CopyUpdatingProgramToCurrent(UpdatingToolsPath, ToolsPath, updateProgress);
            }

            if (Directory.Exists(UpdatingConfigPath) && Directory.GetFileSystemEntries(UpdatingConfigPath).Length > 0)
            {
                updateInfo.Invoke(UpgradeComponentType.Program, "LAN_UpgradeConfig", string.Empty);
                if (!CopyUpdatingProgramToCurrent(UpdatingConfigPath, ConfigPath, updateProgress))
                    return false;
            }

            if (Directory.Exists(UpdatingDataPath) && Directory.GetFileSystemEntries(UpdatingDataPath).Length > 0)
            {
                updateInfo.Invoke(UpgradeComponentType.Program, "LAN_UpgradeConfig", string.Empty);
                if (!CopyUpdatingProgramToCurrent(UpdatingDataPath, DataPath, updateProgress))
                    return false;
            }

            return true;
        }

        private void MoveCurrentProramToRecover()
        {            
            string maxIndexFolderName, version;
            // Example: with 00003_v1 and 00007_v2 in recover and MaxRecoverCount 10, maxIndex is 7
            // and the backup goes to 00008_v2. With MaxRecoverCount 5, the wrap branch runs and
            // the backup becomes 00001_v2.
            var maxIndex = GetRecoverMaxIndex(out maxIndexFolderName,out  version);
            if (maxIndex >= Config.UpdateConfig.Instance.MaxRecoverCount)
            {
                // On wrap, Delete is called with the recovery root and the highest-index folder.
                // That folder is then renamed to prefix 00000 with its version, and counting
                // restarts at 0.
                Helper.DirectoryHelper.Delete(RecoveryDirPath, maxIndexFolderName);
                var newIndexFolderName = FormatPrefixText(0) + "_" + version;
                Helper.DirectoryHelper.Move(Path.Combine(RecoveryDirPath, maxIndexFolderName), Path.Combine(RecoveryDirPath, newIndexFolderName));
                maxIndex = 0;               
            }
            maxIndex++;
            // The new backup takes the version token of the highest existing folder, or v1 when
            // none is found; no version is read from the program being moved.
            var destPath = Path.Combine(RecoveryDirPath, FormatPrefixText(maxIndex) + "_" + version);
            LogHelper.Info($"CurrentDirPath={CurrentDirPath}, destPath={destPath} maxindex={maxIndex}");
            try
            {               
                Helper.DirectoryHelper.Move(CurrentDirPath, destPath);
            }
            catch(Exception ex)
            {
                //Create recovery folder failed, ignore it anyway to continue the update process.
                LogHelper.Info(ex.ToString());
            }

            LogHelper.Info("move complete soruce=" + CurrentDirPath);
        }

        /// <summary>
        /// Scans recover for folders named index_version and returns the largest numeric index,
        /// with that folder's path and version token. Names without an underscore, or with a first
        /// token that is not a number, are skipped. On a tie the first folder found keeps the slot,
        /// because the comparison is strict.
        /// </summary>
        private UInt16 GetRecoverMaxIndex(out string maxIndexFolderName, out string versionName)
        {
            UInt16 maxIndex = 0;
            maxIndexFolderName = string.Empty;
            // Index 0 never beats the starting value, so a lone 00000_v3 leaves versionName as v1
            // and the folder name empty.
            versionName = "v1";

            LogHelper.Info("GetRecoverMaxIndex");
            if (Directory.Exists(RecoveryDirPath))
            {
                var dirList = Directory.GetDirectories(RecoveryDirPath);
                if (dirList.Length == 0)
                {
                    versionName = "v1"; 
                    // An empty recover folder reports the name "0" and a missing one reports an
                    // empty name; both return index 0.
                    maxIndexFolderName = "0";
                    return 0;
                }

                for (int i = 0; i < dirList.Length ; i ++)
                {
                    // Only the folder name is split, so an underscore in a parent directory does
                    // not shift the tokens.
                    var token = Path.GetFileName(dirList[i]).Split('_', StringSplitOptions.None);
                    if (token == null || token.Length < 2)
                        continue;

                    UInt16 val;
                    if (UInt16.TryParse(Path.GetFileName(token[0]), out val))
                    {
                        if (maxIndex < val)
                        {
                            maxIndex = val;
                            // Directory.GetDirectories returns the path together with the searched
                            // directory, not the bare folder name.
                            maxIndexFolderName = dirList[i];
                            versionName = token[1];
                        }
                    }                                        
                }                
            }
            else
            {
                // Creating the folder here gives the later Move an existing parent to move into.
                Directory.CreateDirectory(RecoveryDirPath);
                maxIndex = 0;
            }
            return maxIndex;
        }

        private bool CopyUpdatingProgramToCurrent(string srcPath, string targetPath, UpdateProgressDelegate updateProgress)
        {
            LogHelper.Info("CopyUpdatingProgramToCurrent srcProgramPath=" + srcPath + " ");
            // The total size lets the copy helper report progress as a share of the whole folder;
            // the helper adds to copiedDirSize through ref.
            var srcDirSize = FileSysHelper.GetDirectorySize(srcPath);
            double copiedDirSize = 0;

            try
            {
                FileSysHelper.CopyDirectory(srcPath, targetPath, true, true, srcDirSize, ref copiedDirSize, updateProgress.Invoke);
                return true;
            }
            catch (Exception ex)
            {
                // Any copy exception becomes false, which makes Execute stop the update.
                LogHelper.Warn("CopyUpdatingProgramToCurrent failde," + ex.Message + " ");
                return false;
            }            
        }

        private static string FormatPrefixText(UInt16 prefix)
        {
            // Five zero-padded digits fit every UInt16 value up to 65535, so names sort in index
            // order; 7 gives 00007.
            return prefix.ToString("00000");
        }

        /// <summary>
        /// Adds a main-program update item only when the arguments contain "HostApp". The installed
        /// version shows as "---" when the version of program/IXVOTRA.exe in the update host path
        /// cannot be read.
        /// </summary>
        public static void AnalysisVersion(Dictionary<string, string> args)
        {
            string hostAppVersion;
            if (args.TryGetValue("HostApp", out hostAppVersion))
            {
                var version = Helper.CommonHelper.GetFileVersion(Path.Combine(Config.UpgradeFirmwareConfig.Instance.UpdateHostPath, "program/IXVOTRA.exe"));
                // status is true only when a version could be read, and it chooses between the two
                // version texts.
                var status = string.IsNullOrEmpty(version) ? false : true;
                // A null argument value shows as an empty new version.
                var newVersionText = hostAppVersion ?? string.Empty;
                var oldVersionText = status ? "IXVOTRA V" + version : "---";
                IUpdater host = new ProgramUpdater(Config.UpgradeFirmwareConfig.Instance.DeployRootPath, Config.UpgradeFirmwareConfig.Instance.UpdateHostPath);
                var updateItem = new UpdateItem(Configuration.LanguageHelper.LanguageResource["LAN_MainProgram"], status, newVersionText, oldVersionText, host);
                // Each call appends a new item to the shared list, and nothing here checks for an
                // existing one.
                Config.UpgradeFirmwareConfig.Instance.updateItems.Add(updateItem);
            }
        }
    }
}
