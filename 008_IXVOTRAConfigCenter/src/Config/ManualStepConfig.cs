/*
 * Holds the manual pressure-stepping settings and turns the nested custom point lists into text,
 * with commas between the points of a group and a semicolon after each group.
 */
namespace IXVOTRA.ConfigCenter.Config
{
    using IXVOTRA.Common.Enum;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class ManualStepConfig

    {
        /// <summary>
        /// 压力调节的步长设置的项目
        /// </summary>
        public StepMode ManualStepMode { get; set; } = StepMode.Value;

        /// <summary>
        /// 手动调节压力调节时候，使用的步长，单位是KPa
        /// </summary>
        public double ValueModeStepValueKPa { get; set; } = 1;

        /// <summary>
        /// 自定义点在点和步长中间切换时使用的,0是点,1是步长
        /// </summary>
        public int CustomPointIndex { get; set; } = 0;

        /// <summary>
        /// 自定义点设置为点的情况下用的,就是压力点的情况
        /// </summary>
        public List<List<double>> CustomPoints_kPa { get; set; } = new List<List<double>>() { new List<double>() { 0, 100 } };

        /// <summary>
        /// Example: {{0,100},{50}} gives "0,100;50;". An empty inner list still adds a lone ";",
        /// and an empty outer list gives an empty string.
        /// </summary>
        public string CustomPoints_kPaToString()
        {
            StringBuilder sb = new StringBuilder();

            if (CustomPoints_kPa.Count > 0)
            {
                foreach (var onlyOnePoints in CustomPoints_kPa)
                {
                    // Remembers where this group starts, so the comma written before its first
                    // value can be removed afterwards.
                    int start = sb.Length;
                    foreach (var singlePoint in onlyOnePoints)
                    {
                        sb.Append(",").Append(singlePoint.ToString());
                    }
                    if (sb.Length > start)
                    {
                        sb.Remove(start, 1); // 去掉开头的逗号
                    }
                    sb.Append(';');
                }
            }
            return sb.ToString();
        }



    }
}
