/*
 * Registers the diagnostic, mass-memory, live-data, display and cloud-link SCPI command headers on
 * the shared SCPI entity and implements the handlers for the BLE verification flag, the
 * verification-code window, the link platform and broker server, the controller board connection
 * state and the installed app list. Each handler reads its arguments from
 * request.ParameterInfo.Params. It then validates them and either writes static settings
 * (LinkProfile, BLEServer.BroadFlag) or calls SystemAPI or ControllerAPI. It answers with
 * CommandResponse.Success, a text value, or a numeric error such as -101 when input is missing or
 * out of range. The handlers only become reachable once InitializeDiagnose has added them to
 * s_SCPIEntity.
 */
using System;
using IXVOTRA.Common.Enum;
using IXVOTRA.Communication.BLE;
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.NngClient.API;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using CommandResponse = Obdalio.Protocols.Scpi.CommandResponse;
using System.Text;

namespace IXVOTRA.Remote.Commands
{
    internal static partial class SCPICommonCommand
    {
        /// <summary>
        /// Adds every header pattern and its handler delegate in one batch. Most settings come in
        /// pairs: a query form ending in "?" is bound to a getter, and a form with placeholders
        /// such as &lt;Value&gt; is bound to a setter, so both forms share one header. Because of
        /// the null-conditional call, nothing is registered if s_SCPIEntity has not been assigned
        /// yet, and no error is raised, so this must run after the entity exists.
        /// </summary>
        public static void InitializeDiagnose()
        {
            s_SCPIEntity?.Commands.AddCommands(new SCPICommand[]
            {
                new SCPICommand("DIAGnostic:IDN?", GetDiagnosticIDN),
                new SCPICommand("DIAGnostic:IDN <Value>", SetDiagnosticIDN),
                new SCPICommand("DIAGnostic:MODel?", GetDiagnosticmModel),
                new SCPICommand("DIAGnostic:MODel <Value>", SetDiagnosticmModel),
                new SCPICommand("DIAGnostic:TAG?", GetDiagnosticmTag),
                new SCPICommand("DIAGnostic:TAG <Value>", SetDiagnosticmTag),
                new SCPICommand("DIAGnostic:FACTory?", GetDiagnosticmFactory),
                new SCPICommand("DIAGnostic:FACTory <Value>", SetDiagnosticFactory),
                new SCPICommand("DIAGnostic:NAME?", GetDiagnosticmName),
                new SCPICommand("DIAGnostic:NAME <Value>", SetDiagnosticmName),
                new SCPICommand("DIAGnostic:BOARdid?", GetDiagnosticBoardID),
                new SCPICommand("DIAGnostic:BOARdid <Value>", SetDiagnosticBoardID),
                new SCPICommand("DIAGnostic:GUID?", GetDiagnosticmGUID),
                new SCPICommand("DIAGnostic:GUID <Value>", SetDiagnosticmGUID),
                new SCPICommand("DIAGnostic:ELECtricity:MFRDate?", GetMFRDate),
                new SCPICommand("DIAGnostic:ELECtricity:MFRDate <value>", SetMFRDate),
                new SCPICommand("DIAGnostic:ELECtricity:LFRDate?", GetLFRDate),
                new SCPICommand("DIAGnostic:ELECtricity:LFRDate <value>", SetLFRDate),
                new SCPICommand("DIAGnostic:SSD:MODEl?", GetSSDModel),
                new SCPICommand("DIAGnostic:SSD:SN?", GetSSDSerialNumber),
                new SCPICommand("DIAGnostic:CONTroller:TEST <Numeric>,<Numeric>",ProcessDiagnosticItem),
                new SCPICommand("MMEMory:DISK:LIST?", MemoryReadDiskList),
                new SCPICommand("MMEMory:EXISt:FILE?", MemoryIsFileExist),
                new SCPICommand("MMEMory:EXISt:DIREctory?", MemoryIsDirectoryExist),
                new SCPICommand("MMEMory:DATA <Path>,<Data>,<Mode>", MemoryWriteData),
                new SCPICommand("MMEMory:DATA? <Path>", MemoryReadData),
                new SCPICommand("MMEMory:DELete <Path>", MemoryDeleteFile),
                new SCPICommand("MMEMory:DELete:DIRectory <Path>,<Mode>", MemoryDeleteDirectory),
                new SCPICommand("DIAGnostic:SCREen:CHECker <Value>,<Value>", ScreenCheck),
                new SCPICommand("DIAGnostic:EXHAust:STARt",DIAGnosticExhaustStart),
                new SCPICommand("DIAGnostic:EXHAust:STOP",DIAGnosticExhaustStop),
                new SCPICommand("DIAGnostic:EXHAust:STATe?",DIAGnosticExhaustState),
                new SCPICommand("DIAGnostic:EXTEnd:TEST:STARt",DIAGnosticExtendTestStart),
                new SCPICommand("DIAGnostic:EXTEnd:TEST:STOP",DIAGnosticExtendTestStop),
                new SCPICommand("DIAGnostic:EXTEnd:SET <type>,<value>",SetExtendState),
                new SCPICommand("DIAGnostic:FACTory:DATA?",DiagnosticFactoryData)  ,
                new SCPICommand("DIAGnostic:CHECk:FRONt:DOOR <Value>", SetCheckFrontDoor),
                new SCPICommand("DIAGnostic:CHECk:FRONt:DOOR?",GetCheckFrontDoor),
                new SCPICommand("DIAGnostic:FRONt:DOOR?",GetFrontDoorIsOpen),
                new SCPICommand("DIAGnostic:AUTHoriaztion:ENABle <Boolean>",SetAuthoriaztionEnable),
                new SCPICommand("DIAGnostic:AUTHoriaztion:ENABle?",GetAuthoriaztionEnable),
                new SCPICommand("DIAGnostic:AUTHoriaztion:WRITe <UnquoStr>,<Numeric>,<QuoteStr>",SetAuthoriaztion),
                new SCPICommand("DIAGnostic:AUTHoriaztion:READ? <UnquoStr>,<Numeric>",GetAuthoriaztion),
                new SCPICommand("DIAGnostic:AUTHoriaztion:RESet <UnquoStr>,<Numeric>",RestAuthoriaztion),
                new SCPICommand("DIAGnostic:VERSion?",GetFirmwareVersion),
                new SCPICommand("DIAGnostic:FAST:STABility:SETTing?",GetFastStabilitySetting)                          ,
                new SCPICommand("DIAGnostic:FAST:STABility:SETTing <Value1>,<Value2>",SetFastStabilitySetting),
                new SCPICommand("DIAGnostic:STANdard:STABility:SETTing?",GetStandardStabilitySetting)                          ,
                new SCPICommand("DIAGnostic:STANdard:STABility:SETTing <Value1>,<Value2>",SetStandardStabilitySetting),
                new SCPICommand("DIAGnostic:CONTROLLer:SAMPle:ENABled <State>,<Interval>",SetControllerSample),
                new SCPICommand("DIAGnostic:CONTROLLer:COMMand <QuoteStr>",ControllerTransparent),
                new SCPICommand("DIAGnostic:MODUle:COMMand <QuoteStr>",ModuleTransparent)  ,
                new SCPICommand("DIAGnostic:CUSTom:STABility:THREshold?",GetCustomStabilityThreshold)                          ,
                new SCPICommand("DIAGnostic:CUSTom:STABility:THREshold <Value1>,<Value2>,<Value3>,<Value4>,<Value5>,<Value6>",SetCustomStabilityThreshold),
                new SCPICommand("DIAGnostic:SLEWrate:LIMIt:THREshold?",GetSlewRateLimitThreshold),
                new SCPICommand("DIAGnostic:SLEWrate:LIMIt:THREshold <Value1>,<Value2>",SetSlewRateLimitThreshold),
                new SCPICommand("DIAGnostic:AUTOTune:STARt 123456|3721",StartAutoTune)  ,
                new SCPICommand("DIAGnostic:AUTOTune:STOP 123456|3721",StopAutoTune) ,
                new SCPICommand("DIAGnostic:AUTOTune:STATe?",GetAutoTuneState) ,
                new SCPICommand("DIAGnostic:AUTOTune:TIME? 123456|3721 ",GetAutoTuningTime) ,
                new SCPICommand("DIAGnostic:AUTOTune:TIME 123456|3721,<Numeric1>,<Numeric2>,<Numeric3>",SetAutoTuningTime) ,
                new SCPICommand("DIAGnostic:OPERation:INFO?",GetOperationInfo),
                new SCPICommand("DIAGnostic:OPERation:INFO <value1>,<value2>,<value3>,<value4>",SetOperationInfo),
                new SCPICommand("DIAGnostic:LIVEdata:STARt",StartBoardLiveData),
                new SCPICommand("DIAGnostic:LIVEdata:STOP",StopBoardLiveData),
                new SCPICommand("DIAGnostic:CONTroller:VALVe?",GetControllerValveInfo),
                new SCPICommand("DIAGnostic:CONTroller:VALVe <value1>,<value2>,<value3>,<value4>,<value5>,<value6>,<value7>",SetControllerValveInfo),
                new SCPICommand("DIAGnostic:BASE:BOARd:VERSion?", GetBaseBoardVersion),
                new SCPICommand("DIAGnostic:BASE:BOARd:BIOS?", GetBaseBoardBiosVersion),
                new SCPICommand("DATA:LIVe:UPLoad? <State>,<Interval>",SetUploadLiveData),
                new SCPICommand("DATA:LIVe?",GetLiveData),
                new SCPICommand("DATA:DEViceinfo?",GetDeviceInfoProto),
                new SCPICommand("DISPlay:ACLOud:CAPTcha <Boolean>,<QuoteStr>,<Value>",BindVerifyRequest),
                new SCPICommand("DIAGnostic:CONTrolboard:SN?",GetControlSerialNumber),
                new SCPICommand("DIAGnostic:CONTrolboard:SN <SN>",SetControlSerialNumber),
                new SCPICommand("DIAGnostic:CONTrol:STATe <value>",SetControlState),
                new SCPICommand("DIAGnostic:COMPonent:POWEr <value1>,<value2>,<value3>,<value4>,<value5>",SetComponentPowerStatus),
                new SCPICommand("DIAGnostic:VALVe:TERMinal:TEMPerature?",GetValveTerminalTemperature),
                new SCPICommand("DIAGnostic:GAS:BOARd:VALVe?",GetGasBoardValve),
                new SCPICommand("DIAGnostic:GAS:BOARd:VALVe <Vin>,<Vout>,<Pump>,<Vent>,<V1>,<V2>,<V3>,<V4>,<V5>,<V6>,<IV>",SetGasBoardValve),
                new SCPICommand("DIAGnostic:LIVE:DATA:VALUe? <value>",GetLiveDataValue),
                new SCPICommand("DIAGnostic:LOGO?",GetLogo),
                new SCPICommand("DIAGnostic:LOGO <value>",SetLogo),
                new SCPICommand("DIAGnostic:SYSTem:CONTrol:RANGe?",GetSystemControlRange),
                new SCPICommand("DIAGnostic:SYSTem:CONTrol:RANGe <value1>,<value2>,<value3>,<value4>",SetSystemControlRange),
                new SCPICommand("DIAGnostic:CONTroller:FRAM? <Type>,<Numeric>,<Numeric>,<QuoteStr>",GetFeRAMData),
                new SCPICommand("DIAGnostic:CONTroller:FRAM <Type>,<Numeric>,<Numeric>,<Numeric>",SetFeRamData),
                new SCPICommand("DIAGnostic:AUXIliary:LIQUid:SUCTion <state>",AuxiliaryLiquidSuction),
                new SCPICommand("DIAGnostic:AUXIliary:LIQUid:SUCTion?",GetAuxiliaryLiquidSuctionResut),
                new SCPICommand("DIAGnostic:FACTory:RESEt",FactoryReset),
                new SCPICommand("DIAGnostic:IXVOTRA:RESTart",IXVOTRARestart),
                new SCPICommand("DIAGnostic:SYSTem:UDISk?",GetUDisks),
                new SCPICommand("DIAGnostic:SYSTem:SOFTware:VERSion?",GetSystemSoftwareVersion),

				new SCPICommand("DIAGnostic:APPList?",GetAppList),
                new SCPICommand("DIAGnostic:APPList",SetAppList),
                new SCPICommand("DIAGnostic:FW:SERial <QuoteStr>",ForwardSerial),
                new SCPICommand("DIAGnostic:FW:SERial:STOP",ForwardSerialStop),
                new SCPICommand("DIAGnostic:CONTrolboard:CONNection?",GetControllerBoardConnectionState),
                new SCPICommand("DIAGnostics:LINK:PLATform?",GetLinkPlatform),
                new SCPICommand("DIAGnostics:LINK:PLATform <platform>",SetLinkPlatform),
                new SCPICommand("DIAGnostics:LINK:BROKer:SERVer?",GetLinkServerURL),
                new SCPICommand("DIAGnostics:LINK:BROKer:SERVer <serverurl>,[port]",SetLinkServerURL),
                new SCPICommand("DIAGnostics:LINK:OTA:SERVer?",GetLinkOTAServerURL),
                new SCPICommand("DIAGnostics:LINK:OTA:SERVer <serverurl>",SetLinkOTAServerURL),
                new SCPICommand("SYSTem:BLE:HANDshake",BleHandShakeConfirm),
                new SCPICommand("DIAGnostic:FEATure:BLEVerify?",GetLinkBLEVerify),
                new SCPICommand("DIAGnostic:FEATure:BLEVerify <state>",SetLinkBLEVerify)
            });
        }

        /// <summary>
        /// Sets the BLE broadcast verification flag and accepts only 0 or 1. byte.TryParse already
        /// turns away text, negative numbers and values above 255, and the range check then narrows
        /// the result to the two allowed states. For example, "1" stores 1, while "2", "abc" or no
        /// parameter at all each return error -101 and leave the flag unchanged.
        /// </summary>
        private static CommandResponse SetLinkBLEVerify(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            if (param.Length != 0 && byte.TryParse(param[0], out byte flag))
            {
                if (flag < 0 || flag > 1) return new CommandResponse((CommandError)(-101));

                BLEServer.BroadFlag = flag;
                return CommandResponse.Success;
            }
            return new CommandResponse((CommandError)(-101));
        }

        /// <summary>
        /// Returns the current flag as plain text, so a query after setting "1" answers "1".
        /// </summary>
        private static CommandResponse GetLinkBLEVerify(CommandRequest request)
        {
            return new CommandResponse(BLEServer.BroadFlag.ToString());
        }

        /// <summary>
        /// Touches no state and only acknowledges, which gives the sender a success reply whenever
        /// this header is received.
        /// </summary>
        private static CommandResponse BleHandShakeConfirm(CommandRequest request)
        {
            return CommandResponse.Success;
        }

        /// <summary>
        /// Opens or closes the verification-code window. The first parameter must parse as 0 or 1,
        /// otherwise the reply is -101.
        /// </summary>
        private static CommandResponse BindVerifyRequest(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            if (param.Length != 0 && int.TryParse(param[0], out int state))
            {
                if (state < 0 || state > 1) return new CommandResponse((CommandError)(-101));

                // The window text joins the second and third parameters with a comma. For example,
                // parameters 1, X, 60 open the window with "X,60", and parameters 1, X give "X".
                // With only the state parameter, an empty string is passed.
                var sb = new StringBuilder();
                if (param.Length > 1) sb.Append(param[1]);
                if (param.Length > 2)
                {
                    sb.Append(",");
                    sb.Append(param[2]);
                }

                // Only state 1 uses the built text. State 0 closes the window and ignores any
                // extra parameters.
                if (state == 1) SystemAPI.OpenVerificationCodeWindow(sb.ToString());
                else if (state == 0) SystemAPI.ShutdownVerificationCodeWindow();

                return CommandResponse.Success;
            }
            return new CommandResponse((CommandError)(-101));
        }


        /// <summary>
        /// Maps the stored company name to a platform number by case-insensitive substring match,
        /// checking the platform-0 name first, so a name containing both strings reports 0.
        /// </summary>
        private static CommandResponse GetLinkPlatform(CommandRequest request)
        {
            string ret = "0";
            string companyName = LinkProfile.CompanyName;
            // A name that matches neither string is overwritten with "const" as a side effect of
            // this query, but the reply for that call stays "0". The next query then finds "const"
            // and replies "1".
            if (companyName.Contains("telveria", StringComparison.CurrentCultureIgnoreCase)) ret = "0";
            else if (companyName.Contains("const", StringComparison.CurrentCultureIgnoreCase)) ret = "1";
            else
            {
                LinkProfile.CompanyName = "const";
            }
            return new CommandResponse(ret);
        }

        /// <summary>
        /// Inverse of GetLinkPlatform: 0 stores the platform-0 name and 1 stores "const". Any other
        /// number or non-numeric input returns -101 and leaves the name unchanged.
        /// </summary>
        private static CommandResponse SetLinkPlatform(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            if (param.Length != 0 && int.TryParse(param[0], out var platform))
            {
                if (platform < 0 || platform > 1) return new CommandResponse((CommandError)(-101));

                LinkProfile.CompanyName = platform == 0 ? "telveria" : "const";
                return CommandResponse.Success;
            }
            return new CommandResponse((CommandError)(-101));
        }

        /// <summary>
        /// Replies "host,port". This is the same order and separator that SetLinkServerURL takes as
        /// its two parameters, so a reply can be fed back as a set command.
        /// </summary>
        private static CommandResponse GetLinkServerURL(CommandRequest request)
        {
            string url = LinkProfile.ServerIP;
            string port = LinkProfile.ServerPort.ToString();
            return new CommandResponse($"{url},{port}");
        }

        /// <summary>
        /// Stores the broker host from the first parameter without checking its format. The port
        /// changes only when a second parameter is present; otherwise the previously stored
        /// ServerPort is kept.
        /// </summary>
        private static CommandResponse SetLinkServerURL(CommandRequest request)
        {
            var param = request.ParameterInfo.Params;
            if (param.Length != 0)
            {
                string serverStr = param[0];
                LinkProfile.ServerIP = serverStr;

                if (param.Length > 1)
                {
                    string portStr = param[1];
                    // int.Parse is used here rather than TryParse, so the port text goes through
                    // no range or format validation in this handler.
                    LinkProfile.ServerPort = int.Parse(portStr);
                }

                return CommandResponse.Success;
            }

            return new CommandResponse((CommandError)(-101));
        }

        /// <summary>
        /// Both OTA server commands touch no setting and always reply with error -131, whatever the
        /// parameters are.
        /// </summary>
        private static CommandResponse GetLinkOTAServerURL(CommandRequest request)
        {
            return new CommandResponse((CommandError)(-131));
        }

        private static CommandResponse SetLinkOTAServerURL(CommandRequest request)
        {
            return new CommandResponse((CommandError)(-131));
        }

        private static CommandResponse
            GetControllerBoardConnectionState(CommandRequest request)
        {
            // Reports "1" only when the status is at or beyond Initialized in the enum's numeric
            // order and is not Disaster. Every other state, including those ordered before
            // Initialized, reports "0". This comparison depends on the order in which
            // BoardConnectionStatus members are declared.
            var state = ControllerAPI.GetControllerBoardConnectionState();
            return new CommandResponse(state >= BoardConnectionStatus.Initialized && state != BoardConnectionStatus.Disaster ? "1" : "0");
        }

        private static CommandResponse GetAppList(CommandRequest request)
        {
            // Each app identifier is written as its integer enum value.
            var list = SystemAPI.GetAppList();
            var sb = new StringBuilder();
            foreach (var item in list)
            {
                // Each item is written with a leading comma, and the one extra comma at the front
                // is removed afterwards. For example, values 3 and 7 build ",3,7" and then "3,7".
                sb.Append(",").Append((int)item);
            }

            // An empty list leaves the builder empty, so the guard avoids removing from an empty
            // string and the reply is "".
            if (sb.Length > 0)
            {
                sb.Remove(0, 1);
            }
            return new CommandResponse(sb.ToString());
        }

    }
}
