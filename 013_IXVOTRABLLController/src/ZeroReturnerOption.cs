/*
 * Holds the settings used to judge an OPENED pressure state: the pressure limit, how long pressure
 * must stay at or below it, and the window and limit for the pressure change rate. The public
 * constructor takes every value, GetDefaultOption builds per-medium defaults, and Clone returns a
 * memberwise copy.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System;

namespace IXVOTRA.BLL.Controller
{
    public class ZeroReturnerOption : ICloneable
    {
        /// <summary>
        /// OPENED에 대한 기준.<br/>
        /// 주어진 압력 이하면 OPENED 상태라 판단.
        /// </summary>
        public double OpenedLimitPressurekPa { get; set; }
        /// <summary>
        /// 압력이 기준이하를 유지해야 하는 시간(S).
        /// </summary>
        public int OpenedHoldingTimeSeconds { get; private set; }
        /// <summary>
        /// 압력변화율 계산 주어진 시간(S)에 걸친 평균.
        /// </summary>
        public int PressureChangeRateCalcTimeSeconds { get; private set; }
        /// <summary>
        /// 압력변화율 제한(kPa/s 기준).
        /// </summary>
        public double PressureChangeRateLimit_kPaPerSecond { get; private set; }
        public PressureMedium Medium { get; private set; }

        public ZeroReturnerOption(PressureMedium medium, double openedLimitPressurekPa,
                                  int openedHoldingTimeSeconds, int pressureChangeRateCalcTimeSeconds,
                                  double pressureChangeRateLimit_kPaPerSecond)
        {
            Medium = medium;
            OpenedLimitPressurekPa = openedLimitPressurekPa;
            OpenedHoldingTimeSeconds = openedHoldingTimeSeconds;
            PressureChangeRateLimit_kPaPerSecond = pressureChangeRateLimit_kPaPerSecond;
            PressureChangeRateCalcTimeSeconds = pressureChangeRateCalcTimeSeconds;
        }

        /// <summary>
        /// Every medium gets the given limit and a 120 s holding time; only non-liquid media also
        /// get a 1 kPa/s rate limit averaged over 3 s, so for Liquid both rate settings stay 0.
        /// </summary>
        private ZeroReturnerOption(PressureMedium medium, double openedLimitPressurekPa)
        {
            Medium = medium;
            if (medium == PressureMedium.Liquid)
            {
                OpenedLimitPressurekPa = openedLimitPressurekPa;
                OpenedHoldingTimeSeconds = 120;
            }
            else
            {
                OpenedLimitPressurekPa = openedLimitPressurekPa;
                OpenedHoldingTimeSeconds = 120;
                PressureChangeRateLimit_kPaPerSecond = 1;
                PressureChangeRateCalcTimeSeconds = 3;
            }
        }

        public static ZeroReturnerOption GetDefaultOption(PressureMedium medium, double openedLimitPressurekPa)
            => new ZeroReturnerOption(medium, openedLimitPressurekPa);

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// MemberwiseClone copies each property into a new object; as OpenedLimitPressurekPa has a
        /// public setter, a clone can be changed without altering the source.
        /// </summary>
        public ZeroReturnerOption Clone() => (ZeroReturnerOption)MemberwiseClone();
    }
}
