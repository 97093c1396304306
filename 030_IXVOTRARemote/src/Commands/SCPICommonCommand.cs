/*
 * Registers SCPI command patterns for calibration and for communication settings, and implements
 * their handlers, each of which turns a parsed CommandRequest into a CommandResponse by calling
 * the controller, system, service or communication APIs. Calibration commands take a role code as
 * their first parameter and map it to an engineer or user calibration role before any API call.
 * Calibration state queries read the controller's live data, convert the reading to kPa and append
 * a progress value. Ethernet setters copy the first adapter's current settings, replace one value
 * and write the whole set back, while Ethernet getters report the DHCP-assigned values when DHCP
 * is on.
 */
using System;
using System.Linq;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Core;
using Obdalio.Protocols;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        private const int MinModuleId = 1;
        private const int MaxModuleId = 6;

        /// <summary>
        /// Adds the calibration command patterns to the shared SCPI entity. Because of the
        /// null-conditional call, nothing is registered if the entity has not been created yet, so
        /// this must run after it exists. In each pattern the alternatives separated by the bar are
        /// the accepted role codes, and the angle-bracket tokens are the numeric parameters.
        /// </summary>
        public static void Initialize_Calibrations()
        {
            s_SCPIEntity?.Commands.AddCommands(new SCPICommand[]
            {
                new SCPICommand("CALibration:AUTO:STARt 123456|3721", CalibrationAutoStart),
                new SCPICommand("CALibration:AUTO:STOP 123456|3721", CalibrationAutoStop),
                new SCPICommand("CALibration:AUTO:STATe?", CalibrationAutoState),
                new SCPICommand("CALibration:AUTO:DATE 123456|3721,<Numeric1>,<Numeric2>,<Numeric3>", CalibrationAutoDate),
                new SCPICommand("CALibration:SENSor:STARt 123456|3721", CalibrationSensorStart),
                new SCPICommand("CALibration:SENSor:STOP 123456|3721", CalibrationSensorStop),
                new SCPICommand("CALibration:SENSor:STATe?", CalibrationSensorState),
                new SCPICommand("CALibration:SENSor:DATE 123456|3721,<Numeric1>,<Numeric2>,<Numeric3>", CalibrationSensorData),

            });
        }
        /// <summary>
        /// Starts sensor calibration for the role given as the single parameter. The first role
        /// literal maps to Engineer and the second to User, after trimming surrounding whitespace.
        /// Any other code, a wrong parameter count, or a false result from the system API all
        /// produce the same InvalidParameters error.
        /// </summary>
        static CommandResponse CalibrationSensorStart(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 1) return new CommandResponse(ExecutionError.InvalidParameters);
            string s = request.ParameterInfo.Params[0];
            NngCalibrationRole role;
            if (s.Trim() == "123456")
            {
                role = NngCalibrationRole.Engineer;
            }
            else if (s.Trim() == "3721")
            {
                role = NngCalibrationRole.User;
            }
            else { return new CommandResponse(ExecutionError.InvalidParameters); }
            return SystemAPI.SCPICalibrationSensorStart(role) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// Stops sensor calibration, using the same role mapping and error handling as the start
        /// handler. An unrecognised code never reaches the system API.
        /// </summary>
        static CommandResponse CalibrationSensorStop(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 1) return new CommandResponse(ExecutionError.InvalidParameters);
            string s = request.ParameterInfo.Params[0];
            NngCalibrationRole role;
            if (s.Trim() == "123456")
            {
                role = NngCalibrationRole.Engineer;
            }
            else if (s.Trim() == "3721")
            {
                role = NngCalibrationRole.User;
            }
            else { return new CommandResponse(ExecutionError.InvalidParameters); }

            return SystemAPI.SCPICalibrationSensorStop(role) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// Expects four parameters: the role code followed by three numbers that together form the
        /// calibration date.
        /// </summary>
        static CommandResponse CalibrationSensorData(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 4) return new CommandResponse(ExecutionError.InvalidParameters);
            string s = request.ParameterInfo.Params[0];
            NngCalibrationRole role;
            if (s.Trim() == "123456")
            {
                role = NngCalibrationRole.Engineer;
            }
            else if (s.Trim() == "3721")
            {
                role = NngCalibrationRole.User;
            }
            else { return new CommandResponse(ExecutionError.InvalidParameters); }




            // Joins the three numbers with hyphens, so parameters A, B and C become "A-B-C".
            // DateTime.TryParse then reads this with the current culture's date patterns, so the
            // culture decides which number is taken as the year, month or day.
            string datestr1 = $"{request.ParameterInfo.Params[1]}-{request.ParameterInfo.Params[2]}-{request.ParameterInfo.Params[3]}";
            // Stays false when the date fails to parse, so a malformed date and a failed save give
            // the same InvalidParameters reply.
            bool b = false;
            if (DateTime.TryParse(datestr1, out var t1))
            {
                b = ControllerAPI.SetLiquidSourceModuleCalibrationDate(role, t1);
            }
            return b ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// Reports the current pressure as "&lt;value&gt;kPa,&lt;progress&gt;". The progress part
        /// is the live calibration progress only while the controller status is the
        /// supply-pressure-module calibration, and 0 in every other state.
        /// </summary>
        static CommandResponse CalibrationSensorState(CommandRequest request)
        {


            var liveData = ControllerAPI.GetLiveData();
            string ret = string.Empty;
            if (liveData == null)
            {
                return new CommandResponse(ExecutionError.InvalidParameters);
            }
            // The live reading is expressed in the unit given by UnitID. If that unit is not a
            // known pressure unit, the reply is an error instead of a value that could not be
            // converted correctly.
            PressureUnit? targetUnit = Units.GetUnitById(liveData.UnitID) as PressureUnit;
            if (targetUnit == null || targetUnit == Unit.Empty)
            {

                return new CommandResponse(ExecutionError.InvalidParameters);
            }
            if (liveData.ControlStatus == Common.Enum.ControllerRunningStatus.SupplyPressureModuleCalibration)
            {
                ret = $"{PressureUnit.ConverttoKPa(liveData.Value, targetUnit)}kPa,{liveData.ControlExecutinngProgress}";
                return new CommandResponse(ret);
            }
            ret = $"{PressureUnit.ConverttoKPa(liveData.Value, targetUnit)}kPa,0";
            return new CommandResponse(ret);
        }

        /// <summary>
        /// Stops auto calibration. The role parsing and the single-parameter rule are the same as
        /// in the sensor handlers, but the request goes to the system API's auto-calibration stop.
        /// </summary>
        static CommandResponse CalibrationAutoStop(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 1) return new CommandResponse(ExecutionError.InvalidParameters);
            string s = request.ParameterInfo.Params[0];
            NngCalibrationRole role;
            if (s.Trim() == "123456")
            {
                role = NngCalibrationRole.Engineer;
            }
            else if (s.Trim() == "3721")
            {
                role = NngCalibrationRole.User;
            }
            else { return new CommandResponse(ExecutionError.InvalidParameters); }
            return SystemAPI.SCPICALibrationAutoStop(role) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// Starts auto calibration after mapping the role code the same way. A false return from
        /// the system API is reported as InvalidParameters.
        /// </summary>
        static CommandResponse CalibrationAutoStart(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 1) return new CommandResponse(ExecutionError.InvalidParameters);
            string s = request.ParameterInfo.Params[0];
            NngCalibrationRole role;
            if (s.Trim() == "123456")
            {
                role = NngCalibrationRole.Engineer;
            }
            else if (s.Trim() == "3721")
            {
                role = NngCalibrationRole.User;
            }
            else { return new CommandResponse(ExecutionError.InvalidParameters); }
            return SystemAPI.SCPICALibrationAutoStart(role) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// Same reply format as the sensor state query, but the progress value is taken from live
        /// data only while the controller is in control-valve calibration. Otherwise the reply ends
        /// in ",0".
        /// </summary>
        static CommandResponse CalibrationAutoState(CommandRequest request)
        {
            var liveData = ControllerAPI.GetLiveData();
            string ret = string.Empty;
            if (liveData == null)
            {
                return new CommandResponse(ExecutionError.InvalidParameters);
            }
            PressureUnit? targetUnit = Units.GetUnitById(liveData.UnitID) as PressureUnit;
            if (targetUnit == null || targetUnit == Unit.Empty)
            {

                return new CommandResponse(ExecutionError.InvalidParameters);
            }
            if (liveData.ControlStatus == Common.Enum.ControllerRunningStatus.CtrlValveCalibration)
            {
                ret = $"{PressureUnit.ConverttoKPa(liveData.Value, targetUnit)}kPa,{liveData.ControlExecutinngProgress}";

                return new CommandResponse(ret);
            }
            else
            {
                ret = $"{PressureUnit.ConverttoKPa(liveData.Value, targetUnit)}kPa,0";
            }
            return new CommandResponse(ret);
        }

        /// <summary>
        /// Parses the role and the three-number date exactly as the sensor date handler does. The
        /// parsed DateTime is then passed to the service API as the auto-tuning time.
        /// </summary>
        static CommandResponse CalibrationAutoDate(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 4) return new CommandResponse(ExecutionError.InvalidParameters);
            string s = request.ParameterInfo.Params[0];
            NngCalibrationRole role;
            if (s.Trim() == "123456")
            {
                role = NngCalibrationRole.Engineer;
            }
            else if (s.Trim() == "3721")
            {
                role = NngCalibrationRole.User;
            }
            else { return new CommandResponse(ExecutionError.InvalidParameters); }


            string datestr1 = $"{request.ParameterInfo.Params[1]}-{request.ParameterInfo.Params[2]}-{request.ParameterInfo.Params[3]}";
            bool b = false;
            if (DateTime.TryParse(datestr1, out var t1))
            {
                b = ServiceAPI.SetAutoTuningTime(role, t1);
            }
            return b ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }

        /// <summary>
        /// Adds the WLAN, Ethernet and RS232 command patterns to the shared SCPI entity. Each query
        /// pattern ending in "?" is paired with a setter that has the same header and angle-bracket
        /// parameters.
        /// </summary>
        public static void Initialize_Communication()
        {
            s_SCPIEntity?.Commands.AddCommands(new SCPICommand[]
            {
                new SCPICommand("SYSTem:WLAN:STATe?", GetSystemWlanState),
                new SCPICommand("SYSTem:WLAN:STATe <State>", SetSystemWlanState),
                new SCPICommand("SYSTem:WLAN:ADDRess?", GetSystemWlanAddress),
                new SCPICommand("SYSTem:WLAN:ADDRess <IP>", SetSystemWlanAddress),
                new SCPICommand("SYSTem:WLAN:MASK?", GetSystemWlanMask),
                new SCPICommand("SYSTem:WLAN:MASK <Mask>", SetSystemWlanMask),
                new SCPICommand("SYSTem:WLAN:GATeway?", GetSystemWlanGateway),
                new SCPICommand("SYSTem:WLAN:GATeway <Gateway>", SetSystemWlanGateway),
                new SCPICommand("SYSTem:WLAN:DHCP?", GetSystemWlanDHCP),
                new SCPICommand("SYSTem:WLAN:DHCP <DHCP>", SetSystemWlanDHCP),
                new SCPICommand("SYSTem:WLAN:MAC?", GetSystemWlanMac),
                new SCPICommand("SYSTem:WLAN:SSID? <ALL>", GetSystemWlanSSID),
                new SCPICommand("SYSTem:WLAN:CONNect <Name>,<Type>,<Pswd>",SystemWlanConnect),
                new SCPICommand("SYSTem:WLAN:DISConnect",SystemWlanDisconnect),

                new SCPICommand("SYSTem:ETHernet:ADDRess?", GetSystemEthernetAddress),
                new SCPICommand("SYSTem:ETHernet:ADDRess <IP>", SetSystemEthernetAddress),
                new SCPICommand("SYSTem:ETHernet:MASK?", GetSystemEthernetMask),
                new SCPICommand("SYSTem:ETHernet:MASK <Mask>", SetSystemEthernetMask),
                new SCPICommand("SYSTem:ETHernet:GATeway?", GetSystemEthernetGateway),
                new SCPICommand("SYSTem:ETHernet:GATeway <Gateway>", SetSystemEthernetGateway),
                new SCPICommand("SYSTem:ETHernet:DHCP?", GetSystemEthernetDHCP),
                new SCPICommand("SYSTem:ETHernet:DHCP <DHCP>", SetSystemEthernetDHCP),
                new SCPICommand("SYSTem:ETHernet:MAC?", GetSystemEthernetMAC),


                new SCPICommand("SYSTem:RS232:Info?", GetSystemRS232Info),
                new SCPICommand("SYSTem:RS232:Info <BaudRate>,<DataBits>,<StopBits>,<Parity>", SetSystemRS232Info),
            });
        }
        /// <summary>
        /// Accepts four parameters: baud rate, data bits, stop bits and parity. The baud rate must
        /// be in the listed set and the data bits must be 7 or 8. Stop bits and parity are parsed
        /// as System.IO.Ports enum names or numeric values, so Enum.Parse's default case-sensitive
        /// matching applies.
        /// </summary>
        static CommandResponse SetSystemRS232Info(CommandRequest request)
        {
            int[] baudRates = { 9600, 19200, 38400, 57600, 115200 };
            int[] dataBitss = { 7, 8 };
            if (request.ParameterInfo.Params.Length == 4)
            {
                string[] vissas = request.ParameterInfo.Params;
                // These two parses sit outside the try block, so their exceptions are not caught
                // by the logging handler below.
                int baudRate = int.Parse(vissas[0]);
                int dataBits = int.Parse(vissas[1]);
                try
                {


                    // A baud rate or data-bit count outside the allowed lists skips the update and
                    // falls through to the CommandError.Unknown reply.
                    if (baudRates.Contains(baudRate) && dataBitss.Contains(dataBits))
                    {
                        NngRS232 rS232 = new NngRS232();
                        rS232.COMStopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), vissas[2]);
                        rS232.COMParity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), vissas[3]);
                        rS232.BaudRate = baudRate;
                        rS232.DataBits = dataBits;
                        return CommunicationAPI.SetRS232(rS232) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
                    }
                }
                catch (Exception ex)
                {
                    IXVOTRA.DataCenter.ProgramLogHelper.ErrorRemote(ex);
                }
            }

            return new CommandResponse(CommandError.Unknown);

        }
        /// <summary>
        /// Formats the settings in the same order the setter expects, with the enums written by
        /// name, for example "9600,8,One,None". The reply can therefore be sent back unchanged as a
        /// set command.
        /// </summary>
        static CommandResponse GetSystemRS232Info(CommandRequest request)
        {
            var rs232 = CommunicationAPI.GetRS232();
            string ret = string.Empty;


            if (rs232 != null)
            {
                ret = string.Format("{0},{1},{2},{3}", rs232.BaudRate, rs232.DataBits, rs232.COMStopBits, rs232.COMParity);
                return new CommandResponse(ret);
            }
            else
            {
                return new CommandResponse(ExecutionError.InvalidParameters);
            }

        }
        /// <summary>
        /// Only the first adapter in the list is reported and changed by the Ethernet commands. An
        /// empty list gives InvalidParameters.
        /// </summary>
        static CommandResponse GetSystemEthernetMAC(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            return new CommandResponse(ethernet.PhysicalAddress);


        }
        /// <summary>
        /// The parameter must be exactly "0" (off) or "1" (on); anything else returns
        /// CommandError.Unknown. The other settings are copied from the adapter's static fields,
        /// not from the DHCP-assigned values, so turning DHCP off restores the stored static
        /// address.
        /// </summary>
        static CommandResponse SetSystemEthernetDHCP(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            string dhcp = request.ParameterInfo.Params[0];
            bool selected = false;
            if (dhcp.Equals("0"))
                selected = false;
            else if (dhcp.Equals("1"))
                selected = true;
            else
                return new CommandResponse(CommandError.Unknown);
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet set = new NngSetEthernet();
            set.IPAddress = ethernet.IpAddress;
            set.SubnetMask = ethernet.SubnetMask;
            set.IsSelectedDHCP = selected;
            set.Gateway = ethernet.Gateway;
            set.AdapterName = ethernet.AdapterName;
            return CommunicationAPI.SetEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);

        }
        static CommandResponse GetSystemEthernetDHCP(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            // Returns "1" or "0", matching the values the setter accepts.
            string dhcp = ethernet.DhcpEnabled ? "1" : "0";
            return new CommandResponse(dhcp);

        }
        static CommandResponse GetSystemEthernetGateway(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            // With DHCP enabled, the gateway assigned by DHCP is reported instead of the stored
            // static gateway.
            if (ethernet.DhcpEnabled)
                return new CommandResponse(ethernet.DhcpGateway);
            else
                return new CommandResponse(ethernet.Gateway);
        }
        /// <summary>
        /// Replaces only the static gateway with the given parameter. The address, mask, DHCP flag
        /// and adapter name are copied from the first adapter and written back together, because
        /// SetEthernet takes the full set.
        /// </summary>
        static CommandResponse SetSystemEthernetGateway(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            string mask = request.ParameterInfo.Params[0];
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet set = new NngSetEthernet();
            set.IPAddress = ethernet.IpAddress;
            set.SubnetMask = ethernet.SubnetMask;
            set.IsSelectedDHCP = ethernet.DhcpEnabled;
            set.Gateway = mask;
            set.AdapterName = ethernet.AdapterName;
            return CommunicationAPI.SetEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        /// <summary>
        /// Replaces only the static subnet mask and keeps the other current values, written back as
        /// one NngSetEthernet.
        /// </summary>
        static CommandResponse SetSystemEthernetMask(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            string mask = request.ParameterInfo.Params[0];
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet set = new NngSetEthernet();
            set.IPAddress = ethernet.IpAddress;
            set.SubnetMask = mask;
            set.IsSelectedDHCP = ethernet.DhcpEnabled;
            set.Gateway = ethernet.Gateway;
            set.AdapterName = ethernet.AdapterName;
            return CommunicationAPI.SetEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemEthernetMask(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            // With DHCP enabled, the mask assigned by DHCP is reported instead of the stored
            // static mask.
            if (ethernet.DhcpEnabled)
                return new CommandResponse(ethernet.DhcpSubnetMask);
            else
                return new CommandResponse(ethernet.SubnetMask);
        }
        /// <summary>
        /// Replaces only the static IP address and keeps the current mask, gateway and DHCP flag,
        /// so with DHCP on the new address is stored but the query still reports the DHCP-assigned
        /// one.
        /// </summary>
        static CommandResponse SetSystemEthernetAddress(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            string address = request.ParameterInfo.Params[0];
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            NngSetEthernet set = new NngSetEthernet();
            set.IPAddress = address;
            set.SubnetMask = ethernet.SubnetMask;
            set.IsSelectedDHCP = ethernet.DhcpEnabled;
            set.Gateway = ethernet.Gateway;
            set.AdapterName = ethernet.AdapterName;
            return CommunicationAPI.SetEthernet(set) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
        }
        static CommandResponse GetSystemEthernetAddress(CommandRequest request)
        {
            if (CommunicationAPI.NngEthernets.Enthernets.Count < 1)
                return new CommandResponse(ExecutionError.InvalidParameters);
            var ethernet = CommunicationAPI.NngEthernets.Enthernets[0];
            // The query reports the DHCP-assigned address whenever DHCP is on.
            if (ethernet.DhcpEnabled)
                return new CommandResponse(ethernet.DhcpIpAddress);
            else
                return new CommandResponse(ethernet.IpAddress);
        }
        /// <summary>
        /// When connected, returns the connected SSID and ignores any parameter. When not
        /// connected, the argument "all" (compared case-insensitively) returns a comma-separated
        /// list of scanned SSIDs. Without that argument, the reply is an empty string.
        /// </summary>
        static CommandResponse GetSystemWlanSSID(CommandRequest request)
        {
            var wifi = CommunicationAPI.Wifi;
            string ret = string.Empty;
            if (wifi.IsConnected)
            {
                ret = wifi.ConnectedSsid;
            }
            else
            {
                if (request.ParameterInfo.Params.Length == 1 && request.ParameterInfo.Params[0].ToLower().Equals("all"))
                {
                    var vissa = CommunicationAPI.GetWlanPoints();
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (var item in vissa.WlanPoints)
                    {
                        sb.AppendFormat("{0},", item.Ssid);
                    }
                    // Each SSID is appended with a trailing comma, so "A" and "B" build "A,B,".
                    // Removing the last character gives "A,B". When no access points are found,
                    // the reply stays empty.
                    if (sb.Length > 1)
                    {
                        ret = sb.ToString().Remove(sb.Length - 1);
                    }
                }
            }

            return new CommandResponse(ret);
        }
        /// <summary>
        /// Reports success at once when nothing is connected, so repeating the disconnect command
        /// is harmless. Otherwise it disconnects the currently connected SSID.
        /// </summary>
        static CommandResponse SystemWlanDisconnect(CommandRequest request)
        {
            var wifi = CommunicationAPI.Wifi;
            if (!wifi.IsConnected)
            {
                return CommandResponse.Success;
            }
            else
            {
                return CommunicationAPI.WlanDisconnect(wifi.ConnectedSsid) ? CommandResponse.Success : new CommandResponse(ExecutionError.InvalidParameters);
            }

        }
    }
}
