using IXVOTRA.Common.Enum;
using Obdalio.Message.NNG.CommMsg;

namespace IXVOTRA.ConfigCenter.Config.Communication.Remote
{
    public class RemoteConfigBase
    {
        /// <summary>
        /// Kept as the enum name string rather than the enum value; UNDEFINED unless a derived type
        /// sets a protocol.
        /// </summary>
        public string ProtocolType { get; set; } = RemoteProtocolEnum.UNDEFINED.ToString();

        public RemoteConfigBase()
        {
        }

        public RemoteConfigBase(RemoteProtocolEnum protocolType)
        {
            ProtocolType = protocolType.ToString();
        }
    }

    public class RemoteConfigCPC : RemoteConfigBase
    {
        public string PrefixChar { get; set; }

        public RemoteConfigCPC() : base(RemoteProtocolEnum.CPC)
        {
            PrefixChar = "E";
        }
    }

    public class RemoteConfigDPI : RemoteConfigBase
    {
        public string PreChar { get; set; }
        public string EndChar { get; set; }

        /// <summary>
        /// The name argument is not used, and EndChar is left null on this path, unlike the
        /// parameterless constructor.
        /// </summary>
        public RemoteConfigDPI(string preChar, string name, RemoteProtocolEnum protocolType) : base(protocolType)
        {
            PreChar = preChar;
        }

        public RemoteConfigDPI() : base(RemoteProtocolEnum.DrueckerDPI)
        {
            PreChar = "dpi";
            EndChar = "\r";
        }
    }

    public class RemoteConfigFactory
    {
        public static RemoteConfigBase GetInstance(RemoteProtocolEnum protocolType)
        {
            // Protocols without an emulated settings type, including any value not listed, return
            // null, so callers must check for it.
            RemoteConfigBase o = null;
            switch (protocolType)
            {
                case RemoteProtocolEnum.DPI:
                case RemoteProtocolEnum.PACE:
                case RemoteProtocolEnum.Fluke6270:
                default:
                    o = null;
                    break;
                case RemoteProtocolEnum.PACE55XX:
                    o = new RemoteConfigPace();
                    break;
                case RemoteProtocolEnum.DrueckerDPI:
                    o = new RemoteConfigDPI();
                    break;
                case RemoteProtocolEnum.Fluke6270Emulator:
                    o = new RemoteConfigFluke6270();
                    break;
                // CPC and CPCEmulator share one settings type, and both come back with
                // ProtocolType set to CPC.
                case RemoteProtocolEnum.CPC:
                case RemoteProtocolEnum.CPCEmulator:
                    o = new RemoteConfigCPC();
                    break;
            }
            return o;
        }
        /// <summary>
        /// Same mapping as GetInstance, but the settings are read from the message body; the
        /// protocol argument, not the message, chooses the target type.
        /// </summary>
        public static RemoteConfigBase GetInstanceFromNngMsg(RemoteProtocolEnum protocolType, NngCommMsg msg)
        {
            RemoteConfigBase o = null;
            switch (protocolType)
            {
                case RemoteProtocolEnum.DPI:
                case RemoteProtocolEnum.PACE:
                case RemoteProtocolEnum.Fluke6270:
                default:
                    o = null;
                    break;
                case RemoteProtocolEnum.PACE55XX:
                    o = msg.GetNngModel<RemoteConfigPace>();
                    break;
                case RemoteProtocolEnum.DrueckerDPI:
                    o = msg.GetNngModel<RemoteConfigDPI>();
                    break;
                case RemoteProtocolEnum.Fluke6270Emulator:
                    o = msg.GetNngModel<RemoteConfigFluke6270>();
                    break;
                case RemoteProtocolEnum.CPC:
                case RemoteProtocolEnum.CPCEmulator:
                    o = msg.GetNngModel<RemoteConfigCPC>();
                    break;
            }
            return o;
        }
    }

    public class RemoteConfigFluke6270 : RemoteConfigBase
    {
        public string PrefixChar { get; set; }
        public RemoteConfigFluke6270() : base(RemoteProtocolEnum.Fluke6270Emulator)
        {
            PrefixChar = "prefix";
        }
    }

    public class RemoteConfigPace : RemoteConfigBase
    {
        public string EndChar { get; set; }

        /// <summary>
        /// Lets a caller choose the terminator and protocol; the parameterless form uses CR LF and
        /// PACE55XX.
        /// </summary>
        public RemoteConfigPace(string endChar, RemoteProtocolEnum protocolType) : base(protocolType)
        {
            EndChar = endChar;
        }

        public RemoteConfigPace() : base(RemoteProtocolEnum.PACE55XX)
        {
            EndChar = "\r\n";
        }
    }
}
