using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel
{
    /// <summary>
    /// Result of an operation that can fail for a stated reason: Code is an APIResultCode value
    /// and Parameters are the values the message about it shows (e.g. the refused setpoint).
    /// </summary>
    public class NngResultModel
    {
        public bool IsSuccess { get; set; }
        public int Code { get; set; }
        public IEnumerable<string> Parameters { get; set; }
        public NngResultModel() { }
        /// <summary>
        /// Without a reason, the code is the plain success or error code.
        /// </summary>
        public NngResultModel(bool isSuccess)
            : this(isSuccess, isSuccess ? APIResultCode.Execution_Success : APIResultCode.Execution_Error) { }
        public NngResultModel(bool isSuccess, APIResultCode code)
            : this(isSuccess, code, new string[0]) { }
        public NngResultModel(bool isSuccess, APIResultCode code, string[] parameters)
        {
            IsSuccess = isSuccess;
            Code = (int)code;
            Parameters = parameters;
        }
    }
}
