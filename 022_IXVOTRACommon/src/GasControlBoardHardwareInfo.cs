/*
 * Turns a control board's hardware version into a board category, major and minor numbers, a
 * supply class and a control valve class. Parse fills a new instance field by field and swallows
 * any exception, so every field not yet set when a failure occurs keeps its default. Default holds
 * an instance with all fields at their defaults.
 */
using System;
using Obdalio.Core;

namespace IXVOTRA.Common
{
    public class GasControlBoardHardwareInfo
    {
        public enum SupplyClass
        {
            None = 0,
            HasElecPressureRugulator = 1,
        }

        public enum ControlValveClass
        {
            None = 0,
            V_7MPA_16W_ARC = 1,
            V_7MPA_16W_SLOPE = 2,
            V_25MPA_72W_IMPORT = 3,
            V_25MPA_72W_SELF = 4,
        }

        public Enum.ControlBoardCategory BoardCategory { get; private set; } = Enum.ControlBoardCategory.Unkown;
        public int Major { get; private set; } = 0;
        public int Minor { get; private set; } = 0;
        public SupplyClass Supply { get; private set; } = SupplyClass.None;
        public ControlValveClass ControlValve { get; private set; } = ControlValveClass.None;
        /// <summary>
        /// The constructor is private, so instances come only from Default and Parse. With private
        /// setters, an instance does not change after Parse returns.
        /// </summary>
        GasControlBoardHardwareInfo()
        {
        }

        public bool HasElecPressureRugulator => Supply == SupplyClass.HasElecPressureRugulator ;

        public static readonly GasControlBoardHardwareInfo Default = new GasControlBoardHardwareInfo();

        public static GasControlBoardHardwareInfo Parse(XHardwareVersion hardwareVersion)
        {
            GasControlBoardHardwareInfo info = new GasControlBoardHardwareInfo();
            try
            {
                if (!String.IsNullOrEmpty(hardwareVersion.Category))
                {
                    // Hyphens become underscores before a case-insensitive parse; for example,
                    // ab-cd is looked up as ab_cd. System.Enum is written out in full because Enum
                    // here names the IXVOTRA.Common.Enum namespace.
                    var category = hardwareVersion.Category.Replace("-", "_");
                    info.BoardCategory = System.Enum.Parse<Enum.ControlBoardCategory>(category, true);
                }
                info.Major = hardwareVersion.Major;
                if (hardwareVersion.Tokens != null)
                {
                    // Tokens[0] is skipped. Example: tokens {2, 1, 1, 3} give Minor 1, Supply
                    // HasElecPressureRugulator and ControlValve V_25MPA_72W_IMPORT; a numeric cast
                    // keeps an out-of-range value as an undefined enum value.
                    if (hardwareVersion.Tokens.Length >= 2) info.Minor = hardwareVersion.Tokens[1];
                    if (hardwareVersion.Tokens.Length >= 3) info.Supply = (SupplyClass)hardwareVersion.Tokens[2];
                    if (hardwareVersion.Tokens.Length >= 4) info.ControlValve = (ControlValveClass)hardwareVersion.Tokens[3];
                }
            }
            catch (Exception)
            {
            }
            return info;
        }
    }
}
