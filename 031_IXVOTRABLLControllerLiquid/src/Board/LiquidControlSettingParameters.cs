/*
 * Holds the liquid controller's control settings and serializes them into the Telegram byte frame
 * sent to the board. Values come either from a ControlOption through the public constructor, or
 * from fixed defaults in the shared Empty instance. Both paths convert the atmosphere reference to
 * ATMRefSettingType and pass the vessel volume through VesselVolumeConverter. The PressureType
 * setter folds Differential into Gauge, so the mode byte in Telegram never carries Differential.
 * Slew rate values are read live from ControlSlewRateOption each time Telegram is built.
 */
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.Common.Enum;
using Obdalio.Check.CRC;
using Obdalio.Core;
using Obdalio.DotNetEx;
using System.Collections.Generic;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    public class LiquidControlSettingParameters
    {
        /// <summary>
        /// The underlying values, InternalBMP 0, ExtA 1 and ExtB 2, are the byte written for the
        /// ATM reference in Telegram.
        /// </summary>
        public enum ATMRefSettingType
        {
            InternalBMP = 0 ,
            ExtA,
            ExtB


        }
        /// <summary>
        /// Used only to build Empty. The slew rate comes from a fresh SlewRateOption with max rate
        /// enabled, so SlewRateType reports 0.
        /// </summary>
        private LiquidControlSettingParameters(PressureType pType,byte slewRateType, double slewRatekPa,double autoVentPressureKPa, ATMReferenceType atmRefType,VesselVolumeType volumeType,double volume_ml,PressureMedium medium ) 
        {
            ControlSlewRateOption = new SlewRateOption(10000);
            ControlSlewRateOption.MaxRateEnable = true;
            ControlSlewRateOption.CustomSlewRate_kPa_sec = 1000;

            AutoVentPressurekPa = (float)autoVentPressureKPa;
            PressureType = pType;
            ATMReferenceSettingType = ConverttoATMRefSettingType(atmRefType);
            Volume_mL = (float)VesselVolumeConverter.GetVolumeValue(volumeType, volume_ml);
            Medium = medium;
        }

        public LiquidControlSettingParameters(ControlOption ctrlOption) 
        {
            ControlSlewRateOption = ctrlOption.ControlSlewRateOption;
            AutoVentPressurekPa = (float)ctrlOption.AutoVentPressurekPa;
             PressureType = ctrlOption.PressureType;
            ATMReferenceSettingType = ConverttoATMRefSettingType(ctrlOption.ATMRefType);
            // VolumeML_Fixed is cast through float before it is widened to double, so it reaches
            // the converter at float precision.
            Volume_mL = (float)VesselVolumeConverter.GetVolumeValue(ctrlOption.VolumeType, (double)(float)ctrlOption.VolumeML_Fixed);
            Medium = ctrlOption.PressureMedium;
        }

        /// <summary>
        /// A single shared instance whose properties have public setters, so a change made through
        /// it is seen by every caller that reads Empty.
        /// </summary>
        public readonly static LiquidControlSettingParameters Empty = new LiquidControlSettingParameters(PressureType.Gauge, 0, 100, 500, ATMReferenceType.InternalBMP,VesselVolumeType.Small, 0, PressureMedium.Gas);

        public SlewRateOption ControlSlewRateOption { get; private set; }

        /// <summary>
        /// Gives 0 when the maximum rate is enabled and 1 otherwise, and Telegram writes it as its
        /// own byte.
        /// </summary>
        public byte SlewRateType => (byte)(ControlSlewRateOption.MaxRateEnable ? 0 : 1);
        public float SlewRatekPa => (float)ControlSlewRateOption.SlewRate_kPa_sec_ForControlCommand;

        float _AutoVentPressurekPa = 100;
        public float AutoVentPressurekPa
        {
            get { return _AutoVentPressurekPa; }
            set { _AutoVentPressurekPa = value; }
        }

        PressureType _PressureType = PressureType.Gauge;
        public PressureType PressureType
        {
            get { return _PressureType; }
            set
            {
                //目前品字机对Differential不处理
                _PressureType = value == PressureType.Differential ? PressureType.Gauge : value;
            }
        }

        /// <summary>
        /// Only ExtA and ExtB map across by name. InternalBMP and any other ATMReferenceType value
        /// fall back to InternalBMP.
        /// </summary>
        public static ATMRefSettingType ConverttoATMRefSettingType(ATMReferenceType atmRefType)
        {
            ATMRefSettingType type = ATMRefSettingType.InternalBMP;
            switch (atmRefType)
            {
                case ATMReferenceType.ExtA:
                    type = ATMRefSettingType.ExtA;
                    break;
                case ATMReferenceType.ExtB:
                    type = ATMRefSettingType.ExtB;
                    break;
                default:
                    break;
            }
            return type;
        }

        ATMRefSettingType _ATMReferenceType = ATMRefSettingType.InternalBMP;
        public ATMRefSettingType ATMReferenceSettingType
        {
            get { return _ATMReferenceType; }
            set
            {
               
                    _ATMReferenceType = value ;
               
            }
        }

        float _Volume_mL = 0;
        public float Volume_mL
        {
            get { return _Volume_mL; }
            set { _Volume_mL = value; }
        }

        PressureMedium _Medium = PressureMedium.Gas;
        public PressureMedium Medium
        {
            get { return _Medium; }
            set { _Medium = value; }
        }


        /// <summary>
        /// Rebuilt on each read in a fixed order: the slew rate float, the auto vent pressure
        /// float, a zero auto-correction byte, the pressure mode byte, a constant 0.005 float for
        /// the out-of-control time, the slew type byte, the ATM reference byte, the volume float,
        /// and then the medium byte.
        /// </summary>
        public byte[] Telegram
        {
            get
            {

                byte[] m_Bytes = null;
                List<byte> buffer = new List<byte>();
                m_Bytes = XBitConverter.GetBytes(SlewRatekPa);
                buffer.AddRange(m_Bytes);

                m_Bytes = XBitConverter.GetBytes(AutoVentPressurekPa);
                buffer.AddRange(m_Bytes);
                //自动修正标志，目前设置为0
                buffer.Add(0);
                //压力模块工作模式
                byte PresModuleMode = (byte)PressureType;
                // Casts the enum's underlying value. Because of the setter, a Differential setting
                // is sent as the Gauge value.
                buffer.Add(PresModuleMode);
                //失控时间 

                m_Bytes = XBitConverter.GetBytes(0.005f);
                buffer.AddRange(m_Bytes);
                //速率选项

                buffer.Add(SlewRateType);

                //ATM参考源选择
                buffer.Add((byte)ATMReferenceSettingType);


                var volumeValue = XBitConverter.GetBytes(Volume_mL);
                buffer.AddRange(volumeValue);


                // Gas maps to 2, water and oil to 1. Any other medium is sent as 2, the same as gas.
                byte value = 2;
                switch (Medium)
                {
                    case PressureMedium.Gas:
                        value = 2;
                        break;
                    case PressureMedium.Water:
                    case PressureMedium.Oil:
                        value = 1;
                        break;
                }
                buffer.Add(value);

                return buffer.ToArray();
            }
        }
    }
}
