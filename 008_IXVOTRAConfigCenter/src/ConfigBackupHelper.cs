/*
 * Copies the current configuration subfolders ("Mfr", default user and custom user) into a staging
 * folder and packs them into a password-protected ".IXVOTRAConfig" archive under the backup path,
 * or mirrors them into the Last folder. Restoring unpacks the archive or copies Last into a
 * working folder, then hands it to InnerRestore. InnerRestore prunes the unselected subfolders,
 * copies the rest over the current configuration and calls OSMethod.RestartIXVOTRA. InnerBackup
 * and InnerDelete pick subfolders by flags. Every public method catches all exceptions and reports
 * failure only as false.
 */
using IXVOTRA.Common;
using IXVOTRA.Platform;
using Obdalio.DotNetEx;

namespace IXVOTRA.ConfigCenter
{
  public class ConfigBackupHelper
  {
    /// <summary>
    /// 是否存在已备份的配置文件
    /// </summary>
    /// <param name="backupName"></param>
    /// <returns></returns>
    public static bool IsExist(string backupName)
    {
      // The archive is the backup name plus ".IXVOTRAConfig" in the backup folder, so "A" is
      // checked as <backup>/A.IXVOTRAConfig; an unpacked folder of the same name does not count.
      string zipFile = Path.Combine(ConfigDefine.ConfigPath_Backup, backupName + ".IXVOTRAConfig");
      return File.Exists(zipFile);
    }

    /// <summary>
    /// 备份配置
    /// </summary>
    /// <param name="backupName">备份名称</param>
    /// <param name="isBackupMfr">是否备份设备配置</param>
    /// <param name="isBackupUser_Default">是否备份用户默认配置</param>
    /// <param name="isBackupUser_Custom">是否备份用户自定义配置</param>
    /// <returns></returns>
    public static bool Backup(string backupName, bool isBackupMfr = false, bool isBackupUser_Default = true, bool isBackupUser_Custom = true)
    {
      try
      {
        // An existing archive is never overwritten, so reusing a name returns false.
        if (IsExist(backupName)) return false;
        string backupPath = Path.Combine(ConfigDefine.ConfigPath_Backup, backupName);
        // Clears any staging folder left from an earlier run so its files are not zipped along
        // with the fresh copies.
        XDirectory.DirectoryDelete(backupPath);
        DirectoryInfo backupDirInfo = Directory.CreateDirectory(backupPath);
        InnerBackup(backupPath, isBackupMfr, isBackupUser_Default, isBackupUser_Custom);
        // Only subdirectories of the staging folder, the copied configuration folders, are passed
        // to the zip; if none of the source folders existed the array is empty.
        string[] files = backupDirInfo.GetDirectories().Select(t => t.FullName).ToArray();
        ZipHelper.ZipFilePwd(files, backupPath + ".IXVOTRAConfig", ZipHelper.zipPassword);
        // The staging folder is removed after zipping, so on success only the .IXVOTRAConfig archive
        // remains.
        XDirectory.DirectoryDelete(backupPath);
      }
      catch
      {
        // Any exception from copying, zipping or deleting ends here, and the caller sees only
        // false.
        return false;
      }
      return true;
    }

    /// <summary>
    /// 备份到Last目录
    /// </summary>
    /// <returns></returns>
    public static bool BackupToLast()
    {
      try
      {
        string lastPath = ConfigDefine.ConfigPath_Last;
        string mfrPath = Path.Combine(lastPath, "Mfr");
        string userPath = Path.Combine(lastPath, ConfigDefine.Config_Directory_User_Default);
        string customPath = Path.Combine(lastPath, ConfigDefine.Config_Directory_User_Custom);
        // Only the Mfr and default user copies in Last are cleared before recopying; the custom
        // copy is handled below.
        XDirectory.DirectoryDelete(mfrPath);
        XDirectory.DirectoryDelete(userPath);
        // Makes sure Last exists before copying into it; this has no effect if it already exists.
        Directory.CreateDirectory(lastPath);
        InnerBackup(lastPath, isBackupMfr: true, isBackupUser_Default: true, isBackupUser_Custom: false);
        // The custom copy in Last is replaced only when CommonMethod.CheckExistsFile reports the
        // current custom path; otherwise the previous custom copy is kept.
        if(CommonMethod.CheckExistsFile(ConfigDefine.ConfigPath_Current_User_Custom))
        {
          XDirectory.DirectoryDelete(customPath);
          InnerBackup(lastPath, isBackupMfr: false, isBackupUser_Default: false, isBackupUser_Custom: true);
        }
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 备份内部方法
    /// </summary>
    /// <param name="backupPath"></param>
    /// <param name="isBackupMfr"></param>
    /// <param name="isBackupUser_Default"></param>
    private static void InnerBackup(string backupPath, bool isBackupMfr = false, bool isBackupUser_Default = true, bool isBackupUser_Custom = true)
    {
      // Each selected folder is copied only if its current source exists; a missing source is
      // skipped without error.
      if (isBackupMfr)
      {
        if (Directory.Exists(ConfigDefine.ConfigPath_Current_Mfr))
        {
          XDirectory.CopyDirectory(ConfigDefine.ConfigPath_Current_Mfr, Path.Combine(backupPath, "Mfr"));
        }
      }
      if (isBackupUser_Default)
      {
        if (Directory.Exists(ConfigDefine.ConfigPath_Current_User_Default))
        {
          XDirectory.CopyDirectory(ConfigDefine.ConfigPath_Current_User_Default, Path.Combine(backupPath, ConfigDefine.Config_Directory_User_Default));
        }
      }
      if (isBackupUser_Custom)
      {
        if (Directory.Exists(ConfigDefine.ConfigPath_Current_User_Custom))
        {
          XDirectory.CopyDirectory(ConfigDefine.ConfigPath_Current_User_Custom, Path.Combine(backupPath, ConfigDefine.Config_Directory_User_Custom));
        }
      }
    }
    /// <summary>
    /// 还原配置
    /// </summary>
    /// <param name="backupName">备份名称</param>
    /// <returns></returns>
    public static bool Restore(string backupName, bool isRestoreMfr = false, bool isRestoreUser_Default = true, bool isRestoreUser_Custom = true)
    {
      try
      {
        // Restoring requires the archive; without it nothing is unpacked and false is returned.
        if (!IsExist(backupName)) return false;
        string backupPath = Path.Combine(ConfigDefine.ConfigPath_Backup, backupName);
        // Unpacks into a freshly cleared folder beside the archive, and InnerRestore later deletes
        // that folder; the archive itself stays.
        XDirectory.DirectoryDelete(backupPath);
        ZipHelper.UnZip(backupPath + ".IXVOTRAConfig", backupPath, ZipHelper.zipPassword, true);
        InnerRestore(backupPath, isRestoreMfr, isRestoreUser_Default, isRestoreUser_Custom);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 从Last目录还原
    /// </summary>
    /// <returns></returns>
    public static bool RestoreFormLast(bool isRestoreMfr = false, bool isRestoreUser_Default = true, bool isRestoreUser_Custom = true)
    {
      try
      {
        if (!Directory.Exists(ConfigDefine.ConfigPath_Last)) return false;
        // Works on a "Temp" copy inside Last so that the pruning and deletion in InnerRestore
        // leave the Last folders themselves intact.
        string backupPath = Path.Combine(ConfigDefine.ConfigPath_Last, "Temp");
        XDirectory.DirectoryDelete(backupPath);
        XDirectory.CopyDirectory(ConfigDefine.ConfigPath_Last, backupPath);
        InnerRestore(backupPath, isRestoreMfr, isRestoreUser_Default, isRestoreUser_Custom);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 还原内部方法
    /// </summary>
    /// <param name="backupPath"></param>
    /// <param name="isRestoreMfr"></param>
    /// <param name="isRestoreUser_Default"></param>
    private static void InnerRestore(string backupPath, bool isRestoreMfr = false, bool isRestoreUser_Default = true, bool isRestoreUser_Custom = true)
    {
      // Deletion happens in the working copy, not in the current configuration. With the defaults
      // (Mfr false, others true) only the working Mfr folder is removed, so the current Mfr folder
      // is left as it was when the rest is copied over.
      InnerDelete(backupPath, isDeleteMfr: !isRestoreMfr, isDeleteUser_Default: !isRestoreUser_Default, isDeleteeUser_Custom: !isRestoreUser_Custom);
      XDirectory.CopyDirectory(backupPath,ConfigDefine.ConfigPath_Current);
      // The working folder is removed before the restart call, so a restored backup leaves only
      // its archive behind.
      XDirectory.DirectoryDelete(backupPath);
      OSMethod.RestartIXVOTRA();
    }

    /// <summary>
    /// 解压备份到ZIP目录
    /// </summary>
    /// <param name="backupName"></param>
    /// <returns></returns>
    public static bool UnZip(string backupName)
    {
      try
      {
        // Performs the same extraction as Restore but applies nothing, leaving the unpacked folder
        // under the backup path.
        if (!IsExist(backupName)) return false;
        string backupPath = Path.Combine(ConfigDefine.ConfigPath_Backup, backupName);
        XDirectory.DirectoryDelete(backupPath);
        ZipHelper.UnZip(backupPath + ".IXVOTRAConfig", backupPath, ZipHelper.zipPassword, true);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 重置配置
    /// </summary>
    /// <returns></returns>
    public static bool Reset(bool isResetUser_Default = false, bool isResetUser_Custom = true)
    {
      try
      {
        // Deletes directly from the current configuration; Mfr is never removed here, and with the
        // defaults only the custom user folder goes.
        InnerDelete(ConfigDefine.ConfigPath_Current, isDeleteMfr: false, isDeleteUser_Default: isResetUser_Default, isDeleteeUser_Custom: isResetUser_Custom);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 删除内部方法
    /// </summary>
    /// <param name="deletePath"></param>
    /// <param name="isDeleteMfr"></param>
    /// <param name="isDeleteUser_Default"></param>
    private static void InnerDelete(string deletePath, bool isDeleteMfr = false, bool isDeleteUser_Default = false, bool isDeleteeUser_Custom = true)
    {
      // Each flag removes one named subfolder of deletePath; unset flags leave that subfolder
      // alone.
      if (isDeleteMfr)
      {
        XDirectory.DirectoryDelete(Path.Combine(deletePath, "Mfr"));
      }
      if (isDeleteUser_Default)
      {
        XDirectory.DirectoryDelete(Path.Combine(deletePath, ConfigDefine.Config_Directory_User_Default));
      }
      if (isDeleteeUser_Custom)
      {
        XDirectory.DirectoryDelete(Path.Combine(deletePath, ConfigDefine.Config_Directory_User_Custom));
      }
    }
  }
}
