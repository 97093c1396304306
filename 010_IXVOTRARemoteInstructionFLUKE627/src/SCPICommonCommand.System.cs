/*
 * Exposes display, serial, GPIB, Ethernet, clock, lock, language and status settings as SCPI
 * commands. It reads and writes them through the system, communication and personalization
 * services. Initialize_System registers the patterns on the shared parser. Several setters are
 * accepted with no effect, and several queries answer fixed text. The Ethernet handlers always
 * work on the first adapter in CommunicationAPI.NngEthernets. Each Ethernet setter copies that
 * adapter's current static settings into a new NngSetEthernet, changes one field and sends the
 * whole object. The serial setters fetch the RS232 settings, change one property and send the
 * object back through SetRS232.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.IO.Ports;
using System.Linq;
using Obdalio.OS.Native;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Instruction.FLUKE6270
{
    partial class SCPICommonCommand
    {
        /// <summary>
        /// Registered last by Initialize. SOCKet:INTerface? reuses GetSerialInterface, and
        /// SOCKet:NAME? maps to ReturnSuccess.
        /// </summary>
        internal static void Initialize_System()
        {
            s_SCPIEntity?.Commands.AddCommands(new[]
            {
                new SCPICommand("DISPlay:BRIGhtness <num>",SetSystemBrightness),
                new SCPICommand("DISPlay:BRIGhtness?",GetSystemBrightness),
                new SCPICommand("DISPlay:ENABle <Boolean>",ReturnSuccess),
                new SCPICommand("DISPlay:ENABle?",GetDisplayEnable),
                new SCPICommand("DISPlay:LANGuage <language>",SetSystemLanguage),
                new SCPICommand("DISPlay:LANGuage?",GetSystemLanguage),
                new SCPICommand("DISPlay:VERSion?",GetDisplayVersion),
                new SCPICommand("SYSTem:COMMunicate:GPIB[:SELF]:ADDRess?",GetGPIBAddress),
                new SCPICommand("SYSTem:COMMunicate:GPIB[:SELF][:ADDRess] <n>",SetGPIBAddress),
                new SCPICommand("SYSTem:COMMunicate:SERial:CONTrol:RTS?",GetSerialRTS),
                new SCPICommand("SYSTem:COMMunicate:SERial:CONTrol:RTS <bool>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SERial:INTerface <boolean>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SERial:INTerface?",GetSerialInterface),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:BAUD <n>",SetBaudRate),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:BAUD?",QueryBaudRate),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:BITS <n>",SetSerialBit),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:BITS?",GetSerialBit),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:EOL <n>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:EOL?",GetSerialEOL),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:PACE <n>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:PACE?",GetSerialXonxoff),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:PARity[:TYPE] <n>",SetParity),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:PARity[:TYPE]?",QueryParity),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:SBITs <n>",SetStopBit),
                new SCPICommand("SYSTem:COMMunicate:SERial[:RECeive]:SBITs?",QueryStopBit),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:ADDRess <ipaddress>",SetSystemEthernetAddress),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:ADDRess?",GetSystemEthernetAddress),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:DHCP <Boolean>",SetSystemEthernetDHCP),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:DHCP?",GetSystemEthernetDHCP),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:GATeway <ipaddress>",SetSystemEthernetGateway),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:GATeway?",GetSystemEthernetGateway),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:INTerface <boolean>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:INTerface?",GetSerialInterface),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:MAC?",GetSystemEthernetMAC),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:MASK <ipmask>",SetSystemEthernetMask),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:MASK?",GetSystemEthernetMask),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:NAME <name>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:NAME?",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:PORT <n>",ReturnSuccess),
                new SCPICommand("SYSTem:COMMunicate:SOCKet:PORT?",GetSystemEthernetPort),
                new SCPICommand("SYSTem:DATE <year>,<month>,<day>", SetDate),
                new SCPICommand("SYSTem:DATE?",QueryDate),
                new SCPICommand("SYSTem:DEFault ALL",SetFactoryDataReset),
                new SCPICommand("SYSTem:KLOCk <boolean>", SetLockState),
                new SCPICommand("SYSTem:KLOCk?",GetLockState),
                new SCPICommand("SYSTem:LANGuage <name>", SetProtocols),
                new SCPICommand("SYSTem:LANGuage?",GetProtocols),
                new SCPICommand("SYSTem:PRESet", SetNormalMode),
                new SCPICommand("SYSTem:TIME <hour>,<minute>,<second>", SetSystemTime),
                new SCPICommand("SYSTem:TIME?", GetSystemTime),
                new SCPICommand("SYSTem:VERSion?", GetSystemVersion),
                new SCPICommand("STATus:OPERation:CONDition?", GetOperationStatus),
            });
        }

        static CommandResponse GetOperationStatus(CommandRequest request)
        {
            var result = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // Starts at zero, sets the 2 bit when the controller is not stable and sets the 0x10
            // bit when it is in Measure. An unstable controller in Measure answers "18", and a
            // stable one not in Measure answers "0".
            UInt64 status = 0x0u;
            status = result.IsStabled ? status & ~2u : status | 2u;
            status = result.ControlStatus == ControllerRunningStatus.Measure ? status | 0x10u : status & ~0x10u;
            return new CommandResponse(status.ToString());
        }

        static CommandResponse GetSystemEthernetPort(CommandRequest request)
        {
            // Fixed port text. The SOCKet:PORT setter is registered to ReturnSuccess, so this
            // never changes.
            return new CommandResponse("8000");
        }

        static CommandResponse SetSystemEthernetDHCP(CommandRequest request)
        {
            // If there is no adapter, this setter and every other Ethernet handler answer
            // SettingsConflict before reading any parameter.
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else
            {
                // Params[0] is read only after a length check; a missing value gives DataTypeError.
                var values = request.ParameterInfo.Params.Length > 0 ? request.ParameterInfo.Params[0] : string.Empty;
                bool enable = false;
                // "0"/"1" must match exactly; OFF/ON match in any case.
                if (values.Equals("0") || values.Equals(OFF, StringComparison.CurrentCultureIgnoreCase))
                    enable = false;
                else if (values.Equals("1") || values.Equals(ON, StringComparison.CurrentCultureIgnoreCase))
                    enable = true;
                else
                    return new CommandResponse(CommandError.DataTypeError);

                // Copies the first adapter's static IpAddress, SubnetMask and Gateway, not its
                // DHCP-assigned values, and changes only the DHCP flag.
                var nngEthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                var value = new NngSetEthernet();
                value.IPAddress = nngEthernet.IpAddress;
                value.SubnetMask = nngEthernet.SubnetMask;
                value.IsSelectedDHCP = enable;
                value.Gateway = nngEthernet.Gateway;
                value.AdapterName = nngEthernet.AdapterName;
                return IXVOTRA.NngClient.API.CommunicationAPI.SetEthernet(value) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);

            }
        }

        static CommandResponse GetSystemEthernetDHCP(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else
            {
                var enthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                var dhcp = enthernet.DhcpEnabled ? "1" : "0";
                return new CommandResponse(dhcp);
            }
        }

        static CommandResponse GetSystemEthernetGateway(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else
            {
                var enthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                // With DHCP on, this reports the DHCP-assigned gateway; otherwise it reports the
                // static one. Mask and address queries follow the same rule.
                if (enthernet.DhcpEnabled)
                    return new CommandResponse(enthernet.DhcpGateway);
                else
                    return new CommandResponse(enthernet.Gateway);
            }
        }

        static CommandResponse SetSystemEthernetGateway(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else if (request.ParameterInfo.Params.Length < 1)
            {
                return new CommandResponse(CommandError.ParameterRequired);
            }
            else
            {
                // The gateway text is sent as received, together with the adapter's current static
                // address, mask and DHCP flag. SetEthernet's result decides the reply.
                var value = request.ParameterInfo.Params[0];
                var nngEthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                var settings = new NngSetEthernet();
                settings.IPAddress = nngEthernet.IpAddress;
                settings.SubnetMask = nngEthernet.SubnetMask;
                settings.IsSelectedDHCP = nngEthernet.DhcpEnabled;
                settings.Gateway = value;
                settings.AdapterName = nngEthernet.AdapterName;
                return IXVOTRA.NngClient.API.CommunicationAPI.SetEthernet(settings) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }
        }

        /// <summary>
        /// Needs exactly three integers for hour, minute and second. Text that is not a number
        /// returns DataTypeError. The date setting is separate.
        /// </summary>
        static CommandResponse SetSystemTime(CommandRequest request)
        {
            var time = new NngSystemTime();
            bool success = false;
            // Any count other than three gives SettingsConflict rather than an error about the
            // parameters. Numbers are not range-checked here, so the personalization service
            // decides whether, for example, 25,0,0 is accepted.
            if (request.ParameterInfo.Params.Length == 3)
            {
                if (!int.TryParse(request.ParameterInfo.Params[0], out var hour) || !int.TryParse(request.ParameterInfo.Params[1], out var minute) || !int.TryParse(request.ParameterInfo.Params[2], out var second))
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }
                time.Hour = hour;
                time.Minute = minute;
                time.Second = second;

                success = IXVOTRA.NngClient.API.PersonalizationAPI.SetSystemTime(time);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetSystemTime(CommandRequest request)
        {
            var time = IXVOTRA.NngClient.API.SystemAPI.GetDateTime();
            // Answers hour, minute and second separated by commas without zero padding, so
            // 09:05:07 reads as "9,5,7".
            return new CommandResponse($"{time.DateTimeNow.Hour},{time.DateTimeNow.Minute},{time.DateTimeNow.Second}");

        }

        static CommandResponse GetSystemVersion(CommandRequest request)
        {
            // Fixed version text.
            return new CommandResponse("1999.0");
        }

        static CommandResponse SetNormalMode(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            // SetMeasure is called only when the controller is not already in Measure. Its result
            // is not looked at, so SYSTem:PRESet always answers Success.
            if (info.ControlStatus != ControllerRunningStatus.Measure)
                IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
            return CommandResponse.Success;
        }

        static CommandResponse SetProtocols(CommandRequest request)
        {
            var values = request.ParameterInfo.Params;
            if (values.Length > 0)
            {
                var model = values[0];
                // The protocol name is passed to the communication service exactly as received. A
                // missing name gives DataTypeError.
                return IXVOTRA.NngClient.API.CommunicationAPI.SetCommunicationProtocol(model) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }

            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetProtocols(CommandRequest request)
        {
            // Fixed text; it does not read back what SetProtocols stored.
            return new CommandResponse("FLUKE 6270A");
        }

        static CommandResponse SetLockState(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var enable = request.ParameterInfo.Params[0];
                bool lockState = false;
                // "1" and "0" must match exactly; ON and OFF are lowered first, so any letter case
                // matches. Any other word gives OutOfRange.
                if (enable.Equals("1") || enable.ToLower() == "on")
                {
                    lockState = true;
                }
                else if (enable == "0" || enable.ToLower() == "off")
                {
                    lockState = false;
                }
                else
                {
                    return new CommandResponse(ExecutionError.OutOfRange);
                }
                // The second argument is always true. The reply follows the system service's
                // result.
                return IXVOTRA.NngClient.API.SystemAPI.SetLockScreenState(lockState, true) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }
            return new CommandResponse(CommandError.ParameterRequired);


        }

        static CommandResponse GetLockState(CommandRequest request)
        {
            // The lock state is reported as "1" or "0".
            return new CommandResponse((IXVOTRA.NngClient.API.SystemAPI.GetLockScreenState() ? 1 : 0).ToString());
        }

        static CommandResponse SetFactoryDataReset(CommandRequest request)
        {
            // SYSTem:DEFault ALL is the only registered form; the reply follows the reset call's
            // result.
            return IXVOTRA.NngClient.API.SystemAPI.SetFactoryDataReset() ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetDate(CommandRequest request)
        {
            var date = new NngSystemDate();
            bool success = false;
            // Same rules as SetSystemTime: exactly three integers for year, month and day. A wrong
            // count gives SettingsConflict, text that is not a number gives DataTypeError, and
            // range checks are left to the personalization service.
            if (request.ParameterInfo.Params.Length == 3)
            {
                if (!int.TryParse(request.ParameterInfo.Params[0], out var year) || !int.TryParse(request.ParameterInfo.Params[1], out var month) || !int.TryParse(request.ParameterInfo.Params[2], out var day))
                {
                    return new CommandResponse(CommandError.DataTypeError);
                }
                date.Year = year;
                date.Month = month;
                date.Day = day;
                success = IXVOTRA.NngClient.API.PersonalizationAPI.SetSystemDate(date);
            }
            return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse QueryDate(CommandRequest request)
        {
            var date = IXVOTRA.NngClient.API.SystemAPI.GetDateTime();
            // Unpadded, so the fifth of March reads as month 3 and day 5 in "year,3,5".
            return new CommandResponse($"{date.DateTimeNow.Year},{date.DateTimeNow.Month},{date.DateTimeNow.Day}");
        }

        static CommandResponse GetSystemEthernetMAC(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else
            {
                var enthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                // Returns the first adapter's physical address as the service gives it.
                return new CommandResponse(enthernet.PhysicalAddress);
            }
        }

        static CommandResponse SetSystemEthernetMask(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else if (request.ParameterInfo.Params.Length < 1)
            {
                return new CommandResponse(CommandError.ParameterRequired);
            }
            else
            {
                var value = request.ParameterInfo.Params[0];
                var nngEthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                var settings = new NngSetEthernet();
                settings.IPAddress = nngEthernet.IpAddress;
                // Only the mask changes; address, gateway and DHCP flag are copied from the
                // adapter's current static settings.
                settings.SubnetMask = value;
                settings.IsSelectedDHCP = nngEthernet.DhcpEnabled;
                settings.Gateway = nngEthernet.Gateway;
                settings.AdapterName = nngEthernet.AdapterName;
                return IXVOTRA.NngClient.API.CommunicationAPI.SetEthernet(settings) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);

            }
        }

        static CommandResponse GetSystemEthernetMask(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else
            {
                var enthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                if (enthernet.DhcpEnabled)
                    return new CommandResponse(enthernet.DhcpSubnetMask);
                else
                    return new CommandResponse(enthernet.SubnetMask);

            }
        }

        static CommandResponse SetSystemEthernetAddress(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else if (request.ParameterInfo.Params.Length < 1)
            {
                return new CommandResponse(CommandError.ParameterRequired);
            }
            else
            {
                var value = request.ParameterInfo.Params[0];
                var nngEthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                var settings = new NngSetEthernet();
                // Only the address changes. As with the other setters, the new value goes into the
                // static field even when DHCP is on.
                settings.IPAddress = value;
                settings.SubnetMask = nngEthernet.SubnetMask;
                settings.IsSelectedDHCP = nngEthernet.DhcpEnabled;
                settings.Gateway = nngEthernet.Gateway;
                settings.AdapterName = nngEthernet.AdapterName;
                return IXVOTRA.NngClient.API.CommunicationAPI.SetEthernet(settings) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }
        }

        static CommandResponse GetSystemEthernetAddress(CommandRequest request)
        {
            if (IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets.Count < 1)
            {
                return new CommandResponse(ExecutionError.SettingsConflict);
            }
            else
            {
                var enthernet = IXVOTRA.NngClient.API.CommunicationAPI.NngEthernets.Enthernets[0];
                if (enthernet.DhcpEnabled)
                    return new CommandResponse(enthernet.DhcpIpAddress);
                else
                    return new CommandResponse(enthernet.IpAddress);
            }
        }

        static CommandResponse QueryStopBit(CommandRequest request)
        {

            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            var value = string.Empty;
            if (rs232 != null)
            {
                // Answers the StopBits enum name, such as "One" or "Two", and not a digit.
                value = rs232.COMStopBits.ToString();
                return new CommandResponse(value);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetStopBit(CommandRequest request)
        {
            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var value = request.ParameterInfo.Params[0];
                // Only 1 and 2 are accepted. Cast to System.IO.Ports.StopBits, they become One and
                // Two. Any other value, and a missing value, give ParameterRequired.
                if (int.TryParse(value, out int stopBit) && stopBit > 0 && stopBit < 3)
                {
                    rs232.COMStopBits = (StopBits)stopBit;
                    success = IXVOTRA.NngClient.API.CommunicationAPI.SetRS232(rs232);
                    return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
            }
            return new CommandResponse(CommandError.ParameterRequired);
        }

        static CommandResponse GetSerialXonxoff(CommandRequest request)
        {
            // Fixed answer; the PACE setter is registered to ReturnSuccess. The EOL query below is
            // fixed in the same way.
            return new CommandResponse("XON");
        }

        static CommandResponse GetSerialEOL(CommandRequest request)
        {
            return new CommandResponse("CRLF");
        }

        static CommandResponse GetSerialBit(CommandRequest request)
        {
            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            var value = string.Empty;
            if (rs232 != null)
            {
                value = rs232.DataBits.ToString();
                return new CommandResponse(value);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetSerialBit(CommandRequest request)
        {
            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var value = request.ParameterInfo.Params[0];
                // Only 7 or 8 data bits are accepted. Any other number or non-numeric text gives
                // OutOfRange; a missing value gives ParameterRequired.
                if (int.TryParse(value, out int bit) && bit >= 7 && bit <= 8)
                {
                    rs232.DataBits = bit;
                    success = IXVOTRA.NngClient.API.CommunicationAPI.SetRS232(rs232);
                    return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
                else
                {

                    return new CommandResponse(CommandError.OutOfRange);
                }
            }
            return new CommandResponse(CommandError.ParameterRequired);
        }

        static CommandResponse GetSerialInterface(CommandRequest request)
        {
            // Fixed "1", shared by the serial and socket interface queries.
            return new CommandResponse("1");
        }

        static CommandResponse GetDisplayVersion(CommandRequest request)
        {
            return new CommandResponse("1.00");
        }

        static CommandResponse GetDisplayEnable(CommandRequest request)
        {
            return new CommandResponse("1");
        }

        static CommandResponse SetSystemBrightness(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                // Any integer is passed on, and the personalization service's result decides the
                // reply. A missing or non-numeric value gives DataTypeError.
                if (int.TryParse(request.ParameterInfo.Params[0], out int value))
                {
                    return IXVOTRA.NngClient.API.PersonalizationAPI.SetBrightness(value) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
            }
            return new CommandResponse(CommandError.DataTypeError);
        }

        static CommandResponse GetSystemBrightness(CommandRequest request)
        {
            var value = IXVOTRA.NngClient.API.PersonalizationAPI.GetBrightness();
            // Answers BrightValue as plain text.
            return new CommandResponse(value.BrightValue.ToString());
        }

        static CommandResponse SetSystemLanguage(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                var cul = request.ParameterInfo.Params[0];
                string culture = string.Empty;
                // Both tests are case-insensitive substring checks, and ENGL is tested first.
                // "ENGLISH" or "engl" selects en-US, and "CHINESE" selects zh-CN. Anything else
                // gives OutOfRange.
                if (cul.Contains("ENGL",System.StringComparison.CurrentCultureIgnoreCase))
                {
                    culture = "en-US";
                }
                else if(cul.Contains("CHI", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    culture = "zh-CN";
                }
                else
                {
                    return new CommandResponse(ExecutionError.OutOfRange);
                }
                // The two flags after the culture are passed as true and false.
                return IXVOTRA.NngClient.API.SystemAPI.SetLanguage(culture, true, false) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
            }
            return new CommandResponse(ExecutionError.OutOfRange);
        }

        static CommandResponse GetSystemLanguage(CommandRequest request)
        {
            var cul = IXVOTRA.NngClient.API.SystemAPI.GetCurrentLanguage();
            if (!string.IsNullOrEmpty(cul))
            {
                // Only en-US reads as ENGL. Every other non-empty culture name is reported as CHI,
                // and an empty one gives SettingsConflict.
                if(cul.Equals("en-US", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    cul = "ENGL";
                }
                else
                {
                    cul = "CHI";
                }
                return new CommandResponse(cul);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetGPIBAddress(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length > 0)
            {
                // Any integer address is passed on; the communication service decides the reply. A
                // missing or non-integer value gives ParameterRequired.
                if (int.TryParse(request.ParameterInfo.Params[0], out var address))
                {
                    return IXVOTRA.NngClient.API.CommunicationAPI.SetGPIBInfo(address) ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
            }
            return new CommandResponse(CommandError.ParameterRequired);
        }

        static CommandResponse GetGPIBAddress(CommandRequest request)
        {
            var info = IXVOTRA.NngClient.API.CommunicationAPI.GetGPIBInfo();
            if (info != null)
            {
                return new CommandResponse(info.Address.ToString());
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse GetSerialRTS(CommandRequest request)
        {
            // Fixed "1"; the RTS setter is registered to ReturnSuccess.
            return new CommandResponse("1");
        }

        static CommandResponse QueryBaudRate(CommandRequest request)
        {
            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            var value = string.Empty;
            if (rs232 != null)
            {
                value = rs232.BaudRate.ToString();
                return new CommandResponse(value);
            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetBaudRate(CommandRequest request)
        {
            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var value = request.ParameterInfo.Params[0];
                // Any integer is written as the baud rate, and SetRS232's result decides the
                // reply. Non-numeric text or a missing value gives ParameterRequired.
                if (int.TryParse(value, out int rate))
                {
                    rs232.BaudRate = rate;
                    success = IXVOTRA.NngClient.API.CommunicationAPI.SetRS232(rs232);
                    return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
            }
            return new CommandResponse(CommandError.ParameterRequired);
        }

        static CommandResponse QueryParity(CommandRequest request)
        {
            var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
            var value = string.Empty;
            if (rs232 != null)
            {
                // Answers the Parity enum name, such as "None" or "Even".
                value = $"{rs232.COMParity}";
                return new CommandResponse(value);

            }
            return new CommandResponse(ExecutionError.SettingsConflict);
        }

        static CommandResponse SetParity(CommandRequest request)
        {
            bool success = false;
            if (request.ParameterInfo.Params.Length > 0)
            {
                var value = request.ParameterInfo.Params[0];
                // Enum.TryParse ignores case here, so "even" and "EVEN" both select Parity.Even.
                // It also accepts a numeric string, so "2" selects Even. Anything it cannot parse
                // gives ParameterRequired.
                if (System.Enum.TryParse<Parity>(value, true, out var parity))
                {
                    var rs232 = IXVOTRA.NngClient.API.CommunicationAPI.GetRS232();
                    rs232.COMParity = parity;
                    success = IXVOTRA.NngClient.API.CommunicationAPI.SetRS232(rs232);
                    return success ? CommandResponse.Success : new CommandResponse(ExecutionError.SettingsConflict);
                }
            }
            return new CommandResponse(CommandError.ParameterRequired);
        }
    }
}
