/*
 * Static helpers for file system work: copying, moving, deleting and sizing directory trees,
 * copying files in blocks, renaming, clearing read-only flags, granting folder permissions, and
 * loading or saving WPF bitmaps. The recursive copy and delete methods handle the files of each
 * folder and then recurse into its subfolders. The progress-reporting variants carry a running
 * byte total through a ref double and pass (total, done) to a caller's delegate after each file.
 * Between items they check an optional CancellationTokenSource, and the delete variant can also
 * block on an optional ManualResetEvent to pause. GetExtension is the shared extension parser used
 * by renaming, conflict naming and encoder choice.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Media.Imaging;
using Path = System.IO.Path;

namespace Framework
{
    public class FileSysHelper
    {
        #region 文件操作
        /// <summary>
		/// 把指定目录下所有内容复制到另一目录下,使目标目录下内容和源目录下内容完全一样(一般是用于替代目录操作)
		/// </summary>
		/// <param name="sourceDirName">源目录的绝对路径</param>
		/// <param name="destDirName"></param>
		/// <param name="copySubDirs"></param>
		/// <param name="overWrite">是否覆盖离目录文件</param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite)
        {
            // Files at each level are copied before recursing, so the tree is rebuilt top-down.
            // When copySubDirs is false only the top-level files are copied and no subfolders are
            // created. When overWrite is false, CopyTo throws IOException on the first target that
            // already exists, which stops the copy partway through.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // CreateDirectory also creates any missing parent folders of destDirName.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, overWrite);
            }

            if (copySubDirs)
            {

                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // The same flags are passed down, so every level of the tree follows the same
                    // rules.
                    CopyDirectory(subdir.FullName, temppath, copySubDirs, overWrite);
                }
            }
        }

        /// <summary>
        /// 把指定目录下所有内容复制到另一目录下，按keepNew决定是否根据文件日期对重叠的文件进行处理
        /// </summary>
        /// <param name="sourceDirName">源目录的绝对路径</param>
        /// <param name="destDirName"></param>
        /// <param name="copySubDirs"></param>
        /// <param name="overWrite"></param>
        /// <param name="iSKeepNew">True代表保留较新文件</param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite, bool iSKeepNew)
        {
            // Same walk as the four-argument overload, with a date rule added for files that
            // already exist in the target.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Uses the non-short-circuit &, so File.Exists runs even when iSKeepNew is false.
                // When the target exists and iSKeepNew is true, the file is copied only if the
                // source was written later. In every other case an existing target is overwritten
                // only when overWrite is true.
                if (File.Exists(temppath) & iSKeepNew)
                {
                    FileInfo TargetFile = new FileInfo(temppath);
                    // If the source was written at 10:05 and the target at 10:00, the file is
                    // copied. If the times are equal or the target is newer, it is skipped, even
                    // when overWrite is true.
                    if (file.LastWriteTime > TargetFile.LastWriteTime)
                    {
                        // Always overwrites here, because a newer source has to replace the
                        // existing target whatever overWrite says.
                        file.CopyTo(temppath, true);
                    }
                }
                else
                {
                    file.CopyTo(temppath, overWrite);
                }

            }

            if (copySubDirs)
            {

                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    CopyDirectory(subdir.FullName, temppath, copySubDirs, overWrite, iSKeepNew);
                }
            }
        }
        /// <summary>
		/// 删除指定文件夹
		/// </summary>
		/// <param name="directoryPath">指定文件夹地址</param>
		public static void DirectoryDelete(string directoryPath)
        {
            // A missing folder is treated as nothing to do.
            if (!Directory.Exists(directoryPath)) return;
            // Clears attributes on every file in the tree first, because File.Delete throws
            // UnauthorizedAccessException on read-only files. Each recursive call clears its own
            // subtree again.
            RemoveRecursiveFolderReadonly(directoryPath);
            foreach (string directory in Directory.GetDirectories(directoryPath))
            {
                DirectoryDelete(directory);//递归删除子文件夹

            }

            foreach (string file in Directory.GetFiles(directoryPath))
            {
                File.Delete(file);
            }
            // The recursive flag removes anything that is still left, such as empty subfolders.
            Directory.Delete(directoryPath, true);

        }

        /// <summary>
        /// 把指定目录下所有内容复制到另一目录下,使目标目录下内容和源目录下内容完全一样(一般是用于替代目录操作)
        /// </summary>
        /// <param name="sourceDirName">源目录的绝对路径</param>
        /// <param name="destDirName"></param>
        /// <param name="copySubDirs"></param>
        /// <param name="overWrite">是否覆盖离目录文件</param>
        /// <param name="allSize">文件总大小</param>
        /// <param name="readSize">已经读取的大小</param>
        /// <param name="func">委托</param>
        /// <param name="cancellationToken">令牌</param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite, double allSize,
            ref double readSize, Func<double, double, double> func, CancellationTokenSource cancellationToken = null)
        {
            // Unlike the other overloads, an existing target file is always deleted and replaced;
            // overWrite is only passed down. readSize is ref, so the running total keeps growing
            // across recursion. allSize is only handed to func and never checked. For example,
            // with allSize 300 and files of 100 and 200 bytes, func receives (300,100) and then
            // (300,300). Cancellation just breaks out of the loops, so a caller sees it only as
            // readSize ending below allSize.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                {
                    break;
                }
                string temppath = Path.Combine(destDirName, file.Name);
                if (File.Exists(temppath))
                {
                    File.Delete(temppath);
                }
                // With a null delegate and no token, each file is copied whole, and cancellation
                // is seen only between files. The bool result is not used.
                FileCopy(file.FullName, temppath, null);
                readSize += file.Length;
                func(allSize, readSize);
            }

            if (copySubDirs)
            {

                foreach (DirectoryInfo subdir in dirs)
                {
                    // Checked before each subfolder, so a cancellation also stops descent into the
                    // remaining branches.
                    if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                    {
                        break;
                    }
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    CopyDirectory(subdir.FullName, temppath, copySubDirs, overWrite, allSize, ref readSize, func, cancellationToken);
                }
            }
        }



        /// <summary>
        /// 递归删除文件夹目录及文件
        /// </summary>
        /// <param name="sourceDirName">删除目录路径</param>
        /// <param name="allSize">文件总大小</param>
        /// <param name="delelteSize">已经删除的大小</param>
        /// <param name="func">委托</param>
        /// <param name="cancellationToken">令牌</param>
        /// <param name="manualResetEvent">暂停操作</param>
        public static bool DirectoryDelete(string sourceDirName, double allSize, ref double delelteSize, Func<double, double, double> func,
            CancellationTokenSource cancellationToken = null, ManualResetEvent manualResetEvent = null)
        {
            // Returns true only when this folder itself was removed. It returns false for a
            // missing folder or after a cancellation. WaitOne blocks while the event is reset,
            // which pauses the walk until it is set again.
            if (Directory.Exists(sourceDirName))
            {
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                foreach (DirectoryInfo info in dir.GetDirectories())
                {
                    if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                    {
                        return false;
                    }
                    //如果暂停操作，则一直等待
                    manualResetEvent?.WaitOne();
                    // The bool result is not checked. After a cancel inside the subfolder, the
                    // token is still set, so the next check returns false.
                    DirectoryDelete(info.FullName, allSize, ref delelteSize, func, cancellationToken, manualResetEvent);
                }
                foreach (FileInfo item in dir.GetFiles())
                {
                    if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                    {
                        return false;
                    }
                    //如果暂停操作，则一直等待
                    manualResetEvent?.WaitOne();
                    // The size is added before the delete. A failing Delete throws out of the
                    // method with the total already counted.
                    delelteSize += item.Length;
                    item.Delete();
                    func(allSize, delelteSize);
                }
                // A cancellation raised during the last file's callback still leaves the now-empty
                // folder in place.
                if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                {
                    return false;
                }
                // Non-recursive, so it succeeds only when the folder is empty, and throws if
                // anything remains.
                dir.Delete();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="source">源文件</param>
        /// <param name="target">复制到的文件</param>
        /// <param name="func">文件进度委托,传入顺序为：（double，double）文件总大小，文件读取大小</param>
        /// <param name="cancellationToken"></param>
        /// <param name="manualResetEvent"></param>
        /// <returns></returns>
        public static bool FileCopy(string source, string target, Func<double, double, double> func, CancellationTokenSource cancellationToken = null, ManualResetEvent manualResetEvent = null)
        {
            // The length is read before the streams are opened and is passed to func as the total.
            long filesize = new FileInfo(source).Length;
            long currFile = 0;
            // FileMode.Create creates the target or truncates an existing one.
            using (FileStream fs_source = new FileStream(source, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fs_target = new FileStream(target, FileMode.Create, FileAccess.Write))
                {
                    // The block is 5,242,880 bytes. A 12 MB file is usually read as 5, 5 and 2 MB
                    // blocks, and func receives (12 MB, 5 MB), (12 MB, 10 MB) and (12 MB, 12 MB).
                    // An empty source ends on the first read: the target is created empty, func is
                    // never called, and the method returns true.
                    byte[] resdata = new byte[1024 * 1024 * 5];//块大小      
                    while (true) 
                    {
                        int read = fs_source.Read(resdata, 0, resdata.Length);
                        //读取的数据读取完毕，结束循环
                        if (read == 0)
                        {
                            break;
                        }
                        // Checked after a read but before its write, so the target keeps only the
                        // blocks already written. The using blocks close both streams on the early
                        // return.
                        if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                        {
                            return false;
                        }
                        //如果暂停操作，则一直等待
                        manualResetEvent?.WaitOne();
                        fs_target.Write(resdata, 0, read);
                        currFile += read;
                        func?.Invoke(filesize, currFile);
                        // Flush(true) pushes each block through to disk before the next read.
                        fs_target.Flush(true);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 返回dll,exe的版本信息
        /// </summary>
        /// <param name="dllFile"></param>
        /// <returns></returns>
        public static FileVersionInfo GetFileVersion(string dllFile)
        {
            // GetVersionInfo throws FileNotFoundException for a missing file. The @ before the
            // name is only an identifier prefix and has no effect.
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(@dllFile);
            return versionInfo;
        }
        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public static string GetFileSize(FileInfo fileInfo)
        {
            string size = string.Empty;
            long num = fileInfo.Length;
            // Decimal division keeps the fraction, and Ceiling rounds up. So 1025 bytes gives
            // 1.0009…, shown as "2KB", 1 byte gives "1KB", and 0 bytes gives "0KB".
            size = Math.Ceiling((decimal)num / 1024).ToString() + "KB";
            return size;
        }
        /// <summary>
        /// 移动文件夹
        /// </summary>
        /// <param name="sourcePath">源目录</param>
        /// <param name="targetPath">需要移动到的目录</param>
        /// <returns>True成功</returns>
        public static bool MoveDirectory(string sourcePath, string targetPath)
        {
            // A missing source returns true without moving anything. An empty argument throws
            // ArgumentException.
            bool ret = true;
            if (string.IsNullOrEmpty(sourcePath) || string.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentException();
            }

            if (Directory.Exists(sourcePath))
            {
                try
                {
                    // Any exception from Move, for example because the target exists or the paths
                    // are on different volumes, is reported as false.
                    Directory.Move(sourcePath, targetPath);
                }
                catch
                {
                    ret = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// 删除文件夹只读属性
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void RemoveRecursiveFolderReadonly(string directoryPath)
        {
            // Only file attributes are changed; folder attributes stay as they are. Setting Normal
            // also clears hidden, system and archive, not just read-only.
            if (Directory.Exists(directoryPath))
            {
                foreach (string directory in Directory.GetDirectories(directoryPath))
                {
                    RemoveRecursiveFolderReadonly(directory);//递归处理子文件夹

                }

                foreach (string file in Directory.GetFiles(directoryPath))
                {
                    File.SetAttributes(file, FileAttributes.Normal); //将文件设置为普通类型，取消只读等属性
                }

            }
        }
        /// <summary>
		/// 删除文件
		/// </summary>
		/// <param name="file">路径文件名</param>
		public static bool DeleteFile(string file)
        {
            try
            {
                // A missing folder or file counts as success.
                if (!Directory.Exists(Path.GetDirectoryName(file)) || !File.Exists(file))
                {
                    return true;
                }
                FileInfo f = new FileInfo(file);
                if (!f.Exists) return false;
                // Clears only the read-only bit and keeps the other attributes, so the delete does
                // not fail on read-only files.
                f.Attributes &= ~FileAttributes.ReadOnly;
                f.Delete();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged through LogHelper and returned as false instead of thrown.
                Obdalio.Log.LogHelper.Error(ex);
                return false;
            }
        }
        #endregion 文件操作

        #region 权限操作相关
        /// <summary>
		/// 取消文件只读属性
		/// </summary>
		/// <param name="file">文件路径</param>
		public static bool RemoveFileReadOnly(string file)
        {
            // Returns false only when the file is absent. Failing to set the attributes throws.
            FileInfo f = new FileInfo(file);
            if (!f.Exists) return false;
            f.Attributes &= ~FileAttributes.ReadOnly;
            return true;
        }
        #endregion 权限操作相关

        #region 文件工具
        /// <summary>
        /// 为文件夹添加可写权限
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        public static void AddSecurityControll2Folder(string dirPath)
        {
            // Reads the folder's whole access control list, adds two Allow rules to it, and writes
            // it back.
            DirectoryInfo di = new DirectoryInfo(dirPath);
            DirectorySecurity ds = di.GetAccessControl(AccessControlSections.All);
            InheritanceFlags inherits = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
            // Both rules grant Modify to the named accounts. ContainerInherit and
            // ObjectInherit make subfolders and files inherit them. The accounts are resolved by
            // name when the rule is created.
            FileSystemAccessRule writeRule = new FileSystemAccessRule("Everyone", FileSystemRights.Modify, inherits, PropagationFlags.None, AccessControlType.Allow);
            FileSystemAccessRule writeRule2 = new FileSystemAccessRule("Users", FileSystemRights.Modify, inherits, PropagationFlags.None, AccessControlType.Allow);
            bool isModified = false;
            // Add merges the rule into the copy held in ds. Nothing changes on disk until
            // SetAccessControl.
            ds.ModifyAccessRule(AccessControlModification.Add, writeRule, out isModified);
            ds.ModifyAccessRule(AccessControlModification.Add, writeRule2, out isModified);
            // Writing the list back needs permission to change it on that folder, otherwise it
            // throws.
            di.SetAccessControl(ds);

        }

        /// <summary>
        /// 重命名重复文件
        /// </summary>
        /// <param name="fileName">重复的文件名</param>
        /// <returns>新文件名</returns>
        public static string ChangeConflictFileName(string fileName)
        {
            // Returns the path unchanged if it is free. Otherwise it numbers the name and calls
            // itself again until a free name is found. For example, if "d\a.txt" exists it tries
            // "d\a (2).txt"; if that exists too, the bracket branch turns "(2)" into "(3)", and so
            // on.
            string newFileName = string.Empty;
            FileInfo fi = new FileInfo(fileName);
            if (!fi.Exists)
            {
                newFileName = fileName;
            }
            else//如果存在
            {
                //如果已经更名过，则改变（2）为（3）
                int nameStart = fileName.Length - Path.GetFileName(fileName).Length;
                int startIndex = fileName.IndexOf("(", nameStart);
                int endIndex = fileName.IndexOf(")", nameStart);
                int s = -1;
                // Uses the first "(" and the first ")" in the name, and only when the text between
                // them parses as an integer. "a(1).txt" becomes "a(2).txt", while a name without a
                // numeric bracket takes the else branch.
                if (startIndex != -1 && endIndex != -1 && endIndex > startIndex && int.TryParse(fileName.Substring(startIndex + 1, endIndex - startIndex - 1), out s))
                {
                    fileName = string.Format("{0}{1}{2}", fileName.Substring(0, startIndex + 1), s + 1, fileName.Substring(endIndex));
                    newFileName = ChangeConflictFileName(fileName);
                }
                else
                {
                    //如果没有更名过，则直接更名（2）
                    string folderName = Path.GetDirectoryName(fileName);
                    string orginalName = Path.GetFileNameWithoutExtension(fileName);
                    // GetExtension takes the text after the last dot, so "x.tar.gz" becomes "x.tar
                    // (2).gz".
                    string ext = FileSysHelper.GetExtension(fileName);
                    newFileName = string.Format("{0} (2)", orginalName);
                    newFileName = Path.Combine(folderName, newFileName + ext);
                    newFileName = ChangeConflictFileName(newFileName);
                }
            }

            return newFileName;
        }

        /// <summary>
        /// 把非法字符替换掉,如文件名里不能存在\ /
        /// </summary>
        /// <param name="str">要处理的字符串</param>
        /// <param name="replaceChar">替换成的字符</param>
        /// <returns>处理后的字符串</returns>
        public static string ReplaceInvalidChar(string str, string replaceChar)
        {
            // The file-name set and the path set overlap. A character listed in both is simply
            // replaced twice with no further effect.
            string invalid = new string(Path.GetInvalidFileNameChars());
            invalid += new string(Path.GetInvalidPathChars());
            foreach (char c in invalid)
            {
                // Every occurrence is replaced. With "_", "a/b:c" becomes "a_b_c" where both
                // characters are invalid, and an empty replaceChar removes them.
                str = str.Replace(c.ToString(), replaceChar);
            }
            return str;
        }

        /// <summary>
        /// 根据制定的过滤条件得到该路径下的所有文件路径，并组队成数组后返回
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="searchPatterns">过滤条件（可过滤多个条件）</param>
        /// <param name="searchOption">是否递归子目录</param>
        /// <returns>文件列表</returns>   
        public static string[] GetFiles(string path, string[] searchPatterns, SearchOption searchOption)
        {
            // Each pattern is either a plain search pattern such as "*.txt" or "text|pattern". In
            // the second form the part after '|' is passed to Directory.GetFiles and the part
            // before it must occur in the file name, so "log|*.txt" keeps .txt files whose names
            // contain "log". Parts after a second '|' are ignored. Results are appended pattern by
            // pattern, so a file matching two patterns appears twice.
            ArrayList al = new ArrayList();
            foreach (string ext in searchPatterns)
            {
                ArrayList alFile = new ArrayList();
                string[] extParams = ext.Split('|');
                if (extParams.Count() == 1)
                {
                    string[] files = Directory.GetFiles(@path, extParams[0], searchOption);
                    alFile.AddRange(files);
                }
                else if (extParams.Count() > 1)
                {
                    string[] files = Directory.GetFiles(@path, extParams[1], searchOption);
                    foreach (var item in files)
                    {
                        FileInfo info = new FileInfo(item);
                        if (info.Name.Contains(extParams[0])) alFile.Add(item);
                    }
                }
                al.AddRange((string[])alFile.ToArray(typeof(string)));

            }
            return (string[])al.ToArray(typeof(string));
        }

        /// <summary>
        /// 获得图片文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImageByPath(string path)
        {
            // Reads the whole file into memory before decoding, so the file is closed when the
            // method returns.
            using (FileStream fs = File.OpenRead(path)) //OpenRead
            {
                // The cast to int limits this to files under 2 GB.
                int filelength = (int)fs.Length; //获得文件长度 
                byte[] image = new byte[filelength]; //建立一个字节数组 
                fs.Read(image, 0, filelength); //按字节流读取
                BitmapImage bitmapImage = GetBitmapImageByByte(image);
                return bitmapImage;
            }

        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="image"></param>
        /// <param name="filePath"></param>
        public static void SaveImageToFile(BitmapSource image, string filePath)
        {
            // The encoder is chosen from the extension of the target path.
            BitmapEncoder encoder = GetBitmapEncoder(filePath);
            encoder.Frames.Add(BitmapFrame.Create(image));
            // FileMode.Create overwrites an existing file.
            using (FileStream stream = new FileStream(filePath, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }

        public static BitmapEncoder GetBitmapEncoder(string filePath)
        {
            // ".png" in any letter case gives PNG. Anything else, including ".bmp" or no
            // extension, gives JPEG.
            string ext = FileSysHelper.GetExtension(filePath).ToLower();
            if (ext.Equals(".png"))
            {
                return new PngBitmapEncoder();
            }
            else
            {
                return new JpegBitmapEncoder();
            }
        }

        public static byte[] GetFileArrayByPath(string path)
        {
            // Same whole-file read as GetBitmapImageByPath, but it returns the raw bytes instead
            // of decoding them.
            FileStream fs = File.OpenRead(path); //OpenRead

            int filelength = (int)fs.Length; //获得文件长度 

            byte[] result = new byte[filelength]; //建立一个字节数组 

            fs.Read(result, 0, filelength); //按字节流读取

            fs.Close();

            fs.Dispose();

            return result;
        }



        /// <summary>
        /// 将byte流转化成图片
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImageByByte(byte[] data)
        {
            // Null input returns null instead of an image.
            if (data == null) return null;
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            // The MemoryStream wraps the caller's array and is not disposed here, so the image's
            // source stream stays open.
            bmp.StreamSource = new System.IO.MemoryStream(data);
            bmp.EndInit();
            return bmp;
        }

        /// <summary>
		/// 检查指定文件或文件夹名称的可用性（长度/是否与可用文件名重复/是否包含非法字符）
		/// </summary>
		/// <param name="name">文件或目录名称</param>
		/// <returns>true可用, false不可用</returns>
		public static bool CheckFileName(string name)
        {
            // Tests the name by creating and deleting an empty file of that name. Any exception,
            // such as invalid characters or a name that is too long, gives false. A null name also
            // gives false, because the Replace call throws inside the try.
            try
            {
                // An empty or all-space name is rejected.
                if (string.IsNullOrEmpty(name.Replace(" ", "")))
                {
                    return false;
                }


                string path = Path.GetTempPath();//获得临时文件夹位置
                // Because GetTempPath returns a path ending in a separator, GetDirectoryName
                // yields the temp folder itself.
                string parentFolder = Path.GetDirectoryName(path);
                //在上级目录里创建和此名称同名的文件
                string folderName = Path.Combine(parentFolder, name);
                // If a folder or file with that name already exists, nothing is created and the
                // name is reported as usable.
                if (!Directory.Exists(folderName))
                {
                    if (!File.Exists(folderName))
                    {
                        File.Create(folderName).Close();
                        //创建完后即删除
                        File.Delete(folderName);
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
        /// 修改文件名，不带路径
        /// </summary>
        /// <param name="path">文件路径，示例：c:/aa.txt</param>
        /// <param name="newName">新文件名，示例：bb，不能包含扩展名！</param>
        /// <returns>成功True，出错False</returns>
        public static bool RenameFile(string path, string newName)
        {
            // Returns false when the file is missing or the new name fails CheckFileName.
            if (System.IO.File.Exists(path))
            {
                Microsoft.VisualBasic.Devices.Computer c = new Microsoft.VisualBasic.Devices.Computer();
                if (CheckFileName(newName))
                {
                    // The original extension is appended, so "c:/aa.txt" with "bb" becomes
                    // "bb.txt".
                    string ext = FileSysHelper.GetExtension(path);
                    newName += ext;
                    // The VB RenameFile takes a bare name, not a path, and throws if the name is
                    // already taken in that folder.
                    c.FileSystem.RenameFile(path, newName);
                    return true;
                }
                else return false;

            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// An instance method, unlike the rest of the class, so it needs a FileSysHelper object. It
        /// runs the same checks as RenameFile, without adding an extension.
        /// </summary>
        public bool RenameDirectory(string path, string newName)
        {
            if (System.IO.Directory.Exists(path))
            {
                Microsoft.VisualBasic.Devices.Computer c = new Microsoft.VisualBasic.Devices.Computer();
                if (CheckFileName(newName))
                {
                    c.FileSystem.RenameDirectory(path, newName);
                    return true;
                }
                else return false;

            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Sums file lengths in bytes over the whole tree. A folder with a 100-byte file and a
        /// subfolder holding a 50-byte file gives 150.
        /// </summary>
        public static double GetDirectorySize(string directoryDirName)
        {
            double size = 0;
            DirectoryInfo dir = new DirectoryInfo(directoryDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                    + directoryDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                size += file.Length;
            }
            foreach (DirectoryInfo subdir in dirs)
            {
                size += GetDirectorySize(subdir.FullName);
            }
            return size;
        }
        #endregion 文件工具
        
        #region 辅助工具

        /// <summary>
		/// 从文件名中获取扩展名
		/// </summary>
		/// <param name="fileName">文件名</param>
		/// <returns>扩展名</returns>
		public static string GetExtension(string fileName)
        {
            // Splits the whole string on '.' and returns the last part with a dot in front.
            // "a.b.jpg" gives ".jpg", "name" gives an empty string, and "name." gives ".".
            string[] files = fileName.Split('.');
            if (files.Count() > 1)
            {
                return "." + files.Last();
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
