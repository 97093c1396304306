/*
 * Sets outputs through InterfaceManager and expects them on IO8: DO1 on pin 0, pin 4 directly, and
 * DO3 off on pin 2.
 */
using IXVOTRA.Platform;
using Obdalio.Platform.Elsaro.NGIO.IO8;
using Xunit;

namespace IXVOTRA.Tests.Comm
{
    public class PlatformTests
    {
        [Fact]
        public void OutputsSetThroughInterfaceManagerReachTheirIOBoardPins()
        {
            PlatformManager.Initialize();

            Assert.True(InterfaceManager.SetDO1Status(true));
            Assert.True(InterfaceManager.SetPinStatus(4, true));
            Assert.True(InterfaceManager.SetDO3Status(false));

            Assert.True(IO8.GetOutput(0) && IO8.GetOutput(4) && !IO8.GetOutput(2));
            Assert.True(InterfaceManager.IsDO1On);
        }
    }
}
