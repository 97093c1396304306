namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    using IXVOTRA.BLL.Controller.Board;
    using Obdalio.DotNetEx;

    /// <summary>
    /// 电压模块数据
    /// </summary>
    public class VoltageLiveData
    {
        // Fields
        private float _powerVoltage = float.NaN;
        /// <summary>
        /// Voltages start as NaN so a value never parsed can be told apart from a real zero
        /// reading.
        /// </summary>
        private float _p24V = float.NaN;
        private float _p12V = float.NaN;
        private float _p7V = float.NaN;
        private float _p5VForCtrlingModule = float.NaN;
        private float _p7VForExtModule = float.NaN;
        private float _p5V = float.NaN;
        /// <summary>
        /// This one starts at zero, not NaN, so an unparsed ruler voltage reads as 0 V.
        /// </summary>
        private float _grating5V;

        // Properties
        /// <summary>
        /// System power voltage. (V)
        /// </summary>
        public float PowerVoltage
        {
            get => _powerVoltage;
            private set => _powerVoltage = value;
        }
        /// <summary>
        /// +24V voltage. (V)
        /// </summary>
        public float P24V
        {
            get => _p24V;
            private set => _p24V = value;
        }
        /// <summary>
        /// +12V voltage. (V)
        /// </summary>
        public float P12V
        {
            get => _p12V;
            private set => _p12V = value;
        }
        /// <summary>
        /// +7V voltage. (V)
        /// </summary>
        public float P7V
        {
            get => _p7V;
            private set => _p7V = value;
        }
        /// <summary>
        /// +5V voltage for controlling modules. (V)
        /// </summary>
        public float P5VForCtrlingModule
        {
            get => _p5VForCtrlingModule;
            private set => _p5VForCtrlingModule = value;
        }
        /// <summary>
        /// +7V voltage for external modules. (V)
        /// </summary>
        public float P7VForExtModule
        {
            get => _p7VForExtModule;
            private set => _p7VForExtModule = value;
        }
        /// <summary>
        /// +5V voltage. (V)
        /// </summary>
        public float P5V
        {
            get => _p5V;
            private set => _p5V = value;
        }
        /// <summary>
        /// +5V voltage for ruler module. (V)
        /// </summary>
        public float Grating5V
        {
            get => _grating5V;
            private set => _grating5V = value;
        }
        // Methods
        /// <summary>
        /// 解析电压电流模块数据
        /// </summary>
        /// <param name="liveData"></param>
        /// <param name="block"></param>
        /// <param name="startIndex"></param>
        public static void Parse(VoltageLiveData liveData, byte[] block, int startIndex)
        {
            if (liveData == null)
            {
                return;
            }
            // Eight consecutive floats, so the block must hold at least startIndex + 32 bytes.
            liveData.PowerVoltage = block.ToSingle(startIndex);
            liveData.P24V = block.ToSingle(startIndex + 4);
            liveData.P12V = block.ToSingle(startIndex + 8);
            liveData.P7V = block.ToSingle(startIndex + 12);
            liveData.P5VForCtrlingModule = block.ToSingle(startIndex + 16);
            liveData.P7VForExtModule = block.ToSingle(startIndex + 20);
            liveData.P5V = block.ToSingle(startIndex + 24);
            liveData.Grating5V = block.ToSingle(startIndex + 28);
        }
    }
}
