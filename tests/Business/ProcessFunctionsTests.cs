/*
 * Feeds two pressure process functions timed samples and checks their output. Stability must hold
 * over its whole configured time before it reports stable, and the Delta Filter averages small
 * changes but lets large steps through.
 */
using System;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;
using Xunit;

namespace IXVOTRA.Tests.Business
{
    public class ProcessFunctionsTests
    {
        static readonly DateTime T0 = new DateTime(2024, 1, 1);

        [Fact]
        public void Stability_IsJudgedOverTheWholeDwellTime()
        {
            var stability = new Stability(PressureUnit.kPa);
            stability.SetConfig(StabilityType.First_Order, 0.5, 10);
            // Readings swing 0.3 either side of 100 once a second from t=0 to t=9, which covers
            // only 9 s, so the test expects no stable verdict yet.
            for (int s = 0; s < 10; s++)
                stability.Execute(100 + (s % 2 == 0 ? 0.3 : -0.3), T0.AddSeconds(s));
            Assert.False(stability.IsStabled);
            Assert.False(stability.IsTargetArrived(100));

            stability.Execute(100, T0.AddSeconds(10));
            Assert.True(stability.IsStabled);
            Assert.True(stability.IsTargetArrived(100));
            Assert.False(stability.IsTargetArrived(100, 0.2));
            Assert.False(stability.IsTargetArrived(200));

            // One off-target reading of 101 after settling is expected to clear IsStabled at once.
            stability.Execute(101, T0.AddSeconds(11));
            Assert.False(stability.IsStabled);
        }

        [Fact]
        public void Filter_AveragesWithinMaxDeltaAndPassesLargerSteps()
        {
            var filter = new Filter(null, PressureUnit.kPa);
            filter.SetConfig(FilterType.Delta, 1, 1, 2);
            Assert.Equal(10.0, filter.Execute(10.0, T0), 6);
            // 10.4 is 0.4 from the last output, which is a small step, so it is averaged with 10
            // to give 10.2. The step to 15 after it is 4.8 and passes unchanged.
            Assert.Equal(10.2, filter.Execute(10.4, T0.AddSeconds(0.5)), 6);
            Assert.Equal(15.0, filter.Execute(15.0, T0.AddSeconds(1)), 6);
            Assert.Equal(15.1, filter.Execute(15.2, T0.AddSeconds(1.5)), 6);
        }
    }
}
