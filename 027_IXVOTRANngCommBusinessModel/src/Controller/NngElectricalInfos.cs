/*
 * Describes electrical measurement sources and their ranges. Each NngElectrical entry in the list
 * has an id, a serial, a value, a raw AD value and its measurable ranges. NngElectricalRange takes
 * its properties as given, or derives its integer digits, decimals and range text from the bounds
 * in its constructor. GetValueText formats a reading against the overload limits.
 */
using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngElectricalInfos
    {
        public List<NngElectrical> Electricals { get; set; } = new List<NngElectrical>();
    }

    public class NngElectrical
    {
        public string UsbDeviceID { get; set; }
        public string SN { get; set; }
        public double Value { get; set; }
        public double AdValue { get; set; }
        public ElectricalCategory CurrentCategory { get; set; }
        public List<NngElectricalRange> MeasureItems { get; set; }
    }

    public class NngElectricalRange
    {
        public ElectricalCategory Category { get; set; }
        public double URV { get; set; }
        public double LRV { get; set; }
        public int ElectricUnitId { get; set; }
        public string RangeText { get; set; }
        public int Digitals { get; set; } = 6;
        public int Integerbits { get; set; } = 2;
        public int Decimals { get; set; } = 4;
        public double OverLRV { get; set; } = double.NegativeInfinity;
        public double OverURV { get; set; } = double.PositiveInfinity;

        public NngElectricalRange()
        {

        }

        public NngElectricalRange(
            ElectricalCategory category,
            double urv,
            double lrv,
            ElectricUnit unit,
            int digitals,
            double overLRV,
            double overURV)
        {
            Category = category;
            URV = urv;
            LRV = lrv;
            ElectricUnitId = unit.Id;
            Digitals = digitals;
            // The larger absolute bound is cast to long, which truncates toward zero. For example,
            // urv 20.5 and lrv -30.9 pass 30 to XMath.Integerbits.
            Integerbits = XMath.Integerbits((long)System.Math.Max(System.Math.Abs(urv), System.Math.Abs(lrv)));
            Decimals = Digitals - Integerbits;
            RangeText = XConvert.ToRangeString(System.Math.Round(lrv, Decimals), System.Math.Round(urv, Decimals), digitals) + " " + unit?.Name;
            OverLRV = overLRV;
            OverURV = overURV;
        }

        public string GetValueText(double value)
        {
            // Values strictly above OverURV give +OL and values strictly below OverLRV give -OL.
            // With the infinite defaults, a finite value is never reported as overloaded.
            if (value > OverURV)
                return "+OL";
            else if (value < OverLRV)
                return "-OL";
            else
                return XConvert.ToString(value, Decimals, true);
        }
    }
}
