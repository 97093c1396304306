using System.Net;
using System.Net.Sockets;
using IXVOTRA.ConfigCenter;
using IXVOTRA.Remote.Instruction;
using Obdalio.Comm.Server;
using Xunit;

namespace IXVOTRA.Tests.Plugins2
{
    public class InstructionPluginTests
    {
        // Each plug-in is loaded by its name and the DLL the shipped instruction list gives it, the way Remote
        // does, served on a TCP port like 8000 and asked one command of its own.
        [Theory]
        [InlineData("PPC3", "ERR", "0,\"No error\"")] // COM1 query without '?' reaches ERR?
        [InlineData("SELRENO_SCPI", "*IDN?", "VALRAREN,CPC6050,41000HDI,2.29.0")] // the model registers the shared set
        [InlineData("6270A", "*IDN?", "FLUKE,6270A,12345678,1.00")]
        [InlineData("6270A", "SENS:MOD;*IDN?", "FLUKE,6270A,12345678,1.00")] // a module select without its number gives an error, not a halt
        [InlineData("7250", "*IDN?", "FLUKE,7250,12345678,1.00")]
        public void PluginChosenByNameAnswersItsOwnCommandOverTcp(string name, string command, string reply)
        {
            MfrConfigManager.LoadProduct();
            string dllPath = MfrConfigManager.GetInstructionConfig().Items.Single(o => o.Name == name).Dll;
            IInstruction instruction = InstructionInfo.LoadInstruction(name, dllPath);
            Assert.NotNull(instruction);
            instruction.Initialize(name);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new XTcpServer(instruction.CreateProtocol(), port);
            server.Start();
            try
            {
                using var tcp = new TcpClient("127.0.0.1", port);
                using var reader = new StreamReader(tcp.GetStream());
                tcp.ReceiveTimeout = 5000;
                var bytes = System.Text.Encoding.ASCII.GetBytes(command + "\r\n");
                tcp.GetStream().Write(bytes, 0, bytes.Length);
                Assert.Equal(reply, reader.ReadLine());
            }
            finally
            {
                server.Stop();
                instruction.Uninitialize();
            }
        }
    }
}
