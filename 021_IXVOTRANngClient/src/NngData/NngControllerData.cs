/*
 * Static slots for the latest controller data; ControllerSubClient overwrites NngLiveData on each
 * LiveData message.
 */
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;

namespace IXVOTRA.NngClient.NngData;

internal static class NngControllerData
{
    internal static NngLiveData NngLiveData { get; set; }
    internal static LiveData LiveData { get; set; }
}
