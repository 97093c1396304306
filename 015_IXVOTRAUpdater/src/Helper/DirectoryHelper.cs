using System;
using System.IO;

namespace IXVOTRA.Updater.Helper
{
    /// <summary>The folder operations of the program backups that FileSysHelper lacks.</summary>
    public static class DirectoryHelper
    {
        /// <summary>deletes every folder in directoryPath except keepPath (a name in it or a full path)</summary>
        public static void Delete(string directoryPath, string keepPath)
        {
            string keep = Path.GetFullPath(Path.Combine(directoryPath, keepPath));
            foreach (var directory in Directory.GetDirectories(directoryPath))
            {
                if (!string.Equals(Path.GetFullPath(directory), keep, StringComparison.OrdinalIgnoreCase))
                    IXVOTRA.Common.FileSysHelper.DirectoryDelete(directory);
            }
        }

        /// <summary>renames or moves a folder; throws when it cannot</summary>
        public static void Move(string sourcePath, string destinationPath)
        {
            Directory.Move(sourcePath, destinationPath);
        }
    }
}
