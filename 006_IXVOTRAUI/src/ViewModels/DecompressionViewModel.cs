/*
 * The constructor starts Decompress on a thread-pool task. The copy and unzip report progress
 * through GetPercent, which sets Percent on that worker thread. Both steps share one cancellation
 * source with GoBack. The result is handled on the UI thread unless a cancel was requested.
 */
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// Copies the chosen package into the upgrade folder and unzips it there, showing the progress;
    /// when done it hands over to the firmware upgrade window. Going back cancels between files.
    /// </summary>
    public class DecompressionViewModel : WindowViewModelBase
    {
        private readonly CancellationTokenSource _CancellationTokenSource = new CancellationTokenSource();

        public SelectUpgradeFileListItem SelectFile { get; }

        private double _Percent;
        public double Percent
        {
            get => _Percent;
            set => SetProperty(ref _Percent, value);
        }

        public DecompressionViewModel(SelectUpgradeFileListItem selectFile)
        {
            SelectFile = selectFile;
            Task.Run(Decompress);
        }

        private void Decompress()
        {
            bool result;
            try
            {
                string folder = SystemConfig.Instance.UserUpgradePackage;
                // Leftovers of an earlier package would be unzipped over, so the folder starts empty.
                IXVOTRA.Common.FileSysHelper.DirectoryDelete(folder);
                Directory.CreateDirectory(folder);
                // The copy takes the package's name with a .zip extension, so pkg.bin becomes
                // pkg.zip inside the upgrade folder.
                string zipPath = Path.Combine(folder, Path.GetFileNameWithoutExtension(SelectFile.PackagePath) + ".zip");
                // && skips the unzip when the copy fails, and an exception from either step counts
                // as failure.
                result = IXVOTRA.Common.FileSysHelper.FileCopy(SelectFile.PackagePath, zipPath, GetPercent, _CancellationTokenSource)
                    && ZipHelper.UnZipWithPercent(zipPath, folder, ZipHelper.zipPassword, true, GetPercent, _CancellationTokenSource);
            }
            catch (Exception)
            {
                result = false;
            }

            // This is checked after the work, so a cancel that arrives after both steps succeeded
            // still skips the result handling.
            if (_CancellationTokenSource.IsCancellationRequested)
                return;

            Application.Current.Dispatcher.Invoke(() =>
            {
                // The close request is raised first. The following ShowDialog then blocks inside
                // the dispatcher call until that dialog closes.
                RaiseCloseRequest(result);
                if (result)
                {
                    new FirmWareUpgradeWindow().ShowDialog();
                }
                else
                {
                    LanguageResource language = LanguageHelper.LanguageResource;
                    new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new System.Collections.Generic.List<string> { language["LAN_Decompression"], language["LAN_Failed"] }), false).ShowDialog();
                }
            });
        }

        private double GetPercent(double allLength, double readLength)
        {
            // Percent is the rounded share read: 512 of 2048 gives 25. An allLength of 0 gives NaN
            // or infinity, not an exception.
            Percent = Math.Round(readLength / allLength * 100);
            return Percent;
        }

        public override void GoBack()
        {
            // Cancel only signals the token; the worker stops at its next check.
            _CancellationTokenSource.Cancel();
            base.GoBack();
        }
    }
}
