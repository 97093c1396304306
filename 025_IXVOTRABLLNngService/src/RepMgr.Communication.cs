/*
 * Registers the remote handlers for communication settings and implements the RS232, Ethernet,
 * WLAN, GPIB, Bluetooth, cloud-service and remote-protocol ones. Most handlers read or update a
 * section of UserConfigManager and reply with an NNG model. GPIB and remote-protocol changes also
 * tell SystemPubService so the running system picks them up. The Ethernet and WLAN handlers change
 * the adapter directly and restart it. InitHandler_Communication must run before these methods can
 * be reached through RepService.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.ConfigCenter.Config.Communication.Remote;
using IXVOTRA.ConfigCenter.Instruction;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Business.PressureModule;
using System.IO.Ports;
using Obdalio.OS.Network;
using Obdalio.Message.NNG;
using Obdalio.Windows.Devices.Bluetooths;
using Obdalio.Core;
using Obdalio.Business.Pressure;
using Obdalio.Log;
using Windows.Devices.Radios;
using System.Net.NetworkInformation;

namespace IXVOTRA.BLL.NngService
{
    internal partial class RepMgr
    {
        /// <summary>
        /// The platform attribute is there because handlers registered here use the Windows radio
        /// APIs.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("Windows10.0.15086.0")]
        private static void InitHandler_Communication()
        {
            #region RS232通讯

            // Each MethodName is tied to one handler. A request with that name is routed to the
            // method given here.
            RepService.RegisterMessageHandler(MethodName.GetRS232, GetRS232);

            RepService.RegisterMessageHandler(MethodName.SetRS232, SetRS232);

            /*---以太网配置---*/
            RepService.RegisterMessageHandler(MethodName.SetEthernet, SetEthernet);

            /*---无线网配置---*/
            RepService.RegisterMessageHandler(MethodName.SetWlanEthernet, SetWlanEthernet);

            /*---无线网开关配置---*/
            RepService.RegisterMessageHandler(MethodName.SetWlanTurnOnOff, SetWlanTurnOnOff);

            /*---无线网列表扫描：返回当前无线网列表和状态---*/
            RepService.RegisterMessageHandler(MethodName.GetWlanPoints, GetWlanPoints);

            /*---无线网：断开连接---*/
            RepService.RegisterMessageHandler(MethodName.WlanDisconnect, WlanDisconnect);

            /*---无线网：忘问网络---*/
            RepService.RegisterMessageHandler(MethodName.WlanDeleteProfile, WlanDeleteProfile);

            /*---无线网：连接---*/
            RepService.RegisterMessageHandler(MethodName.WlanConnect, WlanConnect);

            /*---无线网：扫描---*/
            RepService.RegisterMessageHandler(MethodName.WlanScan, WlanScan);

            /*---通讯协议列表---*/
            RepService.RegisterMessageHandler(MethodName.GetCommunicationProtocolList, GetCommunicationProtocolList);

            /*---连接协议设置---*/
            RepService.RegisterMessageHandler(MethodName.SetCommunicationProtocol, SetCommunicationProtocol);

            RepService.RegisterMessageHandler(MethodName.GetCommunicationProtocolInfo, GetCommunicationProtocolInfo);

            //设置IEEE-488
            RepService.RegisterMessageHandler(MethodName.SetGPIBInfo, SetGPIBInfo);

            //设置蓝牙开关
            RepService.RegisterMessageHandler(MethodName.SetBluetoothSwitch, SetBluetoothSwitch);

            //设置云服务
            RepService.RegisterMessageHandler(MethodName.GetCloudService, GetCloudService);
            RepService.RegisterMessageHandler(MethodName.SetCloudService, SetCloudService);

            //设置远程连接服务协议
            RepService.RegisterMessageHandler(MethodName.GetRemoteProtocolConfig, GetRemoteProtocolConfig);
            RepService.RegisterMessageHandler(MethodName.SetRemoteProtocolConfig, SetRemoteProtocolConfig);
            #endregion
        }

        /// <summary>
        /// Rebuilds the protocol-specific configuration from the message and saves it. Enum.Parse
        /// throws for a ProtocolType name the enum does not define.
        /// </summary>
        private static NngBooleanModel SetRemoteProtocolConfig(NngCommMsg msg)
        {
            RemoteConfigBase config = msg.GetNngModel<RemoteConfigBase>();
            RemoteProtocolEnum protocolType = Enum.Parse<RemoteProtocolEnum>(config.ProtocolType);

            // The message is first read as the base type only to learn the protocol. The factory
            // then reads the same message again as the concrete config for that protocol.
            config = IXVOTRA.ConfigCenter.Config.Communication.Remote.RemoteConfigFactory.GetInstanceFromNngMsg(protocolType, msg);
       
            bool result = IXVOTRA.ConfigCenter.UserConfigManager.SetRemoteConfig(config);
            //如果协议切换
            InstructionConfig instructionConfig = IXVOTRA.ConfigCenter.MfrConfigManager.GetInstructionConfig();
            ProtocolConfig protocolConfig = UserConfigManager.GetProtocolConfig();

             // Finds the manufacturer instruction entry that matches the selected protocol. With
             // no match, no protocol update is published.
             var instructionConfigItem = instructionConfig.Items.FirstOrDefault(o => o.Name == protocolConfig.Selected);
            string instructionName = protocolConfig.Selected;
            // The selected name is cut at the first '/' or '-'. For example, "Abc-2" gives "Abc",
            // and that prefix is then searched for in the remote protocol name.
            int index = protocolConfig.Selected.IndexOfAny(new char[] { '/', '-' });
            if (index != -1)
            {
                instructionName = protocolConfig.Selected.Substring(0, index); ;
            }
            // The running protocol is republished only when the saved remote protocol belongs to
            // the selected instruction set. The reply still reflects only the SetRemoteConfig
            // result.
            if (instructionConfigItem != null && protocolType.ToString().Contains(instructionName))
                SystemPubService.UpdateProtocol(new NngCommunicationProtocolInfo() {Name = instructionConfigItem.Name, dllPath = instructionConfigItem.Dll});

            return new NngBooleanModel(result);
        }

        private static RemoteConfigBase GetRemoteProtocolConfig(NngCommMsg msg)
        {
            NngStringModel str = msg.GetNngModel<NngStringModel>();
            // The requested protocol comes as its enum name in a string. An unknown name throws
            // from Enum.Parse.
            RemoteProtocolEnum protocolType = Enum.Parse<RemoteProtocolEnum>(str.StringValue);
            RemoteConfigBase config = IXVOTRA.ConfigCenter.UserConfigManager.GetRemoteConfig<RemoteConfigBase>(protocolType);
            return config;
        }

        /// <summary>
        /// Copies the three cloud fields onto the stored config and saves it. The reply is true
        /// whatever the save does.
        /// </summary>
        private static NngBooleanModel SetCloudService(NngCommMsg msg)
        {
            NngCloudService nngCloudService = msg.GetNngModel<NngCloudService>();
            var config = ConfigCenter.UserConfigManager.GetCloudServiceConfig();
            config.Enable = nngCloudService.Enable;
            config.TenantName = nngCloudService.TenantName;
            config.GroupName= nngCloudService.GroupName;
            ConfigCenter.UserConfigManager.SetCloudServiceConfig(config);
            return new NngBooleanModel()
            {
                BooleanValue = true,
            };
        }

        private static NngCloudService GetCloudService(NngCommMsg msg)
        {
            NngCloudService nngCloudService = new NngCloudService();
            var config = ConfigCenter.UserConfigManager.GetCloudServiceConfig();
            nngCloudService.Enable = config.Enable;
            nngCloudService.TenantName = config.TenantName;
            nngCloudService.GroupName = config.GroupName;
            return nngCloudService;
        }

        /// <summary>
        /// Switches the Bluetooth radio on or off. It waits synchronously for the async call and
        /// counts only an Allowed access status as success. With no radio present it replies false.
        /// </summary>
        private static NngBooleanModel SetBluetoothSwitch(NngCommMsg msg)
        {
            var nngBoolean = msg.GetNngModel<NngBooleanModel>();
            bool isOK = false;
            // 设置蓝牙开关
            Windows.Devices.Radios.RadioState state = nngBoolean.BooleanValue == true ? RadioState.On : RadioState.Off;

            if (Bluetooth.Radio != null)
            {
                var result = Bluetooth.Radio.SetStateAsync(state).AsTask().Result;
                isOK = result == RadioAccessStatus.Allowed;
            }

            return new NngBooleanModel(isOK);
        }


        /// <summary>
        /// 设置GPIB通讯配置
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static NngBooleanModel SetGPIBInfo(NngCommMsg msg)
        {
            // Only the address is taken from the message. Other stored GPIB settings are kept.
            NngGPIBInfo nngGPIBInfo = msg.GetNngModel<NngGPIBInfo>();
            var config = ConfigCenter.UserConfigManager.GetGPIBConfig();
            config.Address = nngGPIBInfo.Address;
            bool isOk = ConfigCenter.UserConfigManager.SetGPIBConfig(config);
            // The GPIB status is republished only after a successful save.
            if (isOk)
            {
                //触发系统GPIB通讯状态更新
                SystemPubService.SystemPubGPIB();
            }
            return new NngBooleanModel(isOk);
        }

        #region 通讯配置
        private static NngRS232 GetRS232(NngCommMsg msg)
        {
            // The request content is ignored; the reply always comes from the stored RS232
            // configuration.
            return GetRS232();
        }

        internal static NngRS232 GetRS232()
        {
            /*---RS232配置---*/
            NngRS232 nngRS232 = new NngRS232();
            var rs232Config = IXVOTRA.ConfigCenter.UserConfigManager.GetRS232Config();
            nngRS232.BaudRate = rs232Config.BaudRate;
            nngRS232.DataBits = rs232Config.DataBits;
            nngRS232.COMStopBits = rs232Config.COMStopBits;
            nngRS232.COMParity = rs232Config.COMParity;
            return nngRS232;
        }

        private static NngBooleanModel SetRS232(NngCommMsg msg)
        {
            /*---RS232配置---*/
            var nngRS232 = msg.GetNngModel<NngRS232>();
            // The four serial parameters are written onto the stored config. The reply is true
            // whatever the save does.
            var config = IXVOTRA.ConfigCenter.UserConfigManager.GetRS232Config();
            config.BaudRate = nngRS232.BaudRate;
            config.DataBits = nngRS232.DataBits;
            config.COMStopBits = nngRS232.COMStopBits;
            config.COMParity = nngRS232.COMParity;
            IXVOTRA.ConfigCenter.UserConfigManager.SetRS232Config(config);
            return new NngBooleanModel()
            {
                BooleanValue = true,
            };
        }

        /// <summary>
        /// Applies an adapter's IP settings. The adapter name must be one of the listed Ethernet
        /// adapters, or the reply is false.
        /// </summary>
        private static NngBooleanModel SetEthernet(NngCommMsg msg)
        {
            /*---以太网配置---*/
            //设置以太网网络配置
            var paras = msg.GetNngModel<NngSetEthernet>();
            if (paras != null)
            {

                List<string> list = NetWorkUtil.GetEthernetAdapterList();
                if (!list.Exists(o => o == paras.AdapterName))
                {
                    return new NngBooleanModel(false);
                }
                EthernetClass lan = new EthernetClass(paras.AdapterName);
                // Nothing changes when DHCP stays enabled. The adapter is reconfigured when the
                // DHCP mode changes or static addressing is requested, even with the same values.
                // For example, DHCP on to DHCP on skips straight to true.
                if (lan.DhcpEnabled != paras.IsSelectedDHCP || paras.IsSelectedDHCP == false)
                {
                    lan.SetDHCPEnabled(paras.IsSelectedDHCP == true ? true : false);
                    if (paras.IsSelectedDHCP == false)
                    {
                        lan.SetIpAddress(paras.IPAddress);
                        lan.SetSubnetMask(paras.SubnetMask);
                        lan.SetDefaultGateway(paras.Gateway);
                        // The registry is flushed after the static address, mask and gateway are
                        // written, before the adapter restarts.
                        Microsoft.Win32.Registry.LocalMachine.Flush();
                    }
                    // The adapter restart is tried twice. The reply is false only when both
                    // attempts fail.
                    if (lan.RestartAdapter() == false)
                    {
                        //第一次启动失败，尝试再一次启动
                        if (lan.RestartAdapter() == false)
                        {
                            return new NngBooleanModel(false);
                        }
                    }
                }
                return new NngBooleanModel(true);
            }
            else
                return new NngBooleanModel(false);
        }

        /// <summary>
        /// Follows the same steps as SetEthernet for a wireless adapter. The adapter is not checked
        /// against a list, but it must be enabled.
        /// </summary>
        private static NngBooleanModel SetWlanEthernet(NngCommMsg msg)
        {
            /*---无线网配置---*/
            var nngRS232 = msg.GetNngModel<NngSetEthernet>();
            if (nngRS232 == null)
                return new NngBooleanModel(false);

            EthernetClass lan = new EthernetClass(nngRS232.AdapterName);
            if (lan == null || lan.AdapterEnabled == false)
                return new NngBooleanModel(false);

            if (lan.DhcpEnabled != nngRS232.IsSelectedDHCP || nngRS232.IsSelectedDHCP == false)
            {
                lan.SetDHCPEnabled(nngRS232.IsSelectedDHCP == true ? true : false);
                if (nngRS232.IsSelectedDHCP == false)
                {
                    lan.SetIpAddress(nngRS232.IPAddress);
                    lan.SetSubnetMask(nngRS232.SubnetMask);
                    lan.SetDefaultGateway(nngRS232.Gateway);
                    Microsoft.Win32.Registry.LocalMachine.Flush();
                }
                if (lan.RestartAdapter() == false)
                {
                    //第一次启动失败，尝试再一次启动
                    if (lan.RestartAdapter() == false)
                    {
                        return new NngBooleanModel(false);
                    }
                }
            }
            return new NngBooleanModel(true);
        }

        #endregion

    }
}
