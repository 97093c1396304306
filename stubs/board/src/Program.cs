// Stand-in for the gas/liquid control board: starts one board on a serial device.
using System.IO.Ports;
using Obdalio.Comm.Client;

namespace BoardStandIn
{
    /// <summary>
    /// BoardStandIn.exe &lt;serial device&gt; [gas|liquid]: answers the backend as the gas (default) or
    /// liquid control board on the device, e.g. the stand-in end of stubs/serial/ptypair.sh, until stopped.
    /// Lines on the gas board's standard input set its inputs (GasBoardStandIn.Input): "S 50 2", "D 1".
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2 || args.Length == 2 && args[1] != "gas" && args[1] != "liquid")
            {
                Console.Error.WriteLine("usage: BoardStandIn.exe <serial device> [gas|liquid]");
                return 2;
            }
            var client = new XSerialClient(args[0], 115200, Parity.None, 8, StopBits.One);
            if (!client.Connect())
            {
                Console.Error.WriteLine($"cannot open {args[0]}");
                return 1;
            }
            var board = ControlBoardStandIn.Create(args.Length == 2 ? args[1] : "gas");
            Console.WriteLine($"{board.FirmwareVersion} SN {board.SerialNumber} on {args[0]}");
            if (board is GasBoardStandIn gas)
                new Thread(() => { string line; while ((line = Console.ReadLine()) != null) gas.Input(line); }) { IsBackground = true }.Start();
            board.Serve(client, CancellationToken.None);
            return 0;
        }
    }
}
