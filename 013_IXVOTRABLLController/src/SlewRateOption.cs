/*
 * Holds a pressure slew-rate setting: a flag that selects the maximum rate, the maximum rate
 * itself, and a custom rate. It exposes the rate in two forms, one for internal calculation and
 * one for the control command.
 */
using System;
using Newtonsoft.Json;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller
{
    public class SlewRateOption : ICloneable
    {
        /// <summary> 设备支持的最大压力变化速率（压力值/秒）</summary>
        public const double MAXRATE_KPA_SEC = 10000D;

        /// <summary>
        /// 供内部计算的压变速度
        /// </summary>
        public double SlewRate_kPa_sec_ForInternalCalc
        {
            get
            {
                // Internal calculations use the real maximum, while the command form below encodes
                // the maximum as 0.
                if (MaxRateEnable)
                    return MaxSlewRate_kPa_sec;

                return CustomSlewRate_kPa_sec;
            }
        }

        /// <summary>
        /// 供下发的压力变化速度，0表示压力变化速度最高
        /// </summary>
        public float SlewRate_kPa_sec_ForControlCommand
        {
            get
            {
                // 0 in the command means the highest rate of change, so the maximum is never sent
                // as a number.
                if (MaxRateEnable)
                    return 0F;

                return (float)CustomSlewRate_kPa_sec;
            }
        }

        /// <summary> 是否默认 </summary>
        public bool MaxRateEnable { get; set; } = true;

        /// <summary> 模块的最大压变速率</summary>
        public double MaxSlewRate_kPa_sec { get; set; }

        /// <summary> 自定义压变速率，单位：kPa/s </summary>
        public double CustomSlewRate_kPa_sec { get; set; }

        /// <summary>
        /// Leaves MaxSlewRate_kPa_sec at 0, which SlewRate_kPa_sec_ForInternalCalc returns while
        /// MaxRateEnable is true.
        /// </summary>
        public SlewRateOption() { }
        public SlewRateOption(double maxSlewRate_kPa_sec)
        {
            MaxSlewRate_kPa_sec = maxSlewRate_kPa_sec;
        }


        /// <summary>
        /// Leaves the maximum rate as it was; only the three-argument overload changes it.
        /// </summary>
        public void Set(bool maxRateEnable, double customRate_kPa_sec)
        {
            MaxRateEnable = maxRateEnable;
            CustomSlewRate_kPa_sec = customRate_kPa_sec;
        }

        public void Set(bool maxRateEnable, double customRate_kPa_sec, double maxSlewRate_kPa_sec)
        {
            MaxRateEnable = maxRateEnable;
            CustomSlewRate_kPa_sec = customRate_kPa_sec;
            MaxSlewRate_kPa_sec = maxSlewRate_kPa_sec;
        }

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SlewRateOption Clone()
        {
            return (SlewRateOption)MemberwiseClone();
        }
        #endregion
        public static bool operator ==(SlewRateOption lSlewRateOption, SlewRateOption rSlewRateOption)
        {
            if (ReferenceEquals(lSlewRateOption, null) || ReferenceEquals(rSlewRateOption, null))
                return ReferenceEquals(lSlewRateOption, rSlewRateOption);
            // Compares all three settings, doubles with XMath.IsEqual, and treats two nulls as
            // equal.
            if (lSlewRateOption.MaxRateEnable == rSlewRateOption.MaxRateEnable &&
                XMath.IsEqual(lSlewRateOption.CustomSlewRate_kPa_sec, rSlewRateOption.CustomSlewRate_kPa_sec) &&
                XMath.IsEqual(lSlewRateOption.MaxSlewRate_kPa_sec, rSlewRateOption.MaxSlewRate_kPa_sec))
                return true;
            return false;
        }

        public static bool operator !=(SlewRateOption lSlewRateOption, SlewRateOption rSlewRateOption)
        {
            return !(lSlewRateOption == rSlewRateOption);
        }
    }


}
