using Obdalio.Comm.Server;

namespace Valraren.Protocol
{
    /// <summary>
    /// 命令执行结果。
    /// </summary>
    public class CommandResponse
    {
        /// <summary>
        /// 没错误。
        /// </summary>
        public static readonly CommandResponse Success = new CommandResponse(0);

        /// <summary>
        /// 错误值。
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// 格式化后的结果输出。输出格式将决定最终的响应格式。如果客户端请求包含响应，那么此属性值将作为最后的响应。
        /// </summary>
        public string OutputString { get; private set; }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="errorCode">错误代码。</param>
        /// <param name="outputString">格式化输出。</param>
        protected CommandResponse(int errorCode, string outputString)
        {
            ErrorCode = errorCode;
            // A null output becomes empty, so the formatter never appends null.
            OutputString = outputString ?? string.Empty;
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="errorCode">错误代码。</param>
        public CommandResponse(int errorCode) : this(errorCode, string.Empty)
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="error">SCPI命令错误汇总。</param>
        public CommandResponse(CommandError error) : this((int)error)
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="error">SCPI的执行错误汇总。</param>
        public CommandResponse(ExecutionError error) : this((int)error)
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="error">设备特定错误。</param>
        public CommandResponse(DeviceSpecificError error) : this((int)error)
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="outputString">格式化后的结果输出。</param>
        public CommandResponse(string outputString) : this(0, outputString) { }
    }
}
