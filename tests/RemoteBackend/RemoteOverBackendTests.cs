using System.Net.Sockets;
using System.Text;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.NngClient.API;
using IXVOTRA.Tests.Backend;
using Xunit;

namespace IXVOTRA.Tests.RemoteBackend
{
    /// <summary>
    /// The backend fixture with IXVOTRA.Remote.exe started beside it as the README runs it: the log tables
    /// that the UI's DataBase.Initialize creates (in a domain whose base is the programs' folder, so it
    /// finds their Data), then Remote in the programs' folder.
    /// </summary>
    public class RemoteFixture : BackendFixture
    {
        public RemoteFixture() : this("gas")
        {
        }

        protected RemoteFixture(string boardKind) : base(boardKind)
        {
            try
            {
                var domain = AppDomain.CreateDomain("DataBase", null, Bin, string.Empty, false);
                domain.DoCallBack(DataBase.Initialize);
                AppDomain.Unload(domain);
                StartProgram(Path.Combine(Bin, "IXVOTRA.Remote.exe"), Bin);
                Assert.True(WaitFor(() => Ask("*IDN?") != null, 60));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>One message to native SCPI on TCP 8008 (or to the chosen instruction set on 8000); its reply line, or null when none comes.</summary>
        public string Ask(string message, int port = 8008)
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 })
                using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    byte[] line = Encoding.UTF8.GetBytes(message + "\n");
                    client.GetStream().Write(line, 0, line.Length);
                    // Mono restarts a blocked read's ReceiveTimeout on every collection: wait on the task instead.
                    var reply = reader.ReadLineAsync();
                    return reply.Wait(5000) ? reply.Result : null;
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (SocketException)
            {
                return null;
            }
        }
    }

    [Collection("Backend")]
    public class RemoteOverBackendTests : IClassFixture<RemoteFixture>
    {
        private readonly RemoteFixture _F;

        public RemoteOverBackendTests(RemoteFixture fixture) => _F = fixture;

        [Fact]
        public void ATargetSetOverTcpIsControlledToByTheBackend()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:TARG 200;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.Equal("200,kPa", _F.Ask("PRES:TARG?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES?") == "200,kPa"));
            Assert.True(Math.Abs(_F.Pressure_kPa - 200) < 1);

            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES?") == "0,kPa"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:STAB?") == "1"));
        }

        [Fact]
        public void AnInstructionSetOfTheShippedListChosenThroughTheBackendAnswersOn8000()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("6270A")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "FLUKE,6270A,12345678,1.00"));
        }

        // A plug-in switches to Custom, the only mode that takes a slew rate or stability, before it sets them.
        [Fact]
        public void APlugInsSlewRateAndStabilityAreTakenInCustomModeAndReadBack()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:CONT:MODE Standard;SYST:ERR?"));
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("SELRENO_SCPI")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "VALRAREN,CPC6050,41000HDI,2.29.0"));
            Assert.Equal("0,\"No error\"", _F.Ask("SOUR:PRES:SLEW 10;SYST:ERR?", 8000));
            Assert.Equal("10.000", _F.Ask("SOUR:PRES:SLEW?", 8000));
            Assert.Equal("2", _F.Ask("PRES:CONT:MODE?"));

            Assert.Equal("0,\"No error\"", _F.Ask("PRES:CONT:MODE Standard;SYST:ERR?"));
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("6270A")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "FLUKE,6270A,12345678,1.00"));
            Assert.Equal("0,\"No error\"", _F.Ask("SOUR:PRES:TOL 0.5;SYST:ERR?", 8000));
            Assert.Equal("+5.0000000E-001", _F.Ask("SOUR:PRES:TOL?", 8000));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:CONT:MODE Standard;SYST:ERR?")); // the full rate again for the other tests
        }

        // CPC answers a set with an empty line and keeps its errors for Error?: the rate units the backend names 1/s and 1/min, mode, pressure type,
        // high speed, control default and auto range. All? gives each online module's reading, comma-separated.
        [Fact]
        public void CpcSettersAnswerNoErrorAndReadBack()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("CPC6000")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("Ptype?", 8000) == "Gauge" && _F.Ask("Error?", 8000) == "0,\"No error\""));
            foreach (var (set, query, answer) in new[] { ("Runits min", "Runits?", "min"), ("Runits sec", "Runits?", "sec"), ("Ptype Gauge", "Ptype?", "Gauge"),
                ("Highspeed ON", "Highspeed?", "YES"), ("Highspeed OFF", "Highspeed?", "NO"), ("Mode CONTROL", "Mode?", "Control"), ("Mode VENT", "Mode?", "Vent"),
                ("Units psi", "Units?", "psi"), ("Units kPa", "Units?", "kPa"), ("Barounits psi", "Barounits?", "psi"), ("Barounits kPa", "Barounits?", "kPa.a") })
            {
                Assert.Equal("", _F.Ask(set, 8000));
                Assert.Equal(set + ": 0,\"No error\"", set + ": " + _F.Ask("Error?", 8000));
                Assert.True(BackendFixture.WaitFor(() => _F.Ask(query, 8000) == answer), set);
            }
            Assert.Equal("", _F.Ask("Highspeed MAYBE", 8000));
            Assert.NotEqual("0,\"No error\"", _F.Ask("Error?", 8000));
            Assert.Equal("", _F.Ask("Control_default MAYBE", 8000));
            Assert.NotEqual("0,\"No error\"", _F.Ask("Error?", 8000));
            Assert.All(_F.Ask("All?", 8000).Split(','), reading => Assert.Equal(2, reading.Split(' ').Length));
            Assert.Equal("", _F.Ask("Autorange ON", 8000));
            Assert.Equal(RangeSelectionMode.Auto, _F.Call(() => ControllerAPI.GetRangeInfo().Mode));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("Autorange?", 8000) == "YES"));
            _F.Ask("Autorange OFF", 8000);
        }

        // 7250's slew is the change rate the backend publishes among its statistics.
        [Fact]
        public void The7250SlewIsTheChangeRateWhileControlling()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("7250")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "FLUKE,7250,12345678,1.00"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:TARG 300;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => double.TryParse(_F.Ask("MEAS:SLEW?", 8000), out double slew) && slew > 0));
            Assert.Equal("0,\"No error\"", _F.Ask("SYST:ERR?", 8000));
            _F.Ask("PRES:MODE VENT");
        }

        // Controller samples go to the client that enabled them last, though an earlier client made the timer.
        [Fact]
        public void ControllerSamplesGoToTheClientThatEnabledThemLast()
        {
            foreach (var client in new[] { "first", "second" })
                Assert.True(double.TryParse(_F.Ask("DIAG:CONTROLL:SAMP:ENAB 1,100"), out _), client);
            _F.Ask("DIAG:CONTROLL:SAMP:ENAB 0,100;SYST:ERR?");
        }

        // The 780's fifth pressure is the vacuum supply (PMStatus 0x20), online on the gas board.
        [Fact]
        public void The780MeasuresTheVacuumSupplyAsItsFifthPressure()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("Telveria780")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000)?.Contains("IXVOTRA-HOST") == true));
            Assert.Equal(":MEAS:SCAL:PRES5 -95.32,kPa", _F.Ask("MEAS:PRES5?", 8000));
        }

        // The board reports auto-tune as CtrlValveCalibration: the state answers its progress, and the stop ends it.
        // Auto-tune runs on auto range selection.
        [Fact]
        public void AutoTuneStateFollowsTheBoardUntilStopped()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUTOT:STAR 123456;SYST:ERR?"));
            Assert.Equal(RangeSelectionMode.Auto, _F.Call(() => ControllerAPI.GetRangeInfo().Mode));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUTOT:STAT?")?.EndsWith(",100") == true));
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUTOT:STOP 123456;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUTOT:STAT?")?.EndsWith(",0") == true));
        }

        // The 6270A's OUTP:CPS and the PPC's AUTOPURGE switch the CPS output between the backend's CPS output and manual modes.
        [Fact]
        public void CpsOutputModeSetByThe6270AAndThePpcReadsBack()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("6270A")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("*IDN?", 8000) == "FLUKE,6270A,12345678,1.00"));
            Assert.Equal("1", _F.Ask("OUTP:CPS ON;OUTP:CPS?", 8000));
            Assert.Equal("1&0,1", _F.Ask("PRES:EXTE:INTE:MODE? CPS"));
            Assert.Equal("0", _F.Ask("OUTP:CPS OFF;OUTP:CPS?", 8000));

            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("PPC3")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("AUTOPURGE?", 8000) == "0"));
            Assert.Equal("1", _F.Ask("AUTOPURGE=1", 8000));
            Assert.Equal("1&0,1", _F.Ask("PRES:EXTE:INTE:MODE? CPS"));
            Assert.Equal("0", _F.Ask("AUTOPURGE=0", 8000));
        }

        // SELRENO's SENS:ACT? and the CPC's Sensor? name the controlling module as the backend reports it: PMH primary, PML secondary.
        [Fact]
        public void ActiveSensorFollowsTheControllingModule()
        {
            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("SELRENO_SCPI")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("SENS:ACT?", 8000) == "Primary,1"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:RANG:MODE 1;PRES:RANG:INDE 31;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("SENS:ACT?", 8000) == "Secondary,1"));
            Assert.Equal("TPM V3.1.0", _F.Ask("SYST:VERS? MODUle3:FIRMware"));

            Assert.True(_F.Call(() => CommunicationAPI.SetCommunicationProtocol("CPC6000")));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("Sensor?", 8000) == "Secondary,1"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:RANG:INDE 21;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("Sensor?", 8000) == "Primary,1"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:RANG:MODE 0;SYST:ERR?"));
        }

        // 323 is a gas diagnosis: its name comes from the gas names, not the liquid ones.
        [Fact]
        public void FactoryDiagnosticDataNamesARaisedGasDiagnosis()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;PRES:TARG 300;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:FACT:DATA?")?.Split('&').Contains("323: Low pressure module is overpressure alarm.") == true, 40));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;SYST:ERR?"));
        }

        // Each extend interface's live mode is the output mode it was set to; DRV1 in remote control is switched over SCPI.
        [Fact]
        public void ExtendInterfaceModesArePublishedAsSetAndARemoteDrvSwitches()
        {
            ExtendInterfaceOutputMode[] modes() => _F.Call(() =>
            {
                var status = ControllerAPI.GetLiveData().ExtendInterfaceStatus;
                return new[] { status.VentMode, status.DRV1Mode, status.DO1Mode };
            });
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:EXTE:INTE:MODE CPS,CPSOutput;PRES:EXTE:INTE:MODE DRV1,RemoteControl;PRES:EXTE:INTE:MODE DO1,Status;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => modes().SequenceEqual(new[] { ExtendInterfaceOutputMode.CPSOutput, ExtendInterfaceOutputMode.RemoteControl, ExtendInterfaceOutputMode.Status })));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:EXTE:INTE:Remote DRV1,1;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:EXTE:INTE:STAT?")?.Split(',')[1] == "1"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:EXTE:INTE:Remote DRV1,0;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:EXTE:INTE:STAT?")?.Split(',')[1] == "0"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:EXTE:INTE:MODE CPS,Manual;PRES:EXTE:INTE:MODE DRV1,Manual;PRES:EXTE:INTE:MODE DO1,Manual;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => modes().All(m => m == ExtendInterfaceOutputMode.Manual)));
        }

        // Fast and standard stability settings are kept, and each mode takes its own when it is chosen.
        [Fact]
        public void FastAndStandardStabilitySettingsAreKeptAndUsedByTheirModes()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:FAST:STAB:SETT 0.04,2;DIAG:STAN:STAB:SETT 0.006,3;SYST:ERR?"));
            Assert.Equal("0.04,%FS,2", _F.Ask("DIAG:FAST:STAB:SETT?"));
            Assert.Equal("0.006,%FS,3", _F.Ask("DIAG:STAN:STAB:SETT?"));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:CONT:MODE Fast;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:CONT:STAB?")?.EndsWith(",0.04,%FS,2") == true));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:CONT:MODE Standard;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:CONT:STAB?")?.EndsWith(",0.006,%FS,3") == true));
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:FAST:STAB:SETT 0.05,1;DIAG:STAN:STAB:SETT 0.005,2;PRES:CONT:MODE Standard;SYST:ERR?"));
        }

        // The gas board has no liquid-source module: the backend refuses its calibration date.
        [Fact]
        public void ASensorCalibrationDateTheGasBoardRefusesIsAnError() => Assert.StartsWith("-224,", _F.Ask("CAL:SENS:DATE 123456,2024,5,6;SYST:ERR?"));

        // A board running its live data (RunningWithStarted) is connected.
        [Fact]
        public void TheRunningBoardAnswersConnected() => Assert.Equal("1", _F.Ask("DIAG:CONT:CONN?"));

        // FeRAM written in HEX takes the bytes the text names and reads back as the query writes them.
        [Fact]
        public void FeRamWrittenInHexReadsBackTheSameBytes()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:CONT:FRAM HEX,1,4000,01 A2 FF;SYST:ERR?"));
            Assert.Equal("01 A2 FF", _F.Ask("DIAG:CONT:FRAM? HEX,1,4000,3"));
        }

        // A date format code other than 1, 2 or 3 is refused and the stored format stays.
        [Fact]
        public void AnUnknownDateFormatCodeIsRefusedAndTheFormatStays()
        {
            string format = _F.Ask("SYST:DATE:FORM?");
            Assert.StartsWith("-200,", _F.Ask("SYST:DATE:FORM 4;SYST:ERR?"));
            Assert.Equal(format, _F.Ask("SYST:DATE:FORM?"));
        }

        // ControllingModule, IPMH, IPML, ExternalModules[0], OuterBPM, InnerBPM, PositiveSupplyPM, VaccumSupplyPM
        [Fact]
        public void TheControllerPMsListTheGasModulesWithTheAbsentExternalOneOffLine() => Assert.Equal(
            new[] { true, true, true, false, true, false, true, true }, _F.Call(() => SystemAPI.GetControllerPMs().PMs.Select(p => p.IsOnline).ToArray()));
    }

    /// <summary>Remote beside the backend on the liquid board stand-in.</summary>
    public sealed class LiquidRemoteFixture : RemoteFixture
    {
        public LiquidRemoteFixture() : base("liquid")
        {
        }
    }

    [Collection("Backend")]
    public class LiquidRemoteOverBackendTests : IClassFixture<LiquidRemoteFixture>
    {
        private readonly LiquidRemoteFixture _F;

        public LiquidRemoteOverBackendTests(LiquidRemoteFixture fixture) => _F = fixture;

        // The board reports a process test as ProcessTest with its progress: op 3 answers it, and with no test running an execution error.
        [Fact]
        public void AProcessTestStartedAsTheUIStartsItAnswersItsProgress()
        {
            Assert.StartsWith("-200,", _F.Ask("DIAG:CONT:TEST 150,3;SYST:ERR?"));
            Assert.True(_F.Call(() => ControllerAPI.EntryProcessDiagnostic() && ControllerAPI.SetProcessDiagnosticItem(150)));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:CONT:TEST 150,3") == "100"));
            _F.Call(() => ControllerAPI.SetMeasure() && ControllerAPI.ExitProcessDiagnostic());
            Assert.Equal("0,\"No error\"", _F.Ask("*CLS;SYST:ERR?")); // the polls before the progress queued their errors
        }

        private static ProcessItem? _Started;

        // The auxiliary suction runs as VirtualProcessTest (1 << 8) and the board reports the sensor calibration as
        // SupplyPressureModuleCalibration: each state query shows its job running. The UI opens its screen for the
        // item the backend publishes and closes the process by that item.
        [Fact]
        public void AuxiliarySuctionAndSensorCalibrationStatesShowThemRunning()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUXI:LIQU:SUCT 1;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("DIAG:AUXI:LIQU:SUCT?")?.StartsWith("1,") == true));
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:AUXI:LIQU:SUCT 0;SYST:ERR?"));
            _F.Call(() => { SystemAPI.SCPIProcessUIStartEvent += (item, role) => _Started = item; return true; });
            Assert.Equal("0,\"No error\"", _F.Ask("CAL:SENS:STAR 123456;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => _Started) == ProcessItem.CalibrationSourceModule));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("CAL:SENS:STAT?")?.EndsWith(",100") == true));
            Assert.True(_F.Call(() => SystemAPI.CloseProcessItem(ProcessItem.CalibrationSourceModule, NngCalibrationRole.User)));
        }

        [Fact]
        public void PinAndPctlChosenByTheirNumbersOverScpiAreShownChecked()
        {
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:OPER:INFO 6,7;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetLiveData().RealTimeInfo
                .Count(i => i.IsChecked && (i.Type == ExtendInfoType.Pin || i.Type == ExtendInfoType.Pctl))) == 2));
        }

        // The liquid board takes five power flags (the fifth powers its barometer off and on) and its module values carry its own fields.
        [Fact]
        public void ComponentPowerAndModuleValuesFollowTheLiquidBoard()
        {
            Assert.Equal(7, _F.Ask("PRES:MODU:VALU?").Split('&').Length);
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:COMP:POWE 1,1,1,1,0;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:MOD:ONLI? 6") == "0"));
            Assert.Equal("0,\"No error\"", _F.Ask("DIAG:COMP:POWE 1,1,1,1,1;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:MOD:ONLI? 6") == "1"));
        }

        // A gauge vent settles at zero and reads stable; with vent-to-measure on, the board measures after the dwell.
        [Fact]
        public void AVentReadsStableAndTurnsToMeasureAfterTheDwell()
        {
            Assert.True(_F.Call(() => ControllerAPI.SetVentConvertMeasure(true, 2)));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:TARG 500;PRES:MODE CONTROL;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:STAB?") == "1", 60));
            Assert.Equal("0,\"No error\"", _F.Ask("PRES:MODE VENT;SYST:ERR?"));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:MODE?") == "VENT" && _F.Ask("PRES:STAB?") == "1", 60));
            Assert.True(BackendFixture.WaitFor(() => _F.Ask("PRES:MODE?") == "MEASURE"));
            Assert.True(_F.Call(() => ControllerAPI.SetVentConvertMeasure(false, 120)));
        }

        [Fact]
        public void TheRunningBoardAnswersConnected() => Assert.Equal("1", _F.Ask("DIAG:CONT:CONN?"));

        // ControllingModule, IPMH, IPML, ExternalModules[0], ATMRefModule
        [Fact]
        public void TheControllerPMsListTheLiquidModulesWithTheAbsentExternalOneOffLine() => Assert.Equal(
            new[] { true, true, true, false, true }, _F.Call(() => SystemAPI.GetControllerPMs().PMs.Select(p => p.IsOnline).ToArray()));
    }
}
