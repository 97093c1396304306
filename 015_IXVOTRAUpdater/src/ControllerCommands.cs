/*
 * Builds controller telegrams for a serial link and reports each command's outcome as a bool.
 * Every command picks one of two telegram codes from the global IsLiquidControl setting, so the
 * same call works for both controller kinds. Binary commands go through the iCppi dispatcher. The
 * pressure-module query goes through an ASCII dispatcher that proxies over the same comm client at
 * the fixed address 1. Forwarding is used in a fixed order: enter forwarding mode, exchange data
 * with WriteForwardData, then exit. WriteForwardData reads raw bytes from the shared client
 * directly, outside the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Obdalio.Comm.Client;
using Obdalio.DotNetEx;
using Obdalio.Protocols.Ascii;
using Obdalio.Protocols.Cppi;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// Each instance holds a sub-address and the forwarding trigger settings; the controller kind
    /// is read from configuration on every call.
    /// </summary>
    public class ControllerCommands
    {
        /// <summary>
        /// Every telegram and the ASCII proxy go to this one address; only the sub-address differs
        /// between instances.
        /// </summary>
        const byte Address = (byte)1;
        readonly iCppiDispatcher _Dispatcher;
        readonly byte _SubAddress;
        /// <summary>
        /// Sent in the forwarding setup payload, and also used by WriteForwardData to decide when a
        /// reply is complete.
        /// </summary>
        readonly byte _ForwardTriggerBytes;
        /// <summary>
        /// Stored as one byte, so the timeout it carries is at most 255.
        /// </summary>
        readonly byte _ForwardTriggerTimeoutMilliSeconds;
        readonly AsciiWithCppiProxyDispatcher _AsciiDispatcher;
        public ControllerCommands(ICommClient commClient, byte subAddress, byte forwardTriggerBytes, byte forwardTriggerTimeoutMilliSeconds)
        {
            _Dispatcher = new iCppiDispatcher(commClient);
            _SubAddress = subAddress;
            _ForwardTriggerBytes = forwardTriggerBytes;
            _ForwardTriggerTimeoutMilliSeconds = forwardTriggerTimeoutMilliSeconds;
            ushort subCode;
            // The ASCII proxy sub-code follows the same controller-kind switch as the telegram
            // codes: 21 for liquid control, otherwise 100.
            if (Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
                subCode = 21;
            else
                subCode = 100;

            _AsciiDispatcher = new AsciiWithCppiProxyDispatcher(commClient, Address, subCode);
        }

        public bool StartTransparentTransmission(int baudRate)
        {
            // The payload is the sub-address, then the baud rate as XBitConverter encodes it with
            // its second argument false, then four fixed bytes. EnterControllerForwardingMode
            // sends the same prefix.
            var block = new List<byte>();
            block.Add(_SubAddress);

            block.AddRange(XBitConverter.GetBytes(baudRate, false));
            block.Add((byte)8);
            block.Add((byte)2);
            block.Add(0);
            block.Add(0);

            iCppiTelegram telegram;
            // Only the telegram code depends on the controller kind; the payload is the same for
            // both.
            if(Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
                telegram = new iCppiTelegram(Address, 0x22a, block.ToArray());
            else
                telegram = new iCppiTelegram(Address, 0x69, block.ToArray());
            
            // The reply is cast with 'as', so a reply of any other type reaches IsStatusOk as
            // null.
            iCppiTelegram resp = _Dispatcher.Execute(telegram) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(resp))
                return true;
            else
                return false;
        }

        public bool EnterControllerForwardingMode(int baudRate)
        {
            var block = new List<byte>();
            block.Add(_SubAddress);

            block.AddRange(XBitConverter.GetBytes(baudRate, false));
            block.Add((byte)8);
            block.Add((byte)2);
            block.Add(0);
            block.Add(0);
            // Unlike StartTransparentTransmission, this payload ends with the two trigger settings
            // given at construction.
            block.Add(_ForwardTriggerBytes);
            block.Add(_ForwardTriggerTimeoutMilliSeconds);

            iCppiTelegram telegram;
            if (Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
                telegram = new iCppiTelegram(Address, 0x22b, block.ToArray());
            else
                telegram = new iCppiTelegram(Address, 0x65, block.ToArray());

            iCppiTelegram resp = _Dispatcher.Execute(telegram) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(resp))
                return true;
            else
                return false;
        }

        public bool ExitControllerForwardingMode()
        {
            // Exit sends only the code, with no payload.
            iCppiTelegram telegram;
            if (Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
                telegram = new iCppiTelegram(Address, 0x22c); 
            else
                telegram = new iCppiTelegram(Address, 0x66);

            iCppiTelegram resp = _Dispatcher.Execute(telegram) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(resp))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends reqBytes as a forward telegram. If the controller acknowledges it, polls the
        /// client every 20 ms, parses incoming telegrams and joins the blocks of those whose code
        /// matches the expected reply code. Returns false with respBytes null when the send is not
        /// acknowledged or no telegram is parsed before the timeout.
        /// </summary>
        public bool WriteForwardData(byte[] reqBytes, int waitTimeMilliseconds, out List<byte> respBytes)
        {
            respBytes = null;

            iCppiTelegram telegram;
            // Each request code has its own reply code for the chosen controller kind.
            var respCode = 0;
            if (Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
            {
                telegram = new iCppiTelegram(Address, 0x22D, reqBytes);
                respCode = 0x4b3;
            }
            else
            {
                telegram = new iCppiTelegram(Address, 0x67, reqBytes);
                respCode = 0x68;
            }                

            iCppiTelegram resp = _Dispatcher.Execute(telegram) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(resp))
            {

                List<byte> rawStreamBytes = new List<byte>();

                // The start time is taken once and never reset, so waitTimeMilliseconds counts
                // from the send, not from the last received byte.
                int timeTick = Environment.TickCount;
                int index = 0;
                while (true)
                {
                    Thread.Sleep(20);

                    var readableBytes = _Dispatcher.Client.Available;
                    if (readableBytes > 0)
                    {
                        byte[] tempBytes = new byte[readableBytes];
                        _Dispatcher.Client.Receive(tempBytes, 0, tempBytes.Length);
                        rawStreamBytes.AddRange(tempBytes);

                        int newIndex;
                        // Each pass gives Parse the whole accumulated buffer plus the offset that
                        // Parse returned on the previous pass.
                        var respTelegrams = iCppiTelegram.Parse(rawStreamBytes.ToArray(), index, rawStreamBytes.Count, out newIndex);
                        index = newIndex;
                        if (respTelegrams != null && respTelegrams.Count > 0)
                        {
                            // The list is created for the first parsed batch even if none of its
                            // telegrams has the reply code, so the method can return true with an
                            // empty list.
                            if (respBytes == null)
                                respBytes = new List<byte>();

                            foreach(var respTelegram in respTelegrams)
                            {
                                if (respTelegram.Code == respCode)
                                    respBytes.AddRange(respTelegram.Block);
                            }

                            // A short final block ends the read. With _ForwardTriggerBytes at 64,
                            // a last block of 20 bytes stops the loop, while a full 64-byte block
                            // keeps it polling.
                            if (respTelegrams[respTelegrams.Count - 1].Block.Length < _ForwardTriggerBytes)
                            {
                                break;
                            }
                        }

                    }
                    else
                    {
                        // The timeout is checked only on passes where no bytes are waiting, so a
                        // steady stream of bytes keeps the loop running past waitTimeMilliseconds.
                        if (Environment.TickCount - timeTick > waitTimeMilliseconds)
                        {
                            break;
                        }
                    }
                }

            }

            return respBytes == null ? false : true;
        }

        public bool PressureModulePowerOn()
        {
            iCppiTelegram telegram;
            // Both controller kinds use one code with a bit-mask byte; PressureModulePowerOff
            // sends the same code with fewer bits set.
            if (Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
                telegram = new iCppiTelegram(Address, 0x259, new byte[] { 0x1F }); // 0b 00011111 Power On
            else
                telegram = new iCppiTelegram(Address, 0x12C, new byte[] { 0x0F }); // 0000 1111 IRDA DI DO P2 P1 POWER RXD 232
            iCppiTelegram resp = _Dispatcher.Execute(telegram) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(resp))
                return true;
            else
                return false;
        }

        public bool PressureModulePowerOff()
        {
            iCppiTelegram telegram;
            if (Config.UpgradeFirmwareConfig.Instance.IsLiquidControl)
                telegram = new iCppiTelegram(Address, 0x259, new byte[] { 0x7 }); // 0b 00111  P1 Only
            else
                telegram = new iCppiTelegram(Address, 0x12C, new byte[] { 0x03 }); // 0000 0011 P1 Only
            iCppiTelegram resp = _Dispatcher.Execute(telegram) as iCppiTelegram;
            if (iCppiTelegram.IsStatusOk(resp))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sends R:SPRC:01 through the ASCII proxy with an AsciiPolicy of 1500. Returns true only
        /// when sprc ends up non-empty, so a null reply or empty data gives false with sprc empty.
        /// </summary>
        public bool GetPressureModuleSPRC(out string sprc)
        {
            sprc = string.Empty;

            var telegram = new AsciiCommand(_SubAddress, "R:SPRC:01", true);
            var policy = new AsciiPolicy(1500);
            AsciiResponse resp = _AsciiDispatcher.Execute(telegram, policy) as AsciiResponse;

            if (resp != null)
            {
                // A normal response maps to the fixed "F"; only the other branch copies the reply
                // data.
                if (resp.IsNormalResponse)
                {
                    sprc = "F"; //F is not pressure module
                }
                else
                {
                    if (!string.IsNullOrEmpty(resp.Data))
                    {
                        sprc = resp.Data;
                    }
                }
            }

            if (string.IsNullOrEmpty(sprc)) return false;
            else return true;
        }
    }

   
}
