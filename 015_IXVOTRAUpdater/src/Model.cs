/*
 * Version holders for three module kinds, each with a path plus firmware and hardware versions
 * that start as default instances. Because of those defaults, GetVersionStr can call ToString
 * directly unless a property has been set to null. The controller and electrical module join
 * firmware and hardware with CRLF. The pressure module reports firmware only.
 */
using System.Net.Sockets;
using Obdalio.Core;

namespace IXVOTRA.Updater
{
    public class ControllerVersionInfo : IVersionInfo
    {
        public string Path { get; set; } = string.Empty;
        public XHardwareVersion HardwareVersion { get; set; } = 
            new XHardwareVersion();
        public XVersion FirmwareVersion { get; set; } = new XVersion();

        public string GetVersionStr()
        {
            var v = FirmwareVersion.ToString() + "\r\n" + HardwareVersion.ToString();

            return v;
        }
    }

    public class ElectricalModuleVersionInfo : IVersionInfo
    {
        public string Path { get; set; } = string.Empty;
        public XVersion HardwareVersion { get; set; } = 
            new XVersion();
        public XVersion FirmwareVersion { get; set; } = new XVersion();

        public string GetVersionStr()
        {
            var v = FirmwareVersion.ToString() + "\r\n" + HardwareVersion.ToString();

            return v;
        }
    }

    public class PressureModuleVersionInfo : IVersionInfo
    {
        public string Path { get; set; } = string.Empty;
        public XVersion HardwareVersion { get; set; } =
            new XVersion();
        public XVersion FirmwareVersion { get; set; } = new XVersion();

        public string GetVersionStr()
        {
            var v = FirmwareVersion.ToString();

            return v;
        }
    }

}
