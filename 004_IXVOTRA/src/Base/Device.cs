using System;

namespace Base
{
    /// <summary>
    /// A device as the cloud sees it: identity in the MQTT topics, its registration record, its
    /// live-data payload and the SCPI commands sent to it.
    /// </summary>
    public interface IDevice : IDisposable
    {
        string ProductKey { get; }
        string SN { get; }
        DeviceInfo GetInfo();
        byte[] GetLiveData(out object obj);
        string ComAction(string cmd);
    }

    /// <summary>The organisation a device belongs to on the cloud.</summary>
    public class OnlineData
    {
        public string OrganizationName { get; set; }
    }

    public enum DevState
    {
        DisConnect
    }
}
