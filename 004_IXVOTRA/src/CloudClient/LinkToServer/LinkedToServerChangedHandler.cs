namespace IXVOTRA.CloudClient.LinkToServer
{
    /// <summary>
    /// 连接状态改变时
    /// </summary>
    public delegate void LinkedToServerChangedHandler();
}
