/*
 * Carries the download parameters a loader reports: package size, per-package and erase response
 * times, plus start-address, length and file-offset triples for the interrupt vector table,
 * internal flash and external flash. GetDownloadParams always fills the first three values. It
 * then fills either the vector-table and internal-flash triples (type 0) or the external triple
 * (other types), leaving the rest at zero.
 */
namespace IXVOTRA.Updater
{
    public class CSTLoaderV2DownloadParams
    {
        /// <summary>
        /// Maximum data bytes per write package; DownloadFirmware splits both images into blocks of
        /// this size.
        /// </summary>
        private ushort _packageLength;
        private ushort _packageResponseTimeMilliSecond;
        private ushort _flashEraseResponseTimeMilliSecond;

        /// <summary>
        /// StartAddress fields are device flash addresses, while the _bin offsets are byte
        /// positions in the firmware file. DownloadFirmware seeks the file by the offset and adds
        /// the start address to each block offset.
        /// </summary>
        private uint _interruptVectorTableStartAddress;
        private uint _interruptVectorTableLength;
        private uint _interruptVectorTableOffset_bin;

        private uint _innerFlashStartAddress;
        private uint _innerFlashLength;
        private uint _innerFlashOffset_bin;

        private uint _extFlashStartAddress;
        private uint _extFlashLength;
        private uint _extFlashOffset_bin;

        public ushort PackageLength { get => _packageLength; set => _packageLength = value; }
        public ushort PackageResponseTimeMilliSecond { get => _packageResponseTimeMilliSecond; set => _packageResponseTimeMilliSecond = value; }
        public ushort FlashEraseResponseTimeMilliSecond { get => _flashEraseResponseTimeMilliSecond; set => _flashEraseResponseTimeMilliSecond = value; }

        public uint InterruptVectorTableStartAddress { get => _interruptVectorTableStartAddress; set => _interruptVectorTableStartAddress = value; }
        public uint InterruptVectorTableLength { get => _interruptVectorTableLength; set => _interruptVectorTableLength = value; }
        public uint InterruptVectorTableOffset_bin { get => _interruptVectorTableOffset_bin; set => _interruptVectorTableOffset_bin = value; }

        public uint InnerFlashStartAddress { get => _innerFlashStartAddress; set => _innerFlashStartAddress = value; }
        public uint InnerFlashLength { get => _innerFlashLength; set => _innerFlashLength = value; }
        public uint InnerFlashOffset_bin { get => _innerFlashOffset_bin; set => _innerFlashOffset_bin = value; }

        public uint ExtFlashStartAddress { get => _extFlashStartAddress; set => _extFlashStartAddress = value; }
        public uint ExtFlashLength { get => _extFlashLength; set => _extFlashLength = value; }
        public uint ExtFlashOffset_bin { get => _extFlashOffset_bin; set => _extFlashOffset_bin = value; }

        public CSTLoaderV2DownloadParams() { }
    }
}
