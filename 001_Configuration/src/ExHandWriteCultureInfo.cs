namespace Configuration;

/// <summary>
///     支持手写语言
/// </summary>
public class ExHandWriteCultureInfo
{
    /// <summary>
    ///     支持手写语言代码
    /// </summary>
    public string CultureCode { get; set; }

    /// <summary>
    ///     支持手写语言名称
    /// </summary>
    public string CultureName { get; set; }

    /// <summary>
    ///     用户是否启动该语言
    /// </summary>
    public bool IsEnable { get; set; }

    /// <summary>
    ///     本机是否支持该语言
    /// </summary>
    public bool IsAvailable { get; set; }
}
