/*
 * Writes and reads password-protected zip archives with SharpZipLib. ZipFilePwd stores each given
 * file, or every file under a given directory, with entry names relative to that path's parent
 * folder. UnZipWithPercent extracts in two passes: it first sums the entry sizes for a progress
 * total, then copies each entry in 1 MiB blocks, reporting progress and checking for cancellation
 * after every read. UnZip is the same extraction without progress or cancellation.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Threading;

namespace IXVOTRA.Common
{
    /// <summary>
    /// 带密码的ZIP压缩/解压（配置备份、升级包）
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 配置备份的压缩密码
        /// </summary>
        public static string zipPassword = "<zip-password>";

        /// <summary>
        /// 压缩文件或目录（目录以其名称为根目录存入）
        /// </summary>
        public static bool ZipFilePwd(string[] paths, string zipFile, string password)
        {
            // File.Create replaces any existing archive. The archive is only complete once the
            // ZipOutputStream is disposed at the end of this block, which writes the central
            // directory.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
            {
                // Set before the first PutNextEntry so that every entry is written with this
                // password.
                zip.Password = password;
                foreach (var path in paths)
                {
                    // Trimming a trailing separator first makes the root the parent of the path
                    // itself. For example, C:\data\cfg\ gives root C:\data, so file
                    // C:\data\cfg\a.xml becomes entry cfg\a.xml, which CleanName turns into
                    // cfg/a.xml.
                    string root = Path.GetDirectoryName(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar));
                    // Directories are walked recursively and anything else is taken as a single
                    // file; an empty directory adds no entry.
                    string[] files = Directory.Exists(path) ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : new[] { path };
                    foreach (var file in files)
                    {
                        string name = Path.GetFullPath(file).Substring(root.Length).TrimStart(Path.DirectorySeparatorChar);
                        zip.PutNextEntry(new ZipEntry(ZipEntry.CleanName(name)) { DateTime = File.GetLastWriteTime(file) });
                        using (FileStream stream = File.OpenRead(file))
                        {
                            stream.CopyTo(zip);
                        }
                        zip.CloseEntry();
                    }
                }
            }
            // Errors surface as exceptions, so true is the only value this method returns.
            return true;
        }

        /// <summary>
        /// 解压到目录
        /// </summary>
        public static bool UnZip(string zipFile, string directory, string password, bool isOverwrite)
        {
            return UnZipWithPercent(zipFile, directory, password, isOverwrite, null, null);
        }

        /// <summary>
        /// 解压到目录，每个数据块后回调 func(总字节数, 已解压字节数)；取消时返回false
        /// </summary>
        public static bool UnZipWithPercent(string zipFile, string directory, string password, bool isOverwrite, Func<double, double, double> func, CancellationTokenSource cancellationToken)
        {
            using (ZipFile zip = new ZipFile(zipFile))
            {
                zip.Password = password;
                // The first pass over the entries sums their sizes, so func always gets the same
                // total.
                long totalByteCount = 0;
                long unzipedByteCount = 0;
                foreach (ZipEntry entry in zip)
                {
                    totalByteCount += entry.Size;
                }
                var buffer = new byte[1024 * 1024];
                foreach (ZipEntry entry in zip)
                {
                    string target = Path.Combine(directory, entry.Name);
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // With isOverwrite false an existing file is kept, and its bytes are never
                    // added to unzipedByteCount.
                    if (!isOverwrite && File.Exists(target)) continue;
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(target))
                    {
                        int readBytes;
                        while ((readBytes = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            // The check runs after each read and before the write. Returning false
                            // leaves earlier files and the partly written current file on disk.
                            if (cancellationToken != null && cancellationToken.Token.IsCancellationRequested)
                            {
                                return false;
                            }
                            output.Write(buffer, 0, readBytes);
                            unzipedByteCount += readBytes;
                            // Example: with entries totalling 3 MiB, the first full block reports
                            // (3145728, 1048576); the callback's return value is ignored.
                            func?.Invoke(totalByteCount, unzipedByteCount);
                        }
                    }
                }
            }
            return true;
        }
    }
}
