/*
 * Drives a serial boot loader through reset and handshake, chip erase, flashing of text-format
 * firmware in chunks, starting the application, and a final version query. Each command is a frame
 * sent through the serial client and followed by Receive, which gathers reply bytes until a
 * timeout. Success is judged by the reply's length and the bytes at fixed positions.
 * HandShake_HardReset must run before DownloadFirmware, and both public methods throw
 * TallaViaException instead of returning false. DownloadData turns the file into address-tagged
 * segments, feeds them to LSDWriteFlash, and reports progress through the callback.
 */
using IXVOTRA.Platform;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Obdalio.Comm.Client;
using Obdalio.Log;

namespace IXVOTRA.Updater
{
    public class LierdaLoader
    {
        /// <summary>
        /// One contiguous run of firmware bytes starting at a 16-bit flash address. DownloadData
        /// consumes Block from the front while writing it.
        /// </summary>
        class LSDFlashSegment
        {
            private UInt16 address = 0;
            public UInt16 Address
            {
                get { return address; }
                set { address = value; }
            }
            private List<byte> block = new List<byte>();

            public List<byte> Block
            {
                get { return block; }
                set { block = value; }
            }
        }

        private readonly XSerialClient _Client;

        public LierdaLoader( XSerialClient commClient)
        {
            _Client = commClient;
        }

        private bool LSDReset()
        {
            // Reset everythings,three cycle stop
            Byte[] resetCmd = new Byte[] { 0x88, 0x01, 0x55, 0x66, 0x77, 0x00 };
            Send(resetCmd, 0, resetCmd.Length);
            // Idle-timeout mode is on here, so Receive returns 50 ms after the last byte. The
            // reply counts only if it is exactly 8 bytes with 0x10 at index 6.
            var reply = Receive(300, true, 50);
            if (reply != null && reply.Length == 8 && reply[6] == 0x10)
            {
                return true;
            }
            else
                return false;
        }

        private bool LSDHandshake()
        {
            // The next-to-last byte of this fixed frame is filled with the XOR checksum before
            // sending. The handshake succeeds when the ASCII reply contains "UPDATE" in any case.
            // Idle timeout is off, so the full 500 ms always elapses first.
            Byte[] handShakeCmd = new Byte[] {
                0x80, 0x7F, 0x02, 0xFD, 0x22, 0x45, 0x00, 0x00
            };
            
            // xor checksum
            handShakeCmd[handShakeCmd.Length - 2] = Xor(handShakeCmd);

            Send(handShakeCmd, 0, handShakeCmd.Length);

            var reply = Receive(500, false, 50);
            if (reply != null && reply.Length > 0)
            {
                string s = Encoding.ASCII.GetString(reply, 0, reply.Length);
                if (s.ToUpper().Contains("UPDATE"))
                {
                    return true;
                }
            }

            return false;
        }

        private bool LSDEraseChip()
        {
            // erase chip
            Byte[] eraseCmd = new Byte[] { 0x80, 0x7F, 0x02, 0xFD,
                0x3A, 0x69, 0x00, 0x00};

            eraseCmd[eraseCmd.Length - 2] = Xor(eraseCmd);

            Send(eraseCmd, 0, eraseCmd.Length);

            // Erase gets the longest wait, 4000 ms, and idle timeout is off, so the whole window
            // passes. The reply must then be 12 bytes with 0x10 at index 4 and 0x30 at index 10.
            var reply = Receive(4000, false, 50);

            if (reply != null && 
                reply.Length == 12 && 
                reply[4] == 0x10 && 
                reply[10] == 0x30)
            {
                return true;
            }
            else
                return false;
        }

        private bool LSDWriteFlash(UInt16 address,byte[] data)
        {
            var bytesWrite = data;
            // Odd-length data gets one 0xFF appended so the payload length is even; 5 bytes go out
            // as 6.
            if (data.Length % 2 != 0)
            {
                bytesWrite = new Byte[data.Length + 1];
                Array.Copy(data, bytesWrite, data.Length);
                bytesWrite[bytesWrite.Length - 1] = 0xFF;
            }
 
            // The length byte counts the payload plus four, and the next byte is its complement.
            // For 62 data bytes, count is 66 (0x42) and ~count is 0xBD. The frame is an 8-byte
            // header, the payload from index 8, and one checksum byte, so it is payload length + 9
            // long.
            Byte count = (Byte)(bytesWrite.Length + 4);
            Byte[] writeCmd = new Byte[7 + bytesWrite.Length + 2];
            writeCmd[0] = 0x80;
            writeCmd[1] = 0x7F;
            writeCmd[2] = count;
            writeCmd[3] = (Byte)(~count);
            writeCmd[4] = 0x4D;
            writeCmd[5] = 0xA5;
            // The address is written low byte first.
            writeCmd[6] = (Byte)(address);
            writeCmd[7] = (Byte)(address >> 8);
            Array.Copy(bytesWrite, 0, writeCmd, 8, bytesWrite.Length);

            // The checksum is the XOR of every byte except the last, and the last byte then holds
            // it. This matches what Xor computes for the fixed frames.
            Byte checksum = writeCmd[0];
            for (int i = 1; i < writeCmd.Length - 1; i++)
            {
                checksum ^= writeCmd[i];
            }
            writeCmd[writeCmd.Length - 1] = checksum;

            Send(writeCmd, 0, writeCmd.Length);
            // The reply check mirrors erase, except that index 10 must be 0x40.
            var reply = Receive(1000, true, 50);
            if (reply != null &&
                reply.Length == 12 &&
                reply[4] == 0x10 &&
                reply[10] == 0x40
            )
            {
                return true;
            }
            else
                return false;

        }

        private bool LSDRunApp()
        {
            // run the app
            Byte[] runCmd = new Byte[] { 0x80, 0x7F, 0x02, 0xFD,
                0xE5, 0xC6, 0x00, 0x00};

            runCmd[runCmd.Length - 2] = Xor(runCmd);

            Send(runCmd, 0, runCmd.Length);

            var reply = Receive(500, false, 50);
            // The reply must be 12 bytes with 0x10 at index 4 and 0x70 at index 10.
            if (reply != null && 
                reply.Length == 12 &&
                reply[4] == 0x10 &&
                reply[10] == 0x70)
                return true;
            else
                return false;
        }

        private bool GetVersion()
        {
            // Sends a NUL-terminated ASCII query. Success needs the trimmed reply to contain
            // "F:OVER" and to split on ':' into more than three fields.
            var getVersionCmd = Encoding.ASCII.GetBytes("255:R:OVER\0");
            Send(getVersionCmd, 0, getVersionCmd.Length);

            var reply = Receive(1500, false, 50);
            if (reply != null && reply.Length > 0)
            {
                string s = Encoding.ASCII.GetString(reply, 0, reply.Length);
                var rts = s.Trim();
                LogHelper.Info("Program", "GetVersion " + rts);
                if (rts.Contains("F:OVER"))
                {
                    var cmdParam = rts.Split(':');
                    if (cmdParam != null && cmdParam.Length > 3)
                    {
                        return true;                        
                    }
                }
            }
            return false;
        }

        // low level function

        static byte Xor(byte[] bytes)
        {
            // XORs every byte except the last. The fixed frames call it while their checksum slot,
            // the next-to-last byte, is still zero, so that slot adds nothing to the result.
            byte sum = bytes[0];
            for (int i = 1; i < bytes.Length - 1; i++)
            {
                sum ^= bytes[i];
            }
            return sum;
        }

        static bool UshortTryParse(string str, System.Globalization.NumberStyles style,out UInt16 value)
        {
            // Parse failures set value to 0 and return false; examples are an empty token or, for
            // the byte version, a value above FF.
            value = 0;
            try
            {
                value = UInt16.Parse(str, style);
                return true;
            }
            catch
            {
            }

            return false;
        }

        static bool ByteTryParse(string str, System.Globalization.NumberStyles style, out byte value)
        {
            value = 0;
            try
            {
                value = byte.Parse(str, style);
                return true;
            }
            catch
            {
            }

            return false;
        }

        private void Send(byte[] buffer, int offset, int size)
        {
            _Client.Send(buffer, offset, size);
        }

        /// <summary>
        /// Polls every 10 ms and appends whatever the client reports as available. With idle
        /// timeout on, once any byte has arrived the loop ends after a silence longer than
        /// receiveIdleTimeOutMilliseconds. Until then, or with idle timeout off, it ends only after
        /// timeOutMilliseconds from the start. An empty array, never null, comes back when nothing
        /// arrives.
        /// </summary>
        private byte[] Receive(int timeOutMilliseconds, 
            bool isReceiveIdleTiemOut = true,
            int receiveIdleTimeOutMilliseconds = 50)
        {
            System.Collections.Generic.List<byte> readHistory =
                new System.Collections.Generic.List<byte>();

            DateTime timeStart = DateTime.Now;
            DateTime lastRecvTimeout = DateTime.Now;
            bool isRecevied = false;
            while (true)
            {
                System.Threading.Thread.Sleep(10);
                if (_Client.Available > 0)
                {
                    var data = new byte[_Client.Available];

                    int bytes = _Client.Receive(data, 0, data.Length);

                    if (bytes > 0)
                    {
                        for (int i = 0; i < bytes; i++)
                        {
                            readHistory.Add(data[i]);
                        }

                        lastRecvTimeout = DateTime.Now;
                        isRecevied = true;
                    }
                }

                if (isReceiveIdleTiemOut && isRecevied)
                {
                    if ((DateTime.Now- lastRecvTimeout).TotalMilliseconds > receiveIdleTimeOutMilliseconds)
                    {
                        break;
                    }
                }
                else
                {
                    if ((DateTime.Now - timeStart).TotalMilliseconds > timeOutMilliseconds)
                    {
                        break;
                    }
                }
            }

            return readHistory.ToArray();
        }

        // high level function (command)

        public bool HandShake_HardReset()
        {
            // Makes up to three reset-and-handshake rounds. The reset result is ignored and only
            // the handshake reply decides. This method never returns false; the third failure
            // throws.
            for (int retryCount = 0; retryCount < 3; retryCount++)
            {
                LSDReset();

                if (LSDHandshake())
                {
                    return true;
                }
            }

            throw new TallaViaException(TallaViaExceptionCodeEnum.HandShake_Failed, "Hand Shake Failed !");
        }        

        /// <summary>
        /// Order: erase, write, run, then up to three version polls 500 ms apart. Every failing
        /// step throws TallaViaException, so a returned value is always true.
        /// </summary>
        public bool DownloadFirmware(string fileName,
            Func<double, double, double> func)
        {
            // avoid info the firmware with a wrong one
            // erase it before downloading the new one
            if (!LSDEraseChip())
            {
                throw new TallaViaException(TallaViaExceptionCodeEnum.EraseChip_Failed, "Erase Chip Failed !");
            }

            if (!DownloadData(fileName, func))
            {
                throw new TallaViaException(TallaViaExceptionCodeEnum.WriteFirmware_Failed, "Write Firmware Failed !");
            }

            // Restart the application
            if (!LSDRunApp())
            {
                throw new TallaViaException(TallaViaExceptionCodeEnum.RestartApp_Failed, "Re-start the application Failed !");
            }

            for (int retryCount = 0; retryCount < 3; retryCount++)
            {
                // Each of the three polls waits 500 ms first, so the last one starts 1.5 s after
                // the run command.
                System.Threading.Thread.Sleep(500);
                LogHelper.Info("Program", "retryCount" + (retryCount + 1).ToString());
                // check if new firmware is properly loaded
                if (GetVersion())
                    return true;
            }

            throw new TallaViaException(TallaViaExceptionCodeEnum.CheckFirmVersion_Failed, "Check Firmversion Failed !");
        }

        private bool DownloadData(string fileName, Func<double, double, double> func)
        {
            var iHexData = File.Open(fileName, FileMode.Open, FileAccess.Read);
            byte[] tempData = new byte[iHexData.Length];
            iHexData.Read(tempData, 0, tempData.Length);
            iHexData.Close();

            var fileData = Encoding.ASCII.GetString(tempData, 0, tempData.Length);
            
            // Carriage returns are dropped, and trailing newlines and 'q' characters are trimmed.
            // The text is split on '@'. Each piece holds a hex address line followed by lines of
            // space-separated hex bytes.
            fileData = fileData.Replace("\r", string.Empty).TrimEnd('\n','q');

            var blockData = fileData.Split('@');
            if (blockData == null || blockData.Length == 0)
                return false;

            List<LSDFlashSegment> segmentList = new List<LSDFlashSegment>();

            for (int index = 0; index < blockData.Length; index++)
            {
                // Text before the first '@' is usually empty. It becomes a single empty line whose
                // address fails to parse, so that piece is skipped.
                var block = blockData[index].Trim().Split('\n');
                if (block == null || block.Length == 0)
                    return false;

                // Data lines are joined with spaces and split again, so tokens from every line
                // form one list. Tokens that are not valid hex bytes, such as empty ones from
                // doubled spaces, are skipped below.
                var bytes = string.Join(" ",block, 1, block.Length - 1).Split(' ');
                
                if (bytes == null || bytes.Length == 0)
                    continue;

                ushort address;
                if(!UshortTryParse(block[0], System.Globalization.NumberStyles.HexNumber, out address))
                {
                    continue;
                }

                LSDFlashSegment segment = new LSDFlashSegment();
                segment.Address = address;

                for (int i = 0; i < bytes.Length; i++)
                {
                    byte by;
                    if (ByteTryParse(bytes[i], System.Globalization.NumberStyles.HexNumber, out by))
                    {
                        segment.Block.Add(by);
                    }
                }

                segmentList.Add(segment);
            }

            // total bytes is filed,grown by 2 bytes steps
            byte maxBytes = 62;

            int totalPackage = 0;
            int loadCount = 0;

            foreach (var item in segmentList)
            {
                // Chunks per segment, rounded up: a 130-byte segment needs 129 / 62 + 1 = 3
                // chunks, of 62, 62 and 6 bytes.
                int package = (item.Block.Count - 1) / maxBytes + 1;
                totalPackage += package;
            }

            for (int i = 0; i < segmentList.Count; i++)
            {
                ushort addr = segmentList[i].Address;

                while (segmentList[i].Block.Count > 0)
                {
                    int count = maxBytes;
                    if (segmentList[i].Block.Count < maxBytes)
                        count = segmentList[i].Block.Count;

                    byte[] data = new byte[count];
                    segmentList[i].Block.CopyTo(0, data, 0, data.Length);
                    // erase
                    segmentList[i].Block.RemoveRange(0, data.Length);

                    int retry = 0;
                    // retry up to 3 times
                    while (true)
                    {
                        // A chunk is sent at most four times. The fourth failure returns false,
                        // which DownloadFirmware turns into WriteFirmware_Failed.
                        if (!LSDWriteFlash(addr, data))
                        {
                            ++retry;
                            LogHelper.Info($"Retry:{retry}  LoadCount:{loadCount} PackageCount:{totalPackage}"); 
                            if (retry > 3)   return false;
                        }
                        else
                        {
                            break;
                        }                        
                    }

                    // The address advances by the unpadded chunk length.
                    addr += (ushort)(data.Length);

                    loadCount++;

                    // for ui
                    var progress = ((double)loadCount / (double)totalPackage) * 100;

                    func(100, progress);
                }
            }

            return true;
        }
    }
}
