/*
 * Client calls for auto-step, error calculation, the pressure switch test and unit conversion.
 * Each method sends one MethodName request through ReqClient.SendAndReceive and turns the reply
 * either into a boolean with AnalyzeBooleanMsg or into a model with GetNngModel. Methods that take
 * arguments first pack them into a request model, which is sent as the typed payload. Nothing is
 * kept between calls, so any required sequence of calls is up to the caller.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.APP;
using Obdalio.Core;

namespace IXVOTRA.NngClient.API
{
    /// <summary>
    /// 应用(自动阶梯、误差计算、压力开关检测、单位换算)接口
    /// </summary>
    public static class APPAPI
    {
        #region 自动阶梯

        /// <summary>
        /// Success or failure comes only from AnalyzeBooleanMsg on the reply, and every boolean
        /// method in this class reports the same way.
        /// </summary>
        public static bool EnterAutoStep()
        {
            var response = ReqClient.SendAndReceive(MethodName.EnterAutoStep);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool ExitAutoStep()
        {
            var response = ReqClient.SendAndReceive(MethodName.ExitAutoStep);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static NngAutoStepSettting GetAutoStepOption()
        {
            // Reads back NngAutoStepSettting, a different model from the NngAutoStepOption that
            // SetAutoStepOption sends, so the two are not copies of each other.
            var res = ReqClient.SendAndReceive(MethodName.GetAutoStepSettting);
            return res.GetNngModel<NngAutoStepSettting>();
        }

        public static bool SetAutoStepOption(NngAutoStepOption option)
        {
            // The option goes as the typed payload, and the boolean is the service's
            // acknowledgement of it.
            var response = ReqClient.SendAndReceive<NngAutoStepOption>(MethodName.SetAutoStepOption, option);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Start and Continue answer with a result code, which the UI turns into its error text.
        /// </summary>
        public static NngResultModel AutoStepStart()
        {
            var res = ReqClient.SendAndReceive(MethodName.AutoStepStart);
            return res.GetNngModel<NngResultModel>();
        }

        public static bool AutoStepPause()
        {
            var response = ReqClient.SendAndReceive(MethodName.AutoStepPause);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static NngResultModel AutoStepContinue()
        {
            var res = ReqClient.SendAndReceive(MethodName.AutoStepContinue);
            return res.GetNngModel<NngResultModel>();
        }

        public static bool AutoStepStop()
        {
            var response = ReqClient.SendAndReceive(MethodName.AutoStepStop);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool AutoStepPrevious()
        {
            // Previous and Next only send the command and return no point, so callers must query
            // elsewhere to see where the sequence moved.
            var response = ReqClient.SendAndReceive(MethodName.AutoStepPrevious);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool AutoStepNext()
        {
            var response = ReqClient.SendAndReceive(MethodName.AutoStepNext);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static NngCalculateAutoStepPointsResult GetCalculateAutoStepPoints(RangeSelectionMode rangeSelectionMode, int selectedRangeLogicalId, StepMode stepMode, double stepValue, double rangeLower, double rangeUpper, int pUnitId)
        {
            // The seven arguments travel as one parameter payload; rangeLower and rangeUpper pass
            // through unchanged with no ordering check, so a reversed range reaches the service as
            // given.
            NngCalculateAutoStepPointsParameter para = new NngCalculateAutoStepPointsParameter();
            para.RangeSelectionMode = rangeSelectionMode;
            para.SelectedRangeLogicalId = selectedRangeLogicalId;
            para.StepMode = stepMode;
            para.StepValue = stepValue;
            para.RangeLower = rangeLower;
            para.RangeUpper = rangeUpper;
            para.PUnitId = pUnitId;

            var res = ReqClient.SendAndReceive<NngCalculateAutoStepPointsParameter>(MethodName.GetCalculateAutoStepPoints, para);
            return res.GetNngModel<NngCalculateAutoStepPointsResult>();
        }

        /// <summary>
        /// The points come as the texts the UI edited, in the unit pUnitId.
        /// </summary>
        public static bool SetCustomAutoStepPoints(PressureType pType, int unitId, List<string> points)
        {
            NngSaveCustomAutoStepPoints para = new NngSaveCustomAutoStepPoints();
            para.PType = pType;
            para.UnitId = unitId;
            foreach (var point in points)
            {
                // double.Parse uses the current culture: under en-US "1,5" becomes 15 because the
                // comma is a group separator, "abc" throws FormatException and null throws
                // ArgumentNullException, and either exception ends the call before anything is
                // sent.
                para.AutoStepPoints.Add(double.Parse(point));
            }

            var response = ReqClient.SendAndReceive<NngSaveCustomAutoStepPoints>(MethodName.SetCustomAutoStepPoints, para);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        #endregion

        #region 误差计算

        public static NngErrorCalculationPMCollections GetErrorCalculationPMCollections()
        {
            // Takes no arguments, so the request carries only the method name.
            var res = ReqClient.SendAndReceive(MethodName.GetErrorCalculationPMCollections);
            return res.GetNngModel<NngErrorCalculationPMCollections>();
        }

        #endregion

        #region 压力开关检测

        /// <summary>
        /// Board switch-test state: 1 starts and 2 stops the test; mode 0 is the fast test.
        /// Limits are in kPa.
        /// </summary>
        public static bool PressureSwitchTestStart(double pressureLower, double pressureUpper)
        {
            return SetPressureSwichTestParameters(1, 0, pressureLower, pressureUpper);
        }

        public static bool PressureSwitchTestStop(double pressureLower, double pressureUpper)
        {
            // Stop still sends the limits, because the shared parameter model carries them on
            // every call.
            return SetPressureSwichTestParameters(2, 0, pressureLower, pressureUpper);
        }

        private static bool SetPressureSwichTestParameters(byte state, byte mode, double pressureLower, double pressureUpper)
        {
            // Start and stop both build this same model, so the board always receives state, mode
            // and both limits together, with mode fixed at 0 by both callers.
            NngPressureSwitchTestInfo para = new NngPressureSwitchTestInfo();
            para.state = state;
            para.mode = mode;
            para.pressureLower = pressureLower;
            para.PressureUpper = pressureUpper;

            var response = ReqClient.SendAndReceive<NngPressureSwitchTestInfo>(MethodName.SetPressureSwichTestParameters, para);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        #endregion

        #region 单位换算

        /// <summary>
        /// The service fills UnitName and Coefficient of each unit in the request and sends it back.
        /// </summary>
        public static NngPressureUnitConvert GetNngPressureUnitConvert(NngPressureUnitConvert convert)
        {
            // The filled units come back in the returned object decoded from the reply, so callers
            // should read that rather than the argument.
            var res = ReqClient.SendAndReceive<NngPressureUnitConvert>(MethodName.GetPressureUnitsConvert, convert);
            return res.GetNngModel<NngPressureUnitConvert>();
        }

        #endregion
    }
}
