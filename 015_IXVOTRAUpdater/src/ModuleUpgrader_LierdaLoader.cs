/*
 * Upgrades a controller module over the shared serial link using the loader class defined
 * alongside it. That loader throws rather than returning false when the handshake or download
 * fails. This class opens transparent transmission at 4800 baud before handshaking. Because the
 * initial and running rates are equal, the base defaults apply and no baud-rate change happens.
 * Its forward trigger settings, 20 bytes and 50 ms, go through the base constructor into
 * ControllerCommands.
 */
using System;
using Obdalio.Comm.Client;
using Obdalio.Log;

namespace IXVOTRA.Updater
{
    //Controller

    public class ModuleUpgrader_LierdaLoader : ModuleUpgrader_LoaderBase
    {
        public const byte FORWARD_TRIGGER_BYTES = 20;
        public const byte FORWARD_TRIGGER_TIMEOUT_MILLISECONDS = 50;
        // 低功耗Loader  XMR11-026A 2.03J2-BBS 20210914
        private LierdaLoader _Loader;

        public ModuleUpgrader_LierdaLoader(byte moduleAddress) : base(moduleAddress, FORWARD_TRIGGER_BYTES, FORWARD_TRIGGER_TIMEOUT_MILLISECONDS)
        {
            _Loader = new LierdaLoader(_Client);

            // The loader talks at 4800 for the whole session, from handshake through download.
            LoaderInitialBaudRate = 4800;
            LoaderRunningBaudRate = 4800;
        }

        protected override bool BeforeHandShake()
        {
            if (!_ControllerCommands.StartTransparentTransmission(LoaderInitialBaudRate))
                return false;
            else
            {
                LogHelper.Info("Program", $"控制板进入透传模式，波特率：{LoaderInitialBaudRate}");
                return true;
            }

        }

        protected override bool HandShake()
        {
            // After three failed rounds the loader throws TallaViaException, which propagates out
            // of UpgradeFirmware.
            if (!_Loader.HandShake_HardReset())
                return false;
            else
            {
                LogHelper.Info("Program", "握手成功");
                return true;
            }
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
    }
}
