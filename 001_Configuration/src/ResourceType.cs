/*
 * Three resource-file kinds, numbered 0 to 2 in declaration order.
 */
namespace Configuration
{
    /// <summary>
    /// 资源文件类型(语言、字体、字体大小)
    /// </summary>
    public enum ResourceType
    {
        Language,
        Font,
        FontSize
    }
}
