/*
 * Runs an uninstall batch file through a hidden cmd.exe and waits for it to finish. It picks the
 * batch path under either the x86 or the plain Program Files folder by asking WMI whether any
 * processor reports a 64-bit address width.
 */
using System;
using System.IO;
using System.Management;
using System.Diagnostics;


namespace CMD2EXE
{
    class Program
    {
      
        static int Main(string[] args)
        {
            Process p = new Process();
            string strPath;

            ProcessStartInfo info = new ProcessStartInfo();

            //Detect OS and uninstall correct version
            if (DetectIf64bit())
            {
                //64bit
                strPath = @"C:\Program Files (x86)\ELSARO\Hi-Safe\elsaroFramework\Uninstall.bat";
            }
            else
            {
                //32bit
                strPath = @"C:\Program Files\ELSARO\Hi-Safe\elsaroFramework\Uninstall.bat";
            }




            info.FileName = "cmd.exe";
            // /C makes cmd run the command and then exit. The quotes keep the spaces in the path
            // intact, and @ stops cmd echoing the command.
            info.Arguments = "/C @\"" + strPath + "\"";
        
            info.CreateNoWindow = true;
            info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
            // This later assignment replaces Minimized, so the window style ends up Hidden.
            info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            p.StartInfo = info;
            p.Start();
            p.WaitForExit();
            // The batch file's exit code is not read, so 0 is returned whatever the batch did.
            return 0;
        }

        private static bool DetectIf64bit()
        {
            ConnectionOptions theConnection = new ConnectionOptions(); 
            ManagementScope aManagementScope = new ManagementScope(); 
            aManagementScope.Path = new ManagementPath(@"\\.\root\cimv2"); 
            aManagementScope.Connect(); 
            bool is64Bit;
            ObjectQuery anObjectQuery = new ObjectQuery("SELECT * FROM Win32_Processor"); 
            ManagementObjectSearcher anObjectSearcher = new ManagementObjectSearcher(aManagementScope, anObjectQuery); 
            is64Bit = false;
            
            foreach (ManagementObject managementObject in anObjectSearcher.Get())
            {
                // AddressWidth is compared as trimmed text. The first processor reporting "64"
                // ends the loop, and if no processors are returned the result stays false.
                if ((managementObject["AddressWidth"]).ToString().Trim() == "64")
                {                    
                    is64Bit = true;
                    break;
                }
            }

            return is64Bit;
        }

    }
}
