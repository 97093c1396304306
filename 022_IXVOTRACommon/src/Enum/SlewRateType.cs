namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// 斜率类型, the byte NngSlewRate.SlewRateType carries: 0 the maximum rate, otherwise a set rate.
    /// </summary>
    public static class SlewRateType
    {
        public const byte MAX = 0;
        public const byte Lower = 1;
    }
}
