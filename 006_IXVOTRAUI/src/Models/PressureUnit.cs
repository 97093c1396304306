/*
 * Twenty-seven units, the last five being USER slots; the members have no explicit values, so each
 * one's number is its position, from Pa = 0 to USER5 = 26.
 */
namespace IXVOTRA.UI.Models
{
    /// <summary>
    /// 工况压力单位（UnitRepository 的键）
    /// </summary>
    public enum PressureUnit
    {
        Pa,
        hPa,
        KPa,
        MPa,
        mbar,
        bar,
        Psi,
        mmHg,
        cmHg,
        mHg,
        inHg,
        mmH2O_4,
        mmH2O_20,
        mH2O_20,
        nH2O_20,
        kgf_m2,
        kgf_cm2,
        mtOrr,
        torr,
        atm,
        lb_ft2,
        tsi,
        USER1,
        USER2,
        USER3,
        USER4,
        USER5,
    }
}
