/*
 * Holds user-editable parameters: an optional zero-returner pressure in kPa, an edit flag that
 * starts false, and a warning-window setting created with the object. The pressure has no default,
 * so it starts null.
 */
using IXVOTRA.NngComm.BusinessModel.SysData;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngUserParameterSetting
    {
        /// <summary>
        /// ZeroReturner的低压开阀和高压关阀值 单位固定kPa
        /// </summary>
        public double? ZeroReturnerLimitPressurekPa { get; set; }

        /// <summary>
        /// 低压开阀和高压关阀值用户是否拥有修改权限
        /// </summary>
        public bool EditZeroReturnerLimitEnable { get; set; } = false;

        /// <summary>
        /// 警告窗口设置
        /// </summary>
        public NngWarningWindowSetting WarningWindowSetting { get; set; } = new NngWarningWindowSetting() { };
    }
}
