/*
 * Holds the DPI protocol state as one shared instance that request parsing and reply formatting
 * read. The static constructor loads it from Config/Settings.json with Newtonsoft.Json when that
 * file exists. Otherwise Instance creates a default object on first access. Save writes the
 * current instance back to the same path. The short comment above each field gives the command
 * letter that field belongs to.
 */
using System;
using System.Collections.Generic;
using IXVOTRA.Remote.Instruction.DPI520;

namespace IXVOTRA.Remote.Instruction.DPI
{
    public class Settings
    {
        private static readonly string FileName;
        private static Settings _Instance;

        private Settings()
        {
            // Every new instance starts with status code 5 from ErrorStatus.
            _Status = new ErrorStatus();

            UnitsIDPairs.Clear();
            // Add throws on a repeated key, so each key from F1 to F3 appears once here.
            UnitsIDPairs.Add("F1", 2);
            UnitsIDPairs.Add("F2", 2);
            UnitsIDPairs.Add("F3", 2);

            RateValuePairs.Clear();
            RateValuePairs.Add("F1", "MAX");
            RateValuePairs.Add("F2", "AUTO");
            RateValuePairs.Add("F3", "10");
        }

        static Settings()
        {
            // A relative path, resolved against the process working directory.
            FileName = $"Config/Settings.json";

            if (System.IO.File.Exists(FileName))
            {
                var json = IXVOTRA.Common.CommonMethod.ReadFile(FileName);
                // An exception here surfaces as a TypeInitializationException on first use of
                // Settings; a JSON null leaves _Instance null, so the defaults are used.
                _Instance = Newtonsoft.Json.JsonConvert.DeserializeObject<Settings>(json);
            }
        }

        public static Settings Instance
        {
            get
            {
                // Creates the default instance only when loading produced none, then keeps it for
                // later calls.
                if (_Instance == null)
                {
                    _Instance = new Settings();
                }

                return _Instance;
            }
        }

        // checksum
        private ChecksumMode _ChecksumMode;

        /// <summary>
        /// Parse skips checking for None, sets HadChecksum only on a match for Auto, and flags
        /// mismatches for any other mode.
        /// </summary>
        public ChecksumMode ChecksumMode
        {
            get => _ChecksumMode;
            set => _ChecksumMode = value;
        }

        //N0~N1开关
        private bool _ErrorStatusEnable = true;

        /// <summary>
        /// Enables the '@' status suffix in N0, N1, N3 and N4 replies.
        /// </summary>
        public bool ErrorStatusEnable
        {
            get => _ErrorStatusEnable;
            set => _ErrorStatusEnable = value;
        }

        //P
        private int _ScaleUnits;

        public int ScaleUnits
        {
            get => _ScaleUnits;
            set => _ScaleUnits = value;
        }

        //@
        private ErrorStatus _Status;

        public ErrorStatus Status
        {
            get => _Status;
            set => _Status = value;
        }

        //N
        private NotationCode _NotationCode;

        public NotationCode NotationCode
        {
            get => _NotationCode;
            set => _NotationCode = value;
        }

        //D
        private DataSelect _DataSelect;

        /// <summary>
        /// Chooses which live value the reading shows; its integer value is sent after D.
        /// </summary>
        public DataSelect DataSelect
        {
            get => _DataSelect;
            set => _DataSelect = value;
        }

        //I
        private int _InterruptCode;

        public int InterruptCode
        {
            get => _InterruptCode;
            set => _InterruptCode = value;
        }

        //F
        private string _IsolationValveStatus = "0";

        public string IsolationValveStatus
        {
            get => _IsolationValveStatus;
            set => _IsolationValveStatus = value;
        }

        //E
        private int _TerminatorCode;

        /// <summary>
        /// Values 0 to 3 pick CR LF, CR, LF or NUL, and any other value sends no terminator; the
        /// default 0 gives CR LF.
        /// </summary>
        public int TerminatorCode
        {
            get => _TerminatorCode;
            set => _TerminatorCode = value;
        }

        //J
        private int _RateMode;

        //V
        private int _VariableRate;


        public int RateMode
        {
            get => _RateMode;
            set => _RateMode = value;
        }

        public int VariableRate
        {
            get => _VariableRate;
            set => _VariableRate = value;
        }

        //U
        private string _Units = "MPa";

        public string Units
        {
            get => _Units;
            set => _Units = value;
        }

        //X
        private string _Accuracy = "2";

        /// <summary>
        /// Sent after "A" in the N5 reply.
        /// </summary>
        public string Accuracy
        {
            get => _Accuracy;
            set => _Accuracy = value;
        }

        //X
        private string _Fullscale = "0";

        public string Fullscale
        {
            get => _Fullscale;
            set => _Fullscale = value;
        }

        //id
        private string _SerialNumber = "123";

        /// <summary>
        /// Sent after the colon in the N5 identification reply.
        /// </summary>
        public string SerialNumber
        {
            get => _SerialNumber;
            set => _SerialNumber = value;
        }


        private Dictionary<string, int> _UnitsIDPairs = new Dictionary<string, int>();

        public Dictionary<string, int> UnitsIDPairs
        {
            get => _UnitsIDPairs;
            set => _UnitsIDPairs = value;
        }

        private Dictionary<string, string> _RateValuePairs = new Dictionary<string, string>();

        public Dictionary<string, string> RateValuePairs
        {
            get => _RateValuePairs;
            set => _RateValuePairs = value;
        }

        /// <summary>
        /// Instance returns an object on every call, so serialization always runs; write errors are
        /// discarded without notice.
        /// </summary>
        public static void Save()
        {
            if (Instance != null)
            {
                try
                {
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(Instance);

                    IXVOTRA.Common.CommonMethod.WriteFile(FileName, json);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
