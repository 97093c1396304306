/*
 * Builds and refreshes a three-column string table (Item, Value, Note) that shows one liquid board
 * live-data snapshot as readable rows. NewDataTable creates every row once, with an empty Value
 * and a fixed Note giving units or bit meanings. UpdateDataRows then overwrites only the Value
 * cells from a LiquidBoardLiveData object. The Item_ constants are the shared keys: each row is
 * created under one and found again later by filtering on the same string, so a table that lacks a
 * row just skips that update.
 */
using IXVOTRA.BLL.Controller.Liquid.Board;
using System;

namespace IXVOTRA.BLL.Liquid
{
    static class LiquidControlDataTable
    {

        /// <summary>
        /// Row keys: each text is what the Item column holds and what the row filter matches, so
        /// each must stay unique within the table.
        /// </summary>
        public const string Item_ControlStatus = "ControlStatus";
        public const string Item_CtrlStatusChangingProgress = "CtrlStatusChangingProgress";
        public const string Item_CurrentCtrlModuleIndex = "CurrentCtrlModuleIndex";
        public const string Item_ModulesStatus = "ModulesStatus";
        public const string Item_CurrentCtrlModulePressureRaw = "CurrentCtrlModulePressureRaw";
        public const string Item_CtrllingPressureType = "CtrllingPressureType";
        public const string Item_Pressure = "Pressure";
        public const string Item_Target = "Target";
        public const string Item_Pin = "Pin";
        public const string Item_Pctl = "Pctl";
        public const string Item_Piston = "Piston";
        public const string Item_ExtA = "ExtA";
        public const string Item_ExtB = "ExtB";
        public const string Item_Atmosphere = "Atmosphere";
        public const string Item_AtmReference = "AtmReference";
        public const string Item_SwitchByte = "SwitchByte";
        public const string Item_SwitchAction = "SwitchAction";
        /// <summary>
        /// Unlike the other keys, this one holds spaces; it still matches because the filter wraps
        /// the name in single quotes.
        /// </summary>
        public const string Item_ExternalVentValve = "Ext Vent Valve";
        public const string Item_FrontDoorOpendStatus = "FrontDoor";

        /// <summary>
        /// All three columns are strings, so numeric readings are stored as already formatted text
        /// and readers get them back as strings.
        /// </summary>
        static public System.Data.DataTable NewDataTable()
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Item", System.Type.GetType("System.String"));
            dt.Columns.Add("Value", System.Type.GetType("System.String"));
            dt.Columns.Add("Note", System.Type.GetType("System.String"));
            // Rows are added in this order, which is the order they show when the table is
            // displayed; Value stays empty until the first UpdateDataRows call.
            AddDataRow(dt, Item_ControlStatus, "", "Measure/Vent/Contro/ProcessTest/");
            AddDataRow(dt, Item_CtrlStatusChangingProgress, "", "Executing Progress：0~100");
            AddDataRow(dt, Item_CurrentCtrlModuleIndex, "", "Control Range(0:IPMH;1:IPML;2:ExA;3:ExB)");
            AddDataRow(dt, Item_ModulesStatus, "", "BIT0:IPMH, BIT1:IPML, BIT2:EXA, BIT3:EXB");
            AddDataRow(dt, Item_CurrentCtrlModulePressureRaw, "", "Current Ctontrol Module original pressure [kPa] Filtered");
            AddDataRow(dt, Item_CtrllingPressureType, "", "Current Pressure Type");
            AddDataRow(dt, Item_Pressure, "", "Current Pressure kPa G/A");
            AddDataRow(dt, Item_Target, "", "Target Pressure kPa G/A");
            AddDataRow(dt, Item_Pin, "", "Pin [kPa]");
            AddDataRow(dt, Item_Pctl, "", "Pctl [kPa]");
            AddDataRow(dt, Item_Piston, "", "Pistion mm");
            AddDataRow(dt, Item_ExtA, "", "External Module A [kPa] not G/A");
            AddDataRow(dt, Item_ExtB, "", "Externla Module B [kPa] not G/A");
            AddDataRow(dt, Item_Atmosphere, "", "Inner barometer kPa  Abs");
            AddDataRow(dt, Item_AtmReference, "", "ATM Reference 0-None（default:100kPa）;1-OnChip（BMP388/BMP280）;2-Inner High Barometer；3-ExA；4-ExB");
            AddDataRow(dt, Item_SwitchByte, "", "Switch Status Byte:  BIT0: 0：low level；1：high level; BIT1-BIT2:  0：None；1：High；2：Low");
            AddDataRow(dt, Item_SwitchAction, "", "Switch action pressure kPa");
            AddDataRow(dt, Item_ExternalVentValve, "", "External Vent valve status, (0~1)");
            AddDataRow(dt, Item_FrontDoorOpendStatus, "", "Front Door Opened status");
            return dt;
        }
        private static void AddDataRow(System.Data.DataTable dt, string itemText, string valueText, string noteText)
        {
            System.Data.DataRow dr = dt.NewRow();
            dr["Item"] = itemText;
            dr["Value"] = valueText;
            dr["Note"] = noteText;
            dt.Rows.Add(dr);
        }
        /// <summary>
        /// Filters on the exact Item text and returns the first match, or null when nothing
        /// matches, since DataTable.Select then gives an empty array.
        /// </summary>
        private static System.Data.DataRow Select(System.Data.DataTable dt, string rowItemName)
        {
            System.Data.DataRow[] drs = null;
            drs = dt.Select("Item='" + rowItemName + "'");
            if (drs != null && drs.Length != 0) return drs[0]; else return null;
        }
        /// <summary>
        /// Changes only the first row whose Item equals the name; with no match it returns without
        /// error and leaves the table as it was.
        /// </summary>
        private static void UpdateDataRow(System.Data.DataTable dt, string rowItemName, string rowValeText)
        {
            System.Data.DataRow[] rows = dt.Select("Item='" + rowItemName + "'");
            if (rows != null && rows.Length != 0)
            {
                rows[0]["Value"] = rowValeText;
            }
        }



        /// <summary>
        /// Needs a table built by NewDataTable; each call runs one filter per row, nineteen in all,
        /// and writes text formatted with the current culture.
        /// </summary>
        static public void UpdateDataRows(System.Data.DataTable dt, LiquidBoardLiveData liveData)
        {
            UpdateDataRow(dt, Item_ControlStatus, liveData.CtrlStatus.ToString());
            UpdateDataRow(dt, Item_CtrlStatusChangingProgress, liveData.CtrlExecutingProgress.ToString());
            UpdateDataRow(dt, Item_CurrentCtrlModuleIndex, liveData.CurrentCtrlModuleIndex.ToString());
            // Bit fields are shown in hex padded to two digits, so a ModulesStatus of 5 (bits 0
            // and 2 set, IPMH and EXA in the note) shows as 0x05.
            UpdateDataRow(dt, Item_ModulesStatus, string.Format("0x{0:X2}", liveData.ModulesStatus));
            UpdateDataRow(dt, Item_CurrentCtrlModulePressureRaw, liveData.CurrentCtrlModulePressureRaw.ToString());
            UpdateDataRow(dt, Item_CtrllingPressureType, liveData.CtrllingPressureType.ToString());
            UpdateDataRow(dt, Item_Pressure, liveData.Pressure.ToString());
            UpdateDataRow(dt, Item_Target, liveData.Target.ToString());
            // The Pin and Pctl rows take their values from PumpSourcePressure and
            // SuperchargeFrontPressure, so the row keys and the property names differ here.
            UpdateDataRow(dt, Item_Pin, liveData.PumpSourcePressure.ToString());
            UpdateDataRow(dt, Item_Pctl, liveData.SuperchargeFrontPressure.ToString());
            UpdateDataRow(dt, Item_Piston, liveData.PistonPosition.ToString());
            UpdateDataRow(dt, Item_ExtA, liveData.ExtAPressure.ToString());
            UpdateDataRow(dt, Item_ExtB, liveData.ExtBPressure.ToString());
            UpdateDataRow(dt, Item_Atmosphere, liveData.Atmosphere.ToString());
            UpdateDataRow(dt, Item_AtmReference, liveData.ATMReferenceType.ToString());
            UpdateDataRow(dt, Item_SwitchByte, string.Format("0x{0:X2}", liveData.SwitchByte));
            UpdateDataRow(dt, Item_SwitchAction, liveData.SwitchActionValue.ToString());
            // Keeps at most two decimals and drops trailing zeros: a ratio of 1 shows as 1, and
            // 0.456 shows as 0.46.
            UpdateDataRow(dt, Item_ExternalVentValve, string.Format("{0:0.##}", liveData.ExternalVentValveOpendRatio));
            // The bool becomes the words Open or Close rather than True or False.
            UpdateDataRow(dt, Item_FrontDoorOpendStatus, liveData.IsFrontDoorOpened ? "Open" : "Close");
        }
    }

}
