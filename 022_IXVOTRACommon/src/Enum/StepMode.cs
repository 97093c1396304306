namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Point is 0 and is the default. The numbers follow declaration order, so inserting a mode
    /// renumbers the ones after it.
    /// </summary>
    public enum StepMode
    {
       
        /// <summary>
        /// 步进
        /// </summary>
        Point,
        /// <summary>
        /// 百分比
        /// </summary>
        Percent,
        /// <summary>
        /// 步长
        /// </summary>
        Value,
        /// <summary>
        /// 自定义
        /// </summary>
        Custom,
        // names the other parts use: aliases of the members above, and further states
        IdPoint = Point,
        StepPoint = Point,
        StepByPointCount = Point,
        StepCount = Point,
        PointsStep = Point,
        NormalMode = Point,
        IdPercentage = Percent,
        Percentage = Percent,
        StepByPercentValue = Percent,
        StepPercent = Percent,
        IdPUnit = Value,
        PUnit = Value,
        StepByValue = Value,
        ValueMode = Value,
        EngineeringValue = Value,
        StepSetpoint = Value,
        IdCustom = Custom,
        CustomPoints = Custom,
        CustomStep = Custom,
        StepByCustom = Custom,
        CustomValue = Custom,
        Step2 = Value
    }
}
