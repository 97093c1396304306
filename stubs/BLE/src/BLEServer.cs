// Stand-in for IXVOTRA.Communication.BLE.BLEServer, a BLE GATT server that advertises the product's service and feeds what centrals write through Protocol; no GATT host can be had here, so it never advertises.
using Obdalio.Comm.Server;

namespace IXVOTRA.Communication.BLE
{
    public class BLEServer
    {
        /// <summary>Broadcast flag of the advertisement (0 or 1), set over SCPI.</summary>
        public static byte BroadFlag { get; set; }

        public IProtocol Protocol { get; set; }

        public bool IsStartAdvertising { get; private set; }

        public BLEServer(IProtocol protocol)
        {
            Protocol = protocol;
        }

        /// <summary>
        /// Would advertise serviceUUID. Advertising needs a Bluetooth adapter with a GATT host; this
        /// stand-in hosts none, so IsStartAdvertising stays false.
        /// </summary>
        public void Start(string serviceUUID)
        {
            IsStartAdvertising = false;
        }

        public void Stop()
        {
            IsStartAdvertising = false;
        }
    }
}
