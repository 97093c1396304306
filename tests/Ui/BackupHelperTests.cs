/*
 * Round-trips one configuration backup through BackupHelper. It exports the backup to a temporary
 * drive folder, deletes it from the backup folder and imports it back, checking the name lists and
 * the file content along the way.
 */
using System;
using System.IO;
using IXVOTRA.Common;
using IXVOTRA.UI.ViewModels;
using Xunit;

namespace IXVOTRA.Tests.Ui
{
    public class BackupHelperTests
    {
        // Backup management (job 37): a configuration backup is exported to a USB drive, deleted
        // locally and imported back from the drive.
        [Fact]
        public void ExportDeleteImport_MovesTheBackupBetweenTheBackupFolderAndADrive()
        {
            // A GUID in the name keeps the file apart from real backups in the shared backup
            // folder.
            string name = "h22test" + Guid.NewGuid().ToString("N");
            string drive = Path.Combine(Path.GetTempPath(), name + "_drive");
            Directory.CreateDirectory(ConfigDefine.ConfigPath_Backup);
            Directory.CreateDirectory(drive);
            string local = Path.Combine(ConfigDefine.ConfigPath_Backup, name + ConfigDefine.ConfigBackupSuffix);
            File.WriteAllText(local, "backup");
            try
            {
                // The list holds names without ConfigBackupSuffix, so the bare name is looked for.
                Assert.Contains(name, BackupHelper.GetBackupNameList());
                Assert.True(BackupHelper.Export(name, drive));
                Assert.True(BackupHelper.Delete(name));
                Assert.DoesNotContain(name, BackupHelper.GetBackupNameList());
                Assert.Equal(new[] { name }, BackupHelper.GetBackupNameList(drive));

                Assert.True(BackupHelper.Import(name, drive));
                Assert.Equal("backup", File.ReadAllText(local));
            }
            finally
            {
                // Runs even when an assertion fails, so no test file is left in the backup folder.
                File.Delete(local);
                Directory.Delete(drive, true);
            }
        }
    }
}
