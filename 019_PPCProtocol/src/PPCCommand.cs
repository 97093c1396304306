using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PPC.Protocol
{
	/// <summary>
	/// 表示PPC控制卡的基本的一条指令，此指令支持SCPI语法中ieee-488.2中common command的整体形式, 比如：ESE 000或者ESE?
	/// 因为此类是使用于PPC控制卡中的命令，所以不是大 SCPI语法中的common command, 所以其中ieee-488.2的token部分可以是
	/// 由'A'-'Z','0-9'组合而成的,但是可以无数量限制
	/// 
	/// ppc_command = token [space program_data_byte_string] 
	/// program_data_byte_string = all bytes of program message
	/// 
	/// 不支持SCPI语法中带尖括号的格式, 比如ESE &lt;enable value&gt;这个形式,不支持带参数的query形式，即ESE? &lt;n&gt;
	/// 支持带数字后辍形式，比如vvp[1-47]
	/// </summary>
	public class PPCCommand
    {
		/// <summary>
		/// 命令的原始格式
		/// </summary>
		public string HeaderFormat { get; private set; } = string.Empty;

		/// <summary>
		/// 命令的全小写格式
		/// </summary>
		public string HeaderFormatLowercase { get; private set; } = string.Empty;

		/// <summary>
		/// 查询类型命令
		/// </summary>
		public bool IsQuery { get; private set; } = false;

		/// <summary>
		/// 是否有数字后辍
		/// </summary>
		public bool IsNumericSuffix 
		{ 
			get => _IsNumericSuffix;
			protected set 
			{
				_IsNumericSuffix = value;
			}
		}
		private bool _IsNumericSuffix = false; 


		/// <summary>
		/// 数字后辍的最小值
		/// </summary>
		public int NumericSuffixLower { get; protected set;}

		/// <summary>
		/// 数字后辍的最大值
		/// </summary>
		public int NumericSuffixUpper { get; protected set;}


		private OnCommandExecuteHandler _ExecuteHandle = null;

		/// <summary>
		/// 执行此命令时的处理程序
		/// </summary>
		public OnCommandExecuteHandler ExecuteHandle 
		{
			get => _ExecuteHandle; 
			private set => _ExecuteHandle = value; 
		}

		/// <summary>
		/// 创建一条空命令
		/// </summary>
		public PPCCommand()
		{
		}

		/// <summary>
		/// 使用指定命令文本和处理程序创建一条命令
		/// </summary>
		/// <param name="commandText"></param>
		/// <param name="execute"></param>
		public PPCCommand(string commandText, OnCommandExecuteHandler execute)
		{
			if (!string.IsNullOrEmpty(commandText))
			{
				commandText = commandText.Trim();
				// Only the space-delimited form is parsed here, so a registered header is cut at
				// its first space and a trailing '?' marks it as a query.
				ProcessIEEE488(commandText);
			}
			// Runs even for null or empty text; HeaderFormat is then string.Empty and no suffix is
			// found.
			PorcessSuffix(HeaderFormat);			
			// Lowercased after the suffix is stripped, so the collection keys on the bare base
			// name such as "vvp".
			HeaderFormatLowercase = HeaderFormat.ToLower();
			ExecuteHandle = execute;
		}		

		/// <summary>
		/// 解释IEEE-488.2单样式的命令
		/// </summary>
		/// <param name="command"></param>
		internal void ProcessIEEE488(string command)
		{
			int spaceIdx = command.IndexOf(' ');
			HeaderFormat=spaceIdx != -1 ? command.Substring(0, spaceIdx) : command;
			if(HeaderFormat.EndsWith("?"))
			{
				IsQuery = true;
			}
		}

		/// <summary>
		/// 解析第一COM1端口的命令文本
		/// </summary>
		/// <param name="command"></param>
		internal void ProcessCOM1Port(string command)
		{
			// In CLASSIC format the header ends at '=' and IsQuery is never set.
			if(CommandConfigure.Format == MessageFormat.CLASSIC)
			{
				int equalSignIdx= command.IndexOf('=');
				HeaderFormat = equalSignIdx != -1 ? command.Substring(0, equalSignIdx) : command;
			}
			else
			{
				int spaceIdx = command.IndexOf(' ');
				HeaderFormat = spaceIdx != -1 ? command.Substring(0, spaceIdx) : command;
				if(HeaderFormat.EndsWith("?"))
				{
					IsQuery = true;
				}
			}
		}

		/// <summary>
		/// 解析命令文本是否是数字后编形式的
		/// </summary>
		/// <param name="header"></param>
		internal void PorcessSuffix(string header)
		{
			// Trim('?') removes '?' from both ends. An example: "VVP[1-47]?" becomes "VVP[1-47]",
			// which is matched below.
			string header2 = header.EndsWith("?") ? header.Trim('?') : header.TrimEnd();

			if (header2.EndsWith(']'))
			{
				// Set as soon as the text ends with ']', even if the regex fails; both bounds then
				// stay 0.
				_IsNumericSuffix = true;
				Regex r = new Regex(pattern);
				Match m = r.Match(header2);
				if (m.Success)
				{
					// int.Parse throws OverflowException when a bound has too many digits for an
					// int, and the exception escapes the constructor.
					int a = int.Parse(m.Groups[1].Value);
					int b = int.Parse(m.Groups[2].Value);
					// Bounds may be written in either order. An example: "[47-1]" gives Lower 1
					// and Upper 47.
					NumericSuffixLower = Math.Min(a, b);
					NumericSuffixUpper = Math.Max(a, b);
				}
				int bracketIndex = header2.IndexOf('[');
				if (bracketIndex != -1)
				{
					// The base name is cut from the text without '?', so HeaderFormat loses the
					// query mark. AddCommand adds it back through IsQuery.
					HeaderFormat = header2.Substring(0, bracketIndex);
				}
			}
		}

		//-----------------------------------------------------
		/// <summary>
		/// 匹配 [1-2] 2个方括号以及2个数字
		/// </summary>
		private const string pattern = @"\[(\d+)-(\d+)]";	//匹配 [1-2] 2个方括号以及2个数字
	}
}
