/*
 * Pins down the core helpers. These cover pressure and temperature unit conversion, custom units
 * and units read back from JSON, version-string parsing and ordering, and the CRC and byte-order
 * converters. Custom units are registered globally, so their test removes them in a finally and
 * confirms the id no longer resolves.
 */
using Newtonsoft.Json;
using Obdalio.Check.CRC;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Xunit;

namespace IXVOTRA.Tests.Obdalio
{
    public class UnitConversionTests
    {
        [Fact]
        public void PressureUnitsConvertThroughKPa()
        {
            Assert.Equal(100, PressureUnit.ConverttoKPa(1, PressureUnit.bar), 9);
            // 100 kPa is about 14.5038 psi, compared to 6 decimal places.
            Assert.Equal(14.503773773, PressureUnit.ConvertFromKPa(100.0, PressureUnit.psi), 6);
            // Converts between two units that are both other than kPa: 1 atm to 760 torr.
            Assert.Equal(760, Units.Convert(1, PressureUnit.atm, PressureUnit.torr), 9);
            Assert.Equal(1000, Unit.Convert(1, PressureUnit.MPa, Units.GetUnitByName("kPa")), 9);
            // Temperature conversion applies an offset as well as a factor: 100 °C gives 212 °F.
            Assert.Equal(212, Units.Convert(100, TemperatureUnit.C, TemperatureUnit.F), 9);
        }

        [Fact]
        public void CustomUnitIsFoundAndConvertsUntilRemoved()
        {
            // One kPa is 0.5 of the custom unit.
            PressureUnit.RegisterCustomUnits(new[] { new PressureUnit(-1, "User1", PressureUnit.kPa, 0.5) { IsCustomized = true } });
            try
            {
                // Once registered with id -1, the unit is found by id. 10 kPa becomes 5 of it, and
                // 2 of it become 4 kPa.
                var unit = (PressureUnit)Units.GetUnitById(-1);
                Assert.Equal(5, PressureUnit.ConvertFromKPa(10.0, unit), 9);
                Assert.Equal(4, Units.Convert(2, unit, PressureUnit.kPa), 9);
                Assert.Contains(unit, PressureUnit.Collection);
                // Custom units join Collection but not the list GetDefaultUnits(false) returns.
                Assert.DoesNotContain(unit, PressureUnit.GetDefaultUnits(false));
            }
            finally
            {
                PressureUnit.RemoveCustomUnits();
            }
            Assert.Null(Units.GetUnitById(-1));
        }

        [Fact]
        public void SavedUnitLoadsAsTheRegisteredUnit()
        {
            // Through Newtonsoft.Json, psi comes back as the same registered instance, not a copy,
            // and Unit.Empty comes back empty.
            var json = JsonConvert.SerializeObject(new[] { (Unit)PressureUnit.psi, Unit.Empty });
            var units = JsonConvert.DeserializeObject<Unit[]>(json);
            Assert.Same(PressureUnit.psi, units[0]);
            Assert.True(Unit.IsNullOrEmpty(units[1]));
        }
    }

    public class VersionTests
    {
        [Fact]
        public void VersionsCompareByNumbers()
        {
            // The text before " V" is the category, and the parts after it compare as numbers, so
            // 1.2.10 is greater than 1.2.9.5. A missing fourth part equals 0.
            var v = new XVersion("IXVOTRA-DP V1.2.10.0");
            Assert.Equal("IXVOTRA-DP", v.Category);
            Assert.Equal(1, v.Major);
            Assert.True(v > new XVersion("IXVOTRA-DP V1.2.9.5"));
            Assert.True(new XVersion("IXVOTRA-DP V1.2.10") == v);
            // An empty string yields a version that IsValid rejects.
            Assert.False(XVersion.IsValid(new XVersion("")));
        }

        [Fact]
        public void HardwareVersionSplitsTokens()
        {
            // Split at the space: the category keeps its hyphens, and the numbers after "V" are
            // separated by both "." and "_".
            var hw = new XHardwareVersion("CPPI-DOUBLE-LOW-V01-B V2.0_1_3");
            Assert.Equal("CPPI-DOUBLE-LOW-V01-B", hw.Category);
            Assert.Equal(new[] { 2, 0, 1, 3 }, hw.Tokens);
        }
    }

    public class ChecksumAndBytesTests
    {
        [Fact]
        public void Crc16CcittFalseCheckValue()
        {
            // 0x29B1 is the standard check value of CRC-16/CCITT-FALSE for the ASCII digits
            // "123456789".
            Assert.Equal(0x29B1, CRC16.CCITT_FALSE.CheckSum(System.Text.Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void FalseFlagPacksBigEndian()
        {
            // The flag picks the byte order: false packs 1.0f (0x3F800000) big-endian, true packs
            // it little-endian.
            Assert.Equal(new byte[] { 0x3F, 0x80, 0x00, 0x00 }, XBitConverter.GetBytes(1.0f, false));
            Assert.Equal(new byte[] { 0x00, 0x00, 0x80, 0x3F }, XBitConverter.GetBytes(1.0f, true));
            // Reading starts at the given offset: offset 1 skips 0xAA, leaving C0 20 00 00, which
            // is -2.5 in big-endian.
            Assert.Equal(-2.5f, XBitConverter.ToSingle(new byte[] { 0xAA, 0xC0, 0x20, 0x00, 0x00 }, 1, false));
            Assert.Equal(0x1234, XBitConverter.ToUInt16(new byte[] { 0x12, 0x34 }, 0, false));
        }
    }
}
