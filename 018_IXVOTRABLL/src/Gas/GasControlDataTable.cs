/*
 * Builds and refreshes a three-column string table (Item, Value, Note) that lists live gas-board
 * readings for display. NewDataTable creates one row per item constant, with an empty Value and a
 * fixed description in Note. UpdateDataRows then finds each row by its Item text and overwrites
 * only the Value cell from a GasBoardLiveData snapshot. The constants are the shared keys between
 * the two steps, so a row is refreshed only when the same constant is used in both places.
 */
using IXVOTRA.BLL.Controller.Gas.Board;
using System;
using System.Data;
using System.Linq;

namespace IXVOTRA.BLL.Gas;

/// <summary>
/// Helper for gas controller main form's data grid view in debug mode.
/// </summary>
internal static class GasControlDataTable
{
    /// <summary>
    /// Each constant is written into the Item column and later used as the lookup key. Renaming one
    /// changes the displayed label and the match together. If two constants had equal text, updates
    /// would land only on the first such row.
    /// </summary>
    public const string Item_ControlStatus = "ControlStatus";
    public const string Item_CtrlStatusChangingProgress = "Progress";
    public const string Item_CurrentCtrlModuleIndex = "CtrlModuleIndex";
    public const string Item_ModulesStatus = "ModulesStatus";
    public const string Item_CtrllingPressureType = "PressureType";
    public const string Item_Target = "Target";
    public const string Item_Pressure = "Pressure";
    public const string Item_IPMH = "IPM-H";
    public const string Item_IPML = "IPM-L";
    public const string Item_PSupply = "PSupply";
    public const string Item_VSupply = "VSupply";
    public const string Item_EPM = "EPM";
    public const string Item_BPM = "BPM";
    public const string Item_VIn = "Vin";
    public const string Item_VOut = "Vout";
    public const string Item_PumpPWM = "Pump pwm";
    public const string Item_DO1 = "DO1";
    public const string Item_DO2 = "DO2";
    public const string Item_DI = "DI";
    public const string Item_FrontDoorOpendStatus = "FrontDoor";
    public const string Item_SwitchStatusByte = "SwitchStatus";
    public const string Item_SwitchAction = "SwitchAction";
    public const string Item_ExternalVentValve = "Ext Vent Valve";

    public static DataTable NewDataTable()
    {
        DataTable dt = new DataTable();

        // All three columns hold strings, so numbers are stored as already formatted text and the
        // grid shows them exactly as given.
        dt.Columns.Add("Item", Type.GetType("System.String"));
        dt.Columns.Add("Value", Type.GetType("System.String"));
        dt.Columns.Add("Note", Type.GetType("System.String"));

        // Rows appear in the order they are added here. The Note text is fixed and the update path
        // never touches it.
        AddDataRow(dt, Item_ControlStatus, "", "Control Status");
        AddDataRow(dt, Item_CtrlStatusChangingProgress, "", "Execute Progress：0~100");
        AddDataRow(dt, Item_CurrentCtrlModuleIndex, "", "0:Auto; 1:IPMH; 2:IPML; 3:EPM)");
        AddDataRow(dt, Item_ModulesStatus, "", "BIT0:IPMH, BIT1:IPML, BIT2:EPM, BIT3:BPM, BIT4: PSupply, BIT5: VSupply");
        AddDataRow(dt, Item_CtrllingPressureType, "", "Current pressure type");
        AddDataRow(dt, Item_Target, "", "Target Pressure,kPa, G/A");
        AddDataRow(dt, Item_Pressure, "", "Current Pressure,kPa, G/A");
        AddDataRow(dt, Item_IPMH, "", "High PM Pressure,kPa, G/A");
        AddDataRow(dt, Item_IPML, "", "Low PM Pressure,kPa, G/A");
        AddDataRow(dt, Item_PSupply, "", "PSupply,kPa, G/A");
        AddDataRow(dt, Item_VSupply, "", "VSupply,kPa, G/A");
        AddDataRow(dt, Item_EPM, "", "External PM Pressure, kPa, G/A");
        AddDataRow(dt, Item_BPM, "", "Barometric Pressure, kPa, Abs");
        AddDataRow(dt, Item_VIn, "", "Vin valve, 0-1");
        AddDataRow(dt, Item_VOut, "", "Vout valve, 0-1");
        AddDataRow(dt, Item_PumpPWM, "", "Pump PWM, 0-1");
        AddDataRow(dt, Item_DO1, "", "DO1, ");
        AddDataRow(dt, Item_DO2, "", "DO2, ");
        AddDataRow(dt, Item_DI, "", "DI status");
        AddDataRow(dt, Item_FrontDoorOpendStatus, "", "Front Door Opened status");
        AddDataRow(dt, Item_SwitchStatusByte, "", "Switch status by electrical level, 0:low, 1:high");
        AddDataRow(dt, Item_SwitchAction, "", "Switch action value, kPa, G/A");
        AddDataRow(dt, Item_ExternalVentValve, "", "External Vent valve status, (0~1)");

        return dt;
    }

    /// <summary>
    /// Fills every column of the new row before adding it, so the row enters the table complete.
    /// </summary>
    static void AddDataRow(DataTable dt, string itemText, string valueText, string noteText)
    {
        var dataRow = dt.NewRow();
        dataRow["Item"] = itemText;
        dataRow["Value"] = valueText;
        dataRow["Note"] = noteText;

        dt.Rows.Add(dataRow);
    }

    static DataRow? Select(DataTable dt, string rowItemName)
    {
        // The filter wraps the name in single quotes and compares it with the Item column. An
        // empty result array yields null.
        var rows = dt.Select("Item='" + rowItemName + "'");
        if (rows != null && rows.Length > 0)
            return rows[0];

        return null;
    }
    static void UpdateDataRow(DataTable dt, string rowItemName, string rowValeText)
    {
        // Looks the row up by exact Item text and changes only its first match. A name with no
        // matching row is ignored, leaving the table as it was.
        var rows = dt.Select("Item='" + rowItemName + "'");
        if (rows != null && rows.Length > 0)
        {
            rows[0]["Value"] = rowValeText;
        }
    }
    /// <summary>
    /// Pushes one snapshot of live data into the existing rows without adding any. The table must
    /// therefore come from NewDataTable, or at least carry matching Item texts.
    /// </summary>
    public static void UpdateDataRows(DataTable dt, GasBoardLiveData liveData)
    {
        DataRow? theRow = null;
        UpdateDataRow(dt, Item_ControlStatus, liveData.CtrlStatus.ToString());
        UpdateDataRow(dt, Item_CtrlStatusChangingProgress, liveData.CtrlExecutingProgress.ToString());
        UpdateDataRow(dt, Item_CurrentCtrlModuleIndex, liveData.CurrentCtrlModuleIndex.ToString());
        // X2 gives upper-case hex with at least two digits, so a status of 5 shows as 0x05 and 171
        // as 0xAB.
        UpdateDataRow(dt, Item_ModulesStatus, string.Format("0x{0:X2}", liveData.ModulesStatus));
        UpdateDataRow(dt, Item_CtrllingPressureType, liveData.CtrllingPressureType.ToString());
        UpdateDataRow(dt, Item_Target, liveData.Target.ToString());
        UpdateDataRow(dt, Item_Pressure, liveData.Pressure.ToString());
        UpdateDataRow(dt, Item_IPMH, liveData.HighPMPressure_kPa.ToString());
        UpdateDataRow(dt, Item_IPML, liveData.LowPMPressure_kPa.ToString());
        UpdateDataRow(dt, Item_PSupply, liveData.PSupply_kPa.ToString());
        UpdateDataRow(dt, Item_VSupply, liveData.VSupply_kPa.ToString());
        UpdateDataRow(dt, Item_EPM, liveData.ExtPMPressure_kPa.ToString());
        UpdateDataRow(dt, Item_BPM, liveData.BPMPressure_kPa_Abs.ToString());
        UpdateDataRow(dt, Item_VIn, liveData.VIn.ToString());
        UpdateDataRow(dt, Item_VOut, liveData.VOut.ToString());
        UpdateDataRow(dt, Item_PumpPWM, liveData.PumpPWM.ToString());
        UpdateDataRow(dt, Item_DO1, string.Format("0x{0:X2}", liveData.DO1));
        UpdateDataRow(dt, Item_DO2, string.Format("0x{0:X2}", liveData.DO2));
        UpdateDataRow(dt, Item_DI, string.Format("0x{0:X2}", liveData.DI));
        // The door flag is shown as the word Open or Close rather than True or False.
        UpdateDataRow(dt, Item_FrontDoorOpendStatus, liveData.IsFrontDoorOpened ? "Open" : "Close");
        UpdateDataRow(dt, Item_SwitchStatusByte, string.Format("0x{0:X2}", liveData.SwitchStatusByte));
        UpdateDataRow(dt, Item_SwitchAction, liveData.SwitchActionValue.ToString());
        // The format 0.## keeps up to two decimals and drops trailing zeros, so 0.456 shows as
        // 0.46, 0.5 as 0.5 and 1 as 1.
        UpdateDataRow(dt, Item_ExternalVentValve, string.Format("{0:0.##}", liveData.ExternalVentValveOpendRatio));
    }
}
