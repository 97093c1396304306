/*
 * Turns a received DPI text message into a list of DPICommand items and checks an optional
 * checksum. Parse splits off anything after the last '|' as a decimal checksum and compares it
 * with Helper.CheckSum of the text before it, as Settings.Instance.ChecksumMode directs. It then
 * uppercases the text, strips separators and scans it left to right. Each letter from
 * COMMAND_CODES_WITH_SELECTION takes the digits after it as an integer, each letter from
 * COMMAND_CODES_WITH_VALUE takes a signed decimal as a float, and any other character is skipped.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using IXVOTRA.Remote.Instruction.DPI520;
using Obdalio.Comm.Server;

#endregion

namespace IXVOTRA.Remote.Instruction.DPI
{
    public class DPICommandRequest
    {
        /// <summary>
        /// Letters that take an unsigned integer argument; a letter with no digits after it gets 0.
        /// </summary>
        public const string COMMAND_CODES_WITH_SELECTION = "MRSUDNIC/*@JOTEF";
        /// <summary>
        /// Letters that take a float argument made of digits, '+', '-' and '.'.
        /// </summary>
        public const string COMMAND_CODES_WITH_VALUE = "WPVB";

        private string _Message;
        private IRequest _Request;

        public string Message
        {
            get => _Message;
            set => _Message = value;
        }

        public IRequest Request
        {
            get => _Request;
            set => _Request = value;
        }

        public bool HadChecksum { get; private set; }

        public bool IsChecksumError { get; private set; }

        public List<DPICommand> Commands { get; private set; }

        private DPICommandRequest(string msg, IRequest req)
        {
            _Message = msg;
            _Request = req;
            Commands = new List<DPICommand>();
            HadChecksum = false;
            IsChecksumError = false;
        }

        public static DPICommandRequest Parse(string cmdStrs, IRequest request)
        {
            if (string.IsNullOrEmpty(cmdStrs))
            {
                return null;
            }

            cmdStrs.Trim();

            // Message keeps the string as passed in, checksum suffix included.
            var result = new DPICommandRequest(cmdStrs, request);

            var chkSum = 0;

            // Example: "N3|10" gives checksum text "10" and command text "N3";
            // 'N'(78)+'3'(51)=129, and 129 % 100 = 29, so 10 is a mismatch.
            var index = cmdStrs.LastIndexOf('|');
            if (index != -1)
            {
                var chkStr = cmdStrs.Substring(index + 1);
                cmdStrs = cmdStrs.Substring(0, index);

                // Checksum text that is not a number leaves chkSum at 0.
                int.TryParse(chkStr, out chkSum);

                if (Settings.Instance.ChecksumMode != ChecksumMode.None)
                {
                    var calcChkSum = Helper.CheckSum(cmdStrs);
                    // Auto treats the suffix as a checksum only when it matches and never sets
                    // IsChecksumError; any other mode except None always marks HadChecksum and
                    // flags a mismatch.
                    if (Settings.Instance.ChecksumMode == ChecksumMode.Auto)
                    {
                        if (calcChkSum == chkSum)
                        {
                            result.HadChecksum = true;
                        }
                    }
                    else
                    {
                        result.HadChecksum = true;

                        if (calcChkSum != chkSum)
                        {
                            result.IsChecksumError = true;
                        }
                    }
                }
            }

            // Removing separators lets "d 1; n=3" scan as "D1N3".
            var sBuffer = new StringBuilder(cmdStrs.ToUpper());

            sBuffer.Replace(";", null);
            sBuffer.Replace(":", null);
            sBuffer.Replace(",", null);
            sBuffer.Replace(" ", null);
            sBuffer.Replace("=", null);

            var count = sBuffer.Length;
            var j = 0;
            while (j < count)
            {
                var chr = sBuffer[j];

                if (COMMAND_CODES_WITH_SELECTION.Contains(chr))
                {
                    var num = 0;
                    var k = j + 1;
                    for (; k < count; k++)
                    {
                        var c = sBuffer[k];
                        if (c >= '0' && c <= '9')
                        {
                            num = num * 10 + c - '0';
                        }
                        else
                        {
                            break;
                        }
                    }

                    // j jumps past the digits so they are not scanned again as separate
                    // characters.
                    j = k;

                    result.Commands.Add(new DPICommand(chr, true, num));
                }
                else if (COMMAND_CODES_WITH_VALUE.Contains(chr))
                {
                    var sb = new StringBuilder(16);
                    var k = j + 1;
                    for (; k < count; k++)
                    {
                        var c = sBuffer[k];

                        if (c >= '0' && c <= '9' || c == '+' || c == '-' || c == '.')
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            break;
                        }
                    }

                    j = k;


                    // Text such as "P" or "P+-" fails to parse, so no command is added, though its
                    // characters are still consumed.
                    if (float.TryParse(sb.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var num))
                    {
                        result.Commands.Add(new DPICommand(chr, false, num));
                    }
                }
                else
                {
                    j++;
                }
            }

            return result;
        }
    }
}
