namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>The loader's response frame (layout at CSTLoaderV2Command); Block is DATA after the status byte.</summary>
    public class CSTLoaderV2Response
    {
        private readonly bool _IsValid;

        public byte MasterAddress { get; private set; }
        public byte SlaveAddress { get; private set; }
        public byte Code { get; private set; }
        public byte Status { get; private set; } = 0xFF;
        public byte[] Block { get; private set; } = Array.Empty<byte>();

        /// <summary>Parses the first whole frame in packet; without one the response is not OK.</summary>
        public CSTLoaderV2Response(List<byte> packet)
        {
            for (int i = 0; i + CSTLoaderV2Command.HeaderLength + 2 <= packet.Count; i++)
            {
                if (packet[i] != CSTLoaderV2Command.Header1 || packet[i + 1] != CSTLoaderV2Command.Header2) continue;
                int length = CSTLoaderV2Command.HeaderLength + (packet[i + 5] << 8 | packet[i + 6]) + 2;
                if (i + length > packet.Count) continue;
                var frame = packet.GetRange(i, length);
                if (CSTLoaderV2Command.Crc(frame, length - 2) != (frame[length - 2] << 8 | frame[length - 1])) continue;

                MasterAddress = frame[2];
                SlaveAddress = frame[3];
                Code = frame[4];
                if (length > CSTLoaderV2Command.HeaderLength + 2)
                {
                    Status = frame[CSTLoaderV2Command.HeaderLength];
                    Block = frame.GetRange(CSTLoaderV2Command.HeaderLength + 1, length - CSTLoaderV2Command.HeaderLength - 3).ToArray();
                }
                _IsValid = true;
                return;
            }
        }

        /// <summary>True for a whole frame whose status byte is OK.</summary>
        public bool IsOK() => _IsValid && Status == 0;

        internal bool IsValid => _IsValid;
    }
}
