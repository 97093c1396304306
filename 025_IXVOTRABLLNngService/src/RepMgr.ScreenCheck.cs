/*
 * Handles request–reply messages for diagnosis codes, the background logo, pressure module status
 * and the external screen check tool. Each handler takes an NngCommMsg and returns an Nng model.
 * InitializeSCRepMgr binds the screen check handlers to method names through RepService. Test
 * commands go out to subscribers through ScreenCheckPubService. Results travel the other way: the
 * tool writes them into the shared ScreenCheckResult array, and readers get a copy. Pressure
 * module data is read from whichever control board, liquid or gas, is active.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.Electrical;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.Platform;
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using dotnetex = Obdalio.DotNetEx;
using Obdalio.OS;
using Obdalio.Message.NNG;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Log;
using Obdalio.Core;
using Obdalio.Business.Pressure;
using static IXVOTRA.BLL.Controller.Board.ControlBoard;
using IXVOTRA.BLL.AuthoriaztionManager;
using Windows.Devices.WiFi;
using Windows.Networking.Connectivity;
using Windows.Devices.Radios;
using Obdalio.Business.PressureModule;
using System.Diagnostics;
using Obdalio.Platform.Elsaro;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        #region Diagnosis
        /// <summary>
        /// Adds each requested code to ServiceManager.IgnoreDiagnosisCode only once, so a repeated
        /// request never duplicates entries. A missing model or list yields false and changes
        /// nothing.
        /// </summary>
        static NngBooleanModel SetIgnoreDiagnosisCode(NngCommMsg msg)
        {
            NngListIntgerModel model = msg.GetNngModel<NngListIntgerModel>();
            if (model == null || model.ListIntgerValue == null)
            {
                return new NngBooleanModel(false);
            }

            // Code 200 also clears the liquid over-target flag, but only on a liquid-controlled
            // board. Code 300 does the same for the gas diagnosis, but only on a gas board. Either
            // code is still added to the ignore list below.
            if (model.ListIntgerValue.Contains(200))
            {
                if (ServiceManager.Controller.Board.IsLiquidControl)
                {
                    LiquidDiagnosis.InnerLiquidDiagnosis.ResetOverTargetTriggeredFlag();
                }
            }
            if (model.ListIntgerValue.Contains(300))
            {
                if (!ServiceManager.Controller.Board.IsLiquidControl)
                {
                    GasDiagnosis.InnerGasDiagnosis.ResetOverTargetTriggeredFlag();
                }
            }

            foreach (int item in model.ListIntgerValue)
            {
                if (!ServiceManager.IgnoreDiagnosisCode.Exists(o => o == item))
                {
                    ServiceManager.IgnoreDiagnosisCode.Add(item);
                }
            }
            return new NngBooleanModel(true);
        }
        #endregion

        #region Logo
        static NngBooleanModel SetBgLogo(NngCommMsg msg)
        {
            NngStringModel model = msg.GetNngModel<NngStringModel>();
            string logoDir = ConfigDefine.Path_resources_logo;
            // The base directory gets exactly one trailing separator, so the prefix test below
            // matches only real children. With base "C:\res\logo\", a sibling path
            // "C:\res\logo2\a" does not start with it. An empty configured path falls back to the
            // working directory.
            string baseDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(string.IsNullOrEmpty(logoDir) ? "." : logoDir)) + Path.DirectorySeparatorChar;
            // GetFullPath resolves any ".." in the requested name first. A name such as "..\x"
            // therefore ends up outside baseDir and fails the check.
            string sourceFile = Path.GetFullPath(Path.Combine(baseDir, model.StringValue + ConfigDefine.LogoFileSuffix));
            bool ret = false;
            if (sourceFile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && File.Exists(sourceFile))
            {
                // Creates the target folder if needed, then copies the file. ret stays false when
                // the source lies outside baseDir or does not exist.
                string targetFile = ServiceManager.GetSystemLogoFile();
                string targetDir = Path.GetDirectoryName(targetFile);
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }
                ret = CommonMethod.FileCopy(sourceFile, targetFile);
            }
            return new NngBooleanModel(ret);
        }
        #endregion

        #region Pressure Modules
        /// <summary>
        /// Builds the list in a fixed order for each board type: five entries for liquid control,
        /// eight for gas. Slots for null modules hold null instead of being dropped, so a position
        /// still identifies its module. Only the first external module is reported.
        /// </summary>
        static NngModuleInfoList GetControllerPMs(NngCommMsg msg)
        {
            NngModuleInfoList list = new NngModuleInfoList();
            if (ServiceManager.Controller.Board.IsLiquidControl)
            {
                list.PMs.Add(GetNngModuleInfo(LiquidControlBoard.Instance.ControllingModule));
                list.PMs.Add(GetNngModuleInfo(LiquidControlBoard.Instance.IPMH));
                list.PMs.Add(GetNngModuleInfo(LiquidControlBoard.Instance.IPML));
                list.PMs.Add(GetNngModuleInfo(LiquidControlBoard.Instance.ExternalModules[0]));
                list.PMs.Add(GetNngModuleInfo(LiquidControlBoard.Instance.ATMRefModule));
            }
            else
            {
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.ControllingModule));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.IPMH));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.IPML));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.ExternalModules[0]));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.OuterBPM));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.InnerBPM));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.PositiveSupplyPM));
                list.PMs.Add(GetNngModuleInfo(GasControlBoard.Instance.VaccumSupplyPM));
            }
            return list;
        }

        /// <summary>
        /// Returns null for a null module. Stability, value and measure setup come from the
        /// channel's currently selected functional item. RangeText, URV and LRV describe the
        /// channel's union range.
        /// </summary>
        static NngModuleInfo GetNngModuleInfo(TelveriaPressureModule pm)
        {
            if (pm == null)
            {
                return null;
            }

            PressureFunctionalItem selectedItem = pm.Channel.SelectedPressureFunctionalItem;
            NngModuleInfo info = new NngModuleInfo();
            info.PressureType = pm.Channel.PType;
            info.InnerPressureType = selectedItem.InnerRange.PType;
            info.IsOnline = pm.IsOnline;
            info.SN = pm.SN;
            info.Version = pm.SWVersion.Text;
            info.IsMultirange = pm.Channel.IsMultirange;
            info.IsStabled = selectedItem.IsStabled;
            info.PressurValue = selectedItem.VarMgr.Ref.PV.Value;
            info.PressurValueText = selectedItem.VarMgr.Ref.PV.ValueText;
            info.MeasureSetupInfo = GetNngMeasureSetupInfo(selectedItem);
            info.RangeText = pm.Channel.UnionRange.RangeText;
            info.URV = pm.Channel.UnionRange.URV;
            info.LRV = pm.Channel.UnionRange.LRV;
            // Auto-range items are left out of Ranges, so only the fixed ranges with their
            // accuracy are listed.
            foreach (PressureFunctionalItem item in pm.Channel.PressureFunctionalItems.Where(o => !(o is PressureFunctionalItem_AutoRange)))
            {
                info.Ranges.Add(new NngModuleRange
                {
                    RangeText = item.RangeText,
                    Accuracy = item.InnerRange.Accuracy.ToString()
                });
            }
            return info;
        }
        #endregion

        #region Screen Check
        /// <summary>
        /// ScreenCheckResult is sized from this value at type initialization. The read and write
        /// handlers both copy exactly this many elements.
        /// </summary>
        public static int ScreenCheckCount = 4;
        /// <summary>
        /// Shared between WriteTestResult and ReadTestResult. It holds all zeros until a result is
        /// written.
        /// </summary>
        public static int[] ScreenCheckResult = new int[ScreenCheckCount]; //0 = OK，-1 = None, 1 = error
        /// <summary>
        /// RepService's static Rep is created by RepService's constructor. RepService.Entity must
        /// therefore exist before this runs, or registration hits a null reference.
        /// </summary>
        public static void InitializeSCRepMgr()
        {
            RepService.RegisterMessageHandler(MethodName.StartUpScreenCheck, StartUpScreenCheck);
            RepService.RegisterMessageHandler(MethodName.ShutdownScreenCheck, ShutdownScreenCheck);
            RepService.RegisterMessageHandler(MethodName.MenuPage, GoBack);
            RepService.RegisterMessageHandler(MethodName.LightTest, LightTest);
            RepService.RegisterMessageHandler(MethodName.AudioTest, AudioTest);
            RepService.RegisterMessageHandler(MethodName.DeadPixelsTest, DeadPixelsTest);
            RepService.RegisterMessageHandler(MethodName.TouchTest, TouchTest);
            RepService.RegisterMessageHandler(MethodName.ReadTestResult, ReadTestResult);
            RepService.RegisterMessageHandler(MethodName.WriteTestResult, WriteTestResult);
        }

        //启动Screen Check Software
        static NngBooleanModel StartUpScreenCheck(NngCommMsg arg)
        {
            try
            {
                // Output is redirected and then read asynchronously right after start. This keeps
                // the child from blocking on a full output pipe.
                Process proc = new Process
                {
                    StartInfo =
                    {
                        UseShellExecute = false,
                        FileName = ConfigDefine.ScreenCheckPath+"//IXVOTRA.ScreenCheck.exe",
                        WorkingDirectory = ConfigDefine.ScreenCheckPath,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true,
                    }
                };
                var ret = proc.Start();
                proc.BeginOutputReadLine();
                LogHelper.Info("FileName =" + proc.StartInfo.FileName);
                LogHelper.Info("Arguments =" + proc.StartInfo.Arguments);
            }
            catch (Exception ex)
            {
                LogHelper.Info("Exception =" + ex.Message);
            }

            // The reply is true even when starting failed; the failure shows up only in the log.
            LogHelper.Info("StartUpgrade end ");
            return new NngBooleanModel(true);
        }

        //关掉Screen Check Software
        static NngBooleanModel ShutdownScreenCheck(NngCommMsg arg)
        {
            string scName = "IXVOTRA.ScreenCheck";
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                // Matches case-insensitively by substring, so every process whose name contains
                // the tool name is killed, not only an exact match.
                if (process.ProcessName.ToUpper().Contains(scName.ToUpper()))//匹配进程的名字
                {
                    try
                    {
                        process.Kill();
                        // Blocks until each killed process exits. An error on one process is
                        // logged, and the loop moves on to the rest.
                        process.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(ex);
                    }
                }
            }
            return new NngBooleanModel(true);
        }

        //读取Screen Check检测结果
        static NngIntgerArrayModel ReadTestResult(NngCommMsg arg)
        {
            // Returns a copy, so a caller cannot change the shared array. With results {0, -1, 1,
            // 0}, the reply holds those four values, and later writes do not affect it.
            NngIntgerArrayModel model = new NngIntgerArrayModel(ScreenCheckCount);

            Array.Copy(ScreenCheckResult, model.IntgerArrayValue, ScreenCheckCount);
            return model;
        }

        //写入Screen Check的每一项检测结果
        static NngBooleanModel WriteTestResult(NngCommMsg arg)
        {
            NngIntgerArrayModel model = arg.GetNngModel<NngIntgerArrayModel>();
            // Copies only the first ScreenCheckCount values. With a count of 4 and an incoming {0,
            // 1, 0, 0, 7}, the 7 is ignored. An incoming array shorter than four makes Array.Copy
            // throw.
            Array.Copy(model.IntgerArrayValue, ScreenCheckResult, ScreenCheckCount);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Each test handler only publishes its topic through ScreenCheckPubService and answers
        /// true at once, without waiting for the tool to act.
        /// </summary>
        static NngBooleanModel TouchTest(NngCommMsg arg)
        {
            ScreenCheckPubService.ScreenCheckTouchTest();
            return new NngBooleanModel(true);
        }

        static NngBooleanModel DeadPixelsTest(NngCommMsg arg)
        {
            ScreenCheckPubService.ScreenCheckDeadPixelsTest();
            return new NngBooleanModel(true);
        }

        static NngBooleanModel AudioTest(NngCommMsg arg)
        {
            ScreenCheckPubService.ScreenCheckAudioTest();
            return new NngBooleanModel(true);
        }

        static NngBooleanModel LightTest(NngCommMsg arg)
        {
            ScreenCheckPubService.ScreenCheckLightTest();
            return new NngBooleanModel(true);
        }

        static NngBooleanModel GoBack(NngCommMsg arg)
        {
            ScreenCheckPubService.ScreenCheckGoHomepage();
            return new NngBooleanModel(true);
        }
        #endregion
    }
}
