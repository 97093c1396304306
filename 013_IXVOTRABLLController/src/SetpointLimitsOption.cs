/*
 * Holds the outer setpoint and alarm bounds that SetpointLimits clamps against. It stores gauge
 * kPa and exposes absolute views that add 100, flooring lower values at zero; AlarmUpperAbs_kPa is
 * not floored. The constructor takes either pressure type and converts to gauge as it stores.
 */
using System;
using Obdalio.Core;

namespace IXVOTRA.BLL.Controller
{
    public class SetpointLimitsOption : ICloneable
    {
        #region 静态字段/属性

        /// <summary> 空设定点极限 </summary>
        public static readonly SetpointLimitsOption Empty = new SetpointLimitsOption(PressureType.Gauge, double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity);
        #endregion

        #region 公共字段/属性

        /// <summary> 设定点下限（表压，kPa ）</summary>
        public double LowerLimit_kPa
        {
            get;
            set;
        }

        /// <summary> 设定点下限（绝压，kPa ）</summary>
        public double LowerLimitAbs_kPa
        {
            get
            {
                // For example, a gauge value of -120 reads as 0 absolute.
                var v = LowerLimit_kPa + 100;
                return v < 0 ? 0 : v;
            }
            private set
            {
                // The setter is private but the constructor's absolute branch uses it.
                LowerLimit_kPa = value - 100;
            }
        }

        /// <summary> 设定点上限（表压，kPa ）</summary>
        public double UpperLimit_kPa
        {
            get;
            set;
        }

        /// <summary> 设定点上限（绝压，kPa ）</summary>
        public double UpperLimitAbs_kPa
        {
            get
            {
                var v = UpperLimit_kPa + 100;
                return v < 0 ? 0 : v;
            }
            set
            {
                UpperLimit_kPa = value - 100;
            }
        }


        /// <summary> 告警下限kPa（表压） </summary>
        private double _AlarmLower_kPa;
        /// <summary> 告警下限kPa（表压） </summary>
        public double AlarmLower_kPa
        {
            get
            {
                return _AlarmLower_kPa;
            }
            set
            {
                _AlarmLower_kPa = value;
            }
        }

        /// <summary> 告警下限kPa（绝压） </summary>
        public double AlarmLowerAbs_kPa
        {
            get
            {
                var v = AlarmLower_kPa + 100;
                return v < 0 ? 0 : v;
            }
            set
            {
                AlarmLower_kPa = value - 100;
            }
        }

        /// <summary> 告警上限kPa（表压） </summary>
        private double _AlarmUpper_kPa;
        /// <summary> 告警上限kPa（表压） </summary>
        public double AlarmUpper_kPa
        {
            get
            {
                return _AlarmUpper_kPa;
            }
            set
            {
                _AlarmUpper_kPa = value;
            }
        }

        /// <summary> 告警上限kPa（绝压） </summary>
        public double AlarmUpperAbs_kPa
        {
            get
            {
                return AlarmUpper_kPa + 100;
            }
            set
            {
                AlarmUpper_kPa = value - 100;
            }
        }
        #endregion

        #region 构造函数

        #region 公共
        public SetpointLimitsOption(PressureType pType, double lowerLimit_kPa, double upperLimit_kPa, double alarmLower_kPa, double alarmUpper_kPa)
        {
            if (pType == PressureType.Absolute)
            {
                // Absolute input goes through the absolute setters, which subtract 100. For
                // example, limits of 0 and 800 absolute are stored as -100 and 700 gauge. Infinite
                // inputs stay infinite.
                LowerLimitAbs_kPa = lowerLimit_kPa;
                UpperLimitAbs_kPa = upperLimit_kPa;
                AlarmLowerAbs_kPa = alarmLower_kPa;
                AlarmUpperAbs_kPa = alarmUpper_kPa;
            }
            else
            {
                LowerLimit_kPa = lowerLimit_kPa;
                UpperLimit_kPa = upperLimit_kPa;
                AlarmLower_kPa = alarmLower_kPa;
                AlarmUpper_kPa = alarmUpper_kPa;
            }
        }

        public SetpointLimitsOption() { }
        #endregion

        #endregion

        #region 公共方法

        /// <summary>
        /// 获取下限（表/绝压，kPa）
        /// </summary>
        public double GetLowerLimitValue(PressureType pType)
        {
            return SetpointLimits.ConvertValue_G_To_PType(LowerLimit_kPa, pType);
        }

        /// <summary>
        /// 获取上限（表/绝压，kPa）
        /// </summary>
        public double GetUpperLimitValue(PressureType pType)
        {
            return SetpointLimits.ConvertValue_G_To_PType(UpperLimit_kPa, pType);
        }

        /// <summary>
        /// 设置下限（表/绝压，kPa）
        /// </summary>
        public void SetLowerLimitValue(double lowerLimit_kPa, PressureType pType)
        {
            LowerLimit_kPa = SetpointLimits.ConvertValue_PType_To_G(lowerLimit_kPa, pType);
        }

        /// <summary>
        /// 设置上限（表/绝压，kPa）
        /// </summary>
        public void SetUpperLimitValue(double upperLimit_kPa, PressureType pType)
        {
            UpperLimit_kPa = SetpointLimits.ConvertValue_PType_To_G(upperLimit_kPa, pType);
        }

        #endregion

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public SetpointLimitsOption Clone()
        {
            // All members are doubles, so the memberwise copy is independent of the original.
            return (SetpointLimitsOption)MemberwiseClone();
        }

        #endregion
    }
}
