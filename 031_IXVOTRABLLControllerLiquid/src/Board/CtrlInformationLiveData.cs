/*
 * Holds one snapshot of a control board's readings and fills it from a raw byte block. The
 * readings are two pressures, a valve-state byte, four valve flows, two actuator outputs and two
 * speeds. The static Parse method overwrites the properties of an instance the caller already
 * owns, reading a fixed layout from startIndex. Callers can therefore create the instance once and
 * pass it in again for each new block. VisoClose is computed from the valve byte on every read and
 * keeps no state of its own.
 */
#region NameSpaces

using IXVOTRA.BLL.Controller.Board;
using Obdalio.DotNetEx;

#endregion NameSpaces

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    /// <summary>
    /// 气路控制板信息指标，包括压力，阀门状态（开，关），流量，执行机构（泵、活塞）输出，馈电电压，系统运行状态，系统故障状态等
    /// </summary>
    public class CtrlInformationLiveData
    {
        #region Field

        private float _controlPMLPressure;

        /// <summary>
        /// 控制压力传感器，低量程，压力
        /// </summary>
        public float ControlPMLPressure
        {
            get => _controlPMLPressure;
            set => _controlPMLPressure = value;
        }

        private float _controlPMHPressure;

        /// <summary>
        /// 控制压力传感器，高量程，压力
        /// </summary>
        public float ControlPMHPressure
        {
            get => _controlPMHPressure;
            set => _controlPMHPressure = value;
        }

        /// <summary>
        /// Raw valve byte as received. VisoClose tests only bit 0 and returns true when that bit is
        /// clear, so 0x00 and 0x02 give true while 0x01 and 0x03 give false.
        /// </summary>
        private byte _openCloseValves;


        /// <summary>
        /// 分压器板上DO的值，表示各阀门的状态
        /// </summary>
        /// <remarks>
        /// 0x00：隔离阀开，气阀开<br/>
        /// 0x01：隔离阀开，气阀关<br/>
        /// 0x02：隔离阀关，气阀开<br/>
        /// 0x03：隔离阀关，气阀关<br/>
        /// </remarks>
        public byte OpenCloseValves
        {
            get => _openCloseValves;
            // This setter and those below are private, so only the two pressure properties can be
            // set from outside; every other value changes only through Parse.
            private set => _openCloseValves = value;
        }

        /// <summary>
        /// 隔离阀状态是否关闭
        /// </summary>
        public bool VisoClose => (OpenCloseValves & 1) == 0;

        private float _controlValveVinL;

        /// <summary>
        /// 控制阀阀门上的流量传感器记录的进气流量（单位由阀门参数确定）
        /// </summary>
        public float ControlValveVinL
        {
            get => _controlValveVinL;
            private set => _controlValveVinL = value;
        }

        private float _controlValveVoutL;

        /// <summary>
        /// 控制阀阀门上的流量传感器记录的排气流量（单位由阀门参数确定）
        /// </summary>
        public float ControlValveVoutL
        {
            get => _controlValveVoutL;
            private set => _controlValveVoutL = value;
        }

        private float _controlValveVinH;

        /// <summary>
        /// 控制阀阀门上的流量传感器记录的进气流量（单位由阀门参数确定）
        /// </summary>
        public float ControlValveVinH
        {
            get => _controlValveVinH;
            private set => _controlValveVinH = value;
        }

        private float _controlValveVoutH;

        /// <summary>
        /// 控制阀阀门上的流量传感器记录的排气流量（单位由阀门参数确定）
        /// </summary>
        public float ControlValveVoutH
        {
            get => _controlValveVoutH;
            private set => _controlValveVoutH = value;
        }

        private float _pumpSourceOutput;

        /// <summary>
        /// 压力泵电机高速模式下的输出量
        /// </summary>
        public float PumpSourceOutput
        {
            get => _pumpSourceOutput;
            private set => _pumpSourceOutput = value;
        }

        private float _pistonOutput;

        /// <summary>
        /// 活塞压配器电机输出量
        /// </summary>
        public float PistonOutput
        {
            get => _pistonOutput;
            private set => _pistonOutput = value;
        }

        private float _pumpSpeed;

        /// <summary>
        /// 泵转速。单位：转/分
        /// </summary>
        public float PumpSpeed
        {
            get => _pumpSpeed;
            private set => _pumpSpeed = value;
        }

        private float _pistonSpeed;

        /// <summary>
        /// 活塞压配器转速。单位：转/分
        /// </summary>
        public float PistonSpeed
        {
            get => _pistonSpeed;
            private set => _pistonSpeed = value;
        }
        #endregion Field

        /// <summary>
        /// 解析详细的信息数据
        /// </summary>
        /// <param name="liveData"></param>
        /// <param name="block">需要解析的字节数组</param>
        /// <param name="startIndex"></param>
        public static void Parse(CtrlInformationLiveData liveData, byte[] block, int startIndex)
        {
            // A null target returns without reading the block. The block must hold at least
            // startIndex + 41 bytes: ten four-byte floats plus the one-byte valve state.
            if (liveData == null)
                return;

            liveData.ControlPMLPressure = block.ToSingle(startIndex);
            liveData.ControlPMHPressure = block.ToSingle(startIndex + 4);
            // The valve state takes a single byte at offset 8, so every later float starts at an
            // odd offset (9, 13, ... 37) rather than on a four-byte step.
            liveData.OpenCloseValves = block[startIndex + 8];
            // The low-range inlet and outlet flows come first, at 9 and 13, followed by the
            // high-range pair at 17 and 21.
            liveData.ControlValveVinL = block.ToSingle(startIndex + 9);
            liveData.ControlValveVoutL = block.ToSingle(startIndex + 13);
            liveData.ControlValveVinH = block.ToSingle(startIndex + 17);
            liveData.ControlValveVoutH = block.ToSingle(startIndex + 21);
            // Actuator outputs at 25 and 29 and speeds at 33 and 37 complete the layout; with
            // startIndex 0 the last float occupies bytes 37 to 40.
            liveData.PumpSourceOutput = block.ToSingle(startIndex + 25);
            liveData.PistonOutput = block.ToSingle(startIndex + 29);
            liveData.PumpSpeed = block.ToSingle(startIndex + 33);
            liveData.PistonSpeed = block.ToSingle(startIndex + 37);
        }
    }
}
