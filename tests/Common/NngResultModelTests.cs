using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using Newtonsoft.Json;
using Xunit;

namespace IXVOTRA.Tests.Common
{
    public class NngResultModelTests
    {
        // The backend's reply to a manual step past the range (025 RepMgr.ControllerSettings), read back as the UI reads it
        // (006 MainViewModel shows the over-range tip for code 2011, with the refused setpoint).
        [Fact]
        public void OverRangeReply_RoundTripsWithCodeAndSetpoint()
        {
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            var sent = new NngResultModel(false, APIResultCode.SetPoint_OverRange, new string[] { "12.5" });

            string json = JsonConvert.SerializeObject(sent, typeof(NngResultModel), settings);
            var received = JsonConvert.DeserializeObject<NngResultModel>(json, settings);

            Assert.False(received.IsSuccess);
            Assert.Equal(2011, received.Code);
            Assert.Equal(new[] { "12.5" }, received.Parameters);
        }
    }
}
