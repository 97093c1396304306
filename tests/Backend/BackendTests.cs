using System.Diagnostics;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.ConfigBackup;
using IXVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Xunit;

namespace IXVOTRA.Tests.Backend
{
    /// <summary>021's clients in an AppDomain of their own (they are process-wide singletons), on ConfigDefine's addresses.</summary>
    public class BackendSession : MarshalByRefObject
    {
        /// <summary>
        /// Initializes the clients on a worker task and waits at most 60 seconds for it; on timeout
        /// this returns false while the task may still be running.
        /// </summary>
        public bool Connect() => Task.Run(() => ClientManager.InitializeSync()).Wait(60000);

        /// <summary>Runs call (a lambda that captures nothing) in this domain.</summary>
        public T Call<T>(Func<T> call) => call();
    }

    /// <summary>
    /// IXVOTRA.BLL.exe started as it is run (stubs/serial pty pair as COM3, the board stand-in, an X server of its own
    /// that outlives the backend's restart), from a copy of the test binaries three levels below a copy of config/Current,
    /// so that it reads and writes its own config and Data. Every process runs in a process group of its own,
    /// which Dispose ends.
    /// </summary>
    public class BackendFixture : IDisposable
    {
        // three levels down, so that what the backend writes to ..\..\..\Logs (ConfigDefine) stays in the fixture's folder
        private readonly string _Directory = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N"), "run", "a", "b");
        /// <summary>
        /// Every process started, in start order. Dispose uses each Id as a process group id: the
        /// program started is setsid, which gives the process a session and group of its own.
        /// </summary>
        private readonly List<Process> _Groups = new List<Process>();
        /// <summary>
        /// Proxy to the BackendSession living in the other domain; it is still null if the
        /// constructor fails before creating it.
        /// </summary>
        private readonly BackendSession _Session;
        /// <summary>
        /// Display name such as ":N", built from the number Xvfb prints; it must be set before
        /// StartProgram, which copies it into DISPLAY.
        /// </summary>
        private string _Display;

        public BackendFixture() : this("gas")
        {
        }

        /// <summary>The backend with the board stand-in of the given kind (gas or liquid).</summary>
        protected BackendFixture(string boardKind)
        {
            // A failure anywhere in setup runs Dispose before rethrowing, so processes started so
            // far are signalled and the folder is removed before the exception reaches xUnit.
            try
            {
                string bin = Bin, board = Path.Combine(_Directory, "board.tty");
                Directory.CreateDirectory(bin);
                // Only top-level .dll, .exe and .config files are copied, flat into Bin;
                // subfolders of the test output are left out.
                foreach (string file in Directory.GetFiles(TestPaths.BinDir).Where(f => new[] { ".dll", ".exe", ".config" }.Contains(Path.GetExtension(f))))
                    File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
                // The backend runs in _Directory, so it reads and writes this copy of
                // config/Current instead of the repository's.
                XDirectory.CopyDirectory(Path.Combine(TestPaths.RepoRoot, "config", "Current"), Path.Combine(_Directory, "config", "Current"));
                Start("sh", $"\"{Path.Combine(TestPaths.RepoRoot, "stubs", "serial", "ptypair.sh")}\" COM3 \"{board}\"");
                for (int i = 0; i < 100 && !File.Exists(board); i++) Thread.Sleep(50);
                Start("mono", $"\"{Path.Combine(bin, "BoardStandIn.exe")}\" \"{board}\" {boardKind}");
                // With -displayfd 1, Xvfb picks a free display and prints its number on standard
                // output once it accepts connections, which is why only this process redirects
                // output; ReadLine blocks until then.
                var xvfb = Start("Xvfb", "-displayfd 1 -nolisten tcp", redirect: true);
                _Display = ":" + xvfb.StandardOutput.ReadLine();
                // Started last, once the serial link, the board and the display exist.
                StartProgram(Path.Combine(bin, "IXVOTRA.BLL.exe"), _Directory);
                Assert.True(WaitFor(Started, 60));

                // The new domain gets the current setup information, so it loads the same test
                // assemblies, while its static client singletons stay apart from the test
                // domain's.
                var domain = AppDomain.CreateDomain("Backend", null, AppDomain.CurrentDomain.SetupInformation);
                // BackendSession derives from MarshalByRefObject, so this returns a proxy and its
                // methods run inside the new domain.
                _Session = (BackendSession)domain.CreateInstanceAndUnwrap(typeof(BackendSession).Assembly.FullName, typeof(BackendSession).FullName);
                Assert.True(_Session.Connect());
                // The lambda captures nothing, as Call requires; waits up to the default 20
                // seconds for a non-null live data record.
                Assert.True(WaitFor(() => Call(() => ControllerAPI.GetNngLiveData() != null)));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>The copied binaries: the programs' folder.</summary>
        protected string Bin => Path.Combine(_Directory, "IXVOTRABLL", "bin", "Debug");

        /// <summary>Starts a program of Bin under Mono on the fixture's X server, in a process group of its own.</summary>
        protected void StartProgram(string exe, string workingDirectory)
        {
            // setsid puts mono in a new session and process group; UseShellExecute must be false
            // for EnvironmentVariables to apply.
            var program = new ProcessStartInfo("setsid", $"mono \"{exe}\"") { UseShellExecute = false, WorkingDirectory = workingDirectory };
            program.EnvironmentVariables["DISPLAY"] = _Display;
            // Makes Mono resolve Windows-style paths (backslashes, any letter case) on the Linux
            // file system.
            program.EnvironmentVariables["MONO_IOMAP"] = "all";
            _Groups.Add(Process.Start(program));
        }

        /// <summary>
        /// Deleted by Restart so that Started reads false until the next run of the backend has
        /// written it again.
        /// </summary>
        private string LastConfig => Path.Combine(_Directory, "config", "Last");

        /// <summary>Program.InitializeController ends its first run with ConfigBackupHelper.BackupToLast.</summary>
        private bool Started() => Directory.Exists(LastConfig);

        /// <summary>
        /// file and arguments are joined into one argument string for setsid, so callers quote
        /// paths themselves; redirect is set only for Xvfb, whose first output line is read.
        /// </summary>
        private Process Start(string file, string arguments, bool redirect = false)
        {
            var process = Process.Start(new ProcessStartInfo("setsid", file + " " + arguments) { UseShellExecute = false, WorkingDirectory = _Directory, RedirectStandardOutput = redirect });
            _Groups.Add(process);
            return process;
        }

        /// <summary>
        /// The delegate and its result cross the domain boundary, so tests return strings, numbers,
        /// booleans and arrays of them from their lambdas.
        /// </summary>
        public T Call<T>(Func<T> call) => _Session.Call(call);

        /// <summary>
        /// One remote call per read; tests compare the live record's Value with kPa figures.
        /// </summary>
        public double Pressure_kPa => Call(() => ControllerAPI.GetNngLiveData().Value);

        /// <summary>Makes the call after which the backend restarts itself, and waits until the new one has started.</summary>
        public void Restart(Func<bool> call)
        {
            // Without this delete, the old backend's config/Last would satisfy Started at once,
            // before any restart.
            Directory.Delete(LastConfig, true);
            // 021 reads the reply's model, and the backend exits before it replies: that model is null.
            Assert.Throws<NullReferenceException>(() => Call(call));
            Assert.True(WaitFor(Started, 60));
        }

        /// <summary>
        /// Polls every 100 ms until seconds have passed, then checks once more, so a condition that
        /// turns true at the deadline still counts; with seconds 0 it is checked exactly once.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, double seconds = 20)
        {
            for (var watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < seconds; Thread.Sleep(100))
                if (condition()) return true;
            return condition();
        }

        public void Dispose()
        {
            foreach (var group in Enumerable.Reverse(_Groups))
            {
                // The negative id after "--" makes kill signal the whole group, mono and any
                // children included; then waits up to 10 seconds for the group leader to exit.
                Process.Start("kill", $"-TERM -- -{group.Id}").WaitForExit();
                group.WaitForExit(10000);
            }
            // Three levels up is the backend-GUID root, so the Logs folder written next to run
            // goes too.
            Directory.Delete(Path.Combine(_Directory, "..", "..", ".."), true);
        }
    }

    /// <summary>The backend's ports are fixed (6001/6002/6061/6063): its tests run when no other test runs.</summary>
    [CollectionDefinition("Backend", DisableParallelization = true)]
    public class BackendCollection
    {
    }

    /// <summary>Each group of the running backend's NNG handlers, called through 021 against the gas board stand-in.</summary>
    [Collection("Backend")]
    public class BackendTests : IClassFixture<BackendFixture>
    {
        /// <summary>
        /// One backend serves every test of the class, so tests vent or restore what they set
        /// before ending.
        /// </summary>
        private readonly BackendFixture _F;

        public BackendTests(BackendFixture fixture) => _F = fixture;

        [Fact]
        public void ControlTakesTheLivePressureToTheTargetAndVentingBackToZero()
        {
            // Target of 200 kPa gauge; the next line then starts control toward it.
            Assert.True(_F.Call(() => ControllerAPI.SetTarget(200, PressureUnit.kPa.Id, PressureType.Gauge).IsSuccess));
            Assert.True(_F.Call(() => ControllerAPI.SetControl().IsSuccess));
            // Within 1 kPa of 200 before the default 20 seconds pass.
            Assert.True(BackendFixture.WaitFor(() => Math.Abs(_F.Pressure_kPa - 200) < 1));

            // SetVent returns a plain bool here, not a result model.
            Assert.True(_F.Call(() => ControllerAPI.SetVent()));
            Assert.True(BackendFixture.WaitFor(() => Math.Abs(_F.Pressure_kPa) < 1));
        }

        [Fact]
        public void AValueStepMovesTheTargetByTheStep()
        {
            // A unit id that names no unit must be refused before any step is configured.
            Assert.False(_F.Call(() => ControllerAPI.SetValueStepModeStep(50, 987654)));
            // All steps run in one remote call, back to back: target 100 plus a step of 50 gives
            // 150, and two steps back give 50.
            var targets = _F.Call(() =>
            {
                ControllerAPI.SetManualStepMode(StepMode.Value);
                ControllerAPI.SetValueStepModeStep(50, PressureUnit.kPa.Id);
                ControllerAPI.SetTarget(100, PressureUnit.kPa.Id, PressureType.Gauge);
                ControllerAPI.SetMoveToTheNext();
                string next = ControllerAPI.GetTargetInfo().TargetValueText;
                ControllerAPI.SetMoveToThePrevious();
                ControllerAPI.SetMoveToThePrevious();
                return new[] { next, ControllerAPI.GetTargetInfo().TargetValueText };
            });
            Assert.Equal(new[] { "150", "50" }, targets);
            _F.Call(() => ControllerAPI.SetVent());
        }

        [Fact]
        public void AGaugeAutoStepControlsToItsPointsInTurn()
        {
            // Four points from 30 to 120 kPa are spaced (120 - 30) / (4 - 1) = 30 apart, giving
            // 30, 60, 90 and 120.
            var targets = _F.Call(() =>
            {
                var option = APPAPI.GetAutoStepOption().AutoStepOption;
                option.StepMode = StepMode.Point;
                option.PointCount = 4;
                option.RangeLower = 30;
                option.RangeUpper = 120;
                option.PUnitId = PressureUnit.kPa.Id;
                option.DwellTimeSeconds = 600;
                // last starts as the target before auto step, so the first point counts only once
                // the target text changes.
                string last = ControllerAPI.GetTargetInfo().TargetValueText;
                var seen = new List<string>();
                // Each pass waits up to 20 seconds for a target text different from the previous
                // one, records it, then calls AutoStepNext; it stops after four points or when no
                // change comes, and stays empty if entering or starting fails.
                if (APPAPI.EnterAutoStep() && APPAPI.SetAutoStepOption(option) && APPAPI.AutoStepStart().IsSuccess)
                    for (; seen.Count < 4 && BackendFixture.WaitFor(() => ControllerAPI.GetTargetInfo().TargetValueText != last); APPAPI.AutoStepNext())
                        seen.Add(last = ControllerAPI.GetTargetInfo().TargetValueText);
                // Runs whether or not the loop ran, so the shared backend leaves auto step.
                APPAPI.AutoStepStop();
                APPAPI.ExitAutoStep();
                return seen.ToArray();
            });
            Assert.Equal(new[] { "30", "60", "90", "120" }, targets);
            _F.Call(() => ControllerAPI.SetVent());
        }

        [Fact]
        public void ASwitchTestDrivesThePressureIntoItsLimitsUntilStopped()
        {
            // Lower and upper limits of 100 and 300 kPa; the stop call below is given the same
            // pair.
            Assert.True(_F.Call(() => APPAPI.PressureSwitchTestStart(100, 300)));
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData().ControlStatus) == ControllerRunningStatus.SwitchTest));
            // The pressure must reach at least the lower limit of 100 kPa while the switch test
            // runs.
            Assert.True(BackendFixture.WaitFor(() => _F.Pressure_kPa >= 100));

            Assert.True(_F.Call(() => APPAPI.PressureSwitchTestStop(100, 300)));
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData().ControlStatus) != ControllerRunningStatus.SwitchTest));
            _F.Call(() => ControllerAPI.SetVent());
        }

        [Fact]
        public void AControlSlewRateIsTakenOnlyInCustomMode()
        {
            // In Standard mode a slew rate of 40 kPa per second is refused; in Custom mode the
            // same call is taken and reads back as 40.
            Assert.True(_F.Call(() => ControllerAPI.SetControllerMode(ControlWorkingPattern.Standard)));
            Assert.False(_F.Call(() => ControllerAPI.SetSlewRate(1, 40, PressureUnit.kPa.Id, RateUnit._1_s.Id)));

            Assert.True(_F.Call(() => ControllerAPI.SetControllerMode(ControlWorkingPattern.Custom)));
            Assert.True(_F.Call(() => ControllerAPI.SetSlewRate(1, 40, PressureUnit.kPa.Id, RateUnit._1_s.Id)));
            Assert.Equal(40, _F.Call(() => ControllerAPI.GetControlSetupInfo().ControlSlewRate.SlewRateValuePerSecond));
        }

        [Fact]
        public void AStayCurrentSetPointStrategyTakesTheTargetWithoutStartingControl()
        {
            // Switches the strategy, then waits for any control from earlier tests to end so the
            // check below starts from a non-control state.
            Assert.True(_F.Call(() => ControllerAPI.SetSetPointStrategy(SetPointStrategy.StayCurrent)));
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData().ControlStatus) != ControllerRunningStatus.Control));
            Assert.True(_F.Call(() => ControllerAPI.SetTarget(150, PressureUnit.kPa.Id, PressureType.Gauge, true).IsSuccess));
            // Control must not start within 3 seconds of the target being taken: WaitFor returning
            // false is the pass.
            Assert.False(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData().ControlStatus) == ControllerRunningStatus.Control, 3));
            Assert.Equal("150", _F.Call(() => ControllerAPI.GetTargetInfo().TargetValueText));
            // Puts back the SetControl strategy for the other tests on the shared backend.
            _F.Call(() => ControllerAPI.SetSetPointStrategy(SetPointStrategy.SetControl));
        }

        // The low module's item: auto range selection gives it the setpoint range of the high module too.
        [Fact]
        public void TheAutoRangeSetpointRangeOfTheLowModuleReachesTheHighModule()
        {
            // For Manual, then Auto, takes the first range of the PML module and asks both the
            // supply ability and the auto step points for their upper bound, rounded; SelectMany
            // yields manual URV, manual upper, auto URV, auto upper in that order.
            var upper = _F.Call(() => new[] { RangeSelectionMode.Manual, RangeSelectionMode.Auto }.SelectMany(mode =>
            {
                int low = ControllerAPI.GetRangeInfo().Modules.Single(m => m.BoardPMType == BoardPMType.PML).Ranges[0].ControlRangeIndex;
                return new[] { ControllerAPI.GetCalculatePressureSupplyAbility(PressureUnit.kPa.Id, PressureType.Gauge, mode, low).URV,
                    APPAPI.GetCalculateAutoStepPoints(mode, low, StepMode.Point, 1, 0, 1e6, PressureUnit.kPa.Id).ControlRangeUpper };
            }).Select(v => Math.Round(v)).ToArray());
            // Both manual figures are 210; both auto figures are 2100.
            Assert.Equal(new double[] { 210, 210, 2100, 2100 }, upper);
        }

        // As the range menu does: manual mode, then a range of the other module, which becomes the controlling range.
        [Fact]
        public void AManualRangeOfTheOtherModuleBecomesTheControllingRange()
        {
            Assert.True(_F.Call(() =>
            {
                // Control range index of the first selected range across all modules, or null when
                // none is selected.
                int? Selected() => ControllerAPI.GetRangeInfo().Modules.SelectMany(m => m.Ranges).FirstOrDefault(r => r.IsSelected)?.ControlRangeIndex;
                var mode = ControllerAPI.GetLiveData().RangeSelectionMode;
                // other is the first range of the first module that has ranges and none of them
                // selected.
                int old = Selected().Value, other = ControllerAPI.GetRangeInfo().Modules.First(m => m.Ranges.Count > 0 && !m.Ranges.Any(r => r.IsSelected)).Ranges[0].ControlRangeIndex;
                // The && chain stops at the first refusal; the switch is given up to 60 seconds to
                // show as selected.
                bool taken = ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.Manual) && ControllerAPI.SetRangeSelectedIndex(other) && BackendFixture.WaitFor(() => Selected() == other, 60);
                // The old range and mode are put back whether or not the switch was taken, and
                // only then is taken returned.
                ControllerAPI.SetRangeSelectedIndex(old);
                BackendFixture.WaitFor(() => Selected() == old, 60);
                ControllerAPI.SetRangeSelectionMode(mode);
                return taken;
            }));
        }

        [Fact]
        public void AVolumeThatIsNotFixedReadsAsNotFixedOnTheParameterPage()
        {
            // Reads not fixed before the volume option is set and again after setting it to not
            // fixed with 20.
            Assert.False(_F.Call(() => ControllerAPI.GetParameterSetting().MftParameterSetting.VolumeTypeIsFixed));
            Assert.True(_F.Call(() => ControllerAPI.SetVolumeOption(false, 20)));
            Assert.False(_F.Call(() => ControllerAPI.GetParameterSetting().MftParameterSetting.VolumeTypeIsFixed));
        }

        [Fact]
        public void ASubmittedCalibrationIsReadBackFromTheModule()
        {
            var result = _F.Call(() =>
            {
                int pm = ModuleAPI.GetCalibrationPMs().Modules[0].ModuleIndex;
                // Builds one point of a two-point user calibration for module pm; values become
                // text with ToString and are read back with double.Parse, both in the current
                // culture.
                NngWritePoint Point(int index, double reference, double reading) => new NngWritePoint
                {
                    ModuleIndex = pm, Role = CalibrationRole.User, PointsCount = 2, PointIndex = index, RefValue = reference.ToString(), CalValue = reading.ToString(),
                };
                // The chain stops at the first refused step; the submitted date text must come
                // back unchanged from ReadCalPointList.
                bool written = ModuleAPI.CalStart(pm, CalibrationRole.User, false) && ModuleAPI.WriteCalPoint(Point(1, 0, 0.5))
                    && ModuleAPI.WriteCalPoint(Point(2, 1000, 1001)) && ModuleAPI.CalSubmitWithDate(pm, CalibrationRole.User, "2026-01-02");
                var list = ModuleAPI.ReadCalPointList(pm, CalibrationRole.User);
                // Flattens each point to reference then reading, so the two points give 0, 0.5,
                // 1000, 1001.
                return (written, list.CalDate, list.PointList.SelectMany(p => new[] { double.Parse(p.RefValue), double.Parse(p.CalValue) }).ToArray());
            });
            Assert.True(result.written);
            Assert.Equal("2026-01-02", result.CalDate);
            Assert.Equal(new[] { 0, 0.5, 1000, 1001 }, result.Item3);
        }

        [Fact]
        public void AnUnauthorizedExpiryDateAsksForThePasswordOnceItHasPassed()
        {
            var answers = _F.Call(() =>
            {
                // Read before anything changes, while authorization is disabled.
                bool disabled = SystemAPI.IsNeedAuthorizationPassword();
                var info = SystemAPI.ReadAuthorizationInfo();
                info.Enabled = true;
                info.Index = 1;
                // The first entry is unauthorized and expires tomorrow: no password yet, but a
                // prompt; moved to two days ago, the password is needed.
                info.AuthorizedList[0] = false;
                info.AuthorizedDates[0] = DateTime.Today.AddDays(1);
                SystemAPI.SetAuthorizationInfo(info);
                bool coming = SystemAPI.IsNeedAuthorizationPassword(), prompt = SystemAPI.IsNeedAuthorizationPrompt();
                info.AuthorizedDates[0] = DateTime.Today.AddDays(-2);
                SystemAPI.SetAuthorizationInfo(info);
                return new[] { disabled, coming, prompt, SystemAPI.IsNeedAuthorizationPassword() };
            });
            Assert.Equal(new[] { false, false, true, true }, answers);
        }

        // With the controlling module off line its pressure is NaN: live data goes on, showing the modules off line.
        [Fact]
        public void LiveDataGoesOnWhileTheInternalModulesArePoweredOff()
        {
            // The module status byte while all components are powered, compared below to detect
            // off and back on.
            byte on = _F.Call(() => ControllerAPI.GetNngLiveData().PMStatus);
            // Powers off the third of four components only.
            Assert.True(_F.Call(() => SystemAPI.SetComponentPowerStatus(new List<bool> { true, true, false, true })));
            bool off = BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData().PMStatus) != on && double.IsNaN(_F.Pressure_kPa));
            // Power is restored before off is asserted, so a failed wait does not leave the
            // modules off for later tests.
            Assert.True(_F.Call(() => SystemAPI.SetComponentPowerStatus(new List<bool> { true, true, true, true })));
            Assert.True(off);
            // Both the status byte and a non-NaN pressure must be back within 60 seconds.
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetNngLiveData().PMStatus) == on && !double.IsNaN(_F.Pressure_kPa), 60));
        }

        // A sealed-gauge vent pressure given in psi has its 100 kPa taken off in kPa: 105 kPa is kept as 5 kPa.
        [Fact]
        public void ASealedGaugeVentPressureInPsiIsKeptWithTheHundredKPaTakenOffInKPa()
        {
            Assert.True(_F.Call(() => ControllerAPI.SetVentPressure(PressureUnit.ConvertFromKPa(105, PressureUnit.psi), PressureUnit.psi.Id, PressureType.SealedGauge)));
            // Rounding to 3 decimals absorbs the error of converting 105 kPa to psi and back.
            Assert.Equal(5, _F.Call(() => Math.Round(ControllerAPI.GetControlSetupInfo().VentPressure.VentPressureValue, 3)));
        }

        [Fact]
        public void ARestoredBackupBringsItsSettingsBackAfterTheRestart()
        {
            // Backs up a vent pressure of 3 kPa, then changes it to 5, so only the restore can
            // bring 3 back.
            Assert.True(_F.Call(() => ControllerAPI.SetVentPressure(3, PressureUnit.kPa.Id, PressureType.Gauge)));
            Assert.True(_F.Call(() => ConfigurationManagementAPI.ConfigBackup(new NngConfigBackup { Name = "BackendTests", Role = PasswordRole.User })));
            Assert.True(_F.Call(() => ControllerAPI.SetVentPressure(5, PressureUnit.kPa.Id, PressureType.Gauge)));

            _F.Restart(() => ConfigurationManagementAPI.ConfigRestore(new NngConfigBackup { Name = "BackendTests", Role = PasswordRole.User }));
            // The null-conditional covers replies while the restarted backend is still coming up;
            // waits up to 20 seconds for 3.
            Assert.True(BackendFixture.WaitFor(() => _F.Call(() => ControllerAPI.GetControlSetupInfo()?.VentPressure.VentPressureValue) == 3));
        }
    }
}
