/*
 * Builds one cloud upload snapshot by reading two controller snapshots, the NNG live data and the
 * general live data, and copying their fields into an ALinkLiveData. ConST860.GetLiveData calls
 * GetUploadLivedata and serializes the result for each periodic upload that ClientWrapper sends.
 * Most enum fields are converted by numeric cast, so the controller enums and the upload enums
 * must keep matching values.
 */
using IXVOTRA.CloudClient.LinkToServer;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System;
using System.Collections.Generic;

namespace IXVOTRA.CloudClient
{
    public class ALinkHelper
    {
        public static ALinkLiveData GetUploadLivedata()
        {
            NngLiveData linkData = ControllerAPI.GetNngLiveData();
            LiveData data = ControllerAPI.GetLiveData();
            ALinkLiveData aLinkLiveData = new ALinkLiveData();
            // VirtualProcessTest is mapped by name. Every other status is cast by number, so a
            // status with no same-valued ControlState gives an undefined enum value rather than an
            // error.
            aLinkLiveData.ControlState = linkData.ControlStatus == ControllerRunningStatus.VirtualProcessTest ? ControlState.VirtualProcessTest : (ControlState)linkData.ControlStatus;
            // Shift binds tighter than &, so this tests a single bit with the mask 1 <<
            // CPS_Status. For example, with a bit index of 2 the mask is 4, so a status of 6 gives
            // true and a status of 3 gives false.
            aLinkLiveData.CPS = ((linkData.ExtendInterfaceStatus & 1 << (int)IXVOTRA.Common.Enum.ExtendInterfaceStatus.CPS_Status) == 0 ? 0 : 1) > 0;
            // double.Parse uses the current culture and throws on empty or non-numeric step text,
            // which aborts the whole snapshot.
            aLinkLiveData.Step = double.Parse(linkData.ManualStepInfo.ValueStep.ValueStepText);
            aLinkLiveData.DoorState = linkData.FrontDoorInfo.IsOpen;
            aLinkLiveData.Decimal = linkData.Decimals;
            aLinkLiveData.UnitName = linkData.UnitName;
            aLinkLiveData.UnitId = linkData.UnitID;
            aLinkLiveData.SetPoint = linkData.TargetValue;
            aLinkLiveData.IsExtModuleOnline = data.IsExternalModuleOnline;
            aLinkLiveData.ControlMode = (ControlMode)linkData.ControllerMode;
            aLinkLiveData.IsAutoRange = linkData.RangeSelectionMode == RangeSelectionMode.Auto;
            aLinkLiveData.IsRunCPS = data.ExtendInterfaceStatus.VentMode == ExtendInterfaceOutputMode.CPSOutput;
            aLinkLiveData.SystemStatus = (UploadSystemStatus)linkData.SystemStatus;

            // The initializer picks the PMH filtered text for PMH modules and the PML text for any
            // other type. The switch below sets the same field again and adds the ExtA case, so
            // module types outside those three cases keep the PML text.
            aLinkLiveData.CurrentModuleInfo = new ControlModuleInfo()
            {
                ModuleType = (LinkToServer.ModuleType)linkData.ControllerPMType,
                Range = linkData.RangeText,
                Value = linkData.Value,
                Stable = linkData.IsStabled,
                PressureType = (PressureType)linkData.PType,
                IsFilterEnable = linkData.FilterEnable,
                IsTareEnable = linkData.TareEnable,
                IsHeightCorrection = linkData.HeightCorrectionEnable,
                TareValue = linkData.TareValue,
                RawValueText = linkData.ControllerPMType == BoardPMType.PMH ? linkData.RealTimeInfo.IPMH_FilterPValueText : linkData.RealTimeInfo.IPML_FilterPValueText,
                SlewRateLimitEnable = linkData.SlewRateLimitEnable,
                VentSlewRateLimitEnable = linkData.VentSlewRateLimitEnable,
                SetPointLimitsEnable = data.SetPointLimitsEnable
            };
            switch (linkData.ControllerPMType)
            {
                case BoardPMType.PMH:
                    aLinkLiveData.CurrentModuleInfo.RawValueText = linkData.RealTimeInfo.IPMH_FilterPValueText;
                    break;
                case BoardPMType.PML:
                    aLinkLiveData.CurrentModuleInfo.RawValueText = linkData.RealTimeInfo.IPML_FilterPValueText;
                    break;
                case BoardPMType.ExtA:
                    aLinkLiveData.CurrentModuleInfo.RawValueText = linkData.RealTimeInfo.ExtPM_FilterPValueText;
                    break;
            }
            // Alarm takes priority over overflow, so a reading that is both alarmed and over range
            // reports the alarm state.
            if (linkData.LiveDiagnosisAlarm)
                aLinkLiveData.CurrentModuleInfo.MesaureState = LinkToServer.MesaureState.MEASURE_STATE_ALARM;
            else if (linkData.IsOverRange)
                aLinkLiveData.CurrentModuleInfo.MesaureState = LinkToServer.MesaureState.MEASURE_STATE_OVERFLOW;
            else
                aLinkLiveData.CurrentModuleInfo.MesaureState = LinkToServer.MesaureState.MEASURE_STATE_NORMAL;

            NngRealTimeInfo realTimeInfo = linkData.RealTimeInfo;
            NngStatisticsInfo statisticsInfo = linkData.StatisticsInfo;
            if (data != null)
            {
                aLinkLiveData.ExtendInfos = new List<LinkToServer.ExtendInfo>();
                // Statistics entries are added first, so the list holds all statistics, then the
                // real-time entries in their source order.
                foreach (var info in data.StatisticsInfo)
                {
                    aLinkLiveData.ExtendInfos.Add(new ExtendStatistics()
                    {
                        ExtendType = (ExtendType)info.Type,
                        Value = info.ValueText,
                        UnitText = info.UnitText,
                        IsSelctive = info.IsChecked
                    });
                }

                foreach (var info in data.RealTimeInfo)
                {
                    // Non-switch real-time entries use the same shape as statistics. Switch
                    // entries instead carry both threshold texts and the current open or closed
                    // state.
                    if (info.Type != Common.Enum.ExtendInfoType.Switch)
                    {
                        aLinkLiveData.ExtendInfos.Add(new ExtendStatistics()
                        {
                            ExtendType = (ExtendType)info.Type,
                            Value = info.ValueText,
                            UnitText = info.UnitText,
                            IsSelctive = info.IsChecked
                        });
                    }
                    else
                    {
                        // A single pressure switch category from the live data applies to every
                        // switch entry. NPN and PNP map by name, and any other category becomes
                        // Normal.
                        aLinkLiveData.ExtendInfos.Add(new ExtendSwitch()
                        {
                            ExtendType = (ExtendType)info.Type,
                            Current_Status = info.SwitchStatus == Obdalio.Core.Switch.SwitchStatus.Opened ? LinkToServer.SwitchState.Open : LinkToServer.SwitchState.Closed,
                            IsSelctive = info.IsChecked,
                            SwitchValue1 = new SwitchValue() { Value = info.SwitchOpenValueText, Status = LinkToServer.SwitchState.Open },
                            SwitchValue2 = new SwitchValue() { Value = info.SwitchCloseValueText, Status = LinkToServer.SwitchState.Closed },
                            Category = data.PressureSwitchCategory switch
                            {
                                Obdalio.Core.Switch.SwitchCategory.ElectronicNpn => LinkToServer.SwitchCategory.NPN,
                                Obdalio.Core.Switch.SwitchCategory.ElectronicPnp => LinkToServer.SwitchCategory.PNP,
                                _ => LinkToServer.SwitchCategory.Normal,
                            }
                        });
                    }
                }
            }
            return aLinkLiveData;
        }
    }
}
