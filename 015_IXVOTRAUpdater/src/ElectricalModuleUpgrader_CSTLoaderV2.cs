/*
 * Upgrades a module over one serial port. It opens the port, sends a CppiV3 reset telegram, closes
 * the port, and reopens it at the loader's initial rate. It then performs the raw loader
 * handshake, runs the rate step, and hands the file to CSTLoaderV2.DownloadFirmware. The loader is
 * built on the same XSerialClient, so every open, close and rate change here affects its traffic.
 * Steps report failure by returning false, except a failed handshake, which throws code 2, and
 * exceptions raised by the loader, which pass through.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Obdalio.Comm.Client;
using Obdalio.Log;
using Obdalio.Protocols.CppiV3;

namespace IXVOTRA.Updater
{
    public class ElectricalModuleUpgrader_CSTLoaderV2 : IUpgrader
    {
        private readonly XSerialClient _Client;
        private readonly CSTLoaderV2 _Loader;

        /// <summary>
        /// Applied to the port before it is reopened for the handshake. Both rates default to
        /// 115200, and their setters are protected.
        /// </summary>
        public int LoaderInitialBaudRate { get; protected set; } = 115200;

        public int LoaderRunningBaudRate { get; protected set; } = 115200;
        private readonly bool _IsChangeBaudRate = false;

        public ElectricalModuleUpgrader_CSTLoaderV2(string portName)
        {
            this._Client = new XSerialClient(portName, 115200, Parity.None, 8, StopBits.One);
            this._Loader = new CSTLoaderV2(_Client);
        }

        public void Close()
        {
            _Client.Disconnect();
        }

        public virtual bool UpgradeFirmware(string fileName, UpgradeOption option, Func<double, double, double> func)
        {
            // A missing file returns false before the port is touched.
            if (!File.Exists(fileName))
            {
                return false;
            }
            if (!BeforeReset())
            {
                return false;
            }
            if (!Reset())
            {
                return false;
            }
            LogHelper.Info("Program", "复位成功");
            if (!BeforeHandShake())
            {
                return false;
            }
            if (!HandShake())
            {
                throw new IWareException(2, "hand shake failed");
            }
            if (!ChangeBaudRate())
            {
                return false;
            }

            if (!DownloadFirmware(fileName, func))
            {
                return false;
            }

            return true;
        }

        private bool Open()
        {
            if (this._Client != null) return _Client.Connect();
            return false;
        }

        private bool BeforeReset()
        {
            if (!Open())
            {
                return false;
            }
            return true;
        }

        private bool Reset()
        {
            // The reset telegram goes through a CppiV3 dispatcher on the same client. Its reply is
            // not checked, and this step always reports success.
            CppiV3Dispatcher dispatcher = new CppiV3Dispatcher(_Client);
            CppiV3Telegram telegram = new CppiV3Telegram(CppiV3TelegramVersion.V1, 0x12000, 0x12100, 0x0101, 0x00);
            CppiV3Telegram response = dispatcher.Execute(telegram) as CppiV3Telegram;
            // The 200 ms pause and Close leave the port shut, so BeforeHandShake must reopen it
            // before the loader can talk.
            Thread.Sleep(200);
            Close();
            return true;
        }


        private bool BeforeHandShake()
        {
            // The rate is set before Open so that the reopened port starts at the loader's initial
            // rate.
            this._Client.Client.BaudRate = LoaderInitialBaudRate;
            if (!Open())
            {
                return false;
            }
            return true;
        }

        private bool HandShake()
        {
            if (!_Loader.HandShake_HardReset(2000))
            {
                return false;
            }
            // Pauses half a second after a successful handshake before the next command.
            Thread.Sleep(500);


            LogHelper.Info("Program", "握手成功");
            return true;
        }

        private bool ChangeBaudRate()
        {
            // Returns true at once when the two rates are equal, which is the case with the
            // defaults.
            if (LoaderRunningBaudRate == LoaderInitialBaudRate)
            {
                return true;
            }

            if (_IsChangeBaudRate)
            {
                Close();
                Thread.Sleep(100);
                this._Client.Client.BaudRate = LoaderRunningBaudRate;
                if (!Open())
                {
                    return false;
                }
                LogHelper.Info("Program", $"BaudRate changed to {LoaderRunningBaudRate}");
            }

            return true;
        }
        private bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            if (!_Loader.DownloadFirmware(fileName, func)) return false;
            LogHelper.Info("Program", "下载固件完成");
            return true;
        }

    }
}
