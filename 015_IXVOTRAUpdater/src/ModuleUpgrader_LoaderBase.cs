/*
 * Runs a firmware upgrade of a module behind the controller over one serial client on COM3, with
 * ControllerCommands handling module power and link modes. UpgradeFirmware fixes the order:
 * controller power-on and connect, module power cycle, then the subclass steps BeforeHandShake,
 * HandShake, ChangeBaudRate, BeforeDownload and DownloadFirmware. Any false stops the sequence,
 * while a failed handshake throws. Close disconnects and power-cycles the controller. The client
 * and command object are created once per instance and shared with subclasses.
 */
using IXVOTRA.Platform;
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Obdalio.Comm.Client;
using Obdalio.Log;
using Obdalio.OS;

namespace IXVOTRA.Updater
{
    public abstract class ModuleUpgrader_LoaderBase : IUpgrader
    {
        protected readonly XSerialClient _Client;
        protected readonly ControllerCommands _ControllerCommands;

        #region public

        /// <summary>
        /// Defaults that subclasses overwrite in their constructors. The base only stores them for
        /// the subclass steps.
        /// </summary>
        public int LoaderInitialBaudRate { get; protected set; } = 9600;

        public int LoaderRunningBaudRate { get; protected set; } = 115200;

        #endregion public

        #region abstract

        protected abstract bool BeforeHandShake();

        protected abstract bool HandShake();

        protected abstract bool DownloadFirmware(string fileName,
            Func<double, double, double> func);

        #endregion abstract

        #region override

        public ModuleUpgrader_LoaderBase(byte moduleAddress,
            byte forwardTriggerBytes = 32,
            byte forwardTriggerTimeoutMilliSeconds = 100)
        {
            // Port settings are fixed at COM3, 115200, 8N1. Loader rates are passed to
            // ControllerCommands calls rather than applied to this port.
            _Client = new XSerialClient("COM3",
                115200, // do not change it for some systems (some platform may stop sending data)
                Parity.None,
                8,
                StopBits.One);

            _ControllerCommands = new ControllerCommands(_Client, moduleAddress, forwardTriggerBytes, forwardTriggerTimeoutMilliSeconds);
        }

        /// <summary>
        /// Disconnects first, then powers the controller off and on with 2 s waits. Power errors
        /// are ignored here.
        /// </summary>
        public void Close()
        {
            _Client.Disconnect();
            ControllerPowerOff();
            System.Threading.Thread.Sleep(2000);
            ControllerPowerOn();
            System.Threading.Thread.Sleep(2000);
        }

        public virtual bool UpgradeFirmware(string fileName,
            UpgradeOption option,
            Func<double, double, double> func)
        {
            // A missing file returns false before any power or port action.
            var s = File.Exists(fileName);
            if (!s)
            {
                return false;
            }
            // power on/off to enter the boot loader mode
            if (!BeforeReset())
            {
                return false;
            }

            if (!Reset())
            {
                return false;
            }
            LogHelper.Info("Program", "复位成功");

            // forward
            if (!BeforeHandShake())
            {
                return false;
            }


            // Unlike the other steps, a failed handshake throws HandShake_Failed instead of
            // returning false.
            if (!HandShake())
            {
                throw new TallaViaException(TallaViaExceptionCodeEnum.HandShake_Failed, "hand shake failed");
            }

            if (!ChangeBaudRate())
            {
                return false;
            }

            if (!BeforeDownload())
            {
                return false;
            }

            if (!DownloadFirmware(fileName, func))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Powers the controller and connects, then powers the pressure module on without the off
        /// step that Reset uses. It waits 2 s and asks ControllerCommands for the SPRC text. sprc
        /// stays empty if an earlier step fails.
        /// </summary>
        public bool GetSPRC(out string sprc)
        {
            sprc = string.Empty;

            if (!BeforeReset())
            {
                return false;
            }

            if (!PowerOn())
            {
                return false;
            }

            System.Threading.Thread.Sleep(2000);

            return _ControllerCommands.GetPressureModuleSPRC(out sprc);
        }
        #endregion override

        #region power

        private bool ControllerPowerOn()
        {
            try
            {
                // Exceptions from the platform call become false.
                PlatformManager.PowerOnController();
            }
            catch (Exception)
            {
                return false;                
            }
            return true;
        }
            
        private bool ControllerPowerOff()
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
        
        private bool PowerOn()
        {
            return _ControllerCommands.PressureModulePowerOn();
        }

        private bool PowerOff()
        {
            return _ControllerCommands.PressureModulePowerOff();
        }

        /// <summary>
        /// Powers the controller, waits 2 s, then calls Connect. A failed Connect returns false and
        /// leaves the controller powered.
        /// </summary>
        private bool BeforeReset()
        {
            // power on then connect client
            if(!ControllerPowerOn())
                return false;
            System.Threading.Thread.Sleep(2000);

            if(!_Client.Connect())
                return false;

            return true;           
        }

        private bool Reset()
        {
            // power off  power on
            if(!PowerOff())
                return false;
            
            // The module stays off for 2 s between power-off and power-on.
            System.Threading.Thread.Sleep(2000);

            return PowerOn();            
        }

        #endregion power

        /// <summary>
        /// These default hooks succeed without doing anything, for loaders that need no baud change
        /// and no extra step before download.
        /// </summary>
        protected virtual bool ChangeBaudRate()
        {
            return true;
        }

        protected virtual bool BeforeDownload()
        {
            return true;
        }

    }
}
