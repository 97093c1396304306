/*
 * Upgrades a controller module with the V2 loader, normally through the controller's forwarding
 * mode. With _IsForward set, the handshake and the baud-rate change travel as forwarded telegrams
 * at 9600 baud. Forwarding is then exited and transparent transmission restarted at 115200 before
 * the loader downloads the firmware. The base class calls BeforeHandShake, HandShake,
 * ChangeBaudRate, BeforeDownload and DownloadFirmware in that order, and each override returns
 * false to stop the sequence.
 */
using System;
using Obdalio.Comm.Client;
using Obdalio.DotNetEx;
using Obdalio.Log;
using Obdalio.Protocols.CSTLoaderV2;

namespace IXVOTRA.Updater
{


    //Controller
    public class ModuleUpgrader_CSTLoaderV2 : ModuleUpgrader_LoaderBase
    {
        public const byte FORWARD_TRIGGER_BYTES = 32;
        public const byte FORWARD_TRIGGER_TIMEOUT_MILLISECONDS = 100;

        private readonly CSTLoaderV2 _Loader;
        /// <summary>
        /// Both flags are readonly and set true, so the forwarding branches are the ones taken. The
        /// other branches use transparent transmission throughout.
        /// </summary>
        private readonly bool _IsForward = true;
        private readonly bool _IsChangeBaudRate = true;

        public ModuleUpgrader_CSTLoaderV2(byte moduleAddress) : base(moduleAddress)
        {
            _Loader = new CSTLoaderV2(_Client);

            // The loader starts at 9600 and is switched to 115200 by ChangeBaudRate.
            LoaderInitialBaudRate = 9600; //需为9600实际前面测试都为115200
            LoaderRunningBaudRate = 115200;
        }

        #region public

        #endregion public

        #region protect override

        protected override bool BeforeHandShake()
        {
            if (_IsForward)
            {
                if (!_ControllerCommands.EnterControllerForwardingMode(LoaderInitialBaudRate))
                    return false;
                LogHelper.Info("Program", $"控制板进入转发模式，波特率：{LoaderInitialBaudRate}");
            }
            else
            {
                if (!_ControllerCommands.StartTransparentTransmission(LoaderInitialBaudRate))
                    return false;
                LogHelper.Info("Program", $"控制板进入透传模式，波特率：{LoaderInitialBaudRate}");
            }
            return true;
        }

        protected override bool HandShake()
        {
            if (_IsForward)
            {
                if (!Forward_HandShake_HardReset())
                    return false;
            }
            else
            {
                if (!_Loader.HandShake_HardReset(2000))
                    return false;
            }
            // A fixed 500 ms pause follows a successful handshake, before the baud-rate command is
            // sent.
            System.Threading.Thread.Sleep(500);

            LogHelper.Info("Program", "握手成功");
            return true;
        }

        protected override bool ChangeBaudRate()
        {
            if (_IsForward)
            {
                // Equal rates need no command. Here 9600 and 115200 differ, so SetBaudRate is
                // sent.
                if (LoaderRunningBaudRate == LoaderInitialBaudRate)
                    return true;

                if (_IsChangeBaudRate)
                {
                    if (!Forward_ChangeBaudRate(LoaderRunningBaudRate))
                        return false;
                    LogHelper.Info("Program", $"BaudRate changed to {LoaderRunningBaudRate}");
                }
            }
            return true;
        }

        protected override bool BeforeDownload()
        {
            if (_IsForward)
            {
                if (!_ControllerCommands.ExitControllerForwardingMode())
                    return false;
                LogHelper.Info("Program", $"控制板退出转发模式");

                // The transparent link must match the loader's current rate. With
                // _IsChangeBaudRate it reopens at 115200, otherwise at 9600.
                int baudRate = LoaderInitialBaudRate;
                if (_IsChangeBaudRate)
                    baudRate = LoaderRunningBaudRate;
                if (!_ControllerCommands.StartTransparentTransmission(baudRate))
                    return false;
                LogHelper.Info("Program", $"控制板进入透传模式，波特率：{baudRate}");
            }
            return true;
        }

        protected override bool DownloadFirmware(string fileName,
            Func<double, double, double> func)
        {
            if (!_Loader.DownloadFirmware(fileName, func))
                return false;
            else
            {
                LogHelper.Info("Program", "下载固件完成");
                return true;
            }
        }

        #endregion protect override

        #region  私有 特殊模块实现
        /// <summary>
        /// 需要非常频繁的获取才能获取到正确状态
        /// </summary>
        public bool Forward_HandShake_HardReset(int timeoutMilliSeconds = 1000)
        {
            // Resends the handshake telegram, waiting up to 200 ms for each reply, until a
            // response parses as OK or the timeout passes. The time check runs after each attempt,
            // so the last attempt can end up to about 200 ms past the limit.
            var cmd = new CSTLoaderV2Command(
                _Loader.MasterAddress, _Loader.SlaveAddress,
                GlobalConstCommandCodeV2.HandShake);

            System.Collections.Generic.List<byte> packet;
            var timerStart = DateTime.Now;
            while (true)
            {
                if (_ControllerCommands.WriteForwardData(cmd.Telegram, 200, out packet))
                {
                    if (packet!=null)
                    {
                        CSTLoaderV2Response rsp = new CSTLoaderV2Response(packet);
                        if (rsp.IsOK())
                            return true;
                    }
                }

                if ((DateTime.Now - timerStart).TotalMilliseconds > timeoutMilliSeconds)
                {
                    break;
                }
            }
            return false;
        }

        public bool Forward_ChangeBaudRate(int baudRate)
        {
            // The new rate travels as the command payload produced by baudRate.GetBytes(false).
            // The reply gets 2000 ms, and a missing or non-OK response returns false.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(
                _Loader.MasterAddress,
                _Loader.SlaveAddress,
                GlobalConstCommandCodeV2.SetBaudRate,
                baudRate.GetBytes(false)
                );

            System.Collections.Generic.List<byte> packet;
            if (_ControllerCommands.WriteForwardData(cmd.Telegram, 2000, out packet))
            {
                if (packet!=null)
                {
                    CSTLoaderV2Response rsp = new CSTLoaderV2Response(packet);
                    if (rsp.IsOK())
                        return true;
                }
            }

            return false;
        }
        #endregion
    }
}
