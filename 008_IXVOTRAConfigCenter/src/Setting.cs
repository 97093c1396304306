namespace IXVOTRA.ConfigCenter
{
    /// <summary>
    /// 设置
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
    }
}
