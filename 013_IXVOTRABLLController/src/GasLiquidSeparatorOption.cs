/*
 * Holds one Enable switch, on by default, and Clone returns a memberwise copy of it.
 */
using System;

namespace IXVOTRA.BLL.Controller
{
    public class GasLiquidSeparatorOption : ICloneable
    {
        public bool Enable { get; set; } = true;

        public GasLiquidSeparatorOption() { }

        #region Implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        public GasLiquidSeparatorOption Clone()
        {
            return (GasLiquidSeparatorOption)this.MemberwiseClone();
        }
        #endregion
    }

}
