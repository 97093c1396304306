/*
 * Feeds switching cycles to PressureSwitchTestInfo and checks the setpoint, repeatability and gap
 * figures that CalculateResultData derives, including the out-of-tolerance flags.
 */
using IXVOTRA.UI.ViewModels;
using Xunit;

namespace IXVOTRA.Tests.Ui
{
    public class PressureSwitchTestTests
    {
        // Switch on 0~100 kPa, set point 50, accuracy ±0.5 %FS, acting on rising pressure, with a
        // differential gap of 0~10 kPa allowed.
        private static PressureSwitchTestInfo Run(params (double high, double low)[] cycles)
        {
            var info = new PressureSwitchTestInfo
            {
                RunInfo = new PressureSwitchRunInfo { LRVStr = "0", URVStr = "100", SetpointStr = "50", AccuracyValue = 0.005, DifferentialGapLowerStr = "0", DifferentialGapUpperStr = "10" },
            };
            // Cycles are numbered from 1 in the order given.
            ushort n = 1;
            foreach (var (high, low) in cycles)
                info.TestData.SetpointDatas.Add(new PressureSwitchSetpointData { CycleNumber = n++, HighSwitchingValue = high, LowSwitchingValue = low });
            info.CalculateResultData();
            return info;
        }

        // The result screen of the pressure-switch test (job 12) shows these figures.
        [Fact]
        public void CalculateResultData_JudgesSetPointRepeatabilityAndGapOfTheCycles()
        {
            // Highs 50.2, 50.3 and 50.1 average 50.2, which is 0.2 off the set point and inside
            // 0.5 %FS of 100, or 0.5. Their spread, 50.3 - 50.1, is 0.2. The lows average 45.1,
            // giving a gap of 5.1, within 0~10.
            var result = Run((50.2, 45.0), (50.3, 45.2), (50.1, 45.1)).ResultData;

            Assert.Equal(0.2, result.SetpointError, 6);
            Assert.False(result.SetpointErrorIsOutOfTolerance);
            Assert.Equal(0.2, result.RepeatabilityError, 6);
            Assert.Equal(5.1, result.DifferentialGap, 6);
            Assert.False(result.DifferentialGapIsOutOfTolerance);
            Assert.Equal("±0.5%FS", result.ToleranceStr);
        }

        [Fact]
        public void CalculateResultData_FlagsWhatIsOutOfTolerance_AndSkipsIncompleteCycles()
        {
            // Highs of 51 lie 1.0 off the set point, beyond 0.5. The gap 51 - 39 = 12 exceeds 10
            // by 2.0, and identical cycles repeat to 0.
            var info = Run((51.0, 39.0), (51.0, 39.0));
            // Cycle 3 has no low value, and the expected repeatability of 0 shows its high of 80
            // is left out.
            info.TestData.SetpointDatas.Add(new PressureSwitchSetpointData { CycleNumber = 3, HighSwitchingValue = 80 });
            info.CalculateResultData();

            Assert.True(info.ResultData.SetpointErrorIsOutOfTolerance);
            Assert.True(info.ResultData.DifferentialGapIsOutOfTolerance);
            Assert.Equal(2.0, info.ResultData.DifferentialGapError, 6);
            Assert.Equal(0.0, info.ResultData.RepeatabilityError, 6);
        }
    }
}
