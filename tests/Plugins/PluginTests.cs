using Xunit;

namespace IXVOTRA.Tests.Plugins
{
    public class PluginFixture
    {
        private readonly AppDomain _Domain = AppDomain.CreateDomain("Plugins", null, AppDomain.CurrentDomain.SetupInformation);

        public PluginSession Session { get; }

        public PluginFixture()
        {
            Session = (PluginSession)_Domain.CreateInstanceAndUnwrap(typeof(PluginSession).Assembly.FullName, typeof(PluginSession).FullName);
            Session.Start();
        }
    }

    /// <summary>Each plug-in chosen by its name in the shipped instruction list answers one command of its own from the backend's data.</summary>
    public class PluginTests : IClassFixture<PluginFixture>
    {
        private readonly PluginSession _Session;

        public PluginTests(PluginFixture fixture) => _Session = fixture.Session;

        [Fact]
        public void DpiAnswersAnEmptyLineWithItsStatusEndedByCrLf()
        {
            // N0: pressure, local, R0, scale 0, data select 0, status @05, then terminator E0 (CR LF) and the line's own LF.
            Assert.Equal("  12.345LOCR0S0D0@05\r\n\n", _Session.Ask("DPI520", "\n"));
        }

        // N8 ends with the tare, signed once by its B field.
        [Fact]
        public void DpiN8SignsANegativeTareOnce()
        {
            _Session.Ask("DPI520", "N8\n");
            try
            {
                Assert.EndsWith("T0B-1.500000\r\n\n", _Session.Ask("DPI520", "\n"));
            }
            finally
            {
                _Session.Ask("DPI520", "N0\n");
            }
        }

        [Fact]
        public void PaceAnswersThePressureQueryWithItsHeaderEndedByCrLf()
        {
            Assert.Equal(":SENS:PRES 12.345\r\n", _Session.Ask("PACE5000/6000", ":SENS:PRES?\r\n"));
        }

        [Fact]
        public void PaceNamesTheLiveDataUnitByItsId()
        {
            // The live data carries PressureUnit.kPa.Id; PACE's unit table names that id KPA.
            Assert.Equal(":UNIT:PRES KPA\r\n", _Session.Ask("PACE5000/6000", ":UNIT?\r\n"));
        }

        [Fact]
        public void TelroRelAnswersTheUnitQueryWithItsHeaderAndUnitName()
        {
            Assert.Equal(":UNIT:PRES kPa\r\n", _Session.Ask("Telveria780", "UNIT?\r\n"));
        }

        [Fact]
        public void CpcChosenAsCpc8000IdentifiesAsCpc8000()
        {
            Assert.Equal($"VALRAREN,CPC8000,{PluginSession.SN},1.2.3\r\n", _Session.Ask("CPC8000", "Id?\r\n"));
        }
    }
}
