/*
 * Holds the pump speed and the sensor valve terminal temperature carried by temperature-type live
 * blocks. GasBoardLiveData refills its shared instance in place through Parse.
 */
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    public class GasTemperatureLiveData
    {
        #region PumpRPM
        private float _PumpRPM;
        public float PumpRPM
        {
            get => this._PumpRPM;
            private set => this._PumpRPM = value;
        }
        #endregion

        #region SensorValveTerminalTemperature
        private float _sensorValveTerminalTemperature;
        /// <summary>
        /// 传感器输出阀端子温度
        /// </summary>
        public float SensorValveTerminalTemperature
        {
            get { return this._sensorValveTerminalTemperature; }
            private set { this._sensorValveTerminalTemperature = value; }
        }
        #endregion

        /// <summary>
        /// Reads two consecutive 4-byte floats from startIndex, covering 8 bytes: pump RPM first,
        /// then the temperature. PumpRPM is written through its field, which has the same effect as
        /// the setter. A null target does nothing.
        /// </summary>
        public static void Parse(GasTemperatureLiveData liveData, byte[] block, int startIndex)
        {
            if (liveData != null)
            {
                liveData._PumpRPM = XBitConverter.ToSingle(block, startIndex, false);
                liveData.SensorValveTerminalTemperature = XBitConverter.ToSingle(block, startIndex + 4, false);
            }
        }
    }
}
