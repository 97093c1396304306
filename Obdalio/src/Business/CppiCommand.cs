namespace Obdalio.Business
{
    /// <summary>
    /// Command codes of the gas control board. 0x12C (component power) is the code the updater
    /// sends too; 5, 6, 0x64 (module proxy) and 0x65–0x69 (forwarding) are taken by the
    /// base commands and the updater.
    /// </summary>
    public enum CppiCommand : ushort
    {
        ReadBoardSoftwareLoaderVersion = 0x0010,
        GetMainBoardVersion = 0x0011,

        ReadControllerFeRamData = 0x0020,
        WriteControllerFeRamData = 0x0021,

        ReadControlLiveData = 0x0030,
        ReadControlBoardATM = 0x0031,

        SetToMeasure = 0x0040,
        SetToVent = 0x0041,
        SetToControl = 0x0042,
        SetToManualControl = 0x0043,
        SetToExhaust = 0x0044,
        SetToAutoTune = 0x0045,
        SetToGasSupplyModuleCalibration = 0x0046,

        SetControlPressureModule = 0x0050,
        SetControlSettingParams = 0x0051,
        SetFixedATMPV_kPa_Abs = 0x0052,
        SetMuteControl = 0x0053,
        SetElectronicDecompressShootThrough = 0x0054,
        SetExternalVentValveOpened = 0x0055,
        SetFan = 0x0056,

        SetZeroOffsetEnableForAbs = 0x0070,
        GetZeroOffsetForAbs = 0x0071,

        GetAutoTunPressureRange = 0x0080,
        SetAutoTuningTime = 0x0081,
        GetAutoTuningTime = 0x0082,
        GetAutoTuningData = 0x0083,
        RestorePidCoefToFactory = 0x0084,

        SetDeadBandSelfAdaptiveEnable = 0x0090,
        SetDeadBandAdjust = 0x0091,

        SetSwitchTestState = 0x00A0,
        SetSwitchTestCaptureSource = 0x00A1,

        SetControlProductConfig = 0x00B0,
        GetControlProductConfig = 0x00B1,

        SetComponentsPowerStatus = 0x012C,
    }
}
