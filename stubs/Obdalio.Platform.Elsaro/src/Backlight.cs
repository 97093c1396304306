// Stand-in for the Elsaro IPC's LCD backlight control.
namespace Obdalio.Platform.Elsaro
{
    /// <summary>The panel's backlight; the stand-in keeps the brightness (percent).</summary>
    public static class Backlight
    {
        public static int Brightness { get; private set; } = 100;

        /// <summary>False for a value outside 0 to 100.</summary>
        public static bool SetBrightness(int percent)
        {
            if (percent < 0 || percent > 100) return false;
            Brightness = percent;
            return true;
        }
    }
}
