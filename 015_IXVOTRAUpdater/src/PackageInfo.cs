using CommunityToolkit.Mvvm.ComponentModel;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// One choice in SelectPackageWindow: a package file and its version text, or (IsNone) the
    /// "nothing" entry whose PackagePath is its display text.
    /// </summary>
    public class PackageInfo : ObservableObject
    {
        public string PackagePath { get; private set; }

        public string Version { get; private set; }

        public bool IsNone { get; private set; }

        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value); }
        }

        public PackageInfo(string packagePath, string version, bool isNone)
        {
            PackagePath = packagePath;
            Version = version;
            IsNone = isNone;
        }
    }
}
