using System;

namespace IXVOTRA.Updater
{
    /// <summary>
    /// One updatable component: the program, the controller board, a pressure module or an
    /// electrical module. UpgradeFilePath is the package chosen for it (empty: none).
    /// </summary>
    public interface IUpdater
    {
        string UpgradeFilePath { get; set; }

        bool Execute(UpdateInfoDelegate? updateInfo, UpdateProgressDelegate? updateProgress);
    }

    /// <summary>Flashes one firmware file into a device through its boot loader.</summary>
    public interface IUpgrader
    {
        bool UpgradeFirmware(string fileName, UpgradeOption option, Func<double, double, double> func);

        void Close();
    }

    /// <summary>A package file and the version read from it.</summary>
    public interface IVersionInfo
    {
        string Path { get; set; }

        string GetVersionStr();
    }

    /// <summary>What is being done now: the component, the language key of the step, the component's id (module type, serial number or port).</summary>
    public delegate void UpdateInfoDelegate(UpgradeComponentType componentType, string languageKey, string id);

    /// <summary>Progress as (maximum, value); returns the percentage.</summary>
    public delegate double UpdateProgressDelegate(double maximum, double value);

    public enum UpgradeComponentType
    {
        Program,
        Controller,
        PressureModule,
        ElectricalModule
    }

    /// <summary>The boot loader a pressure module's firmware is written with.</summary>
    public enum PressureModuleLoaderMode
    {
        LIERDA,
        CST,
        CSTV2
    }

    public class UpgradeOption
    {
        public bool IsForce { get; private set; }

        public UpgradeOption(bool isForce)
        {
            IsForce = isForce;
        }
    }

    public class ErrorMessage
    {
        public int ErrorCode { get; set; }

        public string Message { get; set; } = string.Empty;

        public override string ToString() => $"Error {ErrorCode}: {Message}";
    }

    /// <summary>A boot loader step that failed, with its step number as ExceptionCode.</summary>
    public class IWareException : Exception
    {
        public int ExceptionCode { get; private set; }

        public IWareException(int exceptionCode, string message) : base(message)
        {
            ExceptionCode = exceptionCode;
        }
    }

    public enum TallaViaExceptionCodeEnum
    {
        HandShake_Failed = 1,
        EraseChip_Failed,
        WriteFirmware_Failed,
        RestartApp_Failed,
        CheckFirmVersion_Failed
    }

    /// <summary>A failed step of a module boot loader.</summary>
    public class TallaViaException : IWareException
    {
        public TallaViaException(TallaViaExceptionCodeEnum code, string message) : base((int)code, message)
        {
        }
    }
}
