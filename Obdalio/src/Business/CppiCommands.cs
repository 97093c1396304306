/*
 * Reads and writes a board's identity texts over the Cppi protocol. Each read sends code 6 with a
 * one-byte selector block to the address through the dispatcher. On an OK status the reply is
 * turned into trimmed ASCII text, which the version getters then parse. Writes send code 5 with
 * the selector followed by the text. The static overloads take any dispatcher and address, so they
 * work without an instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Obdalio.Comm.Client;
using Obdalio.Core;
using Obdalio.Protocols.Cppi;

namespace Obdalio.Business
{
    /// <summary>
    /// Base of a board's command set: the board at Address behind Dispatcher, and the commands
    /// every board answers. Device information is read with code 6 and a selector byte (1 firmware
    /// version, 2 hardware version, 3 serial number; 7 is the extended firmware string the
    /// controller reads itself) and written with code 5 and the same selector; the texts are ASCII.
    /// </summary>
    public class CppiCommands
    {
        const ushort WriteDeviceInfoCode = 5;
        const ushort ReadDeviceInfoCode = 6;
        const byte FirmwareVersionSelector = 1;
        const byte HardwareVersionSelector = 2;
        const byte SerialNumberSelector = 3;

        /// <summary>
        /// Each instance wraps the client in its own dispatcher, and Address stays fixed and goes
        /// into every telegram.
        /// </summary>
        public CppiCommands(ICommClient commClient, byte address)
        {
            Address = address;
            Dispatcher = new iCppiDispatcher(commClient);
        }

        public byte Address { get; }

        public iCppiDispatcher Dispatcher { get; }

        public bool GetFirmwareVersion(out XVersion firmwareVersion)
        {
            return GetFirmwareVersion(Dispatcher, Address, out firmwareVersion);
        }

        public bool GetHardwareVersion(out XVersion hardwareVersion)
        {
            // The default is set first so the out value is defined even when the read fails.
            hardwareVersion = XVersion.Default;
            if (!ReadText(Dispatcher, Address, HardwareVersionSelector, out string text)) return false;
            hardwareVersion = new XVersion(text);
            return true;
        }

        public bool GetSerialNumber(out string sn)
        {
            return GetSerialNumber(Dispatcher, Address, out sn);
        }

        public bool SetSerialNumber(string sn)
        {
            // The block is the selector byte followed by the text's ASCII bytes with no
            // terminator; a null sn sends the selector alone, and non-ASCII characters are encoded
            // as '?'.
            var block = new List<byte> { SerialNumberSelector };
            block.AddRange(Encoding.ASCII.GetBytes(sn ?? string.Empty));
            var rsp = Dispatcher.Execute(new iCppiTelegram(Address, WriteDeviceInfoCode, block.ToArray())) as iCppiTelegram;
            // Success means only that the reply status is OK; the text is not read back.
            return iCppiTelegram.IsStatusOk(rsp);
        }

        public static bool GetFirmwareVersion(iCppiDispatcher dispatcher, byte address, out XVersion firmwareVersion)
        {
            firmwareVersion = XVersion.Default;
            if (!ReadText(dispatcher, address, FirmwareVersionSelector, out string text)) return false;
            firmwareVersion = new XVersion(text);
            return true;
        }

        public static bool GetHardwareVersion(iCppiDispatcher dispatcher, byte address, out XHardwareVersion hardwareVersion)
        {
            hardwareVersion = XHardwareVersion.Default;
            if (!ReadText(dispatcher, address, HardwareVersionSelector, out string text)) return false;
            hardwareVersion = new XHardwareVersion(text);
            return true;
        }

        public static bool GetSerialNumber(iCppiDispatcher dispatcher, byte address, out string sn)
        {
            return ReadText(dispatcher, address, SerialNumberSelector, out sn);
        }

        /// <summary>
        /// Calls func up to times times, intervalMilliseconds apart, until it returns true.
        /// </summary>
        public static bool ExecuteFunc(int times, int intervalMilliseconds, Func<bool> func)
        {
            // Sleeps only between attempts, so times 3 at 100 ms waits at most 200 ms besides
            // func's own time; times of 0 or less returns false without calling func.
            for (int i = 0; i < times; i++)
            {
                if (i > 0) Thread.Sleep(intervalMilliseconds);
                if (func()) return true;
            }
            return false;
        }

        private static bool ReadText(iCppiDispatcher dispatcher, byte address, byte selector, out string text)
        {
            text = string.Empty;
            var rsp = dispatcher.Execute(new iCppiTelegram(address, ReadDeviceInfoCode, new byte[] { selector })) as iCppiTelegram;
            if (!iCppiTelegram.IsStatusOk(rsp)) return false;
            // Only the first Length bytes are decoded, then nulls, CR, LF and spaces are stripped
            // from both ends, so a padded "1.2.3\0\0" reads as "1.2.3".
            text = Encoding.ASCII.GetString(rsp.Block, 0, (int)rsp.Length).Trim('\0', '\r', '\n', ' ');
            return true;
        }
    }
}
