// Stand-in for the electrical measurement module: the process that serves it on a serial line.
using System.Globalization;
using System.IO.Ports;
using Obdalio.Comm.Client;

namespace ElectricalStandIn
{
    /// <summary>
    /// ElectricalStandIn.exe PORT [VOLTS [AMPERES]]: serves the module on PORT (a pty end; start
    /// mono with the pty shim preloaded). Lines on standard input rewire its terminals:
    /// "V 4.5" puts 4.5 V on the voltage terminals, "A 0.012" drives 12 mA through the loop.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ElectricalStandIn.exe PORT [VOLTS [AMPERES]]");
                return 2;
            }
            var line = new XSerialClient(args[0], 115200, Parity.None, 8, StopBits.One);
            if (!line.Connect())
            {
                Console.Error.WriteLine($"cannot open {args[0]}");
                return 1;
            }
            var module = new ElectricalModule(line);
            if (args.Length > 1) module.InputVolts = double.Parse(args[1], CultureInfo.InvariantCulture);
            if (args.Length > 2) module.InputAmperes = double.Parse(args[2], CultureInfo.InvariantCulture);
            new Thread(() =>
            {
                string text;
                while ((text = Console.ReadLine()) != null)
                {
                    var parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 2 || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) continue;
                    if (parts[0] == "V") module.InputVolts = value;
                    else if (parts[0] == "A") module.InputAmperes = value;
                }
            }) { IsBackground = true }.Start();
            module.Serve(() => true);
            return 0;
        }
    }
}
