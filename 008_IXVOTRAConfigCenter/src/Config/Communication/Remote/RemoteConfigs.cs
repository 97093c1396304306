/*
 * Describes per-protocol settings for remote command interfaces and builds the right settings
 * object for a protocol value. Each subclass sets its ProtocolType through the RemoteConfigBase
 * constructor, storing the enum member's name as a string, and supplies default framing strings.
 * RemoteConfigFactory maps a RemoteProtocolEnum either to a new default instance or to one read
 * from an NNG message via GetNngModel; for protocols it does not map, both methods return null.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Message.NNG.CommMsg;

namespace IXVOTRA.ConfigCenter.Config.Communication.Remote
{
    public class RemoteConfigBase
    {
        /// <summary>
        /// Holds the enum member's name as text, defaulting to the name of
        /// RemoteProtocolEnum.UNDEFINED.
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

    /// <summary>
    /// Defaults to RemoteProtocol_CPC6000 with PrefixChar "E"; GetInstance renames ProtocolType for
    /// the CPC4000 and CPC8000 models.
    /// </summary>
    public class RemoteConfigCPC : RemoteConfigBase
    {
        public string PrefixChar { get; set; }

        public RemoteConfigCPC() : base(RemoteProtocolEnum.RemoteProtocol_CPC6000)
        {
            PrefixChar = "E";
        }
    }

    public class RemoteConfigDPI : RemoteConfigBase
    {
        public string PreChar { get; set; }
        public string EndChar { get; set; }

        /// <summary>
        /// Sets PreChar and the protocol only; EndChar is not assigned here and stays null unless
        /// set later.
        /// </summary>
        public RemoteConfigDPI(string preChar, string name, RemoteProtocolEnum protocolType) : base(protocolType)
        {
            PreChar = preChar;
        }

        public RemoteConfigDPI() : base(RemoteProtocolEnum.RemoteProtocol_DPI520)
        {
            PreChar = "dpi";
            EndChar = "\r";
        }
    }

    public class RemoteConfigFactory
    {
        /// <summary>
        /// Returns a new default settings object for the protocol. DPI, PACE, Fluke6270 and any
        /// value not listed reach the default branch and give null, so callers must check the
        /// result.
        /// </summary>
        public static RemoteConfigBase GetInstance(RemoteProtocolEnum protocolType)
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
                case RemoteProtocolEnum.RemoteProtocol_PACE5000_6000:
                    o = new RemoteConfigPace();
                    break;
                case RemoteProtocolEnum.RemoteProtocol_DPI520:
                    o = new RemoteConfigDPI();
                    break;
                case RemoteProtocolEnum.RemoteProtocol_6270A:
                    o = new RemoteConfigFluke6270();
                    break;
                // The three CPC models share one settings type; each keeps its own ProtocolType,
                // and with it its own file.
                case RemoteProtocolEnum.RemoteProtocol_CPC8000:
                case RemoteProtocolEnum.RemoteProtocol_CPC6000:
                case RemoteProtocolEnum.RemoteProtocol_CPC4000:
                    // The initializer runs after the constructor and replaces the CPC6000 name it
                    // set; for example, RemoteProtocol_CPC8000 yields ProtocolType
                    // "RemoteProtocol_CPC8000".
                    o = new RemoteConfigCPC() { ProtocolType = protocolType.ToString() };
                    break;
            }
            return o;
        }
        /// <summary>
        /// Uses the same mapping as GetInstance, but the object is read from the message by
        /// GetNngModel, so its fields, ProtocolType included, are whatever the message carries; the
        /// CPC branch does not overwrite ProtocolType.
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
                case RemoteProtocolEnum.RemoteProtocol_PACE5000_6000:
                    o = msg.GetNngModel<RemoteConfigPace>();
                    break;
                case RemoteProtocolEnum.RemoteProtocol_DPI520:
                    o = msg.GetNngModel<RemoteConfigDPI>();
                    break;
                case RemoteProtocolEnum.RemoteProtocol_6270A:
                    o = msg.GetNngModel<RemoteConfigFluke6270>();
                    break;
                case RemoteProtocolEnum.RemoteProtocol_CPC8000:
                case RemoteProtocolEnum.RemoteProtocol_CPC6000:
                case RemoteProtocolEnum.RemoteProtocol_CPC4000:
                    o = msg.GetNngModel<RemoteConfigCPC>();
                    break;
            }
            return o;
        }
    }

    public class RemoteConfigFluke6270 : RemoteConfigBase
    {
        public string PrefixChar { get; set; }
        /// <summary>
        /// Defaults to RemoteProtocol_6270A with PrefixChar "prefix".
        /// </summary>
        public RemoteConfigFluke6270() : base(RemoteProtocolEnum.RemoteProtocol_6270A)
        {
            PrefixChar = "prefix";
        }
    }

    public class RemoteConfigPace : RemoteConfigBase
    {
        public string EndChar { get; set; }

        /// <summary>
        /// Lets a caller choose the terminator and protocol; the parameterless form uses CR LF and
        /// RemoteProtocol_PACE5000_6000.
        /// </summary>
        public RemoteConfigPace(string endChar, RemoteProtocolEnum protocolType) : base(protocolType)
        {
            EndChar = endChar;
        }

        public RemoteConfigPace() : base(RemoteProtocolEnum.RemoteProtocol_PACE5000_6000)
        {
            EndChar = "\r\n";
        }
    }
}
