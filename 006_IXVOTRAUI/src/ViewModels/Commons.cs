/*
 * Zero and space constants; being const, their values are copied into each assembly that uses
 * them.
 */
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 通用常量
    /// </summary>
    public static class Commons
    {
        public const int INT_Zero = 0;
        public const double DOUBLE_Zero = 0d;
        public const string STR_Space = " ";
    }
}
