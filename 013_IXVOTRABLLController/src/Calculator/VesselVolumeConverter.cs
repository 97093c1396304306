/*
 * Maps a vessel volume type to a value: Manual returns the given fixed millilitres, External
 * returns negative zero, and any other type returns -2.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL.Controller.Calculator
{
    public class VesselVolumeConverter
    {
        public static double GetVolumeValue(VesselVolumeType volumeType, double volume_mL_fixed)
        {
            double volume = 0.0f;
            switch (volumeType)
            {
                case VesselVolumeType.Manual: volume = volume_mL_fixed; break;
                case VesselVolumeType.External: volume = -0.0; break;
                default: volume = -2; break;
            }
            return volume;
        }
    }
}
