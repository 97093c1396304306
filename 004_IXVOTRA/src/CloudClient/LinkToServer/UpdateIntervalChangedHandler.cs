namespace IXVOTRA.CloudClient.LinkToServer
{
    /// <summary>
    /// 上传间隔改变时
    /// </summary>
    public delegate void UpdateIntervalChangedHandler(int interval);
}
