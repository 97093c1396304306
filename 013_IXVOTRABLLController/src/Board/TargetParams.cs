/*
 * Keeps a controller's target pressure in several forms: the nominal value and its unit, that
 * value in kPa, the internal target, and the pressure type. It also holds the current and previous
 * TargetSettings. UpdateNominalPressure sets the nominal fields from a value in a given unit.
 * ResetToVent sets the internal target to the vent point and works the nominal values back from it
 * through the height and tare correction. The private type switch moves both kPa targets by a
 * fixed 100 kPa.
 */
using System;
using Obdalio.Core;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.Common.Enum;
using Obdalio.DotNetEx;
using Obdalio.Business.Pressure;

namespace IXVOTRA.BLL.Controller.Board
{
    public class TargetParams
    {
        #region Ctor

        public TargetParams()
        {
            // Both properties start out referring to one shared instance, so a change made through
            // either one shows in both until one of them is reassigned.
            this.TargetSettings = this.LastTargetSettings = new TargetSettings();
        }

        #endregion

        /// <summary>
        /// 标称的目标压力大小-用于记录接口控制器上显示的数据
        /// </summary>
        public double NominalTargetPressure { get; set; }
        /// <summary>
        /// 标称的目标压力的单位类型
        /// </summary>
        public PressureUnit NominalTargetPressureUnit { get; set; }

        public PressureType PType { get; set; }

        public double NominalTargetPressure_kPa { get; set; }

        /// <summary>
        /// 内部实际的目标压力值.
        /// </summary>
        public double InternalTargetPressure_KPa { get; set; }

        public double InternalTargetPressure_kPa_FromLivedata { get; set; } = 0;

        public TargetSettings TargetSettings { get; set; }

        public TargetSettings LastTargetSettings { get; set; }

        #region public

        public void UpdateNominalPressure(PressureUnit pUnit, double nominalPressure)
        {
            // Ignores a null unit, the empty unit and NaN, leaving all three nominal fields as
            // they were.
            if (pUnit == null || pUnit.Id == Unit.Empty.Id || double.IsNaN(nominalPressure))
            {
                return;
            }

            this.NominalTargetPressure = nominalPressure;
            this.NominalTargetPressureUnit = pUnit;
            // The kPa copy is derived from the stored pair, so the three nominal fields stay
            // consistent with one another.
            this.NominalTargetPressure_kPa = PressureUnit.ConverttoKPa(this.NominalTargetPressure, this.NominalTargetPressureUnit);
        }

        public void ResetToVent(bool isLiquid, PressureFunctionalItem pFuncItem, double atmosphere_kPa_Abs)
        {
            // The vent target depends on the pressure type. For example, with atmosphere at 101.3
            // kPa an Absolute target becomes 101.3, while any other type gets 0.
            if (this.PType == PressureType.Absolute)
            {
                this.InternalTargetPressure_KPa = atmosphere_kPa_Abs;
            }
            else
            {
                this.InternalTargetPressure_KPa = 0;
            }

            // The nominal kPa value comes from applying the height and tare correction to the
            // internal target, and it is then converted into the existing nominal unit.
            this.NominalTargetPressure_kPa = ControllerHelper.CalculateForwardCorrectedValue_kPa_ForHeightAndTare(isLiquid, this.PType, pFuncItem, this.InternalTargetPressure_KPa, atmosphere_kPa_Abs);
            this.NominalTargetPressure = PressureUnit.ConvertFromKPa(this.NominalTargetPressure_kPa, this.NominalTargetPressureUnit);
        }
        #endregion
        /// <summary>
        /// 在点击通用的控压模式链表中控压切换压力模式
        /// </summary>
        /// <param name="destPType"></param>
        private void UpdateTargetByPressureType(PressureType destPType)
        {
            // Switching to the current type changes nothing.
            if (this.PType==destPType)
            { return;}

            Boolean bUpdate = false;
            // The offset is a fixed 100 kPa, not the measured atmosphere. For example, a gauge
            // target of 50 kPa becomes 150 kPa absolute. InternalTargetPressure_kPa_FromLivedata
            // is not adjusted.
            if (destPType == PressureType.Absolute && !(this.PType == PressureType.Absolute))
            {
                bUpdate = true;
                this.NominalTargetPressure_kPa = this.NominalTargetPressure_kPa + 100d;
                this.InternalTargetPressure_KPa = this.InternalTargetPressure_KPa + 100d;
            }
            else if (destPType != PressureType.Absolute && this.PType == PressureType.Absolute)
            {
                bUpdate = true;
                this.NominalTargetPressure_kPa = this.NominalTargetPressure_kPa - 100d;
                this.InternalTargetPressure_KPa = this.InternalTargetPressure_KPa - 100d;
            }

            this.PType = destPType;

            // Between two non-absolute types only PType changes, so the displayed nominal value is
            // recalculated only after a 100 kPa shift.
            if (bUpdate)
            {
                this.NominalTargetPressure = PressureUnit.ConvertFromKPa(NominalTargetPressure_kPa, this.NominalTargetPressureUnit);
            }
        }

    }
}
