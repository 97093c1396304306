namespace PPC.Protocol
{
	/// <summary>
	/// 执行命令后运回的结果, 只是用作出错时返回错误代号，错误的文本会从错误栈中
	/// 自动访问，此CommandResponse类的对象不需要包含错误文本信息
	/// </summary>
	public class CommandResponse
    {
		/// <summary>
		/// 命令执行的成功的错误代码
		/// </summary>
		public readonly static CommandResponse Success = new CommandResponse(0);

		/// <summary>
		/// 错误代码
		/// </summary>
		public int ErrorCode { get; private set; }

		/// <summary>
		/// 输出本次执行的结果字符串
		/// </summary>
		public string OutputString { get; private set; }


		//-----------------------------------------------------------------------------

		/// <summary>
		/// 创建指定错误代码, 输出字符串的CommandResponse类对象
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="outputString"></param>
		protected CommandResponse(int errorCode, string outputString) 
		{
			ErrorCode= errorCode;
			// A null output is stored as an empty string, so formatters can test OutputString with
			// IsNullOrEmpty without a null check.
			OutputString = outputString??string.Empty;
		}

		/// <summary>
		/// 使用错误代码以及空字符串创建CommandResponse类对象
		/// </summary>
		/// <param name="errorCode"></param>
		public CommandResponse(int errorCode): this(errorCode, string.Empty) { }

		
		/// <summary>
		/// 使用指定的错误代码，空字符创建CommandResponse类对象对象
		/// </summary>
		/// <param name="error"></param>
		public CommandResponse(CommandError error):this((int)error) 
		{
		}

		/// <summary>
		/// Each typed overload casts the enum to int, so the error code is the enum's numeric value
		/// and the caller's message is left empty.
		/// </summary>
		public CommandResponse(ExecutionError error) : this((int)error) 
		{ }
			

		public CommandResponse(DeviceSpecificError error) : this((int)error) 
		{ }


		/// <summary>
		/// ErrorCode is 0 here, so Processor pushes nothing onto the error stack for this response.
		/// </summary>
		public CommandResponse(string outputString) : this(0, outputString) 
		{ }
	}
}
