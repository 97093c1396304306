/*
 * Reads version text for the updater: key/value parsing, a file's product version, and version
 * strings that regular expressions find in the ASCII contents of a firmware file.
 * GetLocalHardwareVersion, GetLocalFirmwareVersion and GetVersionFromFile each read the whole file
 * into memory and then search it. Only GetVersionFromFile catches errors, and it returns null for
 * them. The other two let a missing or locked file throw to the caller. All members are static and
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Obdalio.Core;

namespace IXVOTRA.Updater.Helper
{
    public static class CommonHelper
    {
        /// <summary>
        /// Splits the text on separator, then splits each piece on '='. Pieces without '=' are
        /// dropped, and keys and values are trimmed. A repeated key keeps its last value. Only the
        /// text between the first and second '=' is kept, so "a=b=c" maps a to b.
        /// </summary>
        public static Dictionary<string, string> ParseKeyValuePairFromText(
            string text,
            char separator)
        {
            Dictionary<string, string> kp = new Dictionary<string, string>();

            string[] lineOfText = text.Split(separator);
            for (int i = 0; i < lineOfText.Length; i++)
            {
                var kpair = lineOfText[i].Split('=');
                if (kpair != null && kpair.Length >= 2)
                {
                    kp[kpair[0].Trim()] = kpair[1].Trim();
                }
            }

            return kp;
        }

        public static string GetFileVersion(string filePath)
        {
            // A missing file gives an empty string instead of an exception, and so does a present
            // file that has no product version.
            if (!File.Exists(filePath))
                return string.Empty;
            
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);
            
            return myFileVersionInfo.ProductVersion ?? string.Empty;
        }

        public static string GetLocalHardwareVersion(string fileName)
        {
            string localHardwareVersion = string.Empty;
            FileStream iHexData = File.Open(fileName, FileMode.Open);
            byte[] data = new byte[iHexData.Length];
            iHexData.Read(data, 0, data.Length);
            iHexData.Close();

            string strFileData = System.Text.Encoding.ASCII.GetString(data, 0, data.Length);

            // Group 1 takes the first "IXVOTRA-name Vmajor.minor" token with any _n suffixes, e.g.
            // "IXVOTRA-X V1.2_3". The result stays empty when no such token appears.
            Regex regex1 = new Regex(@"(?<1>IXVOTRA-\S+ V\d+\.\d+(_\d+)*)(?<2>.*)?");
            Match match1 = regex1.Match(strFileData);
            if (match1.Success)
            {
                localHardwareVersion =  match1.Groups[1].Value;                
            }

            return localHardwareVersion;
        }

        public static string GetLocalFirmwareVersion(string fileName)
        {
            string localFirmwareVersion = string.Empty;
            FileStream iHexData = File.Open(fileName, FileMode.Open);
            byte[] data = new byte[iHexData.Length];
            iHexData.Read(data, 0, data.Length);
            iHexData.Close();

            string strFileData = System.Text.Encoding.ASCII.GetString(data, 0, data.Length);

            Regex regex1 = new Regex(@"IXVOTRA-\S+ V\d+\.\d+\.\d+\.\d+");
            Match match1 = regex1.Match(strFileData);
            if (match1.Success)
            {
                localFirmwareVersion = match1.Value;
            }

            return localFirmwareVersion;
        }

        public static ControllerVersionInfo GetVersionFromFile(string fileName)
        {
            try
            {
                string localVersion = string.Empty;
                FileStream iHexData = File.Open(fileName, FileMode.Open);
                byte[] data = new byte[iHexData.Length];
                iHexData.Read(data, 0, data.Length);
                iHexData.Close();

                string strFileData = System.Text.Encoding.ASCII.GetString(data, 0, data.Length);

                Regex regex1 = new Regex(@"(?<1>IXVOTRA-\S+ V\d+(\.\d+){3})|(?<2>IXVOTRA-\S+ V\d+\.\d+(_\d+)*)");
                MatchCollection match1s = regex1.Matches(strFileData);
                // At least two tokens are required. Across them the last firmware match and the
                // last hardware match win. The method returns null unless both kinds were seen.
                if (match1s != null && match1s.Count > 1)
                {
                    XVersion fwVersion = null;
                    XHardwareVersion hwVersion = null;

                    for (int i = 0; i < match1s.Count; i++)
                    {
                        Match match1 = match1s[i];
                        if (match1.Success && match1.Groups.Count > 2)
                        {
                            if (match1.Groups[1].Success)
                            {
                                fwVersion = new XVersion( match1.Groups[1].Value);                                
                            }

                            if (match1.Groups[2].Success)
                            {
                                hwVersion = new XHardwareVersion(match1.Groups[2].Value);
                            }
                        }
                    }

                    if(fwVersion!=null && hwVersion!=null)
                    {
                        ControllerVersionInfo cvinfo = new ControllerVersionInfo();
                        cvinfo.FirmwareVersion = fwVersion;
                        cvinfo.HardwareVersion = hwVersion;
                        return cvinfo;
                    }
                }
            }
            catch
            { 
            }

            return null;           
        }
    }
}
