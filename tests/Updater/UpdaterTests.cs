using System.Diagnostics;
using System.Reflection;
using BoardStandIn;
using ElectricalStandIn;
using IXVOTRA.Common.Enum;
using IXVOTRA.Tests.Comm;
using IXVOTRA.Tests.Controller;
using IXVOTRA.Updater;
using IXVOTRA.Updater.Config;
using IXVOTRA.Updater.Helper;
using Obdalio.Core;
using Xunit;
using UpdaterHost = IXVOTRA.Updater.Program;

namespace IXVOTRA.Tests.Updater
{
    /// <summary>
    /// The updater's four jobs as its host starts them from the remote's launch string, with the
    /// versions the backend reports of the stand-ins: the program from the package's assets/host
    /// into the installation, and firmware into the board stand-in (on "COM3" in the working
    /// directory, which the updater opens), a pressure module behind it and the electrical module
    /// stand-in. The host's listing step names its items through the WPF language resources, which
    /// do not load under Mono; the updaters and the packages they are offered are built here as it
    /// builds them.
    /// </summary>
    [Collection("COM3")]
    public sealed class UpdaterTests : IDisposable
    {
        private readonly string _Directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>an underscore in the installation's path must not shift the backup numbering</summary>
        private string DeployRoot => Path.Combine(_Directory, "deploy_root") + Path.DirectorySeparatorChar;

        private string Assets => Path.Combine(_Directory, "UpgradePackage", "assets");

        /// <summary>the launch string as Remote's update command builds it: the board's high module as the backend reports it, and the electrical modules given</summary>
        private Dictionary<string, string> Launch(string isLiquidControl = "False", string electricals = "EM_FirmwareVersion=;EM_HardwareVersion=;EM_SN=;EM_PortName=;")
        {
            return UpdaterHost.Load($"DeployRoot={DeployRoot};HostApp=V1.0.0.0;ControllerHardware=IXVOTRA-HP V5_0_0_3;Controller=IXVOTRA-HP V1.0.0.0;" +
                $"Theme=Light;Language=en-US;IsLiquidControl={isLiquidControl};ModuleVersion=TPM V3.1.0;ModuleType=PMH;ModuleSN=G81;" + electricals, Assets);
        }

        /// <summary>the packages in folder the listing step offers a device under the default policy (the updater's GetPackage)</summary>
        private static List<IVersionInfo> Offered<TUpdater>(params object[] folderAndVersions)
            => (List<IVersionInfo>)typeof(TUpdater).GetMethod("GetPackage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, folderAndVersions);

        private static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>a firmware image of random bytes carrying its version texts</summary>
        private string Image(int length, string versionText, string folder = null)
        {
            var data = new byte[length];
            new Random(length).NextBytes(data);
            var text = System.Text.Encoding.ASCII.GetBytes(versionText);
            Array.Copy(text, 0, data, 0x300, text.Length);
            string path = Path.Combine(Directory.CreateDirectory(folder ?? _Directory).FullName, "image.bin");
            File.WriteAllBytes(path, data);
            return path;
        }

        private static void Info(UpgradeComponentType componentType, string languageKey, string id)
        {
        }

        private static double Progress(double maximum, double value) => value;

        private bool UpdateProgram()
        {
            var config = UpgradeFirmwareConfig.Instance;
            return new ProgramUpdater(config.DeployRootPath, config.UpdateHostPath).Execute(Info, Progress);
        }

        [Fact]
        public void ProgramUpdateReplacesCurrentAndKeepsTheNextNumberedBackup()
        {
            Write(DeployRoot + "program/current/IXVOTRA.exe", "old");
            Directory.CreateDirectory(DeployRoot + "program/recover/00001_v1");
            Write(Assets + "/host/program/IXVOTRA.exe", "new");
            Write(Assets + "/host/config/User/UserConfig.json", "{}");
            Launch();

            Assert.True(UpdateProgram());
            Assert.Equal("new", File.ReadAllText(DeployRoot + "program/current/IXVOTRA.exe"));
            Assert.Equal("old", File.ReadAllText(DeployRoot + "program/recover/00002_v1/IXVOTRA.exe"));
            Assert.Equal("{}", File.ReadAllText(DeployRoot + "config/User/UserConfig.json"));
        }

        [Fact]
        public void BackupsPastMaxRecoverCountWrapToTheNewestAsZeroAndTheNewAsOne()
        {
            // MaxRecoverCount is 3 without an UpdateConfig.json
            Write(DeployRoot + "program/current/IXVOTRA.exe", "old");
            foreach (var name in new[] { "00001_v1", "00002_v1", "00003_v2" })
                Write(DeployRoot + "program/recover/" + name + "/IXVOTRA.exe", name);
            Write(Assets + "/host/program/IXVOTRA.exe", "new");
            Launch();

            Assert.True(UpdateProgram());
            var backups = Directory.GetDirectories(DeployRoot + "program/recover").Select(Path.GetFileName).OrderBy(t => t);
            Assert.Equal(new[] { "00000_v2", "00001_v2" }, backups);
            Assert.Equal("00003_v2", File.ReadAllText(DeployRoot + "program/recover/00000_v2/IXVOTRA.exe"));
            Assert.Equal("old", File.ReadAllText(DeployRoot + "program/recover/00001_v2/IXVOTRA.exe"));
        }

        [Fact]
        public void ControllerImageIsFlashedThroughTheBoardsBootLoaderAndItsChecksumVerified()
        {
            using var link = new BoardOnCom3("gas");
            string image = Image(0x1000, "IXVOTRA-HP V1.0.0.1 IXVOTRA-HP V5_0_0_3");

            Assert.True(new ControllerUpdater { UpgradeFilePath = image }.Execute(Info, Progress));
            Assert.Equal(File.ReadAllBytes(image), link.Board.Flash.Take(0x1000));
            Assert.Equal("IXVOTRA-HP V1.0.0.1", link.Board.FirmwareVersion);
        }

        [Theory]
        [InlineData("gas", "False")]
        [InlineData("liquid", "True")]
        public void PressureModuleImageIsFlashedThroughTheBoardsForwardingModes(string kind, string isLiquidControl)
        {
            using var link = new BoardOnCom3(kind);
            var version = new XVersion(Launch(isLiquidControl)["ModuleVersion"]);
            Assert.True(PressureModuleVersionHelper.GetLoaderModeByVersion(version, out var loaderMode));
            string folder = Path.Combine(UpgradeFirmwareConfig.Instance.UpdateModulesPath, PressureModuleVersionHelper.GetFirmwareDirectoryNameByLoaderMode(loaderMode));
            string image = Image(0x800, "TPM V3.1.1", folder);
            var offered = Offered<PressureModuleUpdater>(folder, loaderMode, version, UpdateConfig.Instance.PressureModuleMatchHardware, UpdateConfig.Instance.PressureModuleMatchFirmware);

            Assert.True(new PressureModuleUpdater(loaderMode, BoardPMType.PMH, false) { UpgradeFilePath = Assert.Single(offered).Path }.Execute(Info, Progress));
            Assert.Equal(File.ReadAllBytes(image), link.Board.ModuleFlash(0x81).Take(0x800));
        }

        [Fact]
        public void ElectricalModuleImageIsFlashedThroughItsBootLoader()
        {
            using var pair = new PtyPair();
            string port = pair.Program.Client.PortName;
            pair.Program.Disconnect();
            var module = new ElectricalModule(pair.Device);
            bool running = true;
            var serving = new Thread(() => module.Serve(() => running)) { IsBackground = true };
            serving.Start();
            var arguments = Launch(electricals: $"EM_FirmwareVersion={module.FirmwareVersion};EM_HardwareVersion={module.HardwareVersion};EM_SN={module.SerialNumber};EM_PortName={port};");
            string folder = UpgradeFirmwareConfig.Instance.UpdateElectricalPath;
            string image = Image(0x800, "IXVOTRA-EM V1.0.0.1 IXVOTRA-EM V1.0", folder);
            var offered = Offered<ElectricalModuleUpdater>(folder, new XVersion(arguments["EM_HardwareVersion"]), new XVersion(arguments["EM_FirmwareVersion"]),
                UpdateConfig.Instance.ElectricalModuleMatchHardware, UpdateConfig.Instance.ElectricalModuleMatchFirmware);

            bool updated = new ElectricalModuleUpdater(arguments["EM_PortName"], arguments["EM_SN"], false) { UpgradeFilePath = Assert.Single(offered).Path }.Execute(Info, Progress);
            running = false;
            serving.Join();
            Assert.True(updated);
            Assert.Equal(File.ReadAllBytes(image), module.Flash.Take(0x800));
        }

        public void Dispose()
        {
            if (Directory.Exists(_Directory)) Directory.Delete(_Directory, true);
        }

        /// <summary>the board stand-in of a kind on a pty linked as COM3 in the working directory</summary>
    }
}
