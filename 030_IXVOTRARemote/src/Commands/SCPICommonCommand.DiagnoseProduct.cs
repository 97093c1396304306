/*
 * Handlers for text remote-control commands, each taking a CommandRequest's string parameters and
 * turning them into a CommandResponse holding a value, Success or an error code. One group drives
 * the instrument through SystemAPI and ControllerAPI: extended-interface outputs, exhaust, screen
 * self-tests and process diagnostics. A second group reads and writes product identity fields,
 * with getters reading GetProductInfo().Host and setters calling one SystemAPI setter per field. A
 * third group works directly on the local file system and drives. The last handlers cover the
 * front-door check and authorization dates. Failed API calls give OperationFailed and malformed
 * parameters give ParameterNotAllowed, while the file handlers and ScreenCheck answer
 * UndefinedHeader when the parameters do not fit.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

using Obdalio.Protocols.Scpi;
using Obdalio.Core;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Log;
using IXVOTRA.Platform;
using System.IO;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System.Windows.Forms;

namespace IXVOTRA.Remote.Commands
{
    static partial class SCPICommonCommand
    {
        /// <summary>
        /// Switches one extended-interface digital output on or off; for example parameters "3","1"
        /// cast 3 to ExtendInterfaceType and switch that output on.
        /// </summary>
        private static CommandResponse SetExtendState(CommandRequest request)
        {
            // Exactly two parameters are required, the interface index and the state.
            if (request.ParameterInfo.Params.Length != 2)
            {
                return new CommandResponse(ExecutionError.ParameterNotAllowed);
            }
            // The index must parse as an integer in 0..5 inclusive before it is cast to the enum,
            // so "6" or "-1" is rejected here.
            int index = 0;
            if (!int.TryParse(request.ParameterInfo.Params[0], out index)
                || index < 0
                || index > 5)
            {
                return new CommandResponse(ExecutionError.ParameterNotAllowed);
            }
            // The state is matched as an exact string, so "1.0" or " 1" count as invalid even
            // though they look numeric.
            if (request.ParameterInfo.Params[1] != "0" && request.ParameterInfo.Params[1] != "1")
            {
                return new CommandResponse(ExecutionError.ParameterNotAllowed);
            }
            bool success = false;
            if (request.ParameterInfo.Params[1] == "0")
            {
                success = IXVOTRA.NngClient.API.SystemAPI.SetExtendInterfaceDOIsOn((IXVOTRA.Common.Enum.ExtendInterfaceType)index, false);
            }
            else
            {
                success = IXVOTRA.NngClient.API.SystemAPI.SetExtendInterfaceDOIsOn((IXVOTRA.Common.Enum.ExtendInterfaceType)index, true);
            }
            // The boolean from SystemAPI is the only failure signal; a false result becomes
            // OperationFailed.
            return success ?
                CommandResponse.Success :
                                     new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Starts exhaust; the request parameters are not read, and the outcome mirrors the boolean
        /// from SystemAPI.
        /// </summary>
        private static CommandResponse DIAGnosticExhaustStart(CommandRequest request)
        {
            return IXVOTRA.NngClient.API.SystemAPI.SCPIExhaustStart() ?
                CommandResponse.Success :
                new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Stops exhaust; like the start command, any parameters are ignored.
        /// </summary>
        private static CommandResponse DIAGnosticExhaustStop(CommandRequest request)
        {
            return IXVOTRA.NngClient.API.SystemAPI.SCPIExhaustStop() ?
                CommandResponse.Success :
                new CommandResponse(ExecutionError.OperationFailed);
        }

        /// <summary>
        /// Reports the current pressure in kPa plus exhaust progress as
        /// "&lt;pressure&gt;kPa,&lt;progress&gt;", using the controller's live snapshot.
        /// </summary>
        private static CommandResponse DIAGnosticExhaustState(CommandRequest request)
        {
            var livedata = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
            if (livedata == null) return new CommandResponse(ExecutionError.OperationFailed);
            string resp = string.Empty;
            // The live value is stored in whatever unit UnitID names, so the unit is resolved
            // first; a missing or non-pressure unit makes the conversion impossible and the
            // command fails.
            var unit = Obdalio.Core.Units.GetUnitById(livedata.UnitID) as PressureUnit;
            if (unit == null || unit == Obdalio.Core.Unit.Empty)
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }
            // Progress is only meaningful while the controller is exhausting; in any other state
            // the second field is forced to 0, so a reading at rest looks like "<pressure>kPa,0".
            if (livedata.ControlStatus == IXVOTRA.Common.Enum.ControllerRunningStatus.Exhaust)
            {
                resp = $"{Obdalio.Core.PressureUnit.ConverttoKPa(livedata.Value, unit)}kPa,{livedata.ControlExecutinngProgress}";
            }
            else
            {
                resp = $"{Obdalio.Core.PressureUnit.ConverttoKPa(livedata.Value, unit)}kPa,0";
            }
            return new CommandResponse(resp.ToString());
        }

        /// <summary>
        /// Drives the screen self-test: the first parameter picks the action (0 shut down, 1 start
        /// up, 2 run a sub-test, 3 read results) and the second picks the sub-test.
        /// </summary>
        private static CommandResponse ScreenCheck(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 2)
            {
                // int.Parse is not guarded here, so a non-numeric parameter raises an exception
                // out of this handler instead of returning an error response.
                int testItem = int.Parse(request.ParameterInfo.Params[0]);
                int param = int.Parse(request.ParameterInfo.Params[1]);

                // The second parameter is parsed for every action but only used by action 2.
                if (testItem == 0)
                {
                    IXVOTRA.NngClient.ScreenCheckAPI.ShutDownScreenCheck();
                    return CommandResponse.Success;
                }
                else if (testItem == 1)
                {
                    IXVOTRA.NngClient.ScreenCheckAPI.StartUpScreenCheck();
                    return CommandResponse.Success;
                }
                else if (testItem == 2)
                {
                    // Sub-tests 0..4 select menu, dead pixel, touch, audio and light; any other
                    // value calls nothing but still answers Success.
                    if (param == 0)
                    {
                        IXVOTRA.NngClient.ScreenCheckAPI.ScreenCheckMenuPage();
                    }
                    else if (param == 1)
                    {
                        IXVOTRA.NngClient.ScreenCheckAPI.ScreenCheckDeadPixelTest();
                    }
                    else if (param == 2)
                    {
                        IXVOTRA.NngClient.ScreenCheckAPI.ScreenCheckTouchTest();
                    }
                    else if (param == 3)
                    {
                        IXVOTRA.NngClient.ScreenCheckAPI.ScreenCheckAudioTest();
                    }
                    else if (param == 4)
                    {
                        IXVOTRA.NngClient.ScreenCheckAPI.ScreenCheckLightTest();
                    }
                    return CommandResponse.Success;
                }
                else if (testItem == 3)
                {
                    // Results come back as an integer array and are joined with commas; for
                    // example values 1, 0, 1 give "1,0,1", and a count of zero gives an empty
                    // response.
                    var model = IXVOTRA.NngClient.ScreenCheckAPI.ScreenCheckReadTestResult();
                    string response = string.Empty;
                    for (int i = 0; i < model.Count; i++)
                    {
                        if (i != model.Count - 1)
                            response += $"{model.IntgerArrayValue[i]},";
                        else
                            response += $"{model.IntgerArrayValue[i]}";
                    }
                    return new CommandResponse(response);
                }

            }
            // Any parameter count other than two, or an action outside 0..3, ends here.
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// The GUID commands are not served; both set and get always answer UndefinedHeader.
        /// </summary>
        private static CommandResponse SetDiagnosticmGUID(CommandRequest request)
        {
            return new CommandResponse(CommandError.UndefinedHeader);
        }
        private static CommandResponse GetDiagnosticmGUID(CommandRequest request)
        {
            return new CommandResponse(CommandError.UndefinedHeader);
        }
        /// <summary>
        /// Setters for name, board ID, factory and tag take exactly one parameter and answer
        /// OperationFailed for any other count, whereas the model and IDN setters answer
        /// ParameterNotAllowed.
        /// </summary>
        private static CommandResponse SetDiagnosticmName(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string param = request.ParameterInfo.Params[0].ToString();
                return IXVOTRA.NngClient.API.SystemAPI.SetProductName(param) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Getters all follow one pattern: fetch the product info, return one Host field, or fail
        /// when no info is available.
        /// </summary>
        private static CommandResponse GetDiagnosticmName(CommandRequest request)
        {
            var product = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            if (product != null)
            {
                return new CommandResponse(product.Host.Name);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        private static CommandResponse SetDiagnosticBoardID(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string param = request.ParameterInfo.Params[0].ToString();
                return IXVOTRA.NngClient.API.SystemAPI.SetBoardID(param) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        private static CommandResponse GetDiagnosticBoardID(CommandRequest request)
        {
            var product = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            if (product != null)
            {
                return new CommandResponse(product.Host.BoardID);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        private static CommandResponse SetDiagnosticFactory(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string param = request.ParameterInfo.Params[0].ToString();
                return IXVOTRA.NngClient.API.SystemAPI.SetProductFactory(param) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        private static CommandResponse GetDiagnosticmFactory(CommandRequest request)
        {
            var product = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            if (product != null)
            {
                return new CommandResponse(product.Host.FactoryName);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        private static CommandResponse SetDiagnosticmTag(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string param = request.ParameterInfo.Params[0].ToString();
                return IXVOTRA.NngClient.API.SystemAPI.SetProductTag(param) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        private static CommandResponse GetDiagnosticmTag(CommandRequest request)
        {
            var product = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            if (product != null)
            {
                return new CommandResponse(product.Host.Tag);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Writes the model through SetProductMode; a wrong parameter count is reported as
        /// ParameterNotAllowed rather than OperationFailed.
        /// </summary>
        private static CommandResponse SetDiagnosticmModel(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string param = request.ParameterInfo.Params[0];
                return IXVOTRA.NngClient.API.SystemAPI.SetProductMode(param) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
            }
            return new CommandResponse(ExecutionError.ParameterNotAllowed);
        }
        private static CommandResponse GetDiagnosticmModel(CommandRequest request)
        {
            var product = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            if (product != null)
            {
                return new CommandResponse(product.Host.Model);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// The IDN setter stores the serial number, and the matching getter returns Host.SN.
        /// </summary>
        private static CommandResponse SetDiagnosticIDN(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string param = request.ParameterInfo.Params[0];
                return IXVOTRA.NngClient.API.SystemAPI.SetProductSN(param) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
            }
            return new CommandResponse(ExecutionError.ParameterNotAllowed);
        }
        private static CommandResponse GetDiagnosticIDN(CommandRequest request)
        {
            var product = IXVOTRA.NngClient.API.SystemAPI.GetProductInfo();
            if (product != null)
            {
                return new CommandResponse(product.Host.SN);
            }
            return new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Returns the manufacture date as stored, substituting "?" when it is null or empty so the
        /// reply is never blank.
        /// </summary>
        private static CommandResponse GetMFRDate(CommandRequest request)
        {
            NngProductInfo productInfo = SystemAPI.GetProductInfo();
            if (productInfo == null)
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }
            string manufaDate = string.IsNullOrEmpty(productInfo.Host.ManufactureDate) ? "?" : productInfo.Host.ManufactureDate;
            return new CommandResponse(manufaDate);
        }

        /// <summary>
        /// Rejects a missing or empty date; the text is otherwise passed to SystemAPI unchecked, so
        /// any format validation happens there.
        /// </summary>
        private static CommandResponse SetMFRDate(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1 || string.IsNullOrEmpty(request.ParameterInfo.Params[0]))
                return new CommandResponse(ExecutionError.ParameterNotAllowed);
            return SystemAPI.SetProductManufactureDate(request.ParameterInfo.Params[0]) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Reads the ex-factory date, using the same "?" placeholder for an empty value.
        /// </summary>
        private static CommandResponse GetLFRDate(CommandRequest request)
        {
            NngProductInfo productInfo = SystemAPI.GetProductInfo();
            if (productInfo == null)
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }
            string manufaDate = string.IsNullOrEmpty(productInfo.Host.ExfactoryDate) ? "?" : productInfo.Host.ExfactoryDate;
            return new CommandResponse(manufaDate);
        }

        /// <summary>
        /// Writes the ex-factory date under the same rules as the manufacture date setter.
        /// </summary>
        private static CommandResponse SetLFRDate(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length < 1 || string.IsNullOrEmpty(request.ParameterInfo.Params[0]))
                return new CommandResponse(ExecutionError.ParameterNotAllowed);
            return SystemAPI.SetProductExfactoryDate(request.ParameterInfo.Params[0]) ?
                                  CommandResponse.Success :
                                  new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Runs a process diagnostic: parameter 0 is the item code and parameter 1 the operation (0
        /// close, 1 open, 2 start/stop, 3 progress, 4 messages).
        /// </summary>
        private static CommandResponse ProcessDiagnosticItem(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length != 2)
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }
            var diasid = request.ParameterInfo.Params[0];
            byte diagItem = 0;
            // The item must fit in a byte, so "300" or "abc" fail before the allow-list is
            // checked.
            if (!byte.TryParse(diasid, out diagItem))
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }
            // Only the 13 listed item codes are accepted; this check applies to every operation,
            // including close and start/stop, which do not pass the item on.
            switch (diagItem)
            {
                case 101:
                case 102:
                case 103:
                case 104:
                case 105:
                case 106:
                case 120:
                case 121:
                case 200:
                case 114:
                case 115:
                case 130:
                case 150:
                    {
                        break;
                    }
                default:
                    {
                        return new CommandResponse(ExecutionError.OperationFailed);
                    }
            }
            var operid = request.ParameterInfo.Params[1];
            byte operType = 0;
            // The operation code is parsed as a byte too, and any value above 4 falls through to
            // OperationFailed at the end.
            if (!byte.TryParse(operid, out operType))
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }
            if (operType == 0)
            {
                return IXVOTRA.NngClient.API.SystemAPI.ProcessDiagnosticUIClose() ?
                    CommandResponse.Success :
                    new CommandResponse(ExecutionError.OperationFailed);
            }
            else if (operType == 1)
            {
                // Only the open call receives the item code; close and start/stop act on whatever
                // diagnostic UI is current.
                return IXVOTRA.NngClient.API.SystemAPI.ProcessDiagnosticUIOpen(diagItem) ?
                    CommandResponse.Success :
                    new CommandResponse(ExecutionError.OperationFailed);
            }
            else if (operType == 2)
            {
                return IXVOTRA.NngClient.API.SystemAPI.ProcessDiagnosticUIStartOrStop() ?
                    CommandResponse.Success :
                    new CommandResponse(ExecutionError.OperationFailed);
            }
            else if (operType == 3)
            {
                // Progress is returned only while the controller is in ProcessTest status;
                // otherwise, or with no live data, the command fails.
                var livedata = IXVOTRA.NngClient.API.ControllerAPI.GetLiveData();
                if (livedata != null && livedata.ControlStatus == IXVOTRA.Common.Enum.ControllerRunningStatus.ProcessTest)
                {
                    return new CommandResponse(livedata.ControlExecutinngProgress.ToString());
                }
                else
                {
                    return new CommandResponse(ExecutionError.OperationFailed);
                }
            }
            else if (operType == 4)
            {
                // Message text is fetched per item code and returned as the response body.
                var model = IXVOTRA.NngClient.API.ControllerAPI.GetNngProcessDiagnosticMessages(diagItem);

                return new CommandResponse(model.DiagnosticMessage);
            }
            else
            {
                return new CommandResponse(ExecutionError.OperationFailed);
            }

        }

        /// <summary>
        /// Deletes a directory on the local file system; parameter 1 chooses "0" for a plain delete
        /// or "1" for a recursive delete.
        /// </summary>
        private static CommandResponse MemoryDeleteDirectory(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 2)
            {
                try
                {
                    string path = request.ParameterInfo.Params[0];
                    string choice = request.ParameterInfo.Params[1];
                    // Paths of two characters or fewer are refused, so "C:" is rejected while
                    // "C:\" (three characters) passes.
                    if (path.Length > 2)
                    {
                        if (Directory.Exists(path))
                        {
                            // A plain delete of a non-empty directory throws, and the catch turns
                            // that into OperationFailed.
                            if (choice.Equals("0"))
                            {
                                Directory.Delete(path);
                            }
                            else if (choice.Equals("1"))
                            {
                                Directory.Delete(path, true);
                            }
                            // Success is returned whenever the directory exists, even if the
                            // choice was neither "0" nor "1" and nothing was deleted.
                            return CommandResponse.Success;
                        }
                    }
                }
                catch (Exception) { return new CommandResponse(ExecutionError.OperationFailed); }
            }
            // Wrong parameter count, a short path, or a directory that does not exist all end in
            // UndefinedHeader rather than an execution error.
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// Deletes one file; a missing file gives UndefinedHeader, while an I/O or access error
        /// gives OperationFailed.
        /// </summary>
        private static CommandResponse MemoryDeleteFile(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                try
                {
                    string path = request.ParameterInfo.Params[0];
                    if (path.Length > 2)
                    {
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                            return CommandResponse.Success;
                        }
                    }
                }
                catch (Exception) { return new CommandResponse(ExecutionError.OperationFailed); }
            }
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// Returns a whole file's text in one response; with FileMode.Open a missing file throws
        /// and is reported as OperationFailed.
        /// </summary>
        private static CommandResponse MemoryReadData(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                try
                {
                    string path = request.ParameterInfo.Params[0];
                    if (path.Length > 2)
                    {
                        using (FileStream fs = File.Open(path, FileMode.Open))
                        {
                            using (StreamReader sr = new StreamReader(fs))
                            {
                                string content = sr.ReadToEnd();
                                return new CommandResponse(content);
                            }
                        }
                    }
                }
                catch (Exception) { return new CommandResponse(ExecutionError.OperationFailed); }
            }
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// Writes text to a file; parameter 2 selects "0" to append or "1" to replace the whole
        /// file.
        /// </summary>
        private static CommandResponse MemoryWriteData(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 3)
            {
                try
                {
                    string path = request.ParameterInfo.Params[0];
                    string content = request.ParameterInfo.Params[1];

                    FileMode saveMode = FileMode.OpenOrCreate;
                    // The initial OpenOrCreate mode is never used, because any mode value other
                    // than "0" or "1" returns UndefinedHeader right away.
                    if (request.ParameterInfo.Params[2].Equals("0"))
                        saveMode = FileMode.Append;
                    else if (request.ParameterInfo.Params[2].Equals("1"))
                        saveMode = FileMode.CreateNew;
                    else
                        return new CommandResponse(CommandError.UndefinedHeader);

                    if (path.Length > 2)
                    {
                        // CreateNew throws when the file exists, so an existing file is removed
                        // first to make mode "1" behave as overwrite.
                        if (saveMode == FileMode.CreateNew && File.Exists(path))
                            File.Delete(path);

                        using (FileStream fs = File.Open(path, saveMode))
                        {
                            using (StreamWriter sr = new StreamWriter(fs))
                            {
                                sr.Write(content);
                                return CommandResponse.Success;
                            }
                        }
                    }
                }
                catch (Exception) { return new CommandResponse(ExecutionError.OperationFailed); }
            }
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// Answers "1" or "0" for directory existence; paths of two characters or fewer are refused
        /// rather than checked.
        /// </summary>
        private static CommandResponse MemoryIsDirectoryExist(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string path = request.ParameterInfo.Params[0];
                if (path.Length > 2)
                {
                    string res = Directory.Exists(path) ? "1" : "0";
                    return new CommandResponse(res);
                }
            }
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// Same contract as the directory check, applied to files.
        /// </summary>
        private static CommandResponse MemoryIsFileExist(CommandRequest request)
        {
            if (request.ParameterInfo.Params.Length == 1)
            {
                string path = request.ParameterInfo.Params[0];
                if (path.Length > 2)
                {
                    string res = File.Exists(path) ? "1" : "0";
                    return new CommandResponse(res);
                }
            }
            return new CommandResponse(CommandError.UndefinedHeader);
        }

        /// <summary>
        /// Lists fixed and removable drives as "name,freeMB,totalMB" entries separated by ';',
        /// skipping network, optical and other drive types.
        /// </summary>
        private static CommandResponse MemoryReadDiskList(CommandRequest request)
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            long MBFlag = 1048576;
            StringBuilder response = new StringBuilder();
            foreach (DriveInfo drive in drives)
            {
                if (drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Removable)
                {
                    // The sizes are integer-divided by 1048576 before formatting, so the fraction
                    // is dropped: 5,000,000,000 bytes becomes 4768 and prints as "4768.00".
                    string availableMemory = (drive.AvailableFreeSpace / MBFlag).ToString("f2");
                    string totalMemory = (drive.TotalSize / MBFlag).ToString("f2");
                    response.Append($"{drive.Name},{availableMemory},{totalMemory};");
                }
            }
            // Removes the trailing ';' left by the last entry; with no matching drives the builder
            // is empty and the response is empty.
            if (response.Length > 1)
                response.Remove(response.Length - 1, 1);
            return new CommandResponse(response.ToString());
        }
        /// <summary>
        /// Enables ("1") or disables ("0") the front-door check; only the first parameter is read
        /// and any further ones are ignored.
        /// </summary>
        private static CommandResponse SetCheckFrontDoor(CommandRequest request)
        {
            string[] paraList = request.ParameterInfo.Params;
            if (paraList.Length < 1 || (paraList[0] != "0" && paraList[0] != "1"))
            {
                return new CommandResponse(ExecutionError.ParameterNotAllowed); ;
            }
            bool isCheck = (paraList[0] == "0" ? false : true);
            return SystemAPI.SetIsCheckFrontDoor(isCheck) ?
                CommandResponse.Success :
                new CommandResponse(ExecutionError.OperationFailed);
        }
        /// <summary>
        /// Reports whether the front-door check is enabled as "1" or "0".
        /// </summary>
        private static CommandResponse GetCheckFrontDoor(CommandRequest request)
        {
            var res = SystemAPI.GetIsCheckFrontDoor() ? "1" : "0";
            return new CommandResponse(res);
        }

        /// <summary>
        /// Reports the door's live state as "1" when open, reading NngLiveData directly with no
        /// null check on the result.
        /// </summary>
        private static CommandResponse GetFrontDoorIsOpen(CommandRequest request)
        {
            return new CommandResponse(ControllerAPI.GetNngLiveData().FrontDoorInfo.IsOpen ? "1" : "0");
        }
        /// <summary>
        /// Returns authorized dates formatted yyyy-MM-dd, and only when the first parameter is one
        /// of the entries in mfc_Pwds.
        /// </summary>
        private static CommandResponse GetAuthoriaztion(CommandRequest request)
        {
            string[] paraList = request.ParameterInfo.Params;
            if (paraList.Length == 2)
            {
                string mfgPwd = paraList[0];
                if (!mfc_Pwds.Contains(mfgPwd)) return new CommandResponse(ExecutionError.OutOfRange);
                // int.Parse is unguarded here, so a non-numeric index raises an exception out of
                // the handler.
                int index = int.Parse(paraList[1]);
                string authoriazedDates = string.Empty;
                var data = SystemAPI.ReadAuthorizationInfo();
                // Index 0 joins every date with '&', so two stored dates come back as
                // "<first>&<second>".
                if (index == 0)
                {
                    StringBuilder authoriazedDatesString = new StringBuilder();
                    for (int i = 0; i < data.AuthorizedDates.Count; i++)
                    {
                        string dString = i == data.AuthorizedDates.Count - 1 ? (data.AuthorizedDates[i].ToString("yyyy-MM-dd")) : ((data.AuthorizedDates[i].ToString("yyyy-MM-dd") + "&"));
                        authoriazedDatesString.Append(dString);
                    }
                    authoriazedDates = authoriazedDatesString.ToString();
                }
                else if (index > 0 && index < data.AuthorizedDates.Count)
                {
                    authoriazedDates = data.AuthorizedDates[index - 1].ToString("yyyy-MM-dd");
                }
                // An index outside the accepted range, or no stored dates, gives an empty string
                // rather than an error.
                return new CommandResponse(authoriazedDates);
            }
            else return new CommandResponse(ExecutionError.ParameterNotAllowed);
        }
    }
}
