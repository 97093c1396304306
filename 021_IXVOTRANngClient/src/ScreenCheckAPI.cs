/*
 * Public entry point for screen checks in two directions. The request methods send a MethodName
 * through ReqClient as MessagePack and read the reply as a boolean or an integer-array model. The
 * parameterless raisers are called by ScreenCheckSubClient when the matching topic arrives, and
 * they pass it on to whatever has subscribed to the static events.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient
{
    public class ScreenCheckAPI
    {
        #region Event Handle

        /// <summary>
        /// Static events for the screen check topics; with no subscriber, the matching raiser does
        /// nothing.
        /// </summary>
        public static event Action? MenuPageHandler;
        public static event Action? DeadPixelsTestHandler;
        public static event Action? AudioTestHandler;
        public static event Action? LightTestHandler;
        public static event Action? TouchTestHandler;

        #endregion

        #region External Method

        public static bool StartUpScreenCheck()
        {
            // Sends no payload of its own, because ReqClient supplies an empty object; the result
            // is the reply's BooleanValue.
            var info = ReqClient.SendAndReceive(MethodName.StartUpScreenCheck, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }
        
        public static bool ShutDownScreenCheck()
        {
            var info = ReqClient.SendAndReceive(MethodName.ShutdownScreenCheck, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        public static bool ScreenCheckMenuPage()
        {
            // MenuPage, AudioTest and the other test requests follow the same pattern, each with
            // its own MethodName.
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.MenuPage, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        public static bool ScreenCheckAudioTest()
        {
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.AudioTest, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        public static bool ScreenCheckDeadPixelTest()
        {
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.DeadPixelsTest, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        public static bool ScreenCheckLightTest()
        {
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.LightTest, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }
        public static bool ScreenCheckTouchTest()
        {
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.TouchTest, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }
        /// <summary>
        /// Returns the deserialised integer-array model itself instead of a boolean.
        /// </summary>
        public static NngIntgerArrayModel ScreenCheckReadTestResult()
        {
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.ReadTestResult, SerializeType.MessagePack);
            return info.GetNngModel<NngIntgerArrayModel>();
        }

        public static bool ScreenCheckWriteTestResult(NngIntgerArrayModel data)
        {
            // The only request here that carries a payload: data is serialised with MessagePack,
            // and the reply's BooleanValue reports the outcome.
            NngCommMsg info = ReqClient.SendAndReceive(MethodName.WriteTestResult, data, SerializeType.MessagePack);
            return info.GetNngModel<NngBooleanModel>().BooleanValue;
        }



        #endregion

        #region Internal Method

        /// <summary>
        /// Raises the event on the caller's thread; for topic messages, that is the thread running
        /// ScreenCheckSubClient's handler.
        /// </summary>
        public static void MenuPage()
        {
            MenuPageHandler?.Invoke();
        }

        public static void DeadPixelsTest()
        {
            DeadPixelsTestHandler?.Invoke();
        }

        public static void AudioTest()
        {
            AudioTestHandler?.Invoke();
        }

        public static void LightTest()
        {
            LightTestHandler?.Invoke();
        }
        public static void TouchTest()
        {
            TouchTestHandler?.Invoke();
        }

        #endregion
    }
}
