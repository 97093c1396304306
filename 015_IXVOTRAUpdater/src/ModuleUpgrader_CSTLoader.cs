/*
 * Upgrades a controller module through the base class sequence, using a CST loader on the shared
 * serial client. Before the handshake it switches the controller into transparent transmission at
 * the initial baud rate. This class overrides neither ChangeBaudRate nor BeforeDownload, so the
 * base defaults, which only return true, apply.
 */
using System;
using Obdalio.Comm.Client;
using Obdalio.Log;

namespace IXVOTRA.Updater
{

    //Controller

    public class ModuleUpgrader_CSTLoader : ModuleUpgrader_LoaderBase
    {
        private readonly CSTLoader _Loader;

        public ModuleUpgrader_CSTLoader(byte moduleAddress) : base(moduleAddress)
        {
            _Loader = new CSTLoader(_Client);

            // With equal initial and running rates, the link stays at 115200 from transparent
            // transmission through download.
            LoaderInitialBaudRate = 115200; //需为9600实际前面测试都为115200
            LoaderRunningBaudRate = 115200;
        }

        #region public

        #endregion public

        #region protect override

        /// <summary>
        /// A false from ControllerCommands stops UpgradeFirmware before the handshake.
        /// </summary>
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
        #endregion protect override
    }
}
