/*
 * Holds the application-wide system settings, loaded from SystemConfig.json in the UI resources
 * folder, as a single shared instance. The static constructor runs before the first access to
 * Instance. It either deserializes the file or, when reading or parsing fails or yields nothing,
 * fills in a built-in English default. Other code reads the culture, date, time-zone, handwriting
 * and password settings from it. The upgrade-related members build package paths and carry an
 * upgrading flag.
 */
using IXVOTRA.Common;
using System;
using System.Collections.Generic;
using System.IO;
using Obdalio.Log;

namespace Configuration
{
    public class SystemConfig
    {
        /// <summary>
        /// Set by the static constructor before any getter runs; every load path assigns it, so the
        /// getter normally just returns it.
        /// </summary>
        private static SystemConfig _Instance;

        public static SystemConfig Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (Instance)
                    {
                        if (_Instance == null)
                        {
                            _Instance = new SystemConfig();
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// An unreadable file and an empty file are treated alike: both lead to
        /// LoadDefaultSystemConfig. Only the message of a read exception is logged.
        /// </summary>
        static SystemConfig()
        {
            //系统配置文件所在的目录
            string file = Path.Combine(ConfigDefine.Path_resources_ui, "SystemConfig.json");
            var jsonString = string.Empty;
            try
            {
                jsonString = File.ReadAllText(file);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
                jsonString = string.Empty;
            }
            if (string.IsNullOrEmpty(jsonString))
            {
                LoadDefaultSystemConfig();
            }
            else
            {
                try
                {
                    // A parse error is logged and replaced by defaults; JSON text "null"
                    // deserializes to null, which the check below catches.
                    _Instance = JsonSerializerHelper.Deserialize<SystemConfig>(File.ReadAllText(file));
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex.Message);
                    LoadDefaultSystemConfig();
                }
                if (_Instance == null)
                {
                    LoadDefaultSystemConfig();
                }
            }
        }


        /// <summary>
        /// Built lazily by Passwords; stays null until first read.
        /// </summary>
        private List<string> _Passwords = null;

        private SystemConfig()
        {
        }

        /// <summary>
        /// Replaces _Instance with a fresh object holding one entry per list: English culture with
        /// Font.En and FontSize.En, yyyyMMdd date order with a "/" separator, English handwriting,
        /// China Standard Time (UTC+08:00), and log level Trace. The password properties stay null.
        /// </summary>
        private static void LoadDefaultSystemConfig()
        {
            _Instance = new SystemConfig();
            _Instance.Cultures = new List<ExCultureInfo>()
            {
                new ExCultureInfo()
                {
                    SystemCode="en-US",
                    Name="English",
                    FontCode = "Font.En",
                    FontSize = "FontSize.En"
                }
            };
            _Instance.DefaultCulture = "en-US";
            _Instance.DateFormats = new List<ExDateFormatInfo>()
            {
                new ExDateFormatInfo()
                {
                    Code = "yyyyMMdd",
                    First ="yyyy",
                    Second="MM",
                    Third="dd",
                    IsCurrent=true
                }
            };
            _Instance.DateSeparators = new List<ExSeparatorInfo>()
            {
                new ExSeparatorInfo()
                {
                    Separator="/",
                    IsCurrent=true
                }
            };
            _Instance.HandWriteCultures = new List<ExHandWriteCultureInfo>()
            {
                new ExHandWriteCultureInfo()
                {
                    CultureCode = "en",
                    CultureName = "English",
                    IsEnable = true
                }
            };
            _Instance.TimeZoneList = new List<ExTimeZoneInfo>()
            {
                new ExTimeZoneInfo()
                {
                    Code = "China Standard Time",
                    Key = "ChinaStandardTime",
                    UTC = "(UTC+08:00)"
                }
            };
            _Instance.DefaultLogLever = "Trace";
        }

        /// <summary>
        /// These lists stay null if the JSON omits them; only the default path guarantees one entry
        /// each.
        /// </summary>
        private List<ExCultureInfo> _Cultures;
        /// <summary>
        /// 语言字体配置列表
        /// </summary>
        public List<ExCultureInfo> Cultures
        {
            get { return _Cultures; }
            set { _Cultures = value; }
        }

        private string _DefaultCulture;
        /// <summary>
        /// 默认语言
        /// </summary>
        public string DefaultCulture
        {
            get { return _DefaultCulture; }
            set { _DefaultCulture = value; }
        }

        private List<ExDateFormatInfo> _DateFormats;
        /// <summary>
        /// 日期格式化
        /// </summary>
        public List<ExDateFormatInfo> DateFormats
        {
            get { return _DateFormats; }
            set { _DateFormats = value; }
        }


        private List<ExSeparatorInfo> _DateSeparators;
        /// <summary>
        /// 日期分隔符
        /// </summary>
        public List<ExSeparatorInfo> DateSeparators
        {
            get { return _DateSeparators; }
            set { _DateSeparators = value; }
        }

        /// <summary>
        /// 使用者密码
        /// </summary>
        public string UserPassword { get; set; }

        /// <summary>
        /// 厂家密码
        /// </summary>
        public string ManufacturerPassword { get; set; }

        /// <summary>
        /// 工程师密码
        /// </summary>
        public string EngineerPassword { get; set; }

        /// <summary>
        /// 密码集合
        /// </summary>
        public List<string> Passwords
        {
            // Built once, from the three password properties, on first read. Changing a password
            // property afterwards does not update it, and unset passwords appear as null entries.
            get
            {
                if (_Passwords == null)
                    _Passwords = new List<string> { UserPassword, ManufacturerPassword, EngineerPassword };
                return _Passwords;
            }
        }

        private List<ExHandWriteCultureInfo> _HandWriteCultures;

        /// <summary>
        /// 手写文字言集合
        /// </summary>
        public List<ExHandWriteCultureInfo> HandWriteCultures
        {
            get { return _HandWriteCultures; }
            set { _HandWriteCultures = value; }
        }

        private List<ExTimeZoneInfo> _TimeZoneList;

        /// <summary>
        /// 时区集合
        /// </summary>
        public List<ExTimeZoneInfo> TimeZoneList
        {
            get { return _TimeZoneList; }
            set { _TimeZoneList = value; }
        }

        private string _defaultLogLever;

        /// <summary>
        /// 日志等级
        /// </summary>
        public string DefaultLogLever
        {
            get { return _defaultLogLever; }
            set { _defaultLogLever = value; }
        }

        /// <summary>
        /// NTP服务器配置文件
        /// </summary>
        public string NTPServerJson
        {
            get
            {
                // Only builds the path to NTPServerList.json; the file is neither checked nor read
                // here.
                return System.IO.Path.Combine(IXVOTRA.Common.ConfigDefine.Path_resources_ui, "NTPServerList.json");
            }
        }

        /// <summary>
        /// A file search pattern matching names ending in .mpcupdate.
        /// </summary>
        public const string UpgradePackageSuffixName = "*.mpcupdate";
        public string UserUpgradePackage
        {
            get
            {
                // Resolves the folder three levels above the application base directory, then
                // update\Tem\UpgradePackage beneath it, and creates that folder on any read where
                // it is missing.
                string file = Path.Combine(new DirectoryInfo($@"{AppDomain.CurrentDomain.BaseDirectory}..\..\..\").FullName
                    , @"update\Tem\UpgradePackage");
                if (!Directory.Exists(file))
                {
                    Directory.CreateDirectory(file);
                }
                return file;
            }
        }

        private bool _IsUpgrading = false;
        /// <summary>
        /// A plain flag with no side effects; setting it starts or stops nothing in this class.
        /// </summary>
        public bool IsUpgrading
        {
            get { return _IsUpgrading; }
            set { _IsUpgrading = value; }
        }
    }

}
