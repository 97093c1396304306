/*
 * Holds custom step points in two forms: a raw list of doubles tagged with a unit and pressure
 * type, and a setting whose points each carry an enable flag beside range bounds and decimals.
 */
using System.Collections.Generic;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngCustomStepPoints
    {
        public int UnitId { get; set; }
        public PressureType PType { get; set; }
        /// <summary>
        /// This is a public field rather than a property, and it starts as an empty list, so
        /// callers can add points without a null check.
        /// </summary>
        public List<double> Points = new List<double>();
    }

    public class NngCustomStepPointsSetting
    {
        public double LRV { get; set; }
        public double URV { get; set; }
        public int UnitId { get; set; }
        public string UnitText { get; set; }
        public PressureType PType { get; set; }
        public int Decimals { get; set; }
        public List<NngPoint> Points { get; set; } = new List<NngPoint>();
    }

    public class NngPoint
    {
        public double PointValue { get; set; }
        public bool IsEnable { get; set; }
    }
}
