/*
 * Holds ten supply-rail voltages carried by voltage-type live blocks. GasBoardLiveData keeps one
 * shared instance and refills it through Parse, so until the first voltage block arrives readers
 * see the initial values set on the fields below.
 */
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    public class GasVoltageLiveData
    {
        #region VCC_D24V
        /// <summary>
        /// The first seven rails start as NaN, so a rail never received can be told apart from a
        /// real 0 V reading. VCC_EX_CDP7V, VCC_D5V and A_3V3 start at 0 instead.
        /// </summary>
        private float _VCC_D24V = float.NaN;
        public float VCC_D24V
        {
            get { return this._VCC_D24V; }
            private set { this._VCC_D24V = value; }
        }
        #endregion

        #region VCC_D12V
        private float _VCC_D12V = float.NaN;
        public float VCC_D12V
        {
            get { return this._VCC_D12V; }
            private set { this._VCC_D12V = value; }
        }
        #endregion

        #region VCC_D12V_ADJ
        private float _VCC_D12V_ADJ = float.NaN;
        public float VCC_D12V_ADJ
        {
            get { return this._VCC_D12V_ADJ; }
            private set { this._VCC_D12V_ADJ = value; }
        }
        #endregion

        #region VCC_D7V
        private float _VCC_D7V = float.NaN;
        public float VCC_D7V
        {
            get { return this._VCC_D7V; }
            private set { this._VCC_D7V = value; }
        }
        #endregion

        #region VCC_SOURCE_CDP7V
        private float _VCC_SOURCE_CDP7V = float.NaN;
        public float VCC_SOURCE_CDP7V
        {
            get { return this._VCC_SOURCE_CDP7V; }
            private set { this._VCC_SOURCE_CDP7V = value; }
        }
        #endregion

        #region VCC_SOURCE_CDP7V1
        private float _VCC_SOURCE_CDP7V1 = float.NaN;
        public float VCC_SOURCE_CDP7V1
        {
            get { return this._VCC_SOURCE_CDP7V1; }
            private set { this._VCC_SOURCE_CDP7V1 = value; }
        }
        #endregion

        #region VCC_CDP7V
        private float _VCC_CDP7V = float.NaN;
        public float VCC_CDP7V
        {
            get { return this._VCC_CDP7V; }
            private set { this._VCC_CDP7V = value; }
        }
        #endregion

        #region VCC_EX_CDP7V
        private float _VCC_EX_CDP7V;
        public float VCC_EX_CDP7V
        {
            get { return this._VCC_EX_CDP7V; }
            private set { this._VCC_EX_CDP7V = value; }
        }
        #endregion

        #region VCC_D5V
        private float _VCC_D5V;
        public float VCC_D5V
        {
            get { return this._VCC_D5V; }
            private set { this._VCC_D5V = value; }
        }
        #endregion

        #region A_3V3
        private float _A_3V3;
        public float A_3V3
        {
            get { return this._A_3V3; }
            private set { this._A_3V3 = value; }
        }
        #endregion

        /// <summary>
        /// Reads ten consecutive 4-byte floats from startIndex in declaration order, covering 40
        /// bytes. From a full block startIndex is 68, so A_3V3 comes from bytes 104 to 107 and the
        /// block must be at least 108 bytes. A null target does nothing, and a read that throws
        /// leaves the earlier rails already overwritten.
        /// </summary>
        public static void Parse(GasVoltageLiveData liveData, byte[] block, int startIndex)
        {
            if (liveData != null)
            {
                liveData.VCC_D24V = XBitConverter.ToSingle(block, startIndex, false);
                liveData.VCC_D12V = XBitConverter.ToSingle(block, startIndex + 4, false);
                liveData.VCC_D12V_ADJ = XBitConverter.ToSingle(block, startIndex + 8, false);
                liveData.VCC_D7V = XBitConverter.ToSingle(block, startIndex + 12, false);
                liveData.VCC_SOURCE_CDP7V = XBitConverter.ToSingle(block, startIndex + 16, false);
                liveData.VCC_SOURCE_CDP7V1 = XBitConverter.ToSingle(block, startIndex + 20, false);
                liveData.VCC_CDP7V = XBitConverter.ToSingle(block, startIndex + 24, false);
                liveData.VCC_EX_CDP7V = XBitConverter.ToSingle(block, startIndex + 28, false);
                liveData.VCC_D5V = XBitConverter.ToSingle(block, startIndex + 32, false);
                liveData.A_3V3 = XBitConverter.ToSingle(block, startIndex + 36, false);
            }
        }
    }
}
