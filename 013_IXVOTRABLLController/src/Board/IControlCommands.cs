/*
 * Declares the commands a controller board accepts. The version queries return success as a bool
 * and hand back their data through out parameters. The mode commands cover vent, measure, control
 * and exhaust, followed by zero, external vent valve and fixed-atmosphere settings. The interface
 * is split over two partial declarations, with an extension class between them that turns a
 * VentSettings object into the float-based SetToVent call.
 */
using IXVOTRA.BLL.Controller.Enums;
using Obdalio.Business;
using Obdalio.Core;

namespace IXVOTRA.BLL.Controller.Board
{
    public partial interface IControlCommands
    {
        CppiCommands Commands { get; }

        /// <summary>
        /// A false return means the query failed; callers should not rely on the out values in that
        /// case.
        /// </summary>
        bool GetFirmwareVersion(out XVersion swVersion);

        bool GetHardwareVersion(out XVersion hwVersion);

        bool GetLoaderFirmwareVersion(out XVersion loaderSWVersion);

        /// <summary>
        /// Extended version query that also returns the CRC and build time, which are the inputs
        /// ControlBoardFeature.SetFirmwareMoreInfo expects.
        /// </summary>
        bool GetFirmwareVersionEx(out XVersion swVersion, out string crcCheck, out string datetime);

        /// <summary>
        /// 放气
        /// </summary>
        /// <param name="ventPressure_kPa">放气时的目标值，如果目标值为101，则有单位.</param>
        /// <param name="slewRate_kPa_s">放气的速率，如果设备不支持带速率放气，则命令只发送放气指令.</param>
        /// <returns></returns>
        bool SetToVent(float ventPressure_kPa, float slewRate_kPa_s);

        /// <summary>
        /// 放大气
        /// </summary>
        /// <param name="ventSettingParam">放气的参数设置，包括放气压力，放气速率.</param>
        /// <returns></returns>
    }

    public static class ControlCommandsExtensions
    {
        /// <summary>
        /// Narrows the stored vent pressure and the slew rate chosen for control commands from
        /// double to float. A null ventSettingParam throws NullReferenceException when its members
        /// are read.
        /// </summary>
        public static bool SetToVent(this IControlCommands commands, VentSettings ventSettingParam)
        {
            return commands.SetToVent((float)ventSettingParam.InternalVentPressure_kPa, (float)ventSettingParam.VentSlewRateOption.SlewRate_kPa_sec_ForControlCommand);
        }
    }

    public partial interface IControlCommands
    {

        bool SetToMeasure();

        /// <summary>
        /// 开始控制.
        /// </summary>
        /// <param name="targetPressure_kPa"></param>
        /// <param name="slewRate_kPa_s">控制的速率，如果设备不支持带速率控制，则命令只发送目标值.</param>
        /// <returns></returns>
        bool SetToControl(float targetPressure_kPa, float slewRate_kPa_s);

        /// <summary>
        /// 尽可能排气到0值附近.
        /// </summary>
        /// <returns></returns>
        bool SetToExhaust();

        /// <summary>
        /// 设置abs-gauge的值，是否使能本月调零结果.
        /// </summary>
        /// <param name="enableDelta"></param>
        /// <returns></returns>
        bool SetZeroEnableForAbs(bool enableDelta);

        /// <summary>
        /// 设置控制板的外置放气阀的开度.
        /// </summary>
        /// <param name="isControlledByHost">开度值由上位机软件控制，还是由控制板自身控制（此模式）</param>
        /// <param name="openedRatio">本参数，如果是控制板自身控制，则不用设置值（或者传入负数.否则为放气阀的开度值，用百分比小数表示，例如：0.8）</param>
        /// <returns></returns>
        bool SetExternalVentValveOpenedRatio(bool isControlledByHost, float openedRatio);

        /// <summary>
        /// Sets a fixed atmospheric value, given as an absolute pressure in kPa.
        /// </summary>
        bool SetFixedATMPV_kPa_Abs(float value_kPa_Abs);
    }
}
