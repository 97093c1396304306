namespace Configuration
{
    /// <summary>
    /// 电磁阀老化测试中一个阀的勾选状态(保存在用户配置中)
    /// </summary>
    public class ValveInfo
    {
        /// <summary>
        /// 阀的标识(VinH、V1、Vent…)
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 是否参与老化测试
        /// </summary>
        public bool IsChecked { get; set; }
    }
}
