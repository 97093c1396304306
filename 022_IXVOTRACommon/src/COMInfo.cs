/*
 * Plain data holder that pairs a serial device's display name and port name with a channel index.
 */
namespace IXVOTRA.Common
{
    public class COMInfo
    {
        public string PortName { get; set; }

        public string Name { get; set; }

        public int ChannelIndex { get; set; }

        public COMInfo()
        {
        }
    }
}
