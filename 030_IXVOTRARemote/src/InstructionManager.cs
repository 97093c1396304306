/*
 * Chooses the instruction set that interprets remote commands and hands the protocol each one
 * creates to ServerManager. Initialize restores the last saved instruction without re-saving it
 * and installs SCPI as the long-term instruction; then a background task connects the Nng client,
 * registers custom pressure units, applies the Nng RS232 settings and selected protocol, follows
 * protocol updates and starts the GPIB and Bluetooth servers. Whenever loading yields no
 * instruction, LocalSCPIInstruction under the name "SCPI" takes its place.
 */
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.Remote.Comm;
using IXVOTRA.Remote.Instruction;
using Obdalio.Log;

namespace IXVOTRA.Remote
{
    public static class InstructionManager
    {
        /// <summary>
        /// Null until the first SetInstruction call; the long-term instruction is kept and replaced
        /// separately from this one.
        /// </summary>
        public static InstructionInfo CurrentInstruction { get; private set; } = null;
        public static InstructionInfo LongTermInstruction { get; private set; } = null;
        public static void Initialize()
        {
            ServerManager.Initialize();
            // Empty name and path come back when the file is missing or unreadable; they are
            // passed on as they are, and the SCPI fallback applies if loading yields nothing.
            var (name, dllPath) = TempConfigMgr.ReadLastInstructionCfg();
            // isSave is false so restoring does not rewrite the file it was just read from.
            SetInstruction(name, dllPath, false);
            SetLongTermInstruction("SCPI", string.Empty);
            #region 异步初始化Nng
            // Initialize returns before this work finishes, so the servers and the Nng-selected
            // instruction become active later; the instruction restored above serves until then.
            Task.Run(() =>
            {
                #region Nng初始化
                LogHelper.Debug("Nng Initialize.....");
                ClientManager.InitializeSync();
                #region 注册自定义压力单位
                var customPressurUnitList = ModuleAPI.GetCustomPressurUnitList();
                ModuleAPI.RegisterPressureCustomUnits(customPressurUnitList);
                #endregion
                #region 对接Nng 服务器
                NngRS232? rs232 = CommunicationAPI.GetRS232();
                if (rs232 != null)
                {
                    ServerManager.InitializeSerialport(rs232.BaudRate, rs232.DataBits, rs232.COMStopBits, rs232.COMParity, true);
                }
                #region 初始化指令类型
                var nngCommunicationProtocol = CommunicationAPI.GetNngCommunicationProtocolSelectedInfo();
                if (nngCommunicationProtocol != null)
                {
                    // The two-argument overload saves, so the Nng-selected protocol is the one
                    // restored at the next start.
                    SetInstruction(nngCommunicationProtocol.Name, nngCommunicationProtocol.dllPath);
                }
                #endregion
                #endregion
                #endregion
                #region 监听通讯协议更新
                // Removing before adding keeps exactly one subscription if Initialize runs more
                // than once.
                CommunicationAPI.UpdateProtocolEvent -= SetInstruction;
                CommunicationAPI.UpdateProtocolEvent += SetInstruction;
                #endregion
                #region GPIB
                var gpib = CommunicationAPI.GetGPIBInfo();
                if (gpib != null)
                {
                    ServerManager.InitializeGPIBServer(gpib.PortName, gpib.Address);
                }
                #endregion
                #region BLE
                ServerManager.InitializeBluetoothServer();
                #endregion
            });
            #endregion
        }
        public static void Uninitialize()
        {
            ServerManager.Uninitialize();
            CommunicationAPI.UpdateProtocolEvent -= SetInstruction;
        }
        /// <summary>
        /// Matches the UpdateProtocolEvent handler signature and always saves the choice.
        /// </summary>
        public static bool SetInstruction(string name, string dllPath)
        {
            return SetInstruction(name, dllPath, true);
        }
        public static bool SetInstruction(string name, string dllPath, bool isSave)
        {
            // When loading returns null, the SCPI instruction is used and the name and path stored
            // for it become "SCPI" and empty.
            IInstruction? instruction = InstructionInfo.LoadInstruction(name, dllPath);
            if (instruction == null)
            {
                instruction = new LocalSCPIInstruction();
                name = "SCPI";
                dllPath = "";
            }
            return SetInstruction(new InstructionInfo(name, dllPath, instruction), isSave);
        }

        private static bool SetInstruction(InstructionInfo insInfo, bool isSave)
        {
            // The old instruction is uninitialized only when the new info differs from it; the new
            // one is then initialized and a fresh protocol from it replaces the server's, before
            // the optional save. Every path that completes returns true.
            if (CurrentInstruction != insInfo)
            {
                //释放之前的
                if (CurrentInstruction != null)
                    CurrentInstruction.Instruction.Uninitialize();
            }
            CurrentInstruction = insInfo;
            CurrentInstruction.Instruction.Initialize(insInfo.Name);
            ServerManager.SetProtocol(CurrentInstruction.Instruction.CreateProtocol());
            if (isSave)
            {
                TempConfigMgr.WriteLastInstructionCfg(insInfo.Name, insInfo.DllPath);
            }
            return true;
        }

        public static bool SetLongTermInstruction(string name, string dllPath)
        {
            IInstruction? instruction = InstructionInfo.LoadInstruction(name, dllPath);
            if (instruction == null)
            {
                instruction = new LocalSCPIInstruction();
                name = "SCPI";
                dllPath = "";
            }
            return SetLongTermInstruction(new InstructionInfo(name, dllPath, instruction));
        }

        /// <summary>
        /// Same sequence as SetInstruction, but for the long-term slot, handed to
        /// ServerManager.SetLongTermInstruction and never saved.
        /// </summary>
        private static bool SetLongTermInstruction(InstructionInfo instruction)
        {
            if (LongTermInstruction != instruction)
            {
                //释放之前的
                if (LongTermInstruction != null)
                {
                    LongTermInstruction.Instruction.Uninitialize();
                }
            }
            LongTermInstruction = instruction;
            LongTermInstruction.Instruction.Initialize(instruction.Name);
            ServerManager.SetLongTermInstruction(LongTermInstruction.Instruction.CreateProtocol());
            return true;
        }
    }
}
