/*
 * Copies only the firmware and hardware versions from the controller-style version that
 * CommonHelper reads from an electrical module image into an ElectricalModuleVersionInfo.
 */
namespace IXVOTRA.Updater.Helper
{
    /// <summary>Electrical module images carry their versions as the controller's do (CommonHelper.GetVersionFromFile).</summary>
    public static class ElectricalModuleVersionHelper
    {
        public static ElectricalModuleVersionInfo? GetVersionFromFile(string path)
        {
            ControllerVersionInfo? versionInfo = CommonHelper.GetVersionFromFile(path);
            // A file CommonHelper cannot read yields null here as well.
            if (versionInfo == null)
                return null;
            return new ElectricalModuleVersionInfo { FirmwareVersion = versionInfo.FirmwareVersion, HardwareVersion = versionInfo.HardwareVersion };
        }
    }
}
