using System.Collections.Generic;

namespace Valraren.Protocol
{
    /// <summary>
    /// Error lookup table and bounded error queue, kept as a LIFO stack. Entries use the text form
    /// code,"message".
    /// </summary>
    public class SCPIErrorManager
    {
        public const int NoError = 0;
        public const string Msg_NoError = "No error";
        public const string Msg_Unkown = "Unkown error";

        private Dictionary<int, string> _ErrorDic = new Dictionary<int, string>();

        /// <summary>
        /// Guarded by _ErrorStackLock. Pushes come from the listener thread and from WriteToRequestQueue,
        /// under different locks.
        /// </summary>
        private Stack < string > _ErrorStack;

        private readonly object _ErrorStackLock = new object();


        /// <summary>
        /// 获取指定错误代码的错误消息。
        /// </summary>
        /// <param name="errorCode">错误代码。</param>
        /// <returns></returns>
        public string this[int errorCode]
        {
            get
            {
                string errorMsg;
                if (_ErrorDic.TryGetValue(errorCode, out errorMsg))
                    return errorMsg;
                else
                    return Msg_Unkown;
            }
        }

        /// <summary>
        /// 错误堆栈。
        /// </summary>
        private Stack<string> ErrorStack { get => _ErrorStack; set => _ErrorStack = value; }

        /// <summary>
        /// 获取错误队列容量。为0时队列大小不受限制
        /// </summary>
        public int MaxCountOfErrorStack { get; private set; }

        /// <summary>
        /// 构造函数。
        /// </summary>
        public SCPIErrorManager()
        {
            MaxCountOfErrorStack = 20;
            // Capacity is max+1 so that the overflow marker fits.
            ErrorStack = new Stack<string>(MaxCountOfErrorStack + 1);
            InitializeInternalErrorDictionary();
        }

        /// <summary>
        /// 注册错误。
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        public void RegisterErrors<TEnum>() where TEnum : struct, Enum
        {
            var values = Enum.GetValues<TEnum>();
            if (values != null)
            {
                foreach (TEnum item in values)
                {
                    // For an int-based enum, GetHashCode is the underlying value. The name becomes
                    // the message: Queue_overflow gives "Queue overflow".
                    _ErrorDic[item.GetHashCode()] = item.ToString().Replace("_", " ");
                }
            }
        }

        private void InitializeInternalErrorDictionary()
        {
            // Code 0 is registered before the enums, so an enum member with value 0 would
            // overwrite "No error".
            _ErrorDic[0] = Msg_NoError;
            RegisterErrors<CommandError>();
            RegisterErrors<ExecutionError>();
            RegisterErrors<DeviceSpecificError>();
            RegisterErrors<QueryError>();
        }

        /// <summary>
        /// Format error string.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="cmdReq"></param>
        /// <returns></returns>
        public string FormatError(int errorCode, CommandRequest cmdReq)
        {
            // A missing request or missing parameters leaves blanks. A bare header gives "HDR "
            // with a trailing space.
            string? extraInfo = string.Format("{0} {1}", cmdReq?.Header, cmdReq?.ParameterInfo?.OriginParameter);
            // Example: -113,"Undefined header;FOO 1". The message comes from the dictionary, or
            // "Unkown error".
            var result = $"{errorCode},\"{this[errorCode]};{extraInfo}\"";
            return result;
        }


        /// <summary>
        /// Format error string.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <returns></returns>
        public string FormatError(int errorCode)
        {
            return string.Format("{0},\"{1}\"", errorCode, this[errorCode]);
        }

        /// <summary>
        /// Format error string.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="cmdReq"></param>
        /// <returns></returns>
        public string FormatError(CommandError error, CommandRequest cmdReq)
        {
            return this.FormatError((int)error, cmdReq);
        }

        /// <summary>
        /// Format error string.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="cmdReq"></param>
        /// <returns></returns>
        public string FormatError(ExecutionError error, CommandRequest cmdReq)
        {
            return this.FormatError((int)error, cmdReq);
        }

        /// <summary>
        /// Format error string.
        /// </summary>
        /// <param name="error"></param>
        public string FormatError(DeviceSpecificError error)
        {
            return this.FormatError((int)error);
        }

        /// <summary>
        /// Format error string.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="cmdReq"></param>
        /// <returns></returns>
        public string FormatError(QueryError error, CommandRequest cmdReq)
        {
            return this.FormatError((int)error, cmdReq);
        }

        /// <summary>
        /// Push error into error cache.
        /// </summary>
        /// <param name="errorCode"></param>
        public void PushErrorStack(int errorCode)
        {
            var errorText = this.FormatError(errorCode);
            PushErrorStack(errorText);
        }

        /// <summary>
        /// Push error into error cache.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="cmdReq"></param>
        public void PushErrorStack(int errorCode, CommandRequest cmdReq)
        {
            var errorText = this.FormatError(errorCode, cmdReq);
            PushErrorStack(errorText);
        }

        /// <summary>
        /// Push error into error cache.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="cmdReq"></param>
        public void PushErrorStack(CommandError error, CommandRequest cmdReq)
        {
            var errorText = this.FormatError(error, cmdReq);
            PushErrorStack(errorText);
        }

        /// <summary>
        /// Push error into error cache.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="cmdReq"></param>
        public void PushErrorStack(ExecutionError error, CommandRequest cmdReq)
        {
            var errorText = this.FormatError(error, cmdReq);
            PushErrorStack(errorText);
        }

        /// <summary>
        /// Push error into error cache.
        /// </summary>
        /// <param name="error"></param>
        public void PushErrorStack(DeviceSpecificError error)
        {
            var errorText = this.FormatError(error);
            PushErrorStack(errorText);
        }

        /// <summary>
        /// Push error into error cache.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="cmdReq"></param>
        public void PushErrorStack(QueryError error, CommandRequest cmdReq)
        {
            var errorText = this.FormatError(error, cmdReq);
            PushErrorStack(errorText);
        }

        /// <summary>
        /// Push error message into error stack.
        /// </summary>
        /// <param name="errorMessage"></param>
        public void PushErrorStack(string errorMessage)
        {
            lock (_ErrorStackLock)
            {
                // A limit of 0 means no limit. Below the limit each error is pushed.
                if (MaxCountOfErrorStack == 0 || _ErrorStack.Count < MaxCountOfErrorStack)
                {
                    _ErrorStack.Push(errorMessage);
                }
                else if (_ErrorStack.Count == MaxCountOfErrorStack)
                {
                    _ErrorStack.Push(FormatError(-350));
                }
            }
        }

        /// <summary>
        /// Pop error result.
        /// </summary>
        /// <returns></returns>
        public string PopErrorStack()
        {
            string errText;
            lock (_ErrorStackLock)
            {
                if (_ErrorStack.Count != 0)
                {
                    _ErrorStack.TryPop(out errText);
                }
                else
                {
                    errText = FormatError(0);
                }
            }
            return errText;
        }

        /// <summary>
        /// Clear error stack.
        /// </summary>
        public void ClearErrorStack()
        {
            lock (_ErrorStackLock)
            {
                _ErrorStack.Clear();
            }
        }

        /// <summary>
        /// Maps ranges: -200..-299 execution, -300..-399 device, -400..-499 query. Any other code,
        /// including 0 and positive codes, counts as a command error.
        /// </summary>
        public static ErrorType GetErrorType(int errorCode)
        {
            if (errorCode <= -200 && errorCode >= -299)
                return ErrorType.ExecutionError;
            if (errorCode <= -300 && errorCode >= -399)
                return ErrorType.DeviceSpecificError;
            if (errorCode <= -400 && errorCode >= -499)
                return ErrorType.QueryError;

            return ErrorType.CommandError;
        }
    }
}
