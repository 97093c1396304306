namespace MaterialDesignThemesBase
{
    /// <summary>
    /// 键盘记忆输入的类型
    /// </summary>
    public enum KeyboardMemoryType
    {
        None
    }
}
