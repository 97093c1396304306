/*
 * Static helpers used across the program: reading, writing, copying and hashing files, checking or
 * deleting folder trees, JSON and protobuf round-trips, listing USB serial ports through WMI,
 * starting and stopping Windows services, running a shell command, and converting pressure values
 * and trimming numbers. The methods share no state and can be called in any order.
 * GetStringByFileName, GeFileCheckSum, FileCopy, the two service methods and ProtobufDeserialize
 * catch exceptions and report failure as false, an empty string or default(T). GetCOMs wraps and
 * rethrows, and the remaining helpers let exceptions propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using Obdalio.Core;
using Unit = Obdalio.Core.PressureUnit;

namespace IXVOTRA.Common
{
    public static class CommonMethod
    {
        /// <summary>
        /// Native declaration of the Win32 flush call; SetLastError is set so that after a false
        /// return Marshal.GetLastWin32Error reports the cause.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FlushFileBuffers(IntPtr handel);

        /// <summary>
        /// Returns the whole file as text. When the parent directory is missing it only creates
        /// that directory and returns an empty string without opening any file. Otherwise the file
        /// is opened with FileShare.ReadWrite, so the read still succeeds while another handle has
        /// it open for writing.
        /// </summary>
        public static string ReadFile(String path)
        {
            if (Directory.Exists(Path.GetDirectoryName(path)) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                return String.Empty;
            }
            else
            {
                using FileStream fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
                using (StreamReader sr = new StreamReader(fs))
                {
                    string json = sr.ReadToEnd();
                    return json;
                }
            }
        }

        /// <summary>
        /// The parent directory is created first because File.Open does not create folders.
        /// FileMode.Create truncates an existing file, so afterwards it holds only msg.
        /// WriteThrough asks the OS to pass writes through its cache rather than holding them
        /// there.
        /// </summary>
        public static void WriteFile(String path, String msg)
        {
            if (Directory.Exists(Path.GetDirectoryName(path)) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            using (FileStream fs = File.Open(path, new FileStreamOptions()
            {
                Access = FileAccess.ReadWrite,
                Mode = FileMode.Create,
                Share = FileShare.ReadWrite,
                Options = FileOptions.WriteThrough
            }))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(msg);
                    // Pushes the StreamWriter's buffered characters into the FileStream before the
                    // two using blocks dispose it.
                    sw.Flush();
                }
            }
        }

        /// <summary>
        /// Deletes depth-first, handling subfolders first, then files, then the folder itself,
        /// because DirectoryInfo.Delete without the recursive flag fails on a folder that still has
        /// content. It returns false only when the folder does not exist; an IO error on any file
        /// or subfolder propagates, leaving whatever was already deleted gone.
        /// </summary>
        public static bool DeleteFolder(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo info = new DirectoryInfo(dirPath);
                DirectoryInfo[] directory = info.GetDirectories();
                for (int i = 0; i < directory.Length; i++)
                {
                    DeleteFolder(directory[i].FullName);
                }

                FileInfo[] files = info.GetFiles();
                foreach (var item in files)
                {
                    item.Delete();
                }

                info.Delete();
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 序列化

        /// <summary>
        /// json序列化 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string JsonSerialize<T>(T model)
        {
            // Uses Newtonsoft.Json default settings, so the same defaults must be in effect in
            // JsonDeserialize for a round-trip.
            return Newtonsoft.Json.JsonConvert.SerializeObject(model);
        }

        /// <summary>
        /// json反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(string json)
        {
            // Unlike ProtobufDeserialize, malformed JSON is not caught here; the Newtonsoft
            // exception reaches the caller.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// protobuf序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static byte[] ProtobufSerialize<T>(this T arg)
        {
            // Extension method on any T. The serializer writes into the memory stream, and the
            // stream is then rewound and its Length bytes are read back into an array of exactly
            // that size.
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, arg);

                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }

        }

        /// <summary>
        /// protobuf反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static T ProtobufDeserialize<T>(byte[] bytes)
        {
            // Any failure, including null input or bytes that do not decode as T, returns
            // default(T). A caller therefore cannot tell bad data from a message that really
            // decoded to the default.
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Position = 0;
                    var ms = ProtoBuf.Serializer.Deserialize<T>(stream);
                    return ms;
                }
            }
            catch
            {
                return default(T);
            }

        }
        #endregion

        /// <summary>
        /// 获取芯片通信类型
        /// </summary>
        public static List<COMInfo> GetCOMs()
        {
            // Builds the port list from two groups: WCH devices first, ordered by display name,
            // then CH340 and "Comm Port" devices, ordered by port name.
            List<COMInfo> result = new List<COMInfo>();
            try
            {
                List<COMInfo> list_CH31x = new List<COMInfo>();
                List<COMInfo> list_CH34x = new List<COMInfo>();
                // WMI returns every Plug and Play device; only names containing one of the three
                // markers in the condition below are kept.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_PnPEntity"))
                {
                    ManagementObjectCollection collection = searcher.Get();
                    foreach (ManagementBaseObject mb in collection)
                    {
                        if (mb != null && mb.Properties["Name"].Value != null && (
                            mb.Properties["Name"].Value.ToString().Contains("WCH USB-SERIAL") ||
                            mb.Properties["Name"].Value.ToString().Contains("USB-SERIAL CH340") ||
                            mb.Properties["Name"].Value.ToString().Contains("Comm Port"))
                            )
                        {
                            var property = mb.Properties["Name"].Value.ToString();

                            // A name with "WCH USB-SERIAL" goes to the first group; names matching
                            // "USB-SERIAL CH340" or "Comm Port" go to the second.
                            if (property.Contains("WCH USB-SERIAL"))
                            {
                                // The name is split at its last '('. For example, "USB-SERIAL
                                // CH340 (COM3)" gives Name "USB-SERIAL CH340 " with its trailing
                                // space and PortName "COM3". A matching name with no '(' makes
                                // Remove(-1) throw, which surfaces as the wrapped exception below.
                                list_CH31x.Add(new() { Name = property.Remove(property.LastIndexOf('(')), PortName = property.Substring(property.LastIndexOf('(')).Replace("(", "").Replace(")", "") });
                            }
                            else
                            {
                                list_CH34x.Add(new() { Name = property.Remove(property.LastIndexOf('(')), PortName = property.Substring(property.LastIndexOf('(')).Replace("(", "").Replace(")", "") });
                            }

                        }

                        // 根据设备名称进行排序
                        list_CH31x.Sort((x, y) => String.Compare(x.Name, y.Name));
                        // String.Compare orders the text character by character, so "COM10" sorts
                        // before "COM3".
                        list_CH34x.Sort((x, y) => String.Compare(x.PortName, y.PortName));
                    }
                }

                // The first group is appended before the second, and that order fixes the channel
                // numbers assigned next.
                result.AddRange(list_CH31x);
                result.AddRange(list_CH34x);

                // Channel numbers are 1-based across the combined list. For example, two WCH ports
                // and one CH340 port get 1 and 2, then 3.
                for (int i = 0; i < result.Count; i++)
                {
                    result[i].ChannelIndex = i + 1;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, whether from WMI or from parsing a name, is rethrown as a new
                // exception that keeps the original as InnerException.
                throw new Exception("内部错误", ex);
            }

        }

        /// <summary>
        /// 判断文件是否存在，存在则返回文件内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetStringByFileName(string fileName)
        {
            // Despite its name, path holds the file content. It stays empty when the file does not
            // exist or when opening or reading it throws.
            string path = string.Empty;
            try
            {
                if (File.Exists(fileName))
                {
                    using (FileStream fs = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            path = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch
            {
            }

            return path;

        }

        /// <summary>
        /// 检查目标文件夹是否存在文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckExistsFile(string path)
        {
            // Searches depth-first and returns true at the first file found anywhere in the tree.
            // It returns false for a missing folder, and also for a tree made only of empty
            // subfolders.
            if (Directory.Exists(path))
            {
                if (Directory.GetFiles(path).Length > 0)
                {
                    return true;
                }
                string[] directory = Directory.GetDirectories(path);
                if (directory.Length > 0)
                {
                    foreach (var item in directory)
                    {
                        if (CheckExistsFile(item))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Hashes the whole file with SHA-1 and returns 40 uppercase hex characters for the 20-byte
        /// digest. Any failure, such as a missing or locked file, yields an empty string.
        /// </summary>
        public static string GeFileCheckSum(string path)
        {
            try
            {
                using (var algorithm = SHA1.Create())
                {
                    using (var fs = File.OpenRead(path))
                    {
                        byte[] hash = algorithm.ComputeHash(fs);
                        return Convert.ToHexString(hash);
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 文件复制
        /// </summary>
        /// <returns></returns>
        public static bool FileCopy(string sourcePath, string desPath)
        {
            // The destination is deleted before copying, so if the copy later fails the old
            // destination is already gone. Any exception makes the method return false.
            try
            {
                // 如果目标路径文件已经存在，删除之前的文件
                if (File.Exists(desPath))
                {
                    File.Delete(desPath);
                }
                // The source is opened with FileShare.ReadWrite, so the copy can proceed while
                // another handle is writing the file.
                using (FileStream fs = File.Open(sourcePath, new FileStreamOptions()
                {
                    Access = FileAccess.Read,
                    Mode = FileMode.Open,
                    Share = FileShare.ReadWrite,
                    Options = FileOptions.WriteThrough
                }))
                {
                    using (FileStream fs1 = File.Open(desPath, new FileStreamOptions()
                    {
                        Access = FileAccess.ReadWrite,
                        Mode = FileMode.Create,
                        Share = FileShare.ReadWrite,
                        Options = FileOptions.WriteThrough
                    }))
                    {
                        // Copies from the source's current position, here its start, to the end
                        // into the freshly created destination.
                        fs.CopyTo(fs1);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 启动Windows服务
        /// </summary>
        /// <returns></returns>
        public static bool ServiceControllerStart(string servicName)
        {
            // A start is attempted only from the Stopped state; any other status, including a
            // pending one, returns true at once. An unknown service name throws when Status is
            // read, and that exception is caught as false.
            try
            {
                //服务基本信息
                ServiceController sc = new ServiceController(servicName);
                if (sc != null && sc.Status == ServiceControllerStatus.Stopped)
                {
                    sc.Start();
                    // WaitForStatus throws a timeout exception after 30 seconds without reaching
                    // Running, and the catch turns it into false.
                    sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));// 最多等待30秒
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 关闭Windows服务
        /// </summary>
        public static bool ServiceControllerStop(string serviceName)
        {
            // Mirror of ServiceControllerStart. Only a Running service is stopped, any other
            // status returns true, and a timeout or unknown name returns false.
            try
            {
                ServiceController sc = new ServiceController(serviceName);

                if ((sc.Status == ServiceControllerStatus.Running))
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));// 最大30秒
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }




        /// <summary>
        /// 执行 CMD 命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public static string executeCmd(string command)
        {
            // Runs the command inside a cmd process fed through redirected standard input, so the
            // returned text also holds what cmd itself prints around the command's own output.
            // Standard error is not redirected, so it is not part of the result.
            Process P = new Process
            {
                StartInfo =
                {
                    FileName = " cmd.exe ",
                    UseShellExecute = false,             //是否使用操作系统shell启动
                    RedirectStandardInput = true,    //接受来自调用程序的输入信息
                    RedirectStandardOutput = true, //由调用程序获取输出信息
                    CreateNoWindow = true            //不显示程序窗口
                }
            };
            P.Start();
            P.StandardInput.WriteLine(command);  //输入CMD命令
            // Sending exit makes cmd terminate; without it the output stream never ends and
            // ReadToEnd would block.
            P.StandardInput.WriteLine("exit");
            // Reading all output before WaitForExit avoids a hang where cmd blocks on a full
            // output pipe while this thread waits for cmd to exit.
            string output = P.StandardOutput.ReadToEnd();  //提取命令执行后的返回结果
            P.WaitForExit();  //等待cmd程序执行完毕

            P.Close();

            return output;
        }


        /// <summary>
        /// 压力值压力单位、压差单位转换
        /// </summary>
        /// <param name="src"></param>
        /// <param name="srcPunit"></param>
        /// <param name="srcPty"></param>
        /// <param name="desPunit"></param>
        /// <param name="desPTye"></param>
        /// <param name="atmValue_kPa"></param>
        /// <returns></returns>
        public static double ConvertPValueByPUnitAndPType(double src, Unit srcPunit, PressureType srcPty, Unit desPunit, PressureType desPTye, double atmValue_kPa)
        {
            // The atmosphere is first converted into the source unit so that the offset is applied
            // in the same unit as src. Example: 200 kPa absolute to gauge with 101.325 kPa
            // atmosphere gives 200 − 101.325 = 98.675 kPa, which is then converted to desPunit.
            // When both types are absolute, or neither is, no offset is applied.
            if (srcPty == PressureType.Absolute && desPTye != PressureType.Absolute)
            {
                src -= Unit.ConvertFromKPa(atmValue_kPa, srcPunit);
            }
            else if (srcPty != PressureType.Absolute && desPTye == PressureType.Absolute)
            {
                src += Unit.ConvertFromKPa(atmValue_kPa, srcPunit);
            }
            // The unit conversion runs last, after any atmospheric offset has been applied.
            return Obdalio.Core.Unit.Convert(src, srcPunit, desPunit);
        }

        /// <summary>
        /// Rounds so that the integer digits plus the decimals total maxDigits. NaN and infinities
        /// are returned unchanged.
        /// </summary>
        public static double ConvertDoubleTrim(double src, int maxDigits = 7)
        {
            if (double.IsNaN(src) || double.IsNegativeInfinity(src) || double.IsPositiveInfinity(src)) return src;
            // This counts the digits of the integer part. Example: 123.456789 gives 3, so it
            // rounds to 7 − 3 = 4 decimals, giving 123.4568. For −0.5 the integer part prints as
            // "0", so it rounds to 6 decimals.
            int num = ((int)Math.Abs(src)).ToString().Length;
            double dst = src;
            // Once the integer part has maxDigits or more digits, the decimal count passed to
            // Math.Round is the digit count itself.
            if (num >= maxDigits)
            {
                dst = Math.Round(src, num);
            }
            else
            {
                dst = Math.Round(src, maxDigits - num);
            }

            return dst;
        }
    }
}
