/*
 * Holds a box's three dimensions (Long, Width, Height) and the unit they are in, all set by the
 * constructor but left writable afterwards.
 */
namespace MaterialDesignThemesBase
{
    /// <summary>
    /// 空间尺寸(长、宽、高)
    /// </summary>
    public class SpaceAreaSize
    {
        public double Long { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public string Unit { get; set; }

        public SpaceAreaSize(double @long, double width, double height, string unit)
        {
            Long = @long;
            Width = width;
            Height = height;
            Unit = unit;
        }
    }
}
