/*
 * Holds temperature-module readings and fills them from a raw byte block through the static Parse
 * method, which updates an instance the caller already owns.
 */
namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    using IXVOTRA.BLL.Controller.Board;
    using Obdalio.DotNetEx;

    /// <summary>
    /// 温控模块数据
    /// </summary>
    public class TemperatureLiveData
    {
        /// <summary>
        /// These fields have no initialisers, so every temperature reads 0 until assigned, and the
        /// private setters mean only this class can assign them.
        /// </summary>
        private float _ctrlBoardTemperature;
        private float _sensorValveTerminalTemperature;
        private float _pumpTemperature;
        private float _mcuTem;
        private float _adTem;

        /// <summary>
        /// 控制板环境温度 ℃
        /// </summary>
        public float CtrlBoardTemperature
        {
            get => _ctrlBoardTemperature;
            private set => _ctrlBoardTemperature = value;
        }
        /// <summary>
        /// 传感阀接线端子温度 ℃
        /// </summary>
        public float SensorValveTerminalTemperature
        {
            get => _sensorValveTerminalTemperature;
            private set => _sensorValveTerminalTemperature = value;
        }
        /// <summary>
        /// 泵控制板温度
        /// </summary>
        public float PumpTemperature
        {
            get => _pumpTemperature;
            private set => _pumpTemperature = value;
        }
        /// <summary>
        /// MCU板温度
        /// </summary>
        public float McuTem
        {
            get => _mcuTem;
            private set => _mcuTem = value;
        }
        /// <summary>
        /// AD板温度
        /// </summary>
        public float AdTem
        {
            get => _adTem;
            private set => _adTem = value;
        }
        // Methods
        /// <summary>
        /// 解析温控模块数据
        /// </summary>
        /// <param name="liveData"></param>
        /// <param name="block"></param>
        /// <param name="startIndex"></param>
        public static void Parse(TemperatureLiveData liveData, byte[] block, int startIndex)
        {
            // A null target returns without touching the block.
            if (liveData == null)
            {
                return;
            }
            // Only the control-board temperature is read, from the four bytes at startIndex. The
            // block needs at least startIndex + 4 bytes, and the other four properties keep their
            // current values.
            liveData.CtrlBoardTemperature = block.ToSingle(startIndex);
        }
    }
}
