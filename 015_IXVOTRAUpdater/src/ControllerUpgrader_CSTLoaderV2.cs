/*
 * Upgrades controller firmware over a serial port. It power-cycles the controller and runs the
 * CSTLoaderV2 bootloader protocol on the same client. UpgradeFirmware runs the whole sequence:
 * power on, reopen the port at the initial baud rate around a power cycle, handshake, optionally
 * switch to the running baud rate, then download the file with a progress callback. Derived
 * classes can set the two baud-rate properties. That is the only way the rate-change step runs,
 * since both default to 115200.
 */
using Configuration;
using IXVOTRA.Platform;
using System;
using Obdalio.Comm.Client;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Obdalio.Log;

namespace IXVOTRA.Updater
{
    public class ControllerUpgrader_CSTLoaderV2 : IUpgrader
    {
        readonly CSTLoaderV2 _Loader;
        public  XSerialClient Client { get; private set; }

        public int LoaderInitialBaudRate { get; protected set; } = 115200;
        public int LoaderRunningBaudRate { get; protected set; } = 115200;
        public ControllerUpgrader_CSTLoaderV2()
        {
            Client = new XSerialClient("COM3", 115200, Parity.None, 8, StopBits.One);
            // The loader uses this same client, so baud-rate changes made through Client.Client
            // apply to its traffic.
            _Loader = new CSTLoaderV2(Client);
        }

        public virtual bool Open()
        {
            if (Client != null)
                return Client.Connect();
            else
                return false;
        }

        public void Close()
        {
            if (Client != null)
                Client.Disconnect();
        }

        /// <summary>
        /// power on controller by platormmanager.
        /// </summary>
        /// <returns></returns>
        public bool PowerOn()
        {
            // Platform exceptions become false, so UpgradeFirmware can stop early instead of
            // throwing.
            try
            {
                PlatformManager.PowerOnController();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public bool PowerOff()
        {
            try
            {
                PlatformManager.PowerOffController();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public virtual bool UpgradeFirmware(string fileName, UpgradeOption option, Func<double, double, double> func)
        {
            if (!PowerOn())
            {
                return false;
            }

            Thread.Sleep(500);
            var commClient = Client;

            // If the file is missing, the method returns false and leaves the controller powered
            // on.
            if (File.Exists(fileName))
            {
                commClient.Client.BaudRate = LoaderInitialBaudRate;
                Open();

                // The port is opened before the power cycle and reopened after it, both at
                // LoaderInitialBaudRate, so the handshake runs on a new connection.
                PowerOff();
                Thread.Sleep(100);
                if (PowerOn())
                {
                    Close();

                    commClient.Client.BaudRate = LoaderInitialBaudRate;
                    Open();
                    // A failed handshake throws IWareException with code 2 instead of returning
                    // false, so callers must handle both outcomes.
                    if (_Loader.HandShake_HardReset(2000))
                    {
                        Thread.Sleep(500);
                        if (LoaderRunningBaudRate != LoaderInitialBaudRate)
                        {
                            // If the loader rejects the new rate, the port stays at the initial
                            // rate and the download still runs.
                            if (_Loader.ChangeBaudRate(LoaderRunningBaudRate))
                            {
                                Close();
                                Thread.Sleep(100);


                                commClient.Client.BaudRate = LoaderRunningBaudRate;
                                Open();
                                LogHelper.Info("Program", "BaudRate changed to 115200");
                            }
                        }
                        if (_Loader.DownloadFirmware(fileName, func))
                            return true;
                    }
                    else
                        throw new IWareException(2, "hand shake failed");

                }
            }

            return false;
        }
    }
}
