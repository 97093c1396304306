/*
 * Handles NNG request messages for device diagnosis, feature settings and authorization expiry.
 * Each handler decodes its payload with GetNngModel, acts on shared singletons such as
 * ServiceManager.Controller, FrontDoorManager, LiveDiagnosis and AuthorizationExpirationManager,
 * and answers with an Nng reply model. Most setters write the new value to the live object first
 * and then persist it through a config helper, so a restart reloads what was set. The diagnosis
 * readers turn text log files into NngDiagnosis records through GetDiagnosis. The live reader
 * turns the in-memory exception dictionary into the same records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.Common.Enum;
using IXVOTRA.Common;
using IXVOTRA.ConfigCenter;
using IXVOTRA.BLL.Controller;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Platform;
using Obdalio.Message.NNG;
using Obdalio.Message.NNG.CommMsg;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.Controller.Gas.Board;
using Obdalio.Core.Switch;
using Obdalio.Diagnosis;
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Pressure;
using IXVOTRA.BLL.AuthoriaztionManager;

namespace IXVOTRA.BLL.NngService
{
    partial class RepMgr
    {
        #region private void GetPMCabinInfo
        /// <summary>
        ///  private void GetPMCabinInfo
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngPMCollection GetPMCabinInfo(NngCommMsg msg)
        {
            // Builds one NngPMInfo per pressure module on the active board. A liquid board yields
            // two entries, PMH then ATM. Any other board is handled as a gas board and yields
            // three entries, PMH, PML, then ATM.
            NngPMCollection nngPMCollection = new NngPMCollection();
            // The board type is checked at run time, so the same request works on both hardware
            // variants without the caller knowing which one is fitted.
            if (ServiceManager.Controller.Board is LiquidControlBoard)
            {
                TelveriaPressureModule IPMH = LiquidControlBoard.Instance.IPMH;

                NngPMInfo imp = new NngPMInfo();
                imp.IsOnline = IPMH.IsOnline;
                imp.PMType = BoardPMType.PMH;

                // An offline module is still added to the list with IsOnline false, but with no
                // version, serial number or ranges. The reply therefore always has a fixed entry
                // count per board type.
                if (IPMH.IsOnline)
                {
                    imp.Version = IPMH.SWVersion.Text;
                    imp.SN = IPMH.SN;
                    // Each pressure functional item on the module's channel becomes one range
                    // entry, with its accuracy turned into text.
                    foreach (var item in IPMH.Channel.PressureFunctionalItems)
                    {
                        imp.Ranges.Add(new NngPMRangeInfo() { RangeText = item.InnerRange.RangeText, Accuracy = item.InnerRange.Accuracy.ToString() });
                    }
                }
                nngPMCollection.PModules.Add(imp);


                //大气压计
                TelveriaPressureModule IPMH_ATM = ServiceManager.Controller.Board.ATMRefModule;

                // On the liquid board the atmospheric reference module comes from the generic
                // Board.ATMRefModule property rather than from the LiquidControlBoard singleton.
                NngPMInfo atmImp = new NngPMInfo();
                atmImp.IsOnline = IPMH_ATM.IsOnline;
                atmImp.PMType = BoardPMType.ATM;

                if (IPMH_ATM.IsOnline)
                {
                    atmImp.Version = IPMH_ATM.SWVersion.Text;
                    atmImp.SN = IPMH_ATM.SN;
                    foreach (var item in IPMH_ATM.Channel.PressureFunctionalItems)
                    {
                        atmImp.Ranges.Add(new NngPMRangeInfo() { RangeText = item.InnerRange.RangeText, Accuracy = item.InnerRange.Accuracy.ToString() });
                    }
                }
                nngPMCollection.PModules.Add(atmImp);
            }
            else
            {
                TelveriaPressureModule IPMH = GasControlBoard.Instance.IPMH;

                NngPMInfo imp = new NngPMInfo();
                imp.IsOnline = IPMH.IsOnline;
                imp.PMType = BoardPMType.PMH;

                if (IPMH.IsOnline)
                {
                    imp.Version = IPMH.SWVersion.Text;
                    imp.SN = IPMH.SN;
                    foreach (var item in IPMH.Channel.PressureFunctionalItems)
                    {
                        imp.Ranges.Add(new NngPMRangeInfo() { RangeText = item.InnerRange.RangeText, Accuracy = item.InnerRange.Accuracy.ToString() });
                    }
                }
                nngPMCollection.PModules.Add(imp);



                //气体气压模块号
                TelveriaPressureModule IPML = GasControlBoard.Instance.IPML;

                // The gas board has a second, PML module, so its reply carries one more entry than
                // the liquid reply.
                NngPMInfo imp2 = new NngPMInfo();
                imp2.IsOnline = IPML.IsOnline;
                imp2.PMType = BoardPMType.PML;

                if (IPML.IsOnline)
                {
                    imp2.Version = IPML.SWVersion.Text;
                    imp2.SN = IPML.SN;
                    foreach (var item in IPML.Channel.PressureFunctionalItems)
                    {
                        imp2.Ranges.Add(new NngPMRangeInfo() { RangeText = item.InnerRange.RangeText, Accuracy = item.InnerRange.Accuracy.ToString() });
                    }
                }
                nngPMCollection.PModules.Add(imp2);

                // On the gas board the entry tagged ATM is built from OuterBPM.
                TelveriaPressureModule IPMH_ATM = GasControlBoard.Instance.OuterBPM;
                NngPMInfo atmImp = new NngPMInfo();
                atmImp.IsOnline = IPMH_ATM.IsOnline;
                atmImp.PMType = BoardPMType.ATM;

                if (IPMH_ATM.IsOnline)
                {
                    atmImp.Version = IPMH_ATM.SWVersion.Text;
                    atmImp.SN = IPMH_ATM.SN;
                    foreach (var item in IPMH_ATM.Channel.PressureFunctionalItems)
                    {
                        atmImp.Ranges.Add(new NngPMRangeInfo() { RangeText = item.InnerRange.RangeText, Accuracy = item.InnerRange.Accuracy.ToString() });
                    }
                }
                nngPMCollection.PModules.Add(atmImp);
            }

            return nngPMCollection;
        }
        #endregion

        #region private void GetIsCheckFrontDoor
        /// <summary>
        /// private void MsgProcessGetIsCheckFrontDoor
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel GetIsCheckFrontDoor(NngCommMsg msg)
        {
            // Reports the stored front-door check flag as it is, without asking the door hardware.
            return new NngBooleanModel(ServiceManager.Controller.Feature.FrontDoor_CheckEnable);
        }
        #endregion

        #region private void SetIsCheckFrontDoor
        /// <summary>
        /// private void MsgProcessSetIsCheckFrontDoor
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetIsCheckFrontDoor(NngCommMsg msg)
        {
            // Setting the flag and starting or stopping FrontDoorManager happen together, so the
            // monitor's running state follows the saved setting.
            NngBooleanModel model = msg.GetNngModel<NngBooleanModel>();

            ServiceManager.Controller.Feature.FrontDoor_CheckEnable = model.BooleanValue;
            // True calls Initialize with the controller and false calls Uninitialize. Either way
            // the flag is then saved and the reply is true.
            if (model.BooleanValue)
            {
                FrontDoorManager.Instance.Initialize(ServiceManager.Controller);
            }
            else
            {
                FrontDoorManager.Instance.Uninitialize();
            }

            ControllerConfigHelper.SaveCommonBoardFeatureConfig();
            return new NngBooleanModel(true);
        }
        #endregion

        #region private void MsgProcessBreakOpenedWaiting
        /// <summary>
        /// private void MsgProcessBreakOpenedWaiting
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel BreakOpenedWaiting(NngCommMsg msg)
        {
            // Ends the current door-open wait in FrontDoorManager. No state is read or saved here.
            FrontDoorManager.Instance.BreakOpenedWaiting();
            return new NngBooleanModel(true);
        }
        #endregion

        #region private void MsgProcessSetFrontDoorOpenWaitingSeconds
        /// <summary>
        /// private void MsgProcessSetFrontDoorOpenWaitingSeconds
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetFrontDoorOpenWaitingSeconds(NngCommMsg msg)
        {
            NngIntgerModel model = msg.GetNngModel<NngIntgerModel>();

            // The seconds value is stored and saved as received, with no range check in this
            // handler.
            ServiceManager.Controller.Feature.FrontDoor_OpenWaitingTimeSeconds = model.IntgerValue;
            ControllerConfigHelper.SaveCommonBoardFeatureConfig();
            return new NngBooleanModel(true);
        }
        #endregion

        #region private void SetReciprocationDrvLowPowerPWM
        /// <summary>
        /// private void SetReciprocationDrvLowPowerPWM
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetReciprocationDrvLowPowerPWM(NngCommMsg msg)
        {
            NngFloatModel nngFloat = msg.GetNngModel<NngFloatModel>();
            // The value is rounded to three decimals before it is stored, for example 0.12345
            // becomes 0.123, and is then cast back to float.
            InterfaceManager.DrvLowpowerPWM = (float)Math.Round(nngFloat.FloatModel, 3);
            ControllerConfigHelper.SaveCommonBoardFeatureConfig();
            return new NngBooleanModel(true);
        }
        #endregion

        #region public void SetDeadBandSelfAdaptiveEnable
        /// <summary>
        /// public void SetDeadBandSelfAdaptiveEnable
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetDeadBandSelfAdaptiveEnable(NngCommMsg msg)
        {
            NngBooleanModel model = msg.GetNngModel<NngBooleanModel>();
            // The board decides whether the change is accepted. Its result is both the condition
            // for saving and the value sent back.
            bool flag = ServiceManager.Controller.Board.SetDeadBandSelfAdaptiveEnable(model.BooleanValue);

            // The config is saved only when the board accepted the change, so a refused request
            // leaves the persisted setting as it was.
            if (flag)
            {
                ControllerConfigHelper.SaveCommonBoardFeatureConfig();
            }

            return new NngBooleanModel(flag);
        }
        #endregion

        #region public void SetCPSAuteCheckEnable
        /// <summary>
        /// private void SetCPSAuteCheckEnable
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetCPSAuteCheckEnable(NngCommMsg msg)
        {
            NngBooleanModel model = msg.GetNngModel<NngBooleanModel>();
            // The flag goes onto the ExtendInterfaceService singleton and is then saved with the
            // common board features. The reply is true whatever value was sent.
            ExtInterface.ExtendInterfaceService.Instance.CPSAutomaticCheckingEnable = model.BooleanValue;
            ControllerConfigHelper.SaveCommonBoardFeatureConfig();
            return new NngBooleanModel(true);
        }
        #endregion
        #region private void SetFactoryDataReset
        /// <summary>
        /// private void SetFactoryDataReset
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetFactoryDataReset(NngCommMsg msg)
        {
            bool flag = false;
            // The reply mirrors the bool returned by ConfigBackupHelper.Reset, so a failed reset
            // answers false.
            var bdss = ConfigBackupHelper.Reset(false, true);
            if (bdss)
            {
                flag = true;
            }

            return new NngBooleanModel(flag);
        }
        #endregion


        #region private void SetIXVOTRARestart
        /// <summary>
        /// private void SetIXVOTRARestart
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetIXVOTRARestart(NngCommMsg msg)
        {
            bool flag = true;
            // The restart runs on a thread-pool task after an 800 ms sleep, so this method returns
            // its true reply at once, before OSMethod.RestartIXVOTRA is called.
            Task.Run(() =>
            {
                Thread.Sleep(800);
                Platform.OSMethod.RestartIXVOTRA();
            });

            return new NngBooleanModel(flag);
        }

        #endregion

        #region Diagnosis

        #region private void GetUsersDiagnosis
        /// <summary>
        /// private void GetUsersDiagnosis
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngDiagnosisCollections GetUsersDiagnosis(NngCommMsg msg)
        {
            // The escaped text here resolves to the same characters as the verbatim path returned
            // by GetUsersDiagnosticPath, so the client is told the folder that is read.
            NngDiagnosisCollections nngDiagnosisCollections = GetDiagnosis("..\\\\..\\\\..\\\\Logs\\\\DiagnosisLogs\\\\\\users");

            // GetDiagnosis reads files newest-name first, but the final order is set here by
            // timestamp, newest first. OrderByDescending is stable, so records with equal times
            // keep their file order.
            nngDiagnosisCollections.DiagnosisList = nngDiagnosisCollections.DiagnosisList.OrderByDescending(o => o.ExceptionDateTime).ToList();
            return nngDiagnosisCollections;
        }
        #endregion

        #region private void GetFactorysDiagnosis
        /// <summary>
        /// private void GetFactorysDiagnosis
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngDiagnosisCollections GetFactorysDiagnosis(NngCommMsg msg)
        {
            // Same as the users reader, with the factorys folder. This path also matches
            // GetFactoryDiagnosticPath.
            NngDiagnosisCollections nngDiagnosisCollections = GetDiagnosis("..\\\\..\\\\..\\\\Logs\\\\DiagnosisLogs\\\\\\factorys");
            nngDiagnosisCollections.DiagnosisList = nngDiagnosisCollections.DiagnosisList.OrderByDescending(o => o.ExceptionDateTime).ToList();
            return nngDiagnosisCollections;
        }
        #endregion

        #region public void SetDiagnosisTest
        /// <summary>
        /// private void SetDiagnosisTest
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static NngBooleanModel SetDiagnosisTest(NngCommMsg msg)
        {
            // Stores the test switch and a fresh array copy of the test values in the static
            // ConfigDefine fields. These are process-wide and are not saved to config here.
            NngDiagnosisTest diagnosisTest = msg.GetNngModel<NngDiagnosisTest>();
            ConfigDefine.DiagnosisTest = diagnosisTest.IsOpen;
            ConfigDefine.DiagnosisTestExceptionBytes = diagnosisTest.TestValues.ToArray();

            return new NngBooleanModel(true);
        }
        #endregion

        #region private void GetUsersDiagnosticPath
        /// <summary>
        /// private void GetUsersDiagnosisPath
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngStringModel GetUsersDiagnosticPath(NngCommMsg msg)
        {
            // Only the path text is returned. Whether the folder exists is not checked.
            string path = @"..\\..\\..\\Logs\\DiagnosisLogs\\\users";

            return new NngStringModel(path);
        }
        #endregion


        #region private void GetFactoryDiagnosticPath
        /// <summary>
        /// private void GetFactoryDiagnosisPath
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngStringModel GetFactoryDiagnosticPath(NngCommMsg msg)
        {
            string path = @"..\\..\\..\\Logs\\DiagnosisLogs\\\factorys";

            return new NngStringModel(path);
        }
        #endregion


        #region private NngDiagnosisCollections GetDiagnosis
        /// <summary>
        /// private void GetDiagnosis
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static NngDiagnosisCollections GetDiagnosis(string filePath)
        {
            NngDiagnosisCollections nngDiagnosisCollections = new NngDiagnosisCollections();

            // A missing folder or an empty folder both give an empty collection rather than an
            // error.
            if (!Directory.Exists(filePath)) return nngDiagnosisCollections;


            // Only files directly in the folder are read. Subfolders are ignored.
            List<string> dirs = Directory.GetFiles(filePath).ToList();

            if (dirs.Count < 1) return nngDiagnosisCollections;

            // Sort then Reverse puts the files in descending ordinal name order. The records are
            // appended in that order.
            dirs.Sort();
            dirs.Reverse();


            foreach (var item in dirs)
            {
                // Files whose text comes back null or empty are skipped.
                var info = CommonMethod.GetStringByFileName(item);

                if (string.IsNullOrEmpty(info)) continue;

                // Records inside a file are separated by a line of 32 asterisks. Empty pieces,
                // such as text before the first separator, are dropped.
                string[] exceptions = info.Split("********************************", StringSplitOptions.RemoveEmptyEntries);


                foreach (var excep in exceptions)
                {
                    int errorCode;
                    TriggerType triggerType;
                    DateTime dateTime;

                    List<string> exceptionParams = null;
                    bool exceptionSpecialFlag = false;

                    // Each record is split into lines on the platform newline. Every field below
                    // is looked up by the prefix its line starts with, so the field order inside a
                    // record does not matter.
                    string[] eInfos = excep.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

                    // A record without a parseable "ErrorCode:" line is skipped. For example,
                    // "ErrorCode: 1203" gives 1203, while "ErrorCode: x" drops the record.
                    if (int.TryParse(eInfos.FirstOrDefault(o => o.StartsWith("ErrorCode:"))?.Replace("ErrorCode:", "").Trim(), out int out_num))
                        errorCode = out_num;
                    else
                        continue;

                    // The prefix removed here includes a trailing space, so the line must read
                    // "TriggerType: +" or "TriggerType: -" for the value to match exactly below.
                    string str_TriggerType = eInfos.FirstOrDefault(o => o.StartsWith("TriggerType:"))?.Replace("TriggerType: ", "").Trim();


                    // "+" means the exception was raised and carries params and a special flag.
                    // "-" means it disappeared and carries neither. Any other value drops the
                    // record.
                    if (str_TriggerType == ("+"))
                    {
                        triggerType = TriggerType.Increased;

                        string str_params = eInfos.FirstOrDefault(o => o.StartsWith("Params: "))?.Replace("Params: ", "").Trim();

                        // One trailing comma is cut before splitting. For example, "Params:
                        // 12^3.5," becomes "12^3.5" and then the list ["12", "3.5"].
                        if (str_params != null && str_params.EndsWith(","))
                        {
                            str_params = str_params.Substring(0, str_params.Length - 1);
                        }
                        // The split on "^" drops empty items. A missing Params line leaves the
                        // list null, which is later replaced by an empty list.
                        exceptionParams = str_params?.Split("^", StringSplitOptions.RemoveEmptyEntries).ToList();

                        // The special flag stays false unless the line holds text that
                        // bool.TryParse accepts, such as "True" or "false".
                        string str_specialFlag = eInfos.FirstOrDefault(o => o.StartsWith("SpecialFlag:"))?.Replace("SpecialFlag:", "").Trim();
                        if (!string.IsNullOrEmpty(str_specialFlag))
                        {
                            if (bool.TryParse(str_specialFlag, out bool out_flag))
                            {
                                exceptionSpecialFlag = out_flag;
                            }
                        }
                    }
                    else if (str_TriggerType == ("-"))
                        triggerType = TriggerType.Disappeared;
                    else
                        continue;



                    // The date line must also parse, or the whole record is dropped even after its
                    // code and trigger type were read.
                    if (DateTime.TryParse(eInfos.FirstOrDefault(o => o.StartsWith("DateTime:"))?.Replace("DateTime: ", "").Trim(), out DateTime out_date))
                        dateTime = out_date;
                    else
                        continue;

                    // Only records that passed all checks are added. The params are never null, so
                    // clients can iterate them without a check.
                    nngDiagnosisCollections.DiagnosisList.Add(new NngDiagnosis()
                    {
                        ExceptionCode = errorCode,
                        ExceptionDateTime = dateTime,
                        ExceptionTriggerType = triggerType,
                        ExceptionParams = exceptionParams ?? new List<string>(),
                        ExceptionSpecialFlag = exceptionSpecialFlag
                    });
                }

            }


            return nngDiagnosisCollections;
        }
        #endregion
        #endregion
        #region private void SetPressureMedium
        /// <summary>
        ///  private void SetPressureMedium
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetPressureMedium(NngCommMsg msg)
        {
            NngIntgerModel intModel = msg.GetNngModel<NngIntgerModel>();

            bool flag = false;
            // Enum.TryParse accepts any integer string even when no member has that value. For
            // example, 99 parses, and the IsDefined check below then rejects it with a false
            // reply.
            if (!Enum.TryParse(intModel.IntgerValue.ToString(), out PressureMedium pressureMedium))
            {
                return new NngBooleanModel(flag);
            }

            if (!Enum.IsDefined(typeof(PressureMedium), pressureMedium))
            {
                return new NngBooleanModel(flag);
            }

            // Only a liquid-control board has its controller pressure range rewritten. Other
            // boards go straight to the feature and control-option updates.
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                // The current high and low limits are read and written back unchanged. Only the
                // agreement byte is swapped, and only when the read succeeds.
                if (ServiceManager.Controller.Board.GetControllerPressureRange(out float highLimit, out float lowLimit, out byte agreement))
                {
                    // Gas sets agreement 1, Water or Oil sets 2, and None sets 0. Any other
                    // defined medium keeps the agreement value read from the board.
                    if (pressureMedium == PressureMedium.Gas)
                    {
                        agreement = 1;
                    }
                    else if (pressureMedium == PressureMedium.Water || pressureMedium == PressureMedium.Oil)
                    {
                        agreement = 2;
                    }
                    else if (pressureMedium == (PressureMedium.None))
                        agreement = 0;
                    ServiceManager.Controller.Board.SetControllerPressureRange(highLimit, lowLimit, agreement);
                }
            }

            // The medium is stored in two places: the feature config and a cloned ControlOption.
            // The clone is edited and handed back through SetControlOption, so the controller's
            // current option object is not edited in place.
            ServiceManager.Controller.Feature.Medium = pressureMedium;
            ControlOption controlOption = ServiceManager.Controller.ControlOption.Clone();
            controlOption.PressureMedium = pressureMedium;
            ServiceManager.Controller.SetControlOption(controlOption, false);

            // Saving happens after both in-memory updates, so the persisted medium matches what
            // the controller now uses.
            ControllerConfigHelper.SaveCommonBoardFeatureConfig();

            flag = true;

            return new NngBooleanModel(flag);
        }
        #endregion

        #region private void GetPressureMedium
        /// <summary>
        ///   private void GetTPCPressureMedium
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngIntgerModel GetPressureMedium(NngCommMsg msg)
        {
            // Returns the enum's integer value, the same form SetPressureMedium accepts.
            int pressureMedium = (int)ServiceManager.Controller.Feature.Medium;
            return new NngIntgerModel(pressureMedium);
        }
        #endregion

        #region private void TPCDiagnosticUIOpen
        /// <summary>
        ///   private void TPCDiagnosticUIOpen
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ProcessDiagnosticUIOpen(NngCommMsg msg)
        {
            NngByteModel nngByte = msg.GetNngModel<NngByteModel>();

            // The byte from the request is passed unchanged to SystemPubService, which does the
            // work for opening.
            SystemPubService.ProcessDiagnosticUIOpen(nngByte.ByteValue);

            return new NngBooleanModel(true);
        }
        #endregion
        #region private void TPCDiagnosticUIClose
        /// <summary>
        ///   private void TPCDiagnosticUIClose
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ProcessDiagnosticUIClose(NngCommMsg msg)
        {
            // Closing runs three steps in order: the controller is set back to measure, the
            // board's live-data running mode is set to 0, and then SystemPubService is told the UI
            // closed.
            ServiceManager.Controller.SetMeasure();
            ServiceManager.Controller.Board.LiveDataRunningMode = 0;
            SystemPubService.ProcessDiagnosticUIClose();
            return new NngBooleanModel(true);
        }
        #endregion
        #region private void TPCDiagnosticUIStartOrStop
        /// <summary>
        /// private void TPCDiagnosticUIStartOrStop
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel ProcessDiagnosticUIStartOrStop(NngCommMsg msg)
        {
            // Start or stop has no payload. The request is passed to SystemPubService as a
            // toggle-style call.
            SystemPubService.ProcessDiagnosticUIStartOrStop();
            return new NngBooleanModel(true);
        }
        #endregion

        #region private void GetTpcDiagnosticLiveData
        /// <summary>
        /// Reports the exceptions now active in LiveDiagnosis rather than reading log files. Each
        /// one is reported as Increased, since only present exceptions are in the dictionary.
        /// </summary>
        private static NngDiagnosisCollections GetFactoryDiagnosticLiveData(NngCommMsg msg)
        {
            NngDiagnosisCollections nngDiagnosisCollections = new NngDiagnosisCollections();

            // The list follows the dictionary's enumeration order. Unlike the file readers, it is
            // not sorted by time.
            IReadOnlyDictionary<int, XException> dir = LiveDiagnosis.ExceptionMgr.ExceptionDictionary;

            foreach (var item in dir)
            {
                // Null params from a live exception become an empty list, matching the shape of
                // records parsed from files.
                nngDiagnosisCollections.DiagnosisList.Add(new NngDiagnosis()
                {
                    ExceptionCode = item.Value.ErrorCode,
                    ExceptionTriggerType = TriggerType.Increased,
                    ExceptionParams = item.Value.Params?.ToList() ?? new List<string>(),
                    ExceptionDateTime = item.Value.ExceptionDateTime,
                    ExceptionSpecialFlag = item.Value.SpecialFlag
                });
            }

            return nngDiagnosisCollections;
        }
        #endregion
        #region private void SetPressureSwitchCategory
        /// <summary>
        /// private void SetPressureSwitchCategory
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetPressureSwitchCategory(NngCommMsg msg)
        {
            bool flag = false;
            NngIntgerModel intModel = msg.GetNngModel<NngIntgerModel>();
            // The value must both parse and be a defined SwitchCategory member. Only then is it
            // applied and saved.
            if (Enum.TryParse(intModel.IntgerValue.ToString(), out SwitchCategory switchCategory) && Enum.IsDefined(typeof(SwitchCategory), switchCategory))
            {

                ServiceManager.Controller.Board.SwitchCategory = switchCategory;
                flag = true;
                // The switch category is saved with ExtendInterfaceConfigHelper, not the common
                // board feature config used by the other setters.
                ExtendInterfaceConfigHelper.SaveSwitchConfig();
            }
            else
                flag = false;


            return new NngBooleanModel(flag);
        }
        #endregion

        #region #region private void SetSwitchValueRest
        /// <summary>
        /// private void TPCSetSwitchValueRest
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetSwitchValueRest(NngCommMsg msg)
        {
            // Resets the board's switch action state. Nothing is saved and the reply is always
            // true.
            ServiceManager.Controller.Board.SwitchAction.Reset();
            return new NngBooleanModel(true);
        }
        #endregion


        #region private void GetPowerOnSeflTestProgress
        /// <summary>
        ///  private void GetPowerOnSeflOpenProgress
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngIntgerModel GetPowerOnSeflTestProgress(NngCommMsg msg)
        {
            SystemInfo si = ServiceManager.DelGetSystemInfo();
            // Progress values above 100 are capped, for example 120 becomes 100. Values at or
            // below 100 are passed through as they are.
            NngIntgerModel optPgCtlDisply = new NngIntgerModel(si.PowerOnSeflTestProgress > 100 ? 100 : si.PowerOnSeflTestProgress);
            return optPgCtlDisply;
        }
        #endregion

        #region 过检系统升级
        #region private void GetAuthorizationIDCode
        /// <summary>
        /// private void GetAuthorizationIDCode
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngStringModel GetAuthorizationIDCode(NngCommMsg arg)
        {
            // If the payload does not decode to a model, the reply is an empty string rather than
            // an error.
            NngAuthorizationID para = arg.GetNngModel<NngAuthorizationID>();
            string str = string.Empty;
            if (para != null)
            {
                // The ID code is derived by the manager from the authorized flag, serial number
                // and model in the request.
                str = AuthorizationExpirationManager.Entity.GetIDCode(para.IsAuthorized, para.SN, para.Model);
            }
            return new NngStringModel(str);
        }

        #endregion

        #region private void GetAuthorizationID
        /// <summary>
        /// private void GetAuthorizationID
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngStringModel GetAuthorizationID(NngCommMsg arg)
        {
            NngStringModel para = arg.GetNngModel<NngStringModel>();
            string str = string.Empty;
            if (para != null)
            {
                // Turns the supplied string into an authorization code through the manager. A null
                // model gives an empty string.
                str = AuthorizationExpirationManager.Entity.GetAuthorizationCode(para.StringValue);
            }
            return new NngStringModel(str);
        }
        #endregion

        #region private void IsNeedAuthorizationPrompt
        /// <summary>
        /// private void IsNeedAuthorizationPrompt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel IsNeedAuthorizationPrompt(NngCommMsg arg)
        {
            // Reports the manager's isNeedPrompt flag, the same value ReadAuthorizationInfo
            // returns.
            return new NngBooleanModel(AuthorizationExpirationManager.Entity.isNeedPrompt);
        }

        #endregion

        #region private void IsNeedAuthorizationPassword
        /// <summary>
        /// private void IsNeedAuthorizationPassword
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel IsNeedAuthorizationPassword(NngCommMsg arg)
        {
            return new NngBooleanModel(AuthorizationExpirationManager.Entity.IsNeedPassword);
        }

        #endregion

        #region private void ResetAuthorizationDate
        /// <summary>
        /// private void ResetAuthorizationDate
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel ResetAuthorizationDate(NngCommMsg arg)
        {
            NngIntgerModel para = arg.GetNngModel<NngIntgerModel>();
            // 0 resets every date. Values 1 to 5 reset the single date at index value minus 1, so
            // 3 resets index 2. Any other value changes nothing, yet the reply is still true.
            if (para.IntgerValue == 0)
            {
                AuthorizationExpirationManager.Entity.ResetAllDate();
            }
            else if (para.IntgerValue > 0 && para.IntgerValue <= 5)
            {
                AuthorizationExpirationManager.Entity.ResetSingleDate(para.IntgerValue - 1);
            }
            return new NngBooleanModel(true);
        }
        #endregion

        #region private void ReadAuthorizationInfo
        /// <summary>
        /// private void ReadAuthorizationInfo
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngAuthorizationInfo ReadAuthorizationInfo(NngCommMsg arg)
        {
            NngAuthorizationInfo info = new NngAuthorizationInfo();
            AuthorizationExpirationManager instance = AuthorizationExpirationManager.Entity;
            info.AuthorizedDates = new List<DateTime>();
            info.Old_AuthorizedDates = new List<DateTime>();
            info.AuthorizedList = new List<bool>();
            // The three lists are filled in step, so position i in each list describes the same
            // dtList entry.
            for (int i = 0; i < instance.dtList.Count; i++)
            {
                info.AuthorizedDates.Add(instance.GetDateByNumber(i));
                info.Old_AuthorizedDates.Add(instance.GetOldDateByNumber(i));
                info.AuthorizedList.Add(instance.GetDateAuthorizedState(i));
            }
            // The prompt threshold, enable flag and prompt state are copied as they are after the
            // lists are built.
            info.minLeftDays = instance.MinUnauthorizedToPrompt;
            info.Enabled = instance.Enable;
            info.isNeedPrompt = instance.isNeedPrompt;
            return info;
        }
        #endregion

        #region private void SetAuthorizationInfo
        /// <summary>
        /// private void SetAuthorizationInfo
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetAuthorizationInfo(NngCommMsg arg)
        {
            NngAuthorizationInfo para = arg.GetNngModel<NngAuthorizationInfo>();
            AuthorizationExpirationManager instance = AuthorizationExpirationManager.Entity;
            // Enable is applied before the index check, so it changes even when the index selects
            // no date.
            instance.Enable = para.Enabled;
            // Index 0 writes every date and requires AuthorizedDates and AuthorizedList to hold at
            // least dtList.Count entries. Index 1 to 5 writes only the entry at index minus 1,
            // taken from that same position in the lists.
            if (para.Index == 0)
            {
                for (int i = 0; i < instance.dtList.Count; i++)
                {
                    instance.SetDateByNumber(i, para.AuthorizedDates[i], para.AuthorizedList[i]);
                }
            }
            else if (para.Index > 0 && para.Index < 6)
                instance.SetDateByNumber(para.Index - 1, para.AuthorizedDates[para.Index - 1], para.AuthorizedList[para.Index - 1]);
            return new NngBooleanModel(true);
        }

        #endregion

        #region private void AuthorizeRemindDate
        /// <summary>
        /// private void AuthorizeRemindDate
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private static NngBooleanModel AuthorizeRemindDate(NngCommMsg arg)
        {
            AuthorizationExpirationManager instance = AuthorizationExpirationManager.Entity;
            // Delegates to the manager's AuthorizePromptDate, and the reply is always true.
            instance.AuthorizePromptDate();
            return new NngBooleanModel(true);
        }

        #endregion
        #endregion
    }
}
