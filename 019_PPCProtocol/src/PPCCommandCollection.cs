using System;
using System.Collections.Generic;

namespace PPC.Protocol
{
	/// <summary>
	/// PPC命令的集合
	/// </summary>
	public class PPCCommandCollection
	{
		/// <summary>
		/// 命令集合字典
		/// </summary>
		private Dictionary<string, PPCCommand> _Commands = new Dictionary<string, PPCCommand>();

		/// <summary>
		/// 添加命令
		/// </summary>
		/// <param name="command"></param>
		public void AddCommand(PPCCommand command)
		{			
			// The unbraced if governs the whole if/else below, so an empty header registers
			// nothing.
			if(!string.IsNullOrEmpty(command.HeaderFormatLowercase))
			if (!command.IsNumericSuffix)
			{				
				// TryAdd keeps the first registration, so a later duplicate header is silently
				// ignored.
				_Commands.TryAdd(command.HeaderFormatLowercase, command);
			}
			else
			{
				string queryFlag = command.IsQuery ? "?" : "";
				string header = command.HeaderFormatLowercase + queryFlag;
				// The bare base name is registered too, so a request without digits resolves here.
				// Match then checks HeaderInfo.NumericSuffix, which is 0 in that case.
				_Commands.TryAdd(header, command);
				// One key per suffix. An example: "vvp[1-47]?" adds "vvp?" plus "vvp1?" through
				// "vvp47?", 48 keys in all.
				for (int i = command.NumericSuffixLower; i <= command.NumericSuffixUpper; i++)
				{
					header = $"{command.HeaderFormatLowercase}{i}{queryFlag}";
					_Commands.TryAdd(header, command);
				}
			}
		}

		/// <summary>
		/// 添加指定命令文本和命令处理函数命令
		/// </summary>
		/// <param name="header"></param>
		/// <param name="handler"></param>
		public void AddCommand(string header, OnCommandExecuteHandler handler)
		{
			AddCommand(new PPCCommand(header, handler));
		}

		/// <summary>
		/// 添加PPCCommand对象数组
		/// </summary>
		/// <param name="commands"></param>
		public void AddCommands(PPCCommand[] commands)
		{
			if (commands != null)
			{
				foreach (var command in commands)
				{
					AddCommand(command);
				}
			}
		}

		/// <summary>
		/// 添加PPCCommand命令
		/// </summary>
		/// <param name="commands"></param>
		public void AddCommand(params PPCCommand[] commands)
		{
			if (commands != null)
			{
				foreach (var command in commands)
				{
					AddCommand(command);
				}
			}
		}

		/// <summary>
		/// 使用命令请求命令请求匹配并返回Command对象
		/// </summary>
		/// <param name="cmdReq"></param>
		/// <returns></returns>
		internal PPCCommand Match(CommandRequest cmdReq)
		{
			PPCCommand command = null;
			if (cmdReq == null || string.IsNullOrEmpty(cmdReq.Header))
				return command;
			// Lookup uses the raw request header, lowercased, including any '?' and digits. A COM1
			// query has no '?' ("DATE"), so its registered query form ("date?") is tried first.
			if (!cmdReq.IsQuery || !_Commands.TryGetValue(cmdReq.Header.ToLower() + "?", out command))
				_Commands.TryGetValue(cmdReq.Header.ToLower(), out command);
			if (command != null && command.IsNumericSuffix)
			{
				// A second range check, because a shared base-name key can map a request whose
				// suffix lies outside the registered range.
				if (cmdReq.HeaderInfo.NumericSuffix >= command.NumericSuffixLower && cmdReq.HeaderInfo.NumericSuffix<=command.NumericSuffixUpper)
					return command;
				return null;
			}
			return command;
		}

		/// <summary>
		/// 使用指定命令请求匹配现在命令集合中是否是匹配此命令的命令
		/// </summary>
		/// <param name="cmdReq"></param>
		/// <returns></returns>
		public bool IsMatch(CommandRequest cmdReq)
		{
			PPCCommand command = Match(cmdReq);
			return command != null;
		}


		/// <summary>
		/// 命令集合
		/// </summary>
		public IReadOnlyDictionary<string, PPCCommand> Commands
		{
			get => _Commands;
		}

		/// <summary>
		/// 清空命令集合
		/// </summary>
		public void Clear()
		{
			_Commands.Clear();
		}
	}
}
