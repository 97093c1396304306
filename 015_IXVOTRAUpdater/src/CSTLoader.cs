/*
 * Drives a text-command firmware update over a serial client. HandShake_HardReset must run first:
 * it sends "Update" until a reply contains "!", then sends "?" until a version-like bootloader
 * reply arrives, and it records the chip family in _MCUType and _ChipErasedTimeoutSeconds.
 * DownloadFirmware then sends "#" to erase and waits up to that erase timeout for an echoed "#".
 * It streams the whole file in 120-byte writes and reads a 7-byte reply frame. The CRC in that
 * frame must equal the CRC16 CCITT-FALSE of the file with a fixed byte range left out. Each
 * failure is raised as an IWareException carrying a step code from 1 to 5.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Obdalio.Check.CRC;
using Obdalio.Comm.Client;
using Obdalio.Log;
using Obdalio.Protocols.CppiV3;

namespace IXVOTRA.Updater
{
    public class CSTLoader
    {
        private readonly XSerialClient _Client;
        /// <summary>
        /// Chip family chosen during the handshake: 0 by default, 1 when the bootloader reply
        /// contains LPC546XX. GetLocalCRC uses it to pick which byte range to skip.
        /// </summary>
        private int _MCUType = 0;
        /// <summary>
        /// Seconds DownloadFirmware waits for the erase acknowledgement: 5 by default, raised to 12
        /// for MCU type 1.
        /// </summary>
        private int _ChipErasedTimeoutSeconds = 5;
        public CSTLoader(XSerialClient commClient)
        {
            _Client = commClient;
        }


        /// <summary>
        /// 执行IAP流程； Update\r\n=>!;  ?\r\n=>xxxV13.02 ; #\r\n=>#
        /// </summary>
        /// <returns></returns>
        public bool HandShake_HardReset()
        {
            // Both fields are reset here so that a chip detected in an earlier session does not
            // carry into this one.
            _MCUType = 0;
            _ChipErasedTimeoutSeconds = 5;
            DateTime dt = DateTime.Now;
            // Phase one resends the Update command on every pass, about once a millisecond, until
            // some read contains '!'. After 5 seconds without it, the method throws code 1.
            while (true)
            {
                Write("Update\r\n");
                Thread.Sleep(1);

                // ReadExisting returns only the bytes already buffered, so '!' may come mixed with
                // other text; only its presence is checked.
                string str = ReadExisting();
                if (str.IndexOf("!") != -1)
                {
                    LogHelper.Info("CDP IWare", "Received." + str);
                    LogHelper.Info("CDP IWare", "firmware update: Handshake done.");
                    break;
                }

                if ((DateTime.Now - dt).TotalSeconds > 5)
                {
                    LogHelper.Info("CDP IWare", "firmware update: Handshake timeout.");
                    throw new IWareException(1, "CDP Handshake timeout.");
                }
            }

            // Phase two asks for the bootloader identity with '?' once per second, which allows
            // about five attempts within the 5-second limit before code 2 is thrown.
            Thread.Sleep(100);
            dt = DateTime.Now;
            while (true)
            {
                Write("?\r\n");
                Thread.Sleep(1000);

                string str = ReadExisting();
                if (!string.IsNullOrEmpty(str))
                {
                    // The MCU type and erase timeout are raised before the version test, so the
                    // detection holds even when this same reply also ends the loop.
                    if (str.IndexOf("LPC546XX") > 0)
                    {
                        _MCUType = 1;
                        _ChipErasedTimeoutSeconds = 12;
                    }

                    // Replies that do not match are logged as unknown, and the query is repeated
                    // on the next pass.
                    if (Regex.IsMatch(str, "^.*V|v\\d{2}.\\d{2}$"))
                    {
                        LogHelper.Info("CDP IWare", "firmware update:Handshake Successfull.");
                        LogHelper.Info("CDP IWare", string.Format("Bootloader:{0}", str));
                        break;
                    }
                    LogHelper.Info("CDP IWare", string.Format("Bootloader Unkow:{0}", str));
                }

                if ((DateTime.Now - dt).TotalSeconds > 5)
                {
                    LogHelper.Info("CDP IWare", "firmware update:Handshake Failed.");
                    throw new IWareException(2, "CDP Handshake Failed.");
                }
            }
            return true;
        }


        /// <summary>
        /// 下载固件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            // Sends the erase command and polls every 100 ms for a '#' echo. The timeout comes
            // from the handshake; without a prior HandShake_HardReset it keeps the values set at
            // construction or by the last handshake.
            Thread.Sleep(200);
            Write("#\r\n");

            DateTime dt = DateTime.Now;
            while (true)
            {
                Thread.Sleep(100);
                string str = ReadExisting();
                if (str.IndexOf("#") != -1)
                {
                    LogHelper.Info("CDP IWare", "firmware update: Chip erased done.");
                    break;
                }
                if ((DateTime.Now - dt).TotalSeconds > _ChipErasedTimeoutSeconds)
                {
                    LogHelper.Info("CDP IWare", "firmware update: Chip erased timeout.");
                    throw new IWareException(3, "CDP Erase chip failed.");
                }
            }

            // The whole file is held in memory because the same bytes are first streamed to the
            // device and then hashed for the CRC comparison.
            var fStream = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] bin = new byte[fStream.Length];
            fStream.Read(bin, 0, bin.Length);
            fStream.Close();

            Thread.Sleep(500);
            // Both buffers are cleared after the erase wait, so the later CRC frame read sees only
            // bytes the device sends after the file.
            DiscardInBuffer();
            DiscardOutBuffer();
            // The write timeout scales with the file size; for example, a 60000-byte file gives
            // 12000.
            SetWriteTimeout(bin.Length / 5);

            int packageSize = 120;
            // Ceiling division: a 250-byte file gives 249 / 120 + 1 = 3 packets of 120, 120 and 10
            // bytes, the last one shortened by the check below. An empty file still yields one
            // zero-length write, because -1 / 120 truncates to 0.
            int count = (bin.Length - 1) / packageSize + 1;
            int index = 0;
            for (int packageIndex = 0; packageIndex < count; packageIndex++)
            {
                int remainedLength = packageSize;
                if ((index + packageSize) > bin.Length)
                    remainedLength = bin.Length - index;
                Write(bin, index, remainedLength);
                //延时6ms
                Thread.Sleep(6);
                index += remainedLength;
                // Progress is reported as (100, percent sent). For example, after the second
                // packet of a 250-byte file: 240 / 250 * 100 = 96.
                double result = ((double)index / (double)bin.Length) * 100;
                func.Invoke(100, result);
            }
            LogHelper.Info("CDP IWare", "firmware update: Write file-stream done.");

            // After a one-second pause, bytes are gathered until at least 7 have arrived or 10
            // seconds have passed; this loop polls without sleeping.
            Thread.Sleep(1000);
            dt = DateTime.Now;
            var chars = new List<byte>();
            while (true)
            {
                while (_Client.Available > 0)
                {
                    byte data = (byte)_Client.ReceiveByte();
                    chars.Add(data);
                }
                if (chars.Count >= 7 || (DateTime.Now - dt).TotalSeconds > 10)
                {
                    LogHelper.Info("CDP IWare", "firmware update: CRC buffer received.");
                    LogHelper.Info("CDP IWare", "CRC buffer:" + BitConverter.ToString(chars.ToArray(), 0));
                    break;
                }
            }

            // Frame layout: byte 0 is not inspected, bytes 1-2 must be AA 55, bytes 3-4 carry the
            // device CRC high byte first, and bytes 5-6 must be 55 AA. For example, 0x12 then 0x34
            // gives 0x1234. A short or misframed reply throws code 5, and a CRC mismatch throws
            // code 4.
            if (chars.Count >= 7 && chars[1] == 0xAA && chars[2] == 0x55 && chars[5] == 0x55 && chars[6] == 0xAA)
            {
                ushort localCRC = GetLocalCRC(bin, _MCUType);
                ushort deviceCRC = (ushort)((chars[3] << 8) | chars[4]);
                if (localCRC != deviceCRC)
                {
                    LogHelper.Info("IWare", "firmware update: CRC error.");
                    throw new IWareException(4, "CDP CRC error.");
                }
                LogHelper.Info("CDP IWare", "firmware update: CRC okay.");
            }
            else
            {
                LogHelper.Info("CDP IWare", "firmware update: CRC buffer error.");
                throw new IWareException(5, "CDP error.");
            }

            return true;
        }


        /// <summary>
        /// 计算本地CRC
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private static ushort GetLocalCRC(byte[] buffer, int mcuType)
        {
            // Computes CRC16 CCITT-FALSE over the image with the bytes from index start up to end
            // (exclusive) removed; the bounds depend on mcuType. Null or empty input returns 0.
            if (buffer == null || buffer.Length == 0) return 0;
            int startConstantPackake;
            int endConstantPackage;
            switch (mcuType)
            {
                case 1:
                    startConstantPackake = 0x1FF;
                    endConstantPackage = 0x2200;
                    break;
                case 2:
                    startConstantPackake = 0x1FF;
                    endConstantPackage = 0x1200;
                    break;
                default:
                    startConstantPackake = 0xFF;
                    endConstantPackage = 0x1100;
                    break;
            }

            // The kept length is head plus tail. With the default bounds and a 0x2000-byte image:
            // 0x2000 - 0x1100 + 0xFF = 0xFFF bytes, made of 0xFF head bytes and 0xF00 tail bytes.
            // Images of 0x1001 bytes or fewer return 0 with the default bounds.
            int dataLength = buffer.Length - endConstantPackage + startConstantPackake;
            if (dataLength <= 0) return 0;

            //获取数行检测包
            byte[] pureData = new byte[dataLength];
            // The head is bytes 0 to start-1, and the tail is every byte from end onward, placed
            // directly after the head.
            Array.Copy(buffer, 0, pureData, 0, startConstantPackake);
            Array.Copy(buffer, endConstantPackage, pureData, startConstantPackake, buffer.Length - endConstantPackage);

            CRC16Base crc16 = CRC16.CCITT_FALSE;
            ushort localCRC = (ushort)crc16.CheckSum(pureData);
            return localCRC;
        }

        private void SetWriteTimeout(int value)
        {
            _Client.Client.WriteTimeout = value;
        }

        private void Write(string data)
        {
            // Commands are encoded as ASCII before sending.
            var buffer = System.Text.Encoding.ASCII.GetBytes(data);
            _Client.Send(buffer);
        }

        private void Write(byte[] buffer, int offset, int size)
        {
            _Client.Send(buffer, offset, size);
        }

        private string ReadExisting()
        {
            // Never waits for data: it returns only what is already buffered, decoded as ASCII, or
            // an empty string when nothing is.
            if (_Client.Available > 0)
            {
                byte[] buffer = new byte[_Client.Available];
                _Client.Receive(buffer, 0, buffer.Length);
                return System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
            }
            return string.Empty;
        }

        private void DiscardInBuffer()
        {
            _Client.DiscardInputBuffer();
        }

        private void DiscardOutBuffer()
        {
            _Client.DiscardOutputBuffer();
        }
    }
}
