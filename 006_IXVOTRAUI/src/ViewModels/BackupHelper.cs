/*
 * Lists, copies and deletes backup archives with plain file operations, and passes unzip and
 * restore on to ConfigurationManagementAPI. Every path is built by GetBackupFile from a folder and
 * a bare name. Export, Import and Delete turn any exception into false.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.ConfigBackup;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 配置备份文件（.IXVOTRAConfig）的管理：本地备份目录与U盘之间的导入导出在界面进程完成，
    /// 解压与还原由服务端（ConfigurationManagementAPI）完成。
    /// </summary>
    public static class BackupHelper
    {
        /// <summary>
        /// 目录下的备份名称（不带后缀），默认为本地备份目录
        /// </summary>
        public static List<string> GetBackupNameList(string path = null)
        {
            // A null path falls back to the local backup folder, and a missing folder gives an
            // empty list.
            path ??= ConfigDefine.ConfigPath_Backup;
            if (!Directory.Exists(path))
                return new List<string>();
            // Only files ending in the backup suffix are listed, in the order Directory.GetFiles
            // returns them.
            return Directory.GetFiles(path, "*" + ConfigDefine.ConfigBackupSuffix).Select(Path.GetFileNameWithoutExtension).ToList();
        }

        /// <summary>
        /// 服务端把备份解压到备份目录下的同名文件夹，供浏览
        /// </summary>
        public static bool UnZip(string name)
        {
            return ConfigurationManagementAPI.ConfigUnZip(new NngConfigBackup { Name = name });
        }

        /// <summary>
        /// 服务端还原备份（成功后服务端重启程序）
        /// </summary>
        public static bool Restore(string name, PasswordRole role)
        {
            return ConfigurationManagementAPI.ConfigRestore(new NngConfigBackup { Name = name, Role = role });
        }

        /// <summary>
        /// 本地备份复制到目标目录（同名覆盖）
        /// </summary>
        public static bool Export(string name, string path)
        {
            try
            {
                // The true argument overwrites a file of the same name in the target. A missing
                // source, a missing target folder or denied access ends in the catch.
                File.Copy(GetBackupFile(ConfigDefine.ConfigPath_Backup, name), GetBackupFile(path, name), true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 源目录中的备份复制到本地备份目录（同名覆盖）
        /// </summary>
        public static bool Import(string name, string path)
        {
            try
            {
                // File.Copy does not create folders, so the backup folder is made first; this does
                // nothing if it already exists.
                Directory.CreateDirectory(ConfigDefine.ConfigPath_Backup);
                File.Copy(GetBackupFile(path, name), GetBackupFile(ConfigDefine.ConfigPath_Backup, name), true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool Delete(string name)
        {
            try
            {
                // File.Delete does not throw for an absent file in an existing folder, so an
                // unknown name still returns true.
                File.Delete(GetBackupFile(ConfigDefine.ConfigPath_Backup, name));
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string GetBackupFile(string path, string name)
        {
            return Path.Combine(path, name + ConfigDefine.ConfigBackupSuffix);
        }
    }
}
