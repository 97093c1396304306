/*
 * Gathers product information and starts an external updater process in the background, passing it
 * one semicolon-separated string of key=value pairs. Update_StartUpgrade blocks re-entry with
 * b_IsStartUpgrade, builds the string on a worker task and hands it to StartUpgrade. Three helpers
 * work on the user upgrade package folder: DeleteOldUpdatePackage clears it, BackupUpdatePackage
 * copies a package into it as a zip, and ExtractToCurrentFolder unzips it there. These helpers
 * share _ExtractCancelTokenSource and report progress through GetExtractPercent. Each one catches
 * its own exceptions, logs a warning and returns false or an empty string instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.Core;
using Obdalio.Log;
using Obdalio.Protocols.Scpi;
using IXVOTRA.Common;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Electrical;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote.Instruction;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        static SCPI s_SCPIEntity = null;
        static string[] mfc_Pwds = new string[] { "<manufacturer-password-1>", "<manufacturer-password-2>" };
        static string[] user_Pwds = new string[] { "<user-password>" };
        static System.Timers.Timer s_ControllerSampleTimer = null;
        static System.Timers.Timer s_UploadTimer = null;
        /// <summary>
        /// GetExtractPercent writes the latest rounded progress value here, from 0 to 100 while
        /// readLength does not exceed allLength.
        /// </summary>
        static double d_ExtractPercentage = 0;
        /// <summary>
        /// BackupUpdatePackage removes the asterisk to get the ".mpcupdate" extension, which it
        /// swaps for ".zip".
        /// </summary>
        static string str_UpgradePackageSuffixName = "*.mpcupdate";
        static string str_ZipPassword = "<zip-password>";
        /// <summary>
        /// Set to true when extraction begins and set back to false on failure, so it remains true
        /// after a successful unzip.
        /// </summary>
        static bool b_IsUnzip = false;
        static bool b_IsStartExtract = false;
        static bool b_IsStartUpgrade = false;
        /// <summary>
        /// The delete, copy and unzip helpers all receive this one source, so cancelling it stops
        /// whichever step is running.
        /// </summary>
        static CancellationTokenSource _ExtractCancelTokenSource = new CancellationTokenSource();
        #region  Software Upgrade Command

        /// <summary>
        /// Collects the product information and starts the updater in the background.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static CommandResponse Update_StartUpgrade(CommandRequest request)
        {
            // A request that arrives while the worker task is still running gets success without
            // starting a second updater.
            if (b_IsStartUpgrade)
            {
                return CommandResponse.Success;
            }
            // The flag is set before Task.Run so that the guard above takes effect at once, not
            // when the task starts.
            b_IsStartUpgrade = true;
            Task.Run(() =>
            {
                try
                {
                    // If no product info is returned, no updater is started, but the finally block
                    // still clears the flag.
                    IXVOTRA.NngComm.BusinessModel.SysData.NngProductInfo productInfo = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
                    if (productInfo != null)
                    {
                        // Goes three levels up from the base directory, e.g. "C:\App\a\b\c\"
                        // becomes "C:\App\", keeping the trailing backslash.
                        var deployRoot = "DeployRoot=" + new DirectoryInfo(string.Format(@"{0}..\..\..\", AppDomain.CurrentDomain.BaseDirectory)).FullName + ";";
                        var hostApp = "HostApp=" + productInfo.Host.FirmwareVersion + ";";
                        var ControllerHardware = "ControllerHardware=" + productInfo.Controller.HardWareVersion + ";";
                        var controller = "Controller=" + productInfo.Controller.FirmwareVersion + ";";
                        string ModuleVersion = string.Empty;
                        string ModuleType = string.Empty;
                        string ModuleSN = string.Empty;
                        // The last module gets no trailing comma, so versions "1.0" and "2.0" give
                        // "1.0,2.0". With no modules, the value is empty, as in "ModuleVersion=;".
                        for (int i = 0; i < productInfo.Modules.Count; i++)
                        {
                            if (i == (productInfo.Modules.Count - 1))
                            {
                                ModuleVersion = ModuleVersion + productInfo.Modules[i].Version;
                                ModuleType = ModuleType + productInfo.Modules[i].PMType.ToString();
                                ModuleSN = ModuleSN + productInfo.Modules[i].SN;
                            }
                            else
                            {
                                ModuleVersion = ModuleVersion + productInfo.Modules[i].Version + ",";
                                ModuleType = ModuleType + productInfo.Modules[i].PMType.ToString() + ",";
                                ModuleSN = ModuleSN + productInfo.Modules[i].SN + ",";
                            }
                        }

                        ModuleVersion = "ModuleVersion=" + ModuleVersion + ";";
                        ModuleType = "ModuleType=" + ModuleType + ";";
                        ModuleSN = "ModuleSN=" + ModuleSN + ";";
                        // The electrical modules go as the four EM_ keys the updater reads, comma-joined like the modules.
                        var electricals = productInfo.Electricals ?? new List<IXVOTRA.NngComm.BusinessModel.SysData.NngProductElectrical>();
                        var emFirmwareVersion = "EM_FirmwareVersion=" + string.Join(",", electricals.Select(e => e.FirmwareVersion)) + ";";
                        var emHardwareVersion = "EM_HardwareVersion=" + string.Join(",", electricals.Select(e => e.HardWareVersion)) + ";";
                        var emSN = "EM_SN=" + string.Join(",", electricals.Select(e => e.SN)) + ";";
                        var emPortName = "EM_PortName=" + string.Join(",", electricals.Select(e => e.PortName)) + ";";

                        var Theme = "Theme=" + NngClient.API.PersonalizationAPI.GetTheme().ToString() + ";";
                        var Language = "Language=" + NngClient.API.SystemAPI.GetCurrentLanguage() + ";";
                        var IsLiquidControl = "IsLiquidControl=" + NngClient.API.ControllerAPI.IsLiquidControl.ToString() + ";";
                        // Every pair already ends in ";", so the joined string reads
                        // "DeployRoot=...;HostApp=...;" and so on, and it becomes the process
                        // arguments unchanged.
                        var parameter = new StringBuilder()
                            .Append(deployRoot)
                            .Append(hostApp)
                            .Append(ControllerHardware)
                            .Append(controller)
                            .Append(Theme)
                            .Append(Language)
                            .Append(IsLiquidControl)
                            .Append(ModuleVersion)
                            .Append(ModuleType)
                            .Append(ModuleSN)
                            .Append(emFirmwareVersion)
                            .Append(emHardwareVersion)
                            .Append(emSN)
                            .Append(emPortName)
                            .ToString();

                        // The user upgrade package folder is used as the updater's base directory,
                        // and the exe is looked for in its IXVOTRA.Updater subfolder.
                        StartUpgrade(ConfigDefine.UserUpgradePackage, parameter);
                    }
                }
                catch (Exception ex)
                {
                    // Failures from the API calls or from building the string are only logged,
                    // because the command has already returned success.
                    LogHelper.Warn("Exception =" + ex.Message);
                }
                finally
                {
                    // Clearing the flag here allows a later request to start again, whether or not
                    // the updater was launched.
                    b_IsStartUpgrade = false;
                    LogHelper.Info("StartUpgradeProgram end ");
                }
            });
            // Returns before the worker task finishes, so success only means the task was queued.
            return CommandResponse.Success;
        }

        /// <summary>
        /// delete all of the directories and files in the user upgrade package folder,
        /// or create the folder when it does not exist
        /// </summary>
        /// <returns></returns>
        static bool DeleteOldUpdatePackage()
        {
            try
            {
                if (Directory.Exists(ConfigDefine.UserUpgradePackage))
                {
                    // The folder's total size is the denominator for deletion progress, which is
                    // reported through GetExtractPercent.
                    double dbAllLength = FileSysHelper.GetDirectorySize(ConfigDefine.UserUpgradePackage);
                    double dbExtractedLength = 0;
                    // The ref value collects the amount processed so far. A false result from the
                    // delete is passed straight back to the caller.
                    bool bolDeleteResult = FileSysHelper.DirectoryDelete(ConfigDefine.UserUpgradePackage, dbAllLength, ref dbExtractedLength, GetExtractPercent, _ExtractCancelTokenSource);
                    if (!bolDeleteResult)
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing folder is created so that the later copy and unzip have a target.
                    Directory.CreateDirectory(ConfigDefine.UserUpgradePackage);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// back up upgrade package to the user upgrade package folder for unzip
        /// </summary>
        /// <returns></returns>
        static string BackupUpdatePackage(string upgradePackagePath)
        {
            // If upgradePackagePath is empty, the copy target stays the folder path itself.
            string localZipPath = ConfigDefine.UserUpgradePackage;
            try
            {
                if (!string.IsNullOrEmpty(upgradePackagePath))
                {
                    // For example, "D:\pkg\v2.mpcupdate" becomes "<UserUpgradePackage>\v2.zip";
                    // Replace changes every ".mpcupdate" anywhere in the file name.
                    localZipPath = Path.Combine(localZipPath, Path.GetFileName(upgradePackagePath).Replace(str_UpgradePackageSuffixName.Replace("*", ""), ".zip"));
                }
                // An empty return value tells the caller that the copy failed or threw.
                bool bolCopyResult = FileSysHelper.FileCopy(upgradePackagePath, localZipPath, GetExtractPercent, _ExtractCancelTokenSource);
                if (!bolCopyResult)
                {
                    localZipPath = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                localZipPath = string.Empty;
            }
            return localZipPath;
        }

        /// <summary>
        /// unzip the upgrade package to the user upgrade package folder
        /// </summary>
        /// <returns></returns>
        static bool ExtractToCurrentFolder(string zipFullPath)
        {
            try
            {
                b_IsUnzip = true;
                // Extracts into the same folder that holds the copied zip, using the package
                // password and the shared cancellation source.
                bool bolUnzipResult = ZipHelper.UnZipWithPercent(zipFullPath, ConfigDefine.UserUpgradePackage, str_ZipPassword, true, GetExtractPercent, _ExtractCancelTokenSource);
                if (!bolUnzipResult)
                {
                    b_IsUnzip = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Warn(ex.Message);
                b_IsUnzip = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Start and Execute the IXVOTRA Upgrade
        /// </summary>
        /// <param name="UpgradeExePath">the IXVOTRA upgrade exe path</param>
        static void StartUpgrade(string UpgradeExePath, string parameter)
        {
            try
            {
                // Added directly to UpgradeExePath, so "C:\Pkg" gives
                // "C:\Pkg\IXVOTRA.Updater\IXVOTRA.Updater.exe".
                var upgradeName = "\\IXVOTRA.Updater\\IXVOTRA.Updater.exe";

                Process process = new Process();
                 process.StartInfo.UseShellExecute = false;       //是否使用操作系统shell启动
                 process.StartInfo.FileName =  UpgradeExePath + upgradeName;
                 process.StartInfo.Arguments = parameter; //参数
                 process.StartInfo.WorkingDirectory = UpgradeExePath;       // 设置程序用到的工作文件目录
                 process.StartInfo.CreateNoWindow = true;
               
                // Output redirection needs UseShellExecute to be false, as set above.
                // BeginOutputReadLine then reads the output asynchronously.
                process.StartInfo.RedirectStandardOutput = true;
                // The process is not waited on; this method returns as soon as it has been started
                // and logged.
                bool bolStartProcess = process.Start();
                process.BeginOutputReadLine();
                LogHelper.Info("FileName =" + process.StartInfo.FileName);
                LogHelper.Info("Arguments =" + process.StartInfo.Arguments);
            }
            catch (Exception ex)
            {
                // Launch failures are logged and not rethrown, so the caller's finally block still
                // runs and clears the upgrade flag.
                LogHelper.Info("Exception =" + ex.Message);
            }
            LogHelper.Info("StartUpgrade end ");
        }

        /// <summary>
        /// Used as the progress callback for delete, copy and unzip. For example, allLength 200 and
        /// readLength 50 give 25.
        /// </summary>
        static double GetExtractPercent(double allLength, double readLength)
        {
            double percent = (readLength / allLength) * 100;
            // Math.Round uses banker's rounding, so 12.5 becomes 12. If allLength is zero, the
            // result is NaN or infinity, and that value is stored.
            percent = Math.Round(percent);
            d_ExtractPercentage = percent;
            return percent;
        }
        #endregion
    }
}
