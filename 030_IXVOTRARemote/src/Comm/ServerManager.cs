/*
 * Keeps one static set of command servers for the instrument's remote interfaces: two UDP and TCP
 * pairs, a COM1 serial server, a GPIB server and a BLE server. Initialize starts the network and
 * serial servers, then subscribes to CommunicationAPI and Bluetooth events, so the GPIB and BLE
 * servers are started, reconfigured or stopped as hardware comes and goes. SetProtocol gives one
 * shared IProtocol to every server that exists and remembers it for serial and GPIB servers
 * created later. SerialSendCommand lets other code send a command on the serial port and wait for
 * the reply, one caller at a time through lockSerialSend.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote.Instruction;
using System;
using System.Runtime.Versioning;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Obdalio.Comm.Server;
using Obdalio.Log;
using Obdalio.Protocols.Scpi;
using Obdalio.Windows.Devices.Bluetooths;
using IXVOTRA.Communication.BLE;
using Windows.Devices.Radios;

namespace IXVOTRA.Remote.Comm
{
    internal static class ServerManager
    {
        /// <summary>
        /// Second UDP/TCP pair, built with 8008 instead of 8000; it gets its protocol from
        /// SetLongTermInstruction, not from SetProtocol.
        /// </summary>
        static XUdpServer s_UdpServer_LongTermInstruction = null;

        static XTcpServer s_TcpServer_LongTermInstruction = null;

        static XUdpServer s_UdpServer = null;

        static XTcpServer s_TcpServer = null;

        /// <summary>
        /// Internal so other code can reach the serial port; it is null until InitializeSerialport
        /// runs and null again after UninitializeSerialport.
        /// </summary>
        internal static XSerialServer s_SerialServer = null;

        /// <summary>
        /// Created on the first GPIB insert or NewGPIB change and kept for reuse, since
        /// UninitializeGPIBServer only stops it.
        /// </summary>
        static GPIBDeviceServer s_GPIBDeviceServer = null;

        /// <summary>
        /// Created by the first InitializeBluetoothServer call, even when Bluetooth is offline, and
        /// reused after that.
        /// </summary>
        static BLEServer s_BleServer = null;

        /// <summary>
        /// Last protocol passed to SetProtocol; serial and GPIB servers copy it when they are
        /// created or started.
        /// </summary>
        static IProtocol s_CurrentProtocol = null;

        static IProtocol s_LongTermProtocol = null;

        /// <summary>
        /// Held for a whole SerialSendCommand call, so only one command and reply exchange uses the
        /// port at a time.
        /// </summary>
        public static object lockSerialSend = new object();

        public static void Initialize()
        {
            InitializeNetSocket();
            (int BaudRate, int DataBits, StopBits StopBits, Parity Platform) = TempConfigMgr.ReadLastSerialportCfg();
            InitializeSerialport(BaudRate, DataBits, StopBits, Platform, false);
            // Each subscription removes the handler first, so calling Initialize again does not
            // attach it twice.
            CommunicationAPI.UpdateRS232Event -= InitializeSerialport;
            CommunicationAPI.UpdateRS232Event += InitializeSerialport;

            CommunicationAPI.GPIBInserted -= CommunicationAPI_GPIBInserted;
            CommunicationAPI.GPIBInserted += CommunicationAPI_GPIBInserted;

            CommunicationAPI.GPIBRemoved -= CommunicationAPI_GPIBRemoved;
            CommunicationAPI.GPIBRemoved += CommunicationAPI_GPIBRemoved;

            CommunicationAPI.GPIBChanged -= CommunicationAPI_GPIBChanged;
            CommunicationAPI.GPIBChanged += CommunicationAPI_GPIBChanged;

            Bluetooth.OnAdapterOnlineStatusChanged -= Bluetooth_OnAdapterOnlineStatusChanged;
            Bluetooth.OnAdapterOnlineStatusChanged += Bluetooth_OnAdapterOnlineStatusChanged;

            Bluetooth.OnRadioStateChanged -= Bluetooth_OnRadioStateChanged;
            Bluetooth.OnRadioStateChanged += Bluetooth_OnRadioStateChanged;

            // Tried once at startup; if Bluetooth is offline now, the adapter and radio events
            // start it later.
            InitializeBluetoothServer();
        }


        /// <summary>
        /// Only NewGPIB and Address are handled; any other change type is ignored.
        /// </summary>
        private static void CommunicationAPI_GPIBChanged(GPIBChangedType type, NngGPIBInfo obj)
        {
            switch (type)
            {
                case GPIBChangedType.NewGPIB: InitializeGPIBServer(obj.PortName, obj.Address); break;
                case GPIBChangedType.Address: s_GPIBDeviceServer?.SetAddress(obj.Address); break;
            }
        }


        private static void CommunicationAPI_GPIBRemoved()
        {
            UninitializeGPIBServer();
        }

        private static void CommunicationAPI_GPIBInserted(NngGPIBInfo obj)
        {
            InitializeGPIBServer(obj.PortName, obj.Address);
        }

        public static void Uninitialize()
        {
            // Stops the network servers and the serial server and unhooks the RS232 event; the
            // GPIB and Bluetooth subscriptions stay attached.
            UninitializeNetSocket();
            CommunicationAPI.UpdateRS232Event -= InitializeSerialport;
            UninitializeSerialport();
        }

        static void InitializeNetSocket()
        {
            LogHelper.Info("Local: Initialize NetSocket");
            s_UdpServer = new XUdpServer(null, 8000);
            s_UdpServer.Start();
            s_TcpServer = new XTcpServer(null, 8000);
            s_TcpServer.Start();
            new LocalSCPIInstruction();

            s_UdpServer_LongTermInstruction = new XUdpServer(null, 8008);
            s_UdpServer_LongTermInstruction.Start();
            s_TcpServer_LongTermInstruction = new XTcpServer(null, 8008);
            s_TcpServer_LongTermInstruction.Start();
        }

        static void UninitializeNetSocket()
        {
            s_UdpServer?.Stop();
            s_TcpServer?.Stop();

            s_UdpServer_LongTermInstruction?.Stop();
            s_TcpServer_LongTermInstruction?.Stop();
        }

        /// <summary>
        /// Creates the COM1 server when none exists; later calls, including UpdateRS232Event, only
        /// change the settings of the open port. isSave false keeps the stored settings untouched.
        /// </summary>
        public static void InitializeSerialport(int baudRate, int databits, StopBits stopBits, Parity parity, bool isSave = true)
        {
            if (s_SerialServer == null)
            {
                // The port name is fixed; only the line settings come from the caller.
                s_SerialServer = new XSerialServer(null, "COM1", baudRate, databits, stopBits, parity);
                s_SerialServer.Protocol = s_CurrentProtocol;
                s_SerialServer.Start();
            }
            else
            {
                // Changes go straight to the open port object, without stopping or recreating the
                // server.
                var serialport = s_SerialServer.SerialClient.Client;
                serialport.BaudRate = baudRate;
                serialport.DataBits = databits;
                serialport.StopBits = stopBits;
                serialport.Parity = parity;
            }
            if (isSave)
                TempConfigMgr.WriteLastSerialportCfg(baudRate, databits, stopBits, parity);
        }

        public static void UninitializeSerialport()
        {
            s_SerialServer?.Stop();
            // Cleared so the next InitializeSerialport builds a new server instead of
            // reconfiguring the stopped one.
            s_SerialServer = null;
        }

        public static void InitializeGPIBServer(string comPort, int address)
        {
            LogHelper.Debug("InitializeGPIBServer Start........");
            if (s_GPIBDeviceServer == null)
            {
                s_GPIBDeviceServer = new GPIBDeviceServer();
            }
            // The same instance is re-initialized and restarted with the new port and address on
            // every insert or NewGPIB change.
            s_GPIBDeviceServer.Initialize(comPort, address);
            s_GPIBDeviceServer.Protocol = s_CurrentProtocol;
            s_GPIBDeviceServer.Start();
        }

        public static void UninitializeGPIBServer()
        {
            s_GPIBDeviceServer?.Stop();
        }

        [SupportedOSPlatform("Windows10.0.15086.0")]
        private static void Bluetooth_OnAdapterOnlineStatusChanged(BluetoothAdapter adapter, bool isOnline)
        {
            // An adapter going online or offline starts or stops BLE advertising; the radio
            // handler below does the same when the radio is turned on or off.
            if (isOnline)
            {
                LogHelper.Debug("isOnline=true");
                InitializeBluetoothServer();
            }
            else
            {
                LogHelper.Debug("isOnline=false");
                UninitializeBluetoothServer();
            }
        }
        [SupportedOSPlatform("Windows10.0.15086.0")]
        private static void Bluetooth_OnRadioStateChanged(Radio radio, bool isOn)
        {
            if (isOn)
            {
                LogHelper.Debug("isOnline=true");
                InitializeBluetoothServer();
            }
            else
            {
                LogHelper.Debug("isOnline=false");
                UninitializeBluetoothServer();
            }
        }

        [SupportedOSPlatform("Windows10.0.15086.0")]
        public static void InitializeBluetoothServer()
        {
            LogHelper.Debug("InitializeBluetoothServer Start........");
            if (s_BleServer == null)
            {
                LogHelper.Debug("new BLEServer()");
                s_BleServer = new BLEServer(null);
            }
            // When offline, the server object exists but nothing is advertised.
            if (!Bluetooth.IsOnline)
            {
                return;
            }
            string localName = string.Empty;
            string serviceUUID = "P25x";
            // Naming and advertising happen only when product info is available, and the
            // advertised ID is then the host ProductID.
            NngProductInfo info = SystemAPI.GetProductInfo();
            if (info != null)
            {
                serviceUUID = info.Host.ProductID;
                localName = ConvertBLEName(info.Host.Model, info.Host.SN);
                if (Bluetooth.UsbBluetoothDevice != null && !string.IsNullOrEmpty(localName))
                {
                    // The name is compared ignoring case and written only when it differs, so a
                    // repeat call leaves the adapter name alone.
                    if (!string.Equals(localName, Bluetooth.UsbBluetoothDevice.LocalName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Bluetooth.UsbBluetoothDevice.SetLoacalName(localName);
                    }
                }
                if (Bluetooth.Radio != null && Bluetooth.Radio.State == Windows.Devices.Radios.RadioState.On)
                {
                    // A running advertisement is stopped first, so Start begins again with the
                    // current ID.
                    if (s_BleServer.IsStartAdvertising)
                        s_BleServer.Stop();
                    s_BleServer?.Start(serviceUUID);
                }


            }
        }

        /// <summary>
        /// Builds the BLE name from the trimmed last 6 characters of the model and the last 4 of
        /// the serial number. For example, model "ABCDEFGH" and SN "123456" give "CDEFGH3456". A
        /// null part counts as empty.
        /// </summary>
        private static string ConvertBLEName(string model, string sn)
        {
            model = model?.Trim() ?? string.Empty;
            sn = sn?.Trim() ?? string.Empty;
            if (model.Length > 6)
            {
                model = model.Substring(model.Length - 6, 6);
            }
            if (sn.Length > 4)
            {
                sn = sn.Substring(sn.Length - 4, 4);
            }
            return model + sn;
        }

        [SupportedOSPlatform("Windows10.0.15086.0")]
        public static void UninitializeBluetoothServer()
        {
            s_BleServer?.Stop();
        }

        public static void SetProtocol(IProtocol protocol)
        {
            // Stored first, so serial and GPIB servers created afterwards pick it up; servers not
            // yet created are skipped by the null checks.
            s_CurrentProtocol = protocol;
            if (s_TcpServer != null) s_TcpServer.Protocol = protocol;
            if (s_UdpServer != null) s_UdpServer.Protocol = protocol;
            if (s_SerialServer != null) s_SerialServer.Protocol = protocol;
            if (s_GPIBDeviceServer != null) s_GPIBDeviceServer.Protocol = protocol;
            if (s_BleServer != null) s_BleServer.Protocol = protocol;
        }
        public static void SetLongTermInstruction(IProtocol protocol)
        {
            // Only the 8008 pair receives this protocol.
            s_LongTermProtocol = protocol;
            if (s_UdpServer_LongTermInstruction != null) s_UdpServer_LongTermInstruction.Protocol = protocol;
            if (s_TcpServer_LongTermInstruction != null) s_TcpServer_LongTermInstruction.Protocol = protocol;

        }

        public static string SerialSendCommand(string command, string endMark, int outtime)
        {
            try
            {
                lock (lockSerialSend)
                {
                    // A missing server or a closed port gives an empty string and sends nothing.
                    if (s_SerialServer?.SerialClient.IsOpen != true)
                    {
                        return string.Empty;
                    }
                    // The caller blocks on Result while still holding the lock, so concurrent
                    // callers wait their turn.
                    return Task.Run(() =>
                        {
                            string recv = string.Empty;
                            // Old input is discarded before writing, so the reply collected below
                            // holds only data that arrived after this command.
                            s_SerialServer?.SerialClient?.DiscardInputBuffer();
                            s_SerialServer?.SerialClient?.Client.Write(command);
                            var watch = System.Diagnostics.Stopwatch.StartNew();
                            while (true)
                            {
                                Thread.Sleep(20);
                                // Mono's ReadExisting waits for data when none is there, so it is read only when some is.
                                string recvTemp = s_SerialServer?.SerialClient?.Available > 0 ? s_SerialServer?.SerialClient?.Client?.ReadExisting() : string.Empty;
                                if (!string.IsNullOrEmpty(recvTemp))
                                {
                                    // The timer restarts on each received chunk, so outtime limits
                                    // the silence between chunks, not the total time. With outtime
                                    // 500 and data arriving at 300 ms, reading goes on until about
                                    // 800 ms unless more data arrives.
                                    watch.Restart();
                                    recv += recvTemp ?? string.Empty;
                                    // The search covers the whole accumulated text, so an end mark
                                    // split across two chunks is still found.
                                    if (recv.Contains(endMark))
                                    {
                                        break;
                                    }
                                }
                                // On timeout, whatever arrived so far is returned, which may be
                                // empty or lack the end mark.
                                if (watch.ElapsedMilliseconds > outtime)
                                {
                                    break;
                                }
                            }
                            return recv;
                        }).Result ?? string.Empty;
                }
            }
            catch (Exception)
            {
                // Any failure, including one thrown inside the task and wrapped by Result, is
                // reported as an empty string.
                return string.Empty;
            }
        }
    }
}
