/*
 * Looks up an installed product in the 32-bit uninstall registry view and reads its version and
 * product code. It also installs a bundled tool by copying its folder into Program Files and
 * running the install batch from the copy. Removal runs msiexec and then deletes a leftover
 * registry key through a command line. Each step logs its outcome, and exceptions inside the try
 * blocks are logged rather than returned, so callers see only side effects and the ref results.
 */
using IXVOTRA.Common;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using Obdalio.Log;


namespace IXVOTRA.Updater.Helper
{
    public class ElsaroHelper
    {
        /// <summary>
        /// Scans every uninstall subkey for an exact, case-sensitive DisplayName match. When
        /// several match, the last one visited sets the results. With no match, the ref arguments
        /// keep their incoming values.
        /// </summary>
        public static void GetProductCodeAndVersion(string displayName,
            ref string productCode, ref string displayVersion)
        {
            string key = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

            RegistryKey HKLM = Microsoft.Win32.Registry.LocalMachine;
            // Opening this key and listing its subkeys happen outside the try, so a failure here
            // propagates to the caller.
            RegistryKey Uninstall = HKLM.OpenSubKey(key, true);

            foreach (string SubKeyName in Uninstall.GetSubKeyNames())
            {
                RegistryKey Products = Uninstall.OpenSubKey(SubKeyName);

                try
                {
                    if (Products.GetValue("DisplayName") == null)
                    {
                        continue;
                    }

                    var DisPlayName = Products.GetValue("DisplayName").ToString();
                    if (string.Equals(DisPlayName,displayName))
                    {
                        string UrInstallString = Products.GetValue("UninstallString").ToString();
                        displayVersion = Products.GetValue("DisplayVersion").ToString();
                        // The product code is the text between the first pair of braces:
                        // "MsiExec.exe /X{ABC}" splits into "MsiExec.exe /X", "ABC" and "", giving
                        // "ABC". A string with no brace, or a missing value, throws; the exception
                        // is logged and the scan continues.
                        var prodCodes = UrInstallString.Split(new Char[] { '{', '}' });
                        productCode = prodCodes[1];
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
            }


        }
        
        public static void InstallProgram()
        {
            string programFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../assets\host\tools\ELSARO");
            // Define destination path
            string destinationFolder = @"C:\Program Files (x86)\ELSARO";
            string batchFilePath = Path.Combine(destinationFolder, @"Hi-Safe\elsaroFramework\Intall.bat");

            string batchFilePath2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"InstallElsaro.bat");
            try
            {
                // Check if the directory exists
                if (!Directory.Exists(programFolder))
                {
                    // Returning here skips the closing log line.
                    return;
                }

                // Any previous copy is deleted before copying, so the destination holds only the
                // bundled files.
                if (Directory.Exists(destinationFolder))
                    FileSysHelper.DirectoryDelete(destinationFolder);

                FileSysHelper.CopyDirectory(programFolder, destinationFolder, true, true);

                // Set up the process start info
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = batchFilePath,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                // Start the process
                using (Process process = Process.Start(psi))
                {
                    // Asynchronous reads keep both redirected pipes drained, so the batch cannot
                    // stall on a full output buffer while WaitForExit waits. The output itself is
                    // not stored.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();

                    // Wait for the process to exit
                    process.WaitForExit();

                    // Get the exit code
                    int exitCode = process.ExitCode;

                    LogHelper.Info($"InstallProgram - Batch file exited with code {exitCode}");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }


            // Reached after a successful install or after a logged exception.
            LogHelper.Info($"Install program. Program path = {programFolder}");
        }

        public static void UninstallProgram(string batchFilePath, string registryKeyPath, string productCode)
        {
            try
            {
                using (Process processUnistall = new Process())
                {
                    processUnistall.StartInfo.FileName = "msiexec.exe";
                    // The code is wrapped in braces and passed with /quiet and /norestart. The
                    // call waits for msiexec to exit before registry cleanup starts, and msiexec's
                    // exit code is not checked.
                    processUnistall.StartInfo.Arguments = @"/x {" + productCode + "} /quiet /norestart";
                    processUnistall.Start();
                    processUnistall.WaitForExit();
                }

                //自动清理注册表残余数据
                var str = "";
                // A null path becomes empty. Double quotes and percent signs are removed, so the
                // path cannot end the quoted REG argument or be expanded as a variable on the
                // command line.
                var safeKeyPath = (registryKeyPath ?? string.Empty).Replace("\"", string.Empty).Replace("%", string.Empty);
                var cmdStr = "REG DELETE \"" + safeKeyPath + "\"" + " /f";
                str = CommonMethod.executeCmd(cmdStr);
                LogHelper.Info($"Uninstall finish. Registry key path = " + registryKeyPath + ". Result = " + str);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
}
