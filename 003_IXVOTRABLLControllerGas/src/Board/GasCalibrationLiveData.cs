/*
 * Holds six raw sensor readings carried by calibration-type live blocks. GasBoardLiveData keeps
 * one shared instance and refills it through Parse whenever such a block is decoded, so readers
 * always see the latest calibration block.
 */
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Gas.Board
{
    public class GasCalibrationLiveData
    {
        #region High Pressure Module Raw Data
        private float _IPMHRaw;
        public float IPMHRaw_kPa
        {
            get { return _IPMHRaw; }
            private set { _IPMHRaw = value; }
        }
        #endregion

        #region Low Pressure Module Raw Data
        private float _IPMLRaw;
        public float IPMLRaw_kPa
        {
            get { return _IPMLRaw; }
            private set { _IPMLRaw = value; }
        }
        #endregion

        #region BPMRaw Data
        private float _BPMRaw;
        public float BPMRaw_kPa
        {
            get { return _BPMRaw; }
            private set { _BPMRaw = value; }
        }
        #endregion

        #region PSupply
        private float _PSupplyRaw;
        public float PSupplyRaw_kPa
        {
            get { return _PSupplyRaw; }
            private set { _PSupplyRaw = value; }
        }
        #endregion

        #region VSupply
        private float _VSupplyRaw;
        public float VSupplyRaw_kPa
        {
            get { return _VSupplyRaw; }
            private set { _VSupplyRaw = value; }
        }
        #endregion

        #region EPM Raw
        private float _EPMRaw;
        public float EPMRaw_kPa
        {
            get { return _EPMRaw; }
            private set { _EPMRaw = value; }
        }
        #endregion

        /// <summary>
        /// Reads six consecutive 4-byte floats from startIndex in the order IPMH, IPML, BPM,
        /// PSupply, VSupply, EPM, covering 24 bytes. From a full block startIndex is 68, so EPM is
        /// read from bytes 88 to 91 and the block must be at least 92 bytes. A null target does
        /// nothing, and values are written one by one, so a read that throws leaves earlier ones
        /// updated.
        /// </summary>
        public static void Parse(GasCalibrationLiveData calLiveData, byte[] block, int startIndex)
        {
            if (calLiveData != null)
            {
                calLiveData.IPMHRaw_kPa = XBitConverter.ToSingle(block, startIndex, false);
                calLiveData.IPMLRaw_kPa = XBitConverter.ToSingle(block, startIndex + 4, false);
                calLiveData.BPMRaw_kPa = XBitConverter.ToSingle(block, startIndex + 8, false);
                calLiveData.PSupplyRaw_kPa = XBitConverter.ToSingle(block, startIndex + 12, false);
                calLiveData.VSupplyRaw_kPa = XBitConverter.ToSingle(block, startIndex + 16, false);
                calLiveData.EPMRaw_kPa = XBitConverter.ToSingle(block, startIndex + 20, false);
            }
        }
    }
}
