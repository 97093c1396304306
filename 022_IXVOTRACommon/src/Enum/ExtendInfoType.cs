namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// There is no member with value 0, so a default-initialised field holds no named member. The
    /// summaries say what each reading is, such as pipe pressure or piston position.
    /// </summary>
    public enum ExtendInfoType
    {
        /// <summary>
        /// 最大值
        /// </summary>
        MaxValue = 1,
        /// <summary>
        /// 最小值
        /// </summary>
        MinValue = 2,
        /// <summary>
        /// 平均值
        /// </summary>
        Average = 3,
        /// <summary>
        /// 变化率
        /// </summary>
        ChangeRate = 4,
        /// <summary>
        /// 峰峰值
        /// </summary>
        PeakToPeak = 5,
        /// <summary>
        /// 负载管道压力
        /// </summary>
        Pin = 6,
        /// <summary>
        /// PCTL压力
        /// </summary>
        Pctl = 7,
        /// <summary>
        /// 活塞位置
        /// </summary>
        PistonPosition = 8,
        /// <summary>
        /// 中心管压力
        /// </summary>
        Int = 9,
        /// <summary>
        /// IPMH
        /// </summary>
        IPMH = 10,
        /// <summary>
        /// IPML
        /// </summary>
        IPML = 11,
        /// <summary>
        /// 负载体积
        /// </summary>
        Ext = 12,
        /// <summary>
        /// S6端口压力
        /// </summary>
        Baro = 13,
        /// <summary>
        /// S1端口压力
        /// </summary>
        S1 = 14,
        /// <summary>
        /// S2端口压力
        /// </summary>
        S2 = 15,
        /// <summary>
        /// 蓄能器压力
        /// </summary>
        Accumulator = 16,
        /// <summary>
        /// Switch
        /// </summary>
        Switch = 17,
        /// <summary>
        /// 电信号输出
        /// </summary>
        ElectricalA = 18,
        // further states the other parts use
        Integration = 30
    }
    
}
