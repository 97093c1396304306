/*
 * Checks ValueRangeType's membership test and its displayed range text across included and
 * excluded bounds, an extra accepted value and a NaN upper bound.
 */
using MaterialDesignThemesBase;
using Xunit;

namespace IXVOTRA.Tests.Ui
{
    public class ValueRangeTypeTests
    {
        // The keyboards (011 DigitalKeyboard, 006 SetpointKeyboard) accept a typed value only when the range contains it.
        [Fact]
        public void Contains_HonoursBoundFlagsSpecialValueAndOpenBound()
        {
            var bothIncluded = new ValueRangeType(0.01, 1, "", true, true);
            Assert.True(bothIncluded.Contains(0.01m));
            Assert.True(bothIncluded.Contains(1m));
            Assert.False(bothIncluded.Contains(0m));
            Assert.False(bothIncluded.Contains(1.5m));

            var upperExcluded = new ValueRangeType(0, 10, " kPa", true, false);
            Assert.False(upperExcluded.Contains(10m));

            // The sixth argument, 0.0, is accepted although it lies below the lower bound 5; other
            // values below that bound are not.
            var zeroAllowed = new ValueRangeType(5, 10, " kPa", true, true, 0.0);
            Assert.True(zeroAllowed.Contains(0m));
            Assert.False(zeroAllowed.Contains(4m));

            // A NaN upper bound leaves the range open above.
            var noUpper = new ValueRangeType(1, double.NaN, string.Empty, true, true, double.NaN);
            Assert.True(noUpper.Contains(1000000m));
        }

        // The range line the keyboard shows above the input.
        [Fact]
        public void ToDecimalString_ShowsBoundsWithUnit()
        {
            // An excluded bound shows as <, and the unit, with its leading space, follows the
            // parentheses.
            Assert.Equal("(0.01≤X<1) kPa", new ValueRangeType(0.01, 1, " kPa", true, false).ToDecimalString(6));
            Assert.Equal("(1≤X)", new ValueRangeType(1, double.NaN, string.Empty).ToDecimalString(6));
        }
    }
}
