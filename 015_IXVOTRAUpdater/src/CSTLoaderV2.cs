/*
 * Wraps a framed request/response loader protocol. Each public call builds a CSTLoaderV2Command
 * from the master and slave addresses, a command code and an optional payload. It runs the command
 * through the shared dispatcher with a response-time policy and turns the reply into a bool plus
 * any out values. HandShake_HardReset skips the dispatcher and parses raw incoming bytes itself
 * until any reply frame appears. DownloadFirmware chains the other calls: it reads the download
 * parameters, erases, writes the vector-table and main-flash packets with retries, compares device
 * checksums against local CRC16 CCITT-FALSE values, and then sends Complete and ExitLoader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Obdalio.Check.CRC;
using Obdalio.Comm.Client;
using Obdalio.DotNetEx;
using Obdalio.Protocols.CSTLoaderV2;

namespace IXVOTRA.Updater
{
    public class CSTLoaderV2
    {
        /// <summary>
        /// Shared by every command. Its DefaultPolicy of 500 applies to the calls below that pass
        /// no policy of their own.
        /// </summary>
        public CSTLoaderV2Dispatcher Dispatcher { get; private set; }
        /// <summary>
        /// Master 0xC0 and slave 0x01 go into every command unless the three-argument constructor
        /// overrides them after the default setup.
        /// </summary>
        public byte MasterAddress { get; set; } = 0xC0;
        public byte SlaveAddress { get; set; } = 0x01;
        public CSTLoaderV2(ICommClient commClient)
        {
            this.Dispatcher = new CSTLoaderV2Dispatcher(commClient);
            Dispatcher.DefaultPolicy = new CSTLoaderV2Policy(500);
        }
        public CSTLoaderV2(ICommClient commClient, byte masterAddress, byte slaveAddress)
            : this(commClient)
        {
            this.MasterAddress = masterAddress;
            this.SlaveAddress = slaveAddress;
        }

        /// <summary>
        /// 握手
        /// </summary>
        /// <returns></returns>
        public bool HandShake()
        {
            // Uses its own 500 policy. IsOK decides the result, so a reply that is not OK returns
            // false instead of throwing.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.HandShake);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(500)) as CSTLoaderV2Response;
            if (response.IsOK()) return true;
            else return false;
        }

        public bool GetDownloadParams(byte type, out CSTLoaderV2DownloadParams param)
        {
            param = null;
            // The single payload byte selects the parameter set: type 0x00 yields package, timing,
            // vector-table and internal-flash values, and any other type yields the external-flash
            // triple.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.GetDownloadParams, new byte[] { type });
            CSTLoaderV2Response response = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(1000)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                param = new CSTLoaderV2DownloadParams();
                if (type == 0x00)
                {
                    // Reply block layout for type 0: three ushorts at offsets 0, 2 and 4, then
                    // 4-byte values at 6, 10 and 14 (vector table) and at 18, 22 and 26 (internal
                    // flash), so the fields reach to byte 29.
                    param.PackageLength = XBitConverter.ToUInt16(response.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = XBitConverter.ToUInt16(response.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = XBitConverter.ToUInt16(response.Block, 4, false);

                    param.InterruptVectorTableStartAddress = XBitConverter.ToUInt32(response.Block, 6, false);
                    param.InterruptVectorTableLength = XBitConverter.ToUInt32(response.Block, 10, false);
                    param.InterruptVectorTableOffset_bin = XBitConverter.ToUInt32(response.Block, 14, false);

                    param.InnerFlashStartAddress = XBitConverter.ToUInt32(response.Block, 18, false);
                    param.InnerFlashLength = XBitConverter.ToUInt32(response.Block, 22, false);
                    param.InnerFlashOffset_bin = XBitConverter.ToUInt32(response.Block, 26, false);
                }
                else
                {
                    // Other types share the first three ushorts, followed by the external flash
                    // start, length and file offset at 6, 10 and 14.
                    param.PackageLength = XBitConverter.ToUInt16(response.Block, 0, false);
                    param.PackageResponseTimeMilliSecond = XBitConverter.ToUInt16(response.Block, 2, false);
                    param.FlashEraseResponseTimeMilliSecond = XBitConverter.ToUInt16(response.Block, 4, false);

                    param.ExtFlashStartAddress = XBitConverter.ToUInt32(response.Block, 6, false);
                    param.ExtFlashLength = XBitConverter.ToUInt32(response.Block, 10, false);
                    param.ExtFlashOffset_bin = XBitConverter.ToUInt32(response.Block, 14, false);
                }
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 取得Lpader版本
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetLoaderVersion(out string version)
        {
            version = string.Empty;
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.GetVersion);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                // The whole reply block is decoded as ASCII, with no trimming of padding or
                // terminators.
                version = System.Text.Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 取得固件版本
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetFirmwareVersion(out string version)
        {
            version = string.Empty;
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.GetFirmwareVersion);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                version = System.Text.Encoding.ASCII.GetString(response.Block, 0, response.Block.Length);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 取得指定区域固件校验码
        /// </summary>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <param name="crc"></param>
        /// <returns></returns>
        public bool GetFirmwareChecksum(uint start, uint length, out ushort crc)
        {
            crc = 0;
            // The payload is 8 bytes: start is copied to the front and length to offset 4, both
            // converted with the same false flag used for reply fields.
            byte[] buffer = new byte[8];
            byte[] bufferStart = XBitConverter.GetBytes(start, false);
            byte[] bufferLength = XBitConverter.GetBytes(length, false);
            Array.Copy(bufferStart, buffer, bufferStart.Length);
            Array.Copy(bufferLength, 0, buffer, 4, bufferLength.Length);

            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.GetFirmwareCheckSum, buffer);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                // The CRC is read from the first two bytes of the reply block.
                crc = XBitConverter.ToUInt16(response.Block, 0, false);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 修改波特率
        /// </summary>
        /// <param name="baudRate">新波特率</param>
        /// <returns></returns>
        public bool ChangeBaudRate(int baudRate)
        {
            // Only the device is told the new rate; the local port's rate is not changed here.
            byte[] buffer = XBitConverter.GetBytes(baudRate, false);
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.SetBaudRate, buffer);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (response.IsOK()) return true;
            else return false;
        }

        /// <summary>
        /// 擦除FLASH
        /// </summary>
        /// <param name="firmwareLength">FLASH长度</param>
        /// <returns></returns>
        public bool EraseFlash(uint firmwareStartAddress, uint firmwareLength, int maxResponseMilliSeconds)
        {
            // Uses the same 8-byte start/length payload as GetFirmwareChecksum. The caller
            // supplies the response timeout because the erase time is reported by the device.
            byte[] buffer = new byte[8];
            byte[] bufferStart = XBitConverter.GetBytes(firmwareStartAddress, false);
            byte[] bufferLength = XBitConverter.GetBytes(firmwareLength, false);
            Array.Copy(bufferStart, buffer, bufferStart.Length);
            Array.Copy(bufferLength, 0, buffer, 4, bufferLength.Length);

            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.FlashErase, buffer);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(maxResponseMilliSeconds)) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 下载数据到FLASH中
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool DownloadData(uint address, byte[] data, int responseMilliSeconds)
        {
            // The payload is the converted target address followed directly by the data bytes.
            List<byte> postData = new List<byte>();
            postData.AddRange(XBitConverter.GetBytes(address, false));
            postData.AddRange(data);

            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.FlashWrite, postData.ToArray());
            CSTLoaderV2Response response = Dispatcher.Execute(cmd, new CSTLoaderV2Policy(responseMilliSeconds)) as CSTLoaderV2Response;

            if (response.IsOK())
            {
                return true;
            }
            else return false;
        }


        /// <summary>
        /// 升级完成通知
        /// </summary>
        /// <returns></returns>
        public bool Complete()
        {
            // Uses the dispatcher's default policy, as do the version, checksum, baud-rate and
            // exit calls.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.Complete);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// 要求退出LOADER
        /// </summary>
        /// <returns></returns>
        public bool ExitLoader()
        {
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.LoaderExit);
            CSTLoaderV2Response response = Dispatcher.Execute(cmd) as CSTLoaderV2Response;
            if (response.IsOK())
            {
                return true;
            }
            else return false;
        }


        /// <summary>
        /// 硬件复位握手
        /// </summary>
        /// <param name="timeoutMilliSeconds"></param>
        /// <returns></returns>
        public bool HandShake_HardReset(int timeoutMilliSeconds = 2000)
        {
            // Unlike HandShake, this writes the telegram to the client every ~10 ms and parses
            // incoming bytes itself, so a reply is accepted whenever it arrives within the
            // timeout.
            CSTLoaderV2Command cmd = new CSTLoaderV2Command(MasterAddress, SlaveAddress, (byte)CSTLoaderV2CommandType.HandShake);
            DateTime start = DateTime.Now;
            // The buffer and the four ref counters hold the parser state across passes. Because
            // they are created outside the loop, a frame split between two reads is completed on a
            // later pass.
            List<byte> dataBuffer = new List<byte>(128);
            CSTLoaderV2Response response = null;
            int index = 0;
            bool b1 = false;
            bool b2 = false;
            int scanIndex = 0;
            while (true)
            {
                //发送指令
                Dispatcher.Client.Send(cmd.Telegram);
                //延时10ms
                Thread.Sleep(10);
                if (Dispatcher.Client.Available > 0)
                {
                    while (Dispatcher.Client.Available > 0)
                    {
                        // Bytes are fed in one at a time, and reading stops at the first complete
                        // frame; bytes still pending stay in the client.
                        dataBuffer.Add((byte)Dispatcher.Client.ReceiveByte());
                        response = CSTLoaderV2Dispatcher.DataParse(dataBuffer, ref index, ref b1, ref b2, ref scanIndex);
                        if (response != null) break;
                    }
                }
                if (response != null) break;
                // The timeout is checked only after a full send-and-read pass, so the method can
                // run past timeoutMilliSeconds by about one pass.
                if ((DateTime.Now - start).TotalMilliseconds > timeoutMilliSeconds) break;
            }
            // Success means any frame was parsed; the reply's OK status is not examined.
            if (response is null) return false;
            else return true;
        }

        public bool DownloadFirmware(string fileName, Func<double, double, double> func)
        {
            CSTLoaderV2DownloadParams downloadParams = null;
            int loopcount;
            // Up to three attempts with 100 ms between them. A failed attempt leaves
            // downloadParams null, so null after the loop means all three failed.
            for (loopcount = 0; loopcount < 3; loopcount++)
            {
                if (GetDownloadParams(0, out downloadParams))
                {
                    break;
                }
                Thread.Sleep(100);
            }
            if (downloadParams is null) return false;

            FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);
            long fileLenght = stream.Length;

            byte[] ivt;
            // The vector-table image is read from its own file offset. A reported length of 0
            // skips it and gives zero vector-table packages.
            if (downloadParams.InterruptVectorTableLength == 0) ivt = new byte[0];
            else
            {
                ivt = new byte[(int)downloadParams.InterruptVectorTableLength];
                stream.Seek(downloadParams.InterruptVectorTableOffset_bin, SeekOrigin.Begin);
                stream.Read(ivt, 0, ivt.Length);
            }

            // The main image is InnerFlashLength bytes from InnerFlashOffset_bin, cut short when
            // the file ends first. For example, offset 0x100, length 0x10000 and a 0x8100-byte
            // file give 0x8000 bytes.
            int fileLength = (int)downloadParams.InnerFlashLength;
            if (stream.Length < downloadParams.InnerFlashOffset_bin + downloadParams.InnerFlashLength)
                fileLength = (int)(stream.Length - downloadParams.InnerFlashOffset_bin);
            byte[] bin = new byte[fileLength];
            stream.Seek(downloadParams.InnerFlashOffset_bin, SeekOrigin.Begin);
            stream.Read(bin, 0, bin.Length);
            stream.Close();

            // Ceiling division by the package size: with PackageLength 256, a 1000-byte image
            // gives 999 / 256 + 1 = 4 packages of 256, 256, 256 and 232 bytes.
            int ivtPackageCount = ivt.Length == 0 ? 0 : (ivt.Length - 1) / downloadParams.PackageLength + 1;
            int mainPackageCount = (bin.Length - 1) / downloadParams.PackageLength + 1;


            // The erase starts at the vector-table address and spans the full file length. Its
            // timeout is the device-reported erase time plus 1000, and a refused erase throws code
            // 4.
            if (EraseFlash(downloadParams.InterruptVectorTableStartAddress, (uint)fileLenght, (int)downloadParams.FlashEraseResponseTimeMilliSecond + 1000))
            {
                uint packageIndex = 0;
                for (; packageIndex < ivtPackageCount; packageIndex++)
                {
                    // Block offsets are computed within the segment, then shifted by that
                    // segment's flash start address to form the device address.
                    int start = (int)packageIndex * downloadParams.PackageLength;
                    int length = downloadParams.PackageLength;
                    if (start + downloadParams.PackageLength > ivt.Length)
                        length = (ivt.Length - start);
                    byte[] block = new byte[length];
                    Array.Copy(ivt, start, block, 0, length);

                    start += (int)downloadParams.InterruptVectorTableStartAddress;

                    int loopindex;
                    // Each package gets up to three writes. Three failures throw code 5 here, or
                    // code 6 in the main loop, and abort the whole download.
                    for (loopindex = 0; loopindex < 3; loopindex++)
                    {
                        if (DownloadData((uint)start, block, (int)downloadParams.PackageResponseTimeMilliSecond + 1000))
                        {
                            // Progress spans both segments. For example, with 1 vector-table
                            // package and 4 main packages, finishing the vector table reports 1 /
                            // 5 * 100 = 20.
                            double result = (packageIndex + 1.0f) / (ivtPackageCount + mainPackageCount) * 100;
                            func.Invoke(100, result);
                            break;
                        }
                    }

                    if (loopindex >= 3) throw new IWareException(5, "download ivt failed");
                }
                if (packageIndex == ivtPackageCount)
                {
                    for (packageIndex = 0; packageIndex < mainPackageCount; packageIndex++)
                    {
                        int start = (int)packageIndex * downloadParams.PackageLength;
                        int length = downloadParams.PackageLength;
                        if (start + downloadParams.PackageLength > bin.Length)
                            length = (bin.Length - start);
                        byte[] block = new byte[length];
                        Array.Copy(bin, start, block, 0, length);

                        start += (int)downloadParams.InnerFlashStartAddress;

                        int loopindex;
                        for (loopindex = 0; loopindex < 3; loopindex++)
                        {
                            if (DownloadData((uint)start, block, (int)downloadParams.PackageResponseTimeMilliSecond + 1000))
                            {
                                // ivtPackageCount offsets the main progress: in that example the
                                // second main package reports (1 + 1 + 1) / 5 * 100 = 60, and the
                                // last one reports 100.
                                double result = (packageIndex + 1.0f + ivtPackageCount) / (ivtPackageCount + mainPackageCount) * 100;
                                func.Invoke(100, result);
                                break;
                            }
                        }

                        if (loopindex >= 3) throw new IWareException(6, "download flash failed");
                    }

                    ushort crc1 = 0;
                    ushort crc2 = 0;
                    // The device is asked for the CRC of each written range, and each answer is
                    // compared with a local CRC16 CCITT-FALSE of the same bytes; an empty vector
                    // table counts as matching without a query. A failed query throws 7 and a
                    // mismatch throws 8.
                    if (packageIndex == mainPackageCount)
                        if ((ivt.Length == 0 ? true : GetFirmwareChecksum(downloadParams.InterruptVectorTableStartAddress, (uint)ivt.Length, out crc1)) &&
                            GetFirmwareChecksum(downloadParams.InnerFlashStartAddress, (uint)bin.Length, out crc2))
                        {
                            bool crc1Check = ivt.Length == 0 ? true : crc1 == (ushort)CRC16.CCITT_FALSE.CheckSum(ivt);
                            bool crc2Check = crc2 == (ushort)CRC16.CCITT_FALSE.CheckSum(bin);
                            if (crc1Check && crc2Check)
                            {
                                // ExitLoader is sent only after Complete succeeds; if either is
                                // refused, code 9 is thrown.
                                if (Complete() && ExitLoader()) return true;
                                else throw new IWareException(9, "complete failed");
                            }
                            else throw new IWareException(8, "crc failed");
                        }
                        else throw new IWareException(7, "get crc failed");
                }
            }
            else throw new IWareException(4, "erase flash failed");
            return false;
        }


    }
}
