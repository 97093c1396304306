namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// Error lookup table and bounded error queue, kept as a LIFO stack. Entries use the text form
    /// code,"message" and are read back by the SYSTem:ERRor? handlers.
    /// </summary>
    public class SCPIErrorManager
    {
        public const int NoError = 0;
        public const int QueueOverflow = -350;
        public const string Msg_NoError = "No error";
        public const string Msg_Unkown = "Unkown error";

        /// <summary>
        /// SCPI's message for each code the engine and the instruction sets use. The names of the
        /// error enums are not used as text because several names share one code.
        /// </summary>
        private readonly Dictionary<int, string> _ErrorDic = new Dictionary<int, string>
        {
            [NoError] = Msg_NoError,
            [-100] = "Command error",
            [-101] = "Invalid character",
            [-104] = "Data type error",
            [-108] = "Parameter not allowed",
            [-109] = "Missing parameter",
            [-113] = "Undefined header",
            [-120] = "Numeric data error",
            [-131] = "Access not allowed",
            [-200] = "Execution error",
            [-203] = "Command protected",
            [-220] = "Parameter error",
            [-221] = "Settings conflict",
            [-222] = "Data out of range",
            [-224] = "Illegal parameter value",
            [-232] = "Invalid format",
            [-240] = "Hardware error",
            [-241] = "Hardware missing",
            [-256] = "File name not found",
            [-300] = "Device-specific error",
            [-320] = "Storage fault",
            [QueueOverflow] = "Queue overflow",
        };

        private readonly Stack<string> _ErrorStack;

        /// <summary>
        /// 获取指定错误代码的错误消息。
        /// </summary>
        public string this[int errorCode] => _ErrorDic.TryGetValue(errorCode, out string errorMsg) ? errorMsg : Msg_Unkown;

        /// <summary>
        /// 获取错误队列容量。为0时队列大小不受限制
        /// </summary>
        public int MaxCountOfErrorStack { get; private set; }

        public SCPIErrorManager()
        {
            MaxCountOfErrorStack = 20;
            // Capacity is max+1 so that the overflow marker fits.
            _ErrorStack = new Stack<string>(MaxCountOfErrorStack + 1);
        }

        /// <summary>
        /// Example: -113,"Undefined header;FOO 1". The command's header and parameters follow the
        /// message after ';'.
        /// </summary>
        public string FormatError(int errorCode, CommandRequest cmdReq)
        {
            string extraInfo = string.Format("{0} {1}", cmdReq?.Header, cmdReq?.ParameterInfo?.OriginParameter).Trim();
            return $"{errorCode},\"{this[errorCode]};{extraInfo}\"";
        }

        public string FormatError(int errorCode)
        {
            return string.Format("{0},\"{1}\"", errorCode, this[errorCode]);
        }

        public void PushErrorStack(int errorCode, CommandRequest cmdReq)
        {
            PushErrorStack(FormatError(errorCode, cmdReq));
        }

        /// <summary>
        /// Push error message into error stack. Past the limit one overflow entry is pushed and
        /// later errors are dropped.
        /// </summary>
        public void PushErrorStack(string errorMessage)
        {
            lock (_ErrorStack)
            {
                if (MaxCountOfErrorStack == 0 || _ErrorStack.Count < MaxCountOfErrorStack)
                    _ErrorStack.Push(errorMessage);
                else if (_ErrorStack.Count == MaxCountOfErrorStack)
                    _ErrorStack.Push(FormatError(QueueOverflow));
            }
        }

        /// <summary>
        /// Pops the latest error; 0,"No error" when the stack is empty.
        /// </summary>
        public string PopErrorStack()
        {
            lock (_ErrorStack)
                return _ErrorStack.Count != 0 ? _ErrorStack.Pop() : FormatError(NoError);
        }

        /// <summary>
        /// Clear error stack.
        /// </summary>
        public void ClearErrorStack()
        {
            lock (_ErrorStack)
                _ErrorStack.Clear();
        }
    }
}
