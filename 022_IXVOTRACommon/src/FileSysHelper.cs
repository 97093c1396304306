/*
 * Static System.IO helpers for copying, deleting and measuring folder trees, copying single files
 * in chunks, clearing read-only flags, picking a free file name and reading an extension. The
 * progress variants pass a running byte count by ref through the recursion and report (total,
 * done) to a callback after each file or chunk. Cancellation is checked between files and folders,
 * and in FileCopy between chunks. A ManualResetEvent, when given, blocks the worker while it is
 * reset, which lets a caller pause and resume. The plain delete clears read-only flags first, the
 * progress copy streams through FileCopy, and conflict naming uses GetExtension.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace IXVOTRA.Common
{
    public class FileSysHelper
    {
        /// <summary>
        /// 复制文件夹当中所有内容；如果需要保留源文件之外的，就不需要删除
        /// </summary>
        /// <param name="sourceDirName">原始文件路径</param>
        /// <param name="destDirName">目标文件路径</param>
        /// <param name="copySubDirs">是否是递归复制</param>
        /// <param name="overWrite">true-覆盖所有，false-全不覆盖</param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite)
        {
            // Copies the files at this level, then, when copySubDirs is true, recurses into each
            // subfolder with the same flags. With overWrite false, File.CopyTo throws IOException
            // at the first target file that already exists, and files copied before it stay in
            // place.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }
            //如果目标路径不存在,则创建目标路径
            if (!Directory.Exists(destDirName))
            {
                // CreateDirectory also creates any missing parent folders, so destDirName may lie
                // several levels below an existing folder.
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();

            //循环每一个文件路径
            foreach (var file in files)
            {
                //保存文件的最终路径
                string destFile = Path.Combine(destDirName, file.Name);
                file.CopyTo(destFile, overWrite);
            }

            //判断是否是递归复制文件
            if (copySubDirs)
            {
                foreach (var subdir in dirs)
                {
                    string destSub = Path.Combine(destDirName, subdir.Name);
                    //为复制文件夹，递归
                    CopyDirectory(subdir.FullName, destSub, copySubDirs, overWrite);
                }
            }
        }

        /// <summary>
        /// When iSKeepNew is true and the target exists, it is replaced only by a newer source. In
        /// every other case the target is overwritten only when overWrite is true.
        /// </summary>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite, bool iSKeepNew)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }
            //如果目标路径不存在,则创建目标路径
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();

            //循环每一个文件路径
            foreach (var file in files)
            {
                //保存文件的最终路径
                string destFile = Path.Combine(destDirName, file.Name);

                if (File.Exists(destFile) && iSKeepNew)
                {
                    FileInfo destFileInfo = new FileInfo(destFile);
                    // Only a strictly newer source replaces the target, and overWrite is not
                    // consulted here. A source written at 10:05 over a target from 10:00 is
                    // copied, while equal times or an older source leave the target as it is.
                    if (file.LastWriteTime > destFileInfo.LastWriteTime)
                    {
                        file.CopyTo(destFile, true);
                    }
                }
                else
                {
                    // Reached when the target is missing, or when it exists and iSKeepNew is
                    // false. In that case overWrite decides, and false throws IOException for an
                    // existing target.
                    file.CopyTo(destFile, overWrite);
                }
            }

            //判断是否是递归复制文件
            if (copySubDirs)
            {
                foreach (var subdir in dirs)
                {
                    string destSub = Path.Combine(destDirName, subdir.Name);
                    //为复制文件夹，递归
                    CopyDirectory(subdir.FullName, destSub, copySubDirs, overWrite, iSKeepNew);
                }
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public static void DirectoryDelete(string directoryPath)
        {
            // A missing folder is a silent no-op here, whereas the copy methods throw for a
            // missing source.
            if (!Directory.Exists(directoryPath))
            {
                return;
            }
            // Resets every file in the tree to Normal first, because File.Delete throws
            // UnauthorizedAccessException on a read-only file.
            RemoveRecursiveFolderReadonly(directoryPath);
            string[] subFolderArray = Directory.GetDirectories(directoryPath);
            foreach (string subFolderPathItem in subFolderArray)
            {
                DirectoryDelete(subFolderPathItem);
            }
            string[] childFileArray = Directory.GetFiles(directoryPath);
            foreach (string childFilePathItem in childFileArray)
            {
                File.Delete(childFilePathItem);
            }
            Directory.Delete(directoryPath, true);
        }

        /// <summary>
        /// 复制文件夹
        /// </summary>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs, bool overWrite,
            double allSize, ref double readSize, Func<double, double, double> func, CancellationTokenSource cancellationToken = null)
        {
            // An existing target file is deleted, then copied through FileCopy with no callback or
            // token. Cancellation is therefore only noticed between files, never inside one, and
            // readSize grows by whole file lengths.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }
            //如果目标路径不存在,则创建目标路径
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();

            //循环每一个文件路径
            foreach (var file in files)
            {
                if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                {
                    return;
                }
                //保存文件的最终路径
                string destFile = Path.Combine(destDirName, file.Name);
                if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }
                FileCopy(file.FullName, destFile, null);
                // readSize is passed by ref down the recursion, so it is one running total across
                // all levels, and the return value of func is ignored. With allSize 300 and files
                // of 100 and 200 bytes, func gets (300, 100) and then (300, 300).
                readSize += file.Length;
                func(allSize, readSize);
            }

            //判断是否是递归复制文件
            if (copySubDirs)
            {
                foreach (var subdir in dirs)
                {
                    // After a nested call returns on cancellation, this check sees the same flag
                    // and stops the remaining subfolders, so the whole copy unwinds level by
                    // level.
                    if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                    {
                        break;
                    }
                    string destSub = Path.Combine(destDirName, subdir.Name);
                    //为复制文件夹，递归
                    CopyDirectory(subdir.FullName, destSub, copySubDirs, overWrite, allSize, ref readSize, func, cancellationToken);
                }
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public static bool DirectoryDelete(string sourceDirName, double allSize, ref double delelteSize, Func<double, double, double> func, CancellationTokenSource cancellationToken = null, ManualResetEvent manualResetEvent = null)
        {
            // Works depth first: subfolders, then files, then the folder itself.
            // DirectoryInfo.Delete without the recursive flag only succeeds once this level is
            // empty, so that order is required.
            if (Directory.Exists(sourceDirName))
            {
                //如果下载完成后会删除就代表有文件占用，需要忽略先，所以把遍历文件展开，自己处理
                DirectoryInfo directoryInfo = new DirectoryInfo(sourceDirName);
                foreach (var subFolder in directoryInfo.GetDirectories())
                {
                    if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                    {
                        return false;
                    }
                    // WaitOne blocks this thread while the event is reset and returns once it is
                    // set, which pauses deletion between items.
                    if (manualResetEvent != null) manualResetEvent.WaitOne();

                    
                    DirectoryDelete(subFolder.FullName, allSize, ref delelteSize, func, cancellationToken, manualResetEvent);
                }

                foreach (var subFile in directoryInfo.GetFiles())
                {
                    if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                    {
                        return false;
                    }
                    if (manualResetEvent != null) manualResetEvent.WaitOne();

                    // The size is added before Delete, so a delete that throws has already been
                    // counted but not reported through func.
                    delelteSize += subFile.Length;
                    subFile.Delete();
                    func(allSize, delelteSize);
                }
                // Checked again before removing the folder itself, so a cancel that arrives during
                // the last file leaves the emptied folder in place and returns false.
                if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                {
                    return false;
                }
                directoryInfo.Delete();
                return true;
            }
            else
            {
                // A missing folder returns false, the same value as cancellation, so the return
                // value alone cannot tell the two apart.
                return false;
            }
        }

        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="source">源地址</param>
        /// <param name="target">目标地址</param>
        public static bool FileCopy(string source, string target, Func<double, double, double> func, CancellationTokenSource cancellationToken = null, ManualResetEvent manualResetEvent = null)
        {
            // The total is taken from the file length before the streams open, and func receives
            // (total, copied so far).
            long totalByteCount = new FileInfo(source).Length;
            long copyedByteCount = 0;

            using FileStream inputStream = new FileStream(source, FileMode.Open, FileAccess.Read);
            using FileStream outputStream = new FileStream(target, FileMode.Create, FileAccess.Write);
            // The buffer holds 5 × 1024 × 1024 = 5,242,880 bytes. A 12 MB file is read as 5, 5 and
            // 2 MB, so func sees (12, 5), (12, 10) and (12, 12) in MB, and the following
            // zero-length read ends the loop.
            var buffer = new byte[1024 * 1024 * 5];
            while (true)
            {
                int readBytes = inputStream.Read(buffer, 0, buffer.Length);
                if (readBytes == 0)
                {
                    break;
                }
                // Cancelling after a read returns false and leaves the target holding only the
                // chunks written so far. The using declarations still dispose both streams on this
                // return.
                if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                {
                    return false;
                }
                if (manualResetEvent != null) manualResetEvent.WaitOne();
                outputStream.Write(buffer, 0, readBytes);
                copyedByteCount += readBytes;
                func?.Invoke(totalByteCount, copyedByteCount);
                // Flush(true) pushes each chunk through to the disk before the next read.
                outputStream.Flush(true);
            }

            return true;
        }

        /// <summary>  
        /// 递归删除文件夹目录及文件
        /// </summary>  
        /// <param name="directoryPath">待删除的文件目录地址</param>   
        public static void RemoveRecursiveFolderReadonly(string directoryPath)
        {
            // Only file attributes are reset to Normal, walking the tree depth first; folder
            // attributes are left unchanged, and a missing path does nothing.
            if (Directory.Exists(directoryPath))
            {
                string[] subFolderArray = Directory.GetDirectories(directoryPath);
                foreach (string subFolderPathItem in subFolderArray)
                {
                    RemoveRecursiveFolderReadonly(subFolderPathItem);
                }

                string[] childFileArray = Directory.GetFiles(directoryPath);
                foreach (string childFilePathItem in childFileArray)
                {
                    File.SetAttributes(childFilePathItem, System.IO.FileAttributes.Normal);
                }
            }
        }

        /// <summary>
        /// 改变存在的文件名称
        /// </summary>
        /// <param name="fileName">文件的绝对路径</param>
        /// <returns>
        /// 修改好的文件名称
        /// </returns>
        /// <example>
        /// 如果目录下已经存在test.txt,那么调用该方法将返回test(1).txt
        /// </example>
        public static string ChangeConflictFileName(string fileName)
        {
            // For example, "C:\d\test.txt" exists, so it becomes "C:\d\test (2).txt". If that also
            // exists, the "(2)" is parsed and bumped to "(3)", and the recursion goes on until a
            // name is free. A name that does not exist comes back unchanged.
            string resultStr = string.Empty;
            FileInfo fileInfo = new FileInfo(fileName);

            if (fileInfo.Exists)
            {
                // IndexOf searches only the file name part, so the first "(" and ")" after the
                // last folder separator are used.
                int nameStart = fileName.Length - Path.GetFileName(fileName).Length;
                int firstIndex = fileName.IndexOf("(", nameStart);
                int endIndex = fileName.IndexOf(")", nameStart);
                int number = -1;

                if (firstIndex != -1 && endIndex != -1 && endIndex > firstIndex
                    && int.TryParse(fileName.Substring((firstIndex + 1), (endIndex - firstIndex - 1)), out number))
                {
                    // Keeps everything up to "(" and from ")" onward and replaces only the number,
                    // so "a (7).txt" becomes "a (8).txt".
                    fileName = string.Format("{0}{1}{2}", fileName.Substring(0, (firstIndex + 1)), number + 1, fileName.Substring(endIndex));
                    resultStr = ChangeConflictFileName(fileName);
                }
                else
                {
                    string directoryName = Path.GetDirectoryName(fileName);
                    string newFileName = Path.GetFileNameWithoutExtension(fileName);
                    // GetExtension keeps only the text after the last dot, which matches
                    // GetFileNameWithoutExtension dropping only the last extension. For example,
                    // "a.b.c" becomes "a.b (2).c".
                    string extension = GetExtension(fileName);

                    resultStr = string.Format("{0} (2)", newFileName);

                    resultStr = Path.Combine(directoryName, resultStr + extension);

                    resultStr = ChangeConflictFileName(resultStr);
                }
            }
            else
            {
                resultStr = fileName;
            }

            return resultStr;
        }

        /// <summary>
        /// Adds up the file lengths of this folder and of every nested folder through recursion, as
        /// a double; an empty tree gives 0.
        /// </summary>
        public static double GetDirectorySize(string directoryDirName)
        {
            double size = 0;
            DirectoryInfo dir = new DirectoryInfo(directoryDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + directoryDirName);
            }

            FileInfo[] files = dir.GetFiles();

            //循环每一个文件路径
            foreach (var file in files)
            {
                size += file.Length;
            }

            foreach (var subdir in dirs)
            {
                size += GetDirectorySize(subdir.FullName);
            }

            return size;
        }

        /// <summary>
        /// 获取扩展名
        /// </summary>
        /// <returns>
        /// 以.开始的扩展名
        /// </returns>
        /// <example>
        /// "test.txt" -> ".txt"
        /// "^^^^^  " -> ""
        /// "-.-.- " -> ".-"
        /// </example>
        public static string GetExtension(string fileName)
        {
            // Splits on every dot and prefixes the last piece with ".". For example,
            // "archive.tar.gz" gives ".gz", while "readme" splits into one piece and gives "".
            string[] strArr = fileName.Split('.');
            return strArr.Count() > 1 ? "." + strArr.Last() : string.Empty;
        }
    }
}
