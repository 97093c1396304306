using IXVOTRA.BLL.Electrical;
using IXVOTRA.BLL.Electrical.Enums;
using IXVOTRA.Common.Enum;
using IXVOTRA.Tests.Comm;
using ElectricalStandIn;
using Xunit;

namespace IXVOTRA.Tests.ExtSteps
{
    /// <summary>The module must answer within the program's 200 ms command timeout, so nothing else runs beside it.</summary>
    [CollectionDefinition("Electrical", DisableParallelization = true)]
    public class ElectricalCollection
    {
    }

    /// <summary>
    /// The electrical module stand-in on the device end of a pty pair; the program's Electrical
    /// opens the other end by its port name, as ElectricalManager does for a plugged module.
    /// </summary>
    [Collection("Electrical")]
    public sealed class ElectricalTests : IDisposable
    {
        private readonly PtyPair _Cable = new PtyPair();
        private readonly ElectricalModule _Module;
        private readonly Task _Serving;
        /// <summary>
        /// Volatile because the serving task reads it while Dispose writes it from the test thread.
        /// </summary>
        private volatile bool _IsServing = true;

        public ElectricalTests()
        {
            // The program end stays disconnected here, since Electrical opens it itself by its
            // port name.
            _Cable.Program.Disconnect();
            // The tests below poll for these two values: 4.25 as the default reading and 0.012
            // once DC mA is selected.
            _Module = new ElectricalModule(_Cable.Device) { InputVolts = 4.25, InputAmperes = 0.012 };
            // LongRunning gives the blocking serve loop a thread of its own, and the loop runs
            // while the flag stays true.
            _Serving = Task.Factory.StartNew(() => _Module.Serve(() => _IsServing), TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Returns null until the manager has added the module, which is why the callers poll it.
        /// </summary>
        private static Electrical Plugged(string deviceID) =>
            ElectricalManager.Instance.GetElectricals().FirstOrDefault(o => o.UsbDeviceID == deviceID);

        [Fact]
        public void APluggedModuleIsIdentifiedAndItsMeasurementPolled()
        {
            ElectricalManager.Instance.OnUsbDeviceInserted("FT230X-A", _Cable.Program.Client.PortName);
            Assert.True(SpinWait.SpinUntil(() => Plugged("FT230X-A") != null, 3000));
            var electrical = Plugged("FT230X-A");
            Assert.Equal(_Module.SerialNumber, electrical.SN);
            Assert.Equal(1, electrical.FirmwareVersion.Major);
            // The default measurement item reports the module's input volts.
            Assert.True(SpinWait.SpinUntil(() => electrical.Livedata.MeasuringValue == 4.25, 2000));

            Assert.True(electrical.Commands.SetMeasurementItem(MeasurementItem.DCmA, 1));
            Assert.True(SpinWait.SpinUntil(() => electrical.Livedata.MeasuringValue == 0.012, 2000));
            // Switching to DC mA also changes the reported category to 22 mA / 24 V.
            Assert.Equal(ElectricalCategory._22mA_24V, electrical.Livedata.Category);

            ElectricalManager.Instance.OnUsbDeviceRemoved("FT230X-A");
            // Removal must both drop the module from the list and close its port.
            Assert.True(SpinWait.SpinUntil(() => Plugged("FT230X-A") == null && !electrical.CommClient.IsOpen, 3000));
        }

        [Fact]
        public void CalibrationDataWrittenToTheModuleReadsBackUntilCleared()
        {
            // Built without the manager, so the test connects it explicitly and releases it in
            // finally.
            var electrical = new Electrical("FT230X-B", _Cable.Program.Client.PortName);
            Assert.True(electrical.CommClient.Connect());
            try
            {
                var written = new ElectricalCalibrationData
                {
                    Item = CalibrationItem.Calibration10V, DataType = CalibrationDataType.FieldRealtime, PointNumber = 2,
                    Points = new List<double> { 0, 10 }, Actuals = new List<double> { 0.01, 9.98 }, Date = new DateTime(2024, 5, 6),
                };
                Assert.True(electrical.Commands.SetCalibrationData(written));

                Assert.True(electrical.Commands.GetCalibrationData(CalibrationItem.Calibration10V, CalibrationDataType.FieldRealtime, out var read));
                Assert.Equal((written.Item, written.DataType, written.Date), (read.Item, read.DataType, read.Date));
                // Points and actuals are compared as one sequence, here 0, 10, 0.01, 9.98.
                Assert.Equal(written.Points.Concat(written.Actuals), read.Points.Concat(read.Actuals));

                Assert.True(electrical.Commands.ClearCalibrationData(CalibrationItem.All, CalibrationDataType.All));
                Assert.True(electrical.Commands.GetCalibrationData(CalibrationItem.Calibration10V, CalibrationDataType.FieldRealtime, out read));
                // After a clear, the read still succeeds but reports an Unknown data type.
                Assert.Equal(CalibrationDataType.Unknown, read.DataType);
            }
            finally
            {
                electrical.UnInitialize();
            }
        }

        public void Dispose()
        {
            _IsServing = false;
            // The wait is capped at one second, so a serve loop that does not stop cannot hang
            // disposal.
            _Serving.Wait(1000);
            _Cable.Dispose();
        }
    }
}
