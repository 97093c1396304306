namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Liquid-circuit readings and valve states. Each pressure has a twin with a _KPa suffix. This
    /// type fixes the unit of neither member of a pair, and converts nothing between them.
    /// </summary>
    public class NngLiquidCircuitInfo
    {
        /// <summary>
        /// PML and PML_KPa are set separately. When a reading changes, update both so the app never
        /// shows two values that disagree.
        /// </summary>
        public float PML { get; set; }

        public float PML_KPa { get; set; }

        public float PMH { get; set; }

        public float PMH_KPa { get; set; }

        public float Pin { get; set; }

        public float Pin_KPa { get; set; }

        /// <summary>
        /// 控制压力值判断条件
        /// </summary>
        public float Pctl { get; set; }

        /// <summary>
        /// Pctl_KPa pairs with Pctl the same way PML_KPa pairs with PML.
        /// </summary>
        public float Pctl_KPa { get; set; }


        /// <summary>
        /// 进低压排气阀状态
        /// </summary>
        public float VinL { get; set; }

        /// <summary>
        /// 出低压排气阀状态
        /// </summary>
        public float VoutL { get; set; }

        /// <summary>
        /// 进高压排气阀状态
        /// </summary>
        public float VinH { get; set; }

        /// <summary>
        /// 出高压排气阀状态
        /// </summary>
        public float VoutH { get; set; }

        /// <summary>
        /// 执行阀开关状态
        ///  0位：VinL， 1位：VinH , 2位：VoutL, 3位：VoutH。  0表示关；1表示开
        /// </summary>
        public byte OpenCloseValves { get; set; }

        /// <summary>
        /// 油泵出油值
        /// </summary>
        public float PumpOut { get; set; }

        /// <summary>
        /// 油泵转速
        /// </summary>
        public float PumpRpm { get; set; }

        /// <summary>
        /// 油泵电机电流
        /// </summary>
        public float PumpCurrent { get; set; }

        /// <summary>
        /// 活塞出油值
        /// </summary>
        public float PistonOut { get; set; }

        /// <summary>
        /// 活塞位置值
        /// </summary>
        public float PistonPos { get; set; }

        /// <summary>
        /// 活塞速率值
        /// </summary>
        public float PistonRpm { get; set; }
    }
}
