/*
 * Keeps the cloud-link settings in static fields backed by the CloudServer section of a
 * LinkSettings.config profile. The static constructor loads the values once and writes straight to
 * the backing fields, so loading neither writes the file back nor raises change events. A property
 * setter does nothing when the value is unchanged; otherwise it updates the field and persists the
 * new value at once. Two settings notify listeners: LinkedToServer through
 * LinkedToServerChangedEvent, and UpdateInterval through UpdateIntervalChanged, which receives the
 * new interval.
 */
using IXVOTRA.Common;
using Obdalio.IO.Profile;

namespace IXVOTRA.CloudClient.LinkToServer
{
    public class LinkProfile
    {
        /// <summary>
        /// Created on first use by the Profile getter. The static constructor triggers that first
        /// use before any setter can run.
        /// </summary>
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    // The path is ConfigDefine.ConfigPath_Current_Mfr and the file name joined by
                    // a backslash, so a folder Cfg gives Cfg\LinkSettings.config.
                    _profile = new iProfile(string.Format("{0}\\{1}", ConfigDefine.ConfigPath_Current_Mfr, "LinkSettings.config"));
                }
                return _profile;
            }
        }
        /// <summary>
        /// This is a plain public delegate field, not an event, so any caller can replace or clear
        /// the whole handler list by assignment. It is raised from the LinkedToServer setter.
        /// </summary>
        public static LinkedToServerChangedHandler LinkedToServerChangedEvent = null;
        public static event UpdateIntervalChangedHandler UpdateIntervalChanged = null;

        private static readonly string GeneralSection = "CloudServer";
        /// <summary>
        /// Makes LinkedToServer's compare, store, persist and notify steps one unit. The other
        /// settings take no lock.
        /// </summary>
        private static object lockObj_Enable = new object();
        private static bool _LinkedToServer = false;
        public static bool LinkedToServer
        {
            get { return _LinkedToServer; }
            set
            {
                lock (lockObj_Enable)
                {
                    if (_LinkedToServer != value)
                    {
                        // The field is set before the handler runs, so a handler that reads
                        // LinkedToServer already sees the new value.
                        _LinkedToServer = value;
                        Profile.SetValue(GeneralSection, "LinkedToServer", value);
                        // The handler runs while lockObj_Enable is held, so a concurrent set of
                        // LinkedToServer waits until the handler returns.
                        if (LinkedToServerChangedEvent != null)
                            LinkedToServerChangedEvent();
                    }
                }
            }
        }
        private static bool _LogEnable = false;
        public static bool LogEnable
        {
            get { return _LogEnable; }
            set
            {
                if (_LogEnable != value)
                {
                    _LogEnable = value;
                    Profile.SetValue(GeneralSection, "LogEnable", value);
                }
            }
        }
        private static string _ServerIP;
        public static string ServerIP
        {
            get { return _ServerIP; }
            set
            {
                if (_ServerIP != value)
                {
                    _ServerIP = value;
                    Profile.SetValue(GeneralSection, "ServerIP", value);
                }
            }
        }

        private static int _ServerPort;
        public static int ServerPort
        {
            get { return _ServerPort; }
            set
            {
                if (_ServerPort != value)
                {
                    _ServerPort = value;
                    Profile.SetValue(GeneralSection, "ServerPort", value);
                }
            }
        }
        private static int _KeepAlivePeriod;
        public static int KeepAlivePeriod
        {
            get { return _KeepAlivePeriod; }
            set
            {
                if (_KeepAlivePeriod != value)
                {
                    _KeepAlivePeriod = value;
                    Profile.SetValue(GeneralSection, "KeepAlivePeriod", value);
                }
            }
        }

        private static int _TimeoutOnRequesting;
        public static int TimeoutOnRequesting
        {
            get { return _TimeoutOnRequesting; }
            set
            {
                if (_TimeoutOnRequesting != value)
                {
                    _TimeoutOnRequesting = value;
                    Profile.SetValue(GeneralSection, "TimeoutOnRequesting", value);
                }
            }
        }
        private static int _UpdateInterval;
        public static int UpdateInterval
        {
            get { return _UpdateInterval; }
            set
            {
                if (_UpdateInterval != value)
                {
                    // Example: changing the interval from 1 to 5 stores 5, writes 5 under
                    // UpdateInterval and calls each UpdateIntervalChanged subscriber with 5.
                    // Setting 5 again does nothing.
                    _UpdateInterval = value;
                    Profile.SetValue(GeneralSection, "UpdateInterval", value);
                    if (UpdateIntervalChanged != null)
                        UpdateIntervalChanged(value);
                }
            }
        }
        private static bool _IsResetRelation = false;

        public static bool IsResetRelation
        {
            get { return _IsResetRelation; }
            set
            {
                if (_IsResetRelation != value)
                {
                    _IsResetRelation = value;
                    Profile.SetValue(GeneralSection, "IsResetRelation", value);
                }
            }
        }
        private static string _CompanyName;
        public static string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                if (_CompanyName != value)
                {
                    _CompanyName = value;
                    Profile.SetValue(GeneralSection, "CompanyName", value);
                }
            }
        }
        private static string _UserName;
        public static string UserName
        {
            get { return _UserName; }
            set
            {
                if (_UserName != value)
                {
                    _UserName = value;
                    Profile.SetValue(GeneralSection, "UserName", value);
                }
            }
        }
        private static string _Password;
        public static string Password
        {
            get { return _Password; }
            set
            {
                if (_Password != value)
                {
                    _Password = value;
                    Profile.SetValue(GeneralSection, "Password", value);
                }
            }
        }

        /// <summary>
        /// Values are parsed in the order below. If any bool.Parse or int.Parse throws, the empty
        /// catch stops loading at that point: fields already read keep their values, and every
        /// later one keeps its type default. Example: ServerPort text abc leaves ServerIP loaded,
        /// but UpdateInterval, KeepAlivePeriod and TimeoutOnRequesting stay 0, IsResetRelation
        /// stays false, and CompanyName, UserName and Password stay null.
        /// </summary>
        static LinkProfile()
        {
            try
            {
                // bool.Parse accepts only True or False, ignoring case and surrounding spaces. Any
                // other stored text throws and ends loading as described above.
                _LogEnable = bool.Parse(Profile.GetValue(GeneralSection, "LogEnable", "False"));
                _LinkedToServer = bool.Parse(Profile.GetValue(GeneralSection, "LinkedToServer", "False"));
                _ServerIP = Profile.GetValue(GeneralSection, "ServerIP", "mqtt.example");
                // int.Parse throws on empty, non-numeric or out-of-range text such as 99999999999,
                // which ends loading here.
                _ServerPort = int.Parse(Profile.GetValue(GeneralSection, "ServerPort", "8870"));
                _UpdateInterval = int.Parse(Profile.GetValue(GeneralSection, "UpdateInterval", "1"));
                _CompanyName = Profile.GetValue(GeneralSection, "CompanyName", "");
                _IsResetRelation = bool.Parse(Profile.GetValue(GeneralSection, "IsResetRelation", "False"));
                _KeepAlivePeriod = int.Parse(Profile.GetValue(GeneralSection, "KeepAlivePeriod", "10"));
                _TimeoutOnRequesting = int.Parse(Profile.GetValue(GeneralSection, "TimeoutOnRequesting", "5"));
                _UserName = Profile.GetValue(GeneralSection, "UserName", "user");
                _Password = Profile.GetValue(GeneralSection, "Password", "YOUR_PASSWORD_HERE");
            }
            catch
            {

            }
        }
    }
}
