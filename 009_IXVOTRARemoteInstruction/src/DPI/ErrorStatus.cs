/*
 * Packs eight status flags into one byte. Each bool property reads or writes a single bit through
 * SetBit, Code exposes the raw byte, and ToString renders it as two uppercase hex digits for the
 * '@' field of replies.
 */
namespace IXVOTRA.Remote.Instruction.DPI
{
    public class ErrorStatus
    {
        private byte _StatusCode = 0b0000_0001;

        public ErrorStatus()
        {
            // The constructor overrides the initializer, so a new instance has Code 5, with
            // CommandNotAccepted and DataStringNotValid set.
            _StatusCode = 0b00000101;
        }

        public byte Code
        {
            get => _StatusCode;
        }

        public bool CommandNotAccepted
        {
            get => (_StatusCode & 0b00000001) == 0b00000001;
            set => SetBit(0, value);
        }

        public bool SecondaryAddressNotAvailable
        {
            get => (_StatusCode & 0b00000010) == 0b00000010;
            set => SetBit(1, value);
        }

        public bool DataStringNotValid
        {
            get => (_StatusCode & 0b00000100) == 0b00000100;
            set => SetBit(2, value);
        }

        public bool ReadingInLimits
        {
            get => (_StatusCode & 0b00001000) == 0b00001000;
            set => SetBit(3, value);
        }

        public bool OverRange
        {
            get => (_StatusCode & 0b00010000) == 0b00010000;
            set => SetBit(4, value);
        }

        public bool EndOfConversion
        {
            get => (_StatusCode & 0b00100000) == 0b00100000;
            set => SetBit(5, value);
        }

        public bool ValveOverTemperature
        {
            get => (_StatusCode & 0b01000000) == 0b01000000;
            set => SetBit(6, value);
        }

        public bool ChecksumError
        {
            get => (_StatusCode & 0b10000000) == 0b10000000;
            set => SetBit(7, value);
        }

        private void SetBit(int bitPos, bool bitFlag)
        {
            // Example: setting bit 3 on 0x05 gives 0x0D; clearing bit 0 after that gives 0x0C.
            if (bitFlag)
                _StatusCode |= (byte)(1 << bitPos);
            else
                _StatusCode &= (byte)~(1 << bitPos);
        }

        public override string ToString()
        {
            // 5 becomes "05" and 0x8D becomes "8D".
            return string.Format("{0:X2}", _StatusCode);
        }
    }
}
