using System.Net;
using System.Net.Sockets;
using System.Text;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote.Instruction;
using Obdalio.Comm.Server;
using Obdalio.Core;
using Obdalio.Message.NNG.Protocols;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.Tests.Plugins
{
    /// <summary>
    /// Remote's side of an instruction plug-in, in an AppDomain of its own (021's clients are process-wide
    /// singletons): a Rep and a Pub on 127.0.0.1 stand in for the backend as in tests/NngClient, answering the
    /// product info and lock state and publishing one live-data frame.
    /// </summary>
    public class PluginSession : MarshalByRefObject
    {
        public const string SN = "SN520001";

        private readonly Rep _Rep = new Rep();
        private readonly Pub _Pub = new Pub();

        public void Start()
        {
            string repUrl = "tcp://127.0.0.1:" + FreePort(), pubUrl = "tcp://127.0.0.1:" + FreePort();
            ConfigDefine.ReqTcpURI = repUrl;
            ConfigDefine.ModuleSubTcpURI = ConfigDefine.SystemSubTcpURI = ConfigDefine.ScSubTcpURI = pubUrl;
            _Rep.RegisterMessageHandler(MethodName.GetProductInfo.ToString(), msg => new NngProductInfo { Host = { SN = SN, FirmwareVersion = "V1.2.3" } });
            _Rep.RegisterMessageHandler(MethodName.GetLockScreenState.ToString(), msg => new NngBooleanModel(false));
            _Rep.RegisterMessageHandler(MethodName.GetControlSetupInfo.ToString(), msg => new NngControlSetupInfo
            {
                ControlSlewRate = new NngSlewRate(), Stability = new NngStability(), Tare = new NngTare { TareValue = -1.5 },
            });
            _Rep.RepListen(repUrl);
            _Rep.StartReceive();
            _Pub.PubListen(pubUrl);
            ClientManager.InitializeSync();
            MfrConfigManager.LoadProduct();
            var frame = new NngLiveData
            {
                BoardType = ControllerBoardType.Gas, Value = 12.345, ValueText = "12.345", UnitID = PressureUnit.kPa.Id, UnitText = "kPa", RateUnitText = "1/s",
                AuxiliaryInfo = new List<string>(),
            };
            for (int i = 0; i < 100 && ControllerAPI.GetLiveData() == null; i++)
            {
                _Pub.PubSend(Topic.LiveData.ToString(), frame, SerializeType.NervOs);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Loads the plug-in by its name and the DLL the shipped instruction list gives it, as Remote does,
        /// serves it on a TCP port as Remote serves 8000, sends text and returns what comes back (null: nothing within 5 s).
        /// </summary>
        public string Ask(string name, string text)
        {
            string dllPath = MfrConfigManager.GetInstructionConfig().Items.Single(o => o.Name == name).Dll;
            IInstruction instruction = InstructionInfo.LoadInstruction(name, dllPath);
            instruction.Initialize(name);
            int port = FreePort();
            var server = new XTcpServer(instruction.CreateProtocol(), port);
            server.Start();
            try
            {
                using var tcp = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
                var stream = tcp.GetStream();
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
                var reply = new StringBuilder();
                var buffer = new byte[256];
                try
                {
                    // The first bytes within 5 s, then whatever follows them within 300 ms.
                    do
                    {
                        int count = stream.Read(buffer, 0, buffer.Length);
                        if (count <= 0) break;
                        reply.Append(Encoding.ASCII.GetString(buffer, 0, count));
                        tcp.ReceiveTimeout = 300;
                    } while (true);
                }
                catch (IOException)
                {
                }
                return reply.Length > 0 ? reply.ToString() : null;
            }
            finally
            {
                server.Stop();
                instruction.Uninitialize();
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
