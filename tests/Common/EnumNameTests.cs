using System;
using System.Linq;
using IXVOTRA.Common.Enum;
using Xunit;

namespace IXVOTRA.Tests.Common
{
    public class EnumNameTests
    {
        // Callers read these enums back as text: Remote compares Measure.ToString() with "MEASURE" (030 SCPICommonCommand.PressureControl)
        // and parses ElectricalCategory's name into the cloud MeasureType (030 SCPICommonCommand.DiagnoseControl); a second name on a value
        // lets ToString return either one under Mono.
        [Fact]
        public void EveryCommonEnumValueHasOneName()
        {
            var shared = typeof(ElectricalCategory).Assembly.GetTypes()
                .Where(t => t.IsEnum && t.Namespace == "IXVOTRA.Common.Enum")
                .SelectMany(t => t.GetFields().Where(f => f.IsLiteral)
                    .GroupBy(f => Convert.ToInt64(f.GetRawConstantValue()))
                    .Where(g => g.Count() > 1)
                    .Select(g => t.Name + ": " + string.Join(" = ", g.Select(f => f.Name))))
                .ToList();

            Assert.Empty(shared);
            Assert.Equal("MEASURE", ControllerRunningStatus.Measure.ToString().ToUpper());
        }
    }
}
