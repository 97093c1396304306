namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    using IXVOTRA.BLL.Controller.Board;
    using Obdalio.DotNetEx;

    /// <summary>
    /// 电流模块数据
    /// </summary>
    public class CurrentLiveData
    {
        private float _pumpCurrent;
        private float _isolationValveCurrent;
        private float _linValveCurrent;
        private float _loutValveCurrent;
        private float _hinValveCurrent;
        private float _houtValveCurrent;
        private float _pinExcitationCurrent;
        private float _pctlExcitationCurrent;
        // Properties
        /// <summary>
        /// The current of the pump.(mA)
        /// </summary>
        public float PumpCurrent
        {
            get => _pumpCurrent;
            private set => _pumpCurrent = value;
        }
        /// <summary>
        /// The current of the isolation valve. (mA)
        /// </summary>
        public float IsolationValveCurrent
        {
            get => _isolationValveCurrent;
            private set => _isolationValveCurrent = value;
        }
        /// <summary>
        /// The current of the Lin valve. (mA)
        /// </summary>
        public float LinValveCurrent
        {
            get => _linValveCurrent;
            private set => _linValveCurrent = value;
        }
        /// <summary>
        /// The current of the Lout valve. (mA)
        /// </summary>
        public float LoutValveCurrent
        {
            get => _loutValveCurrent;
            private set => _loutValveCurrent = value;
        }
        /// <summary>
        /// The current of the Hin valve. (mA)
        /// </summary>
        public float HinValveCurrent
        {
            get => _hinValveCurrent;
            private set => _hinValveCurrent = value;
        }
        /// <summary>
        /// The current of the Hout valve. (mA)
        /// </summary>
        public float HoutValveCurrent
        {
            get => _houtValveCurrent;
            private set => _houtValveCurrent = value;
        }
        /// <summary>
        /// The current of the PMCOMD excitation which supplies for PMH and PML. (mA)
        /// </summary>
        public float PinExcitationCurrent
        {
            get => _pinExcitationCurrent;
            private set => _pinExcitationCurrent = value;
        }
        /// <summary>
        /// The current of the PCTL excitation which supplies for PCTL. (mA)
        /// </summary>
        public float PctlExcitationCurrent
        {
            get => _pctlExcitationCurrent;
            private set => _pctlExcitationCurrent = value;
        }

        // Methods
        /// <summary>
        /// 解析电流模块数据
        /// </summary>
        /// <param name="liveData"></param>
        /// <param name="block"></param>
        /// <param name="startIndex"></param>
        public static void Parse(CurrentLiveData liveData, byte[] block, int startIndex)
        {
            // A null target is ignored silently and the block is left unread.
            if (liveData == null)
            {
                return;
            }
            // Eight floats are read at four-byte steps, so the block must hold at least startIndex +
            // 32 bytes.
            liveData.PumpCurrent = block.ToSingle(startIndex);
            liveData.IsolationValveCurrent = block.ToSingle(startIndex + 4);
            liveData.LinValveCurrent = block.ToSingle(startIndex + 8);
            liveData.LoutValveCurrent = block.ToSingle(startIndex + 12);
            liveData.HinValveCurrent = block.ToSingle(startIndex + 16);
            liveData.HoutValveCurrent = block.ToSingle(startIndex + 20);
            liveData.PinExcitationCurrent = block.ToSingle(startIndex + 24);
            liveData.PctlExcitationCurrent = block.ToSingle(startIndex + 28);
        }
    }
}
