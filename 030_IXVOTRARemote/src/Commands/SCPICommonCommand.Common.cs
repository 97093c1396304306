/*
 * Answers the SCPI commands shared by the instruction sets, using SystemAPI and CommunicationAPI.
 * The IEEE 488.2 commands cover identification, status clear and the error queue. The WLAN
 * handlers read the adapter's current settings and report DHCP-leased values while DHCP is on, and
 * the stored static values otherwise. Each WLAN setter copies the current static settings into an
 * NngSetEthernet, replaces one field and sends the whole set back, so the other fields keep their
 * values. A missing adapter or a rejected change is reported as InvalidParameters. A bad 0/1 value
 * is reported as CommandError.Unknown.
 */
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        /// <summary>
        /// Stores the SCPI instance first, because each Initialize_* group reads s_SCPIEntity and
        /// registers nothing while it is null. Then registers the common IEEE 488.2 commands and
        /// every group. The error queue commands answer from the engine they are registered in:
        /// the current and the long-term instruction set each have one, and s_SCPIEntity only
        /// holds the one initialized last.
        /// </summary>
        public static void Initialize(SCPI scpi)
        {
            s_SCPIEntity = scpi;
            scpi.Commands.AddCommands(new SCPICommand[]
            {
                new SCPICommand("*IDN?", QueryIdentification),
                new SCPICommand("*CLS", request => ClearStatus(scpi)),
                new SCPICommand("SYSTem:ERRor[:NEXT]?", request => QueryErrorMessage(scpi)),
            });

            Initialize_Calibrations();
            Initialize_Communication();
            Initialize_PressureMeasure();
            Initialize_PressureOutput();
            Initialize_PressureCommon();
            Initialize_System();
            InitializeDiagnose();
            InitializeElectric();
            InitializeTest();
            InitializeUpdates();
        }

        #region IEEE 488.2
        /// <summary>
        /// "maker,model,serial number,firmware version" of the host.
        /// </summary>
        static CommandResponse QueryIdentification(CommandRequest request)
        {
            // With no product info available the query fails with OperationFailed instead of
            // answering an empty identity.
            var info = SystemAPI.GetProductInfo();
            if (info == null)
                return new CommandResponse(ExecutionError.OperationFailed);
            // The fields are joined by bare commas and inserted as they are, e.g. maker M, model
            // X1, serial 123 and firmware 1.0 answer "M,X1,123,1.0".
            return new CommandResponse($"{info.Host.FactoryName},{info.Host.Model},{info.Host.SN},{info.Host.FirmwareVersion}");
        }
        static CommandResponse ClearStatus(SCPI scpi)
        {
            // Only the error stack is cleared; this handler touches no other state.
            scpi.ErrorMgr.ClearErrorStack();
            return CommandResponse.Success;
        }
        /// <summary>
        /// Each query removes the error it returns; an empty stack answers the code-0 entry.
        /// </summary>
        static CommandResponse QueryErrorMessage(SCPI scpi)
        {
            return new CommandResponse(scpi.ErrorMgr.PopErrorStack());
        }
        #endregion

        #region WLAN
        static CommandResponse GetSystemWlanState(CommandRequest request)
        {
            var wifi = CommunicationAPI.Wifi;
            // Without a WlanInterfaceGuid there is no adapter to address, so the state can be
            // neither read nor set.
            if (wifi == null || string.IsNullOrEmpty(wifi.WlanInterfaceGuid))
                return new CommandResponse(ExecutionError.InvalidParameters);
            // Reported in SCPI boolean form: 1 for on, 0 for off.
            return new CommandResponse(wifi.WlanIsTurnOn ? "1" : "0");
        }
        static CommandResponse SetSystemWlanState(CommandRequest request)
        {
            var wifi = CommunicationAPI.Wifi;
            if (wifi == null || string.IsNullOrEmpty(wifi.WlanInterfaceGuid))
                return new CommandResponse(ExecutionError.InvalidParameters);
            // Only the exact strings "0" and "1" are accepted, so "ON" or " 1" ends in
            // CommandError.Unknown before anything is switched.
            string state = request.ParameterInfo.Params[0];
            bool enable;
            if (state.Equals("0"))
                enable = false;
            else if (state.Equals("1"))
                enable = true;
            else
                return new CommandResponse(CommandError.Unknown);
            // A switch the backend refuses is reported as InvalidParameters, a different error
            // from an unparsable state.
            return CommunicationAPI.SetWlanTurnOnOff(wifi.WlanInterfaceGuid, enable) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemWlanAddress(CommandRequest request)
        {
            // The null-conditional covers both a missing WLAN and a WLAN without Ethernet info;
            // each gives InvalidParameters.
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            return new CommandResponse(ethernet.DhcpEnabled ? ethernet.DhcpIpAddress : ethernet.IpAddress);
        }
        static CommandResponse SetSystemWlanAddress(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            // Starts from the stored static settings and replaces only the address, so mask,
            // gateway and the DHCP flag are sent back unchanged.
            NngSetEthernet set = NewWlanSetting(ethernet);
            set.IPAddress = request.ParameterInfo.Params[0];
            return CommunicationAPI.SetWlanEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemWlanMask(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            // Same DHCP rule as the address query: the leased mask while DHCP is on.
            return new CommandResponse(ethernet.DhcpEnabled ? ethernet.DhcpSubnetMask : ethernet.SubnetMask);
        }
        static CommandResponse SetSystemWlanMask(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            NngSetEthernet set = NewWlanSetting(ethernet);
            set.SubnetMask = request.ParameterInfo.Params[0];
            return CommunicationAPI.SetWlanEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemWlanGateway(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            // Same DHCP rule again: the leased gateway while DHCP is on.
            return new CommandResponse(ethernet.DhcpEnabled ? ethernet.DhcpGateway : ethernet.Gateway);
        }
        static CommandResponse SetSystemWlanGateway(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            NngSetEthernet set = NewWlanSetting(ethernet);
            set.Gateway = request.ParameterInfo.Params[0];
            return CommunicationAPI.SetWlanEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemWlanDHCP(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            return new CommandResponse(ethernet.DhcpEnabled ? "1" : "0");
        }
        static CommandResponse SetSystemWlanDHCP(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            string dhcp = request.ParameterInfo.Params[0];
            NngSetEthernet set = NewWlanSetting(ethernet);
            // The value is checked after the settings are copied, but anything other than "0" or
            // "1" returns before a set is sent.
            if (dhcp.Equals("0"))
                set.IsSelectedDHCP = false;
            else if (dhcp.Equals("1"))
                set.IsSelectedDHCP = true;
            else
                return new CommandResponse(CommandError.Unknown);
            // Switching DHCP also resends the stored static address, mask and gateway.
            return CommunicationAPI.SetWlanEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemWlanMac(CommandRequest request)
        {
            var ethernet = CommunicationAPI.Wifi?.Ethernet;
            if (ethernet == null)
                return new CommandResponse(ExecutionError.InvalidParameters);
            // The MAC does not depend on DHCP, so no branch is needed.
            return new CommandResponse(ethernet.PhysicalAddress);
        }
        /// <summary>
        /// &lt;Name&gt;,&lt;Type&gt;,&lt;Pswd&gt;: the backend picks the security type from the scanned
        /// network, so Type is not passed on.
        /// </summary>
        static CommandResponse SystemWlanConnect(CommandRequest request)
        {
            string[] paras = request.ParameterInfo.Params;
            // Exactly three parameters are required, even though only the first and third are
            // used. For example, Name,WPA2,Pswd passes Name and Pswd.
            if (paras.Length != 3)
                return new CommandResponse(ExecutionError.InvalidParameters);
            // A failed connection is reported as InvalidParameters, the same error as a wrong
            // parameter count.
            return CommunicationAPI.WlanConnect(paras[0], paras[2]) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// The WLAN adapter's current static settings, for one field to be replaced.
        /// </summary>
        static NngSetEthernet NewWlanSetting(NngEthernet ethernet)
        {
            // A new object is built for each command; nothing is cached between commands.
            NngSetEthernet set = new NngSetEthernet();
            set.IPAddress = ethernet.IpAddress;
            set.SubnetMask = ethernet.SubnetMask;
            // The DHCP flag is copied as well. While DHCP is on, the address fields written here
            // are the stored static values, not the leased ones.
            set.IsSelectedDHCP = ethernet.DhcpEnabled;
            set.Gateway = ethernet.Gateway;
            set.AdapterName = ethernet.AdapterName;
            return set;
        }
        #endregion
    }
}
