namespace Obdalio.Protocols.Scpi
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
        /// 错误值。A non-zero code is pushed onto the error stack by the engine.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// 格式化后的结果输出。如果客户端请求包含响应，那么此属性值将作为最后的响应。
        /// </summary>
        public string OutputString { get; private set; }

        protected CommandResponse(int errorCode, string outputString)
        {
            ErrorCode = errorCode;
            // A null output becomes empty, so the formatter never appends null.
            OutputString = outputString ?? string.Empty;
        }

        public CommandResponse(int errorCode) : this(errorCode, string.Empty)
        {
        }

        public CommandResponse(CommandError error) : this((int)error)
        {
        }

        public CommandResponse(ExecutionError error) : this((int)error)
        {
        }

        public CommandResponse(string outputString) : this(0, outputString) { }
    }
}
