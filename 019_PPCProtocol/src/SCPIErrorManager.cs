using System;
using System.Collections.Generic;

namespace PPC.Protocol
{
    /// <summary>
	/// SCPI错误管理器
	/// </summary>
	public class SCPIErrorManager
    {
		/// <summary>
		/// 0错误的错误码
		/// </summary>
		public const int NoError = 0;

		/// <summary>
		/// 0的错误文本
		/// </summary>
		public const string Msg_NoError = "No error";

		/// <summary>
		/// 未定义的错误文本
		/// </summary>
		public const string Msg_Unkown = "Unkown error";

		/// <summary>
		/// 获取错误代码对应了错误信息
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public string this[int errorCode]
		{
			get
			{
				string errorMessage;
				if (_ErrorDic.TryGetValue(errorCode, out errorMessage))
					return errorMessage;
				return Msg_Unkown;
			}
		}
		
		/// <summary>
		/// 错误码和错误信息表
		/// </summary>
		private Dictionary<int, string> _ErrorDic = new Dictionary<int, string>();

		
		/// <summary>
		/// 错误栈
		/// </summary>
		private Stack<string> _ErrorStack;
		private Stack<string> ErrorStack
		{
			get => _ErrorStack;
			set => _ErrorStack = value;
		}

		/// <summary>
		/// 最多容纳的错误堆栈大小
		/// </summary>
		public int MaxCountOfErrorStack
		{
			get;
			private set;
		}
		
	
		/// <summary>
		/// 构造函数，初始化错误信息表，直到最大的错误栈大小---默认为20
		/// </summary>
		public SCPIErrorManager()
		{
			MaxCountOfErrorStack = 20;
			// The capacity is one above the maximum, to leave room for the -350 overflow entry.
			ErrorStack = new Stack<string>(MaxCountOfErrorStack + 1);
			InitializeInternalErrorDictionary();
		}

		/// <summary>
		/// 初始化内部错误字典
		/// </summary>
		private void InitializeInternalErrorDictionary()
		{
			//加0错误
			_ErrorDic[0] = Msg_NoError;
			//加命令错误
			RegisterErrors<CommandError>();

			//加执行错误
			RegisterErrors<ExecutionError>();

			//加设备错误
			RegisterErrors<DeviceSpecificError>();

			//加Query错误
			RegisterErrors<QueryError>();
		}

		/// <summary>
		/// 注册错误
		/// </summary>
		/// <typeparam name="TEnum"></typeparam>
		public void RegisterErrors<TEnum>() where TEnum : struct, Enum
		{
			var enumVals = Enum.GetValues<TEnum>();
			if (enumVals != null)
			{
				foreach (var err in enumVals)
				{
					// GetHashCode of an int-backed enum equals its value, so the numeric code
					// becomes the key. Underscores become spaces in the message text.
					_ErrorDic[err.GetHashCode()] = err.ToString().Replace("_", " ");
				}
			}
		}

		/// <summary>
		///  格式化错误消息
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="cmdReq"></param>
		/// <returns></returns>
		public string FormatError(int errorCode, CommandRequest cmdReq)
		{
			string commandInfo = $"{cmdReq?.Header} {cmdReq?.ParameterInfo?.OriginParameter}";
			
			// An example result: -100,"Command header error;VOL 15".
			string msg = $"{errorCode},\"{this[errorCode]};{commandInfo}\"";
			return msg;
		}

		/// <summary>
		/// 使用错误代码返回错误信息
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public string FormatError(int errorCode)
		{
			return $"{errorCode},\"{this[errorCode]}\"";
		}
				
		/// <summary>
		/// 取出CommandError类型的错误格式化为错误信息
		/// </summary>
		/// <param name="error"></param>
		/// <param name="cmdReq"></param>
		/// <returns></returns>
		public string FormatError(CommandError error, CommandRequest cmdReq)
		{
			return

			FormatError((int)error, cmdReq);
		}
		
		/// <summary>
		/// 取出ExecutionError类型的错误格式化为错误信息
		/// </summary>
		/// <param name="error"></param>
		/// <param name="cmdReq"></param>
		/// <returns></returns>
		public string FormatError(ExecutionError error, CommandRequest cmdReq)
		{
			return FormatError((int)error, cmdReq);
		}
				
		/// <summary>
		/// 取出DeviceSpecificError类型的错误格式化为错误信息
		/// </summary>
		/// <param name="error"></param>
		/// <returns></returns>
		public string FormatError(DeviceSpecificError error)
		{
			return FormatError((int)error);
		}
		
		/// <summary>
		/// 取出QueryError类型的错误格式化为错误信息
		/// </summary>
		/// <param name="error"></param>
		/// <param name="cmdReq"></param>
		/// <returns></returns>
		public string FormatError(QueryError error, CommandRequest cmdReq)
		{
			return FormatError((int)error, cmdReq);
		}
		
		
		/// <summary>
		/// 使用错误码将错误信息压入堆栈
		/// </summary>
		/// <param name="errorCode"></param>
		public void PushErrorStack(int errorCode)
		{
			PushErrorStack(FormatError(errorCode));
		}
		
		/// <summary>
		/// 使用错误码和命令请求将错误信息压入堆栈
		/// </summary>
		/// <param name="errorCode"></param>
		/// <param name="cmdReq"></param>
		public void PushErrorStack(int errorCode,CommandRequest cmdReq)
		{
			PushErrorStack(FormatError(errorCode, cmdReq));
		}

		/// <summary>
		/// 使用指定的错误类型和命令请求将错误信息压入堆栈
		/// </summary>
		/// <param name="error"></param>
		/// <param name="cmdReq"></param>
		public void PushErrorStack(CommandError error, CommandRequest cmdReq)
		{
			PushErrorStack(FormatError(error,cmdReq));
		}

		
		/// <summary>
		/// 使用指定的错误类型和命令请求将错误信息压入堆栈
		/// </summary>
		/// <param name="error"></param>
		/// <param name="cmdReq"></param>
		public void PushErrorStack(ExecutionError error, CommandRequest cmdReq)
		{
			PushErrorStack(FormatError(error, cmdReq));
		}

		
		/// <summary>
		/// 使用指定的错误类型将错误信息压入堆栈
		/// </summary>
		/// <param name="error"></param>
		public void PushErrorStack(DeviceSpecificError error)
		{
			PushErrorStack(FormatError(error));
		}

		/// <summary>
		/// 使用指定的错误类型和命令请求将错误信息压入堆栈
		/// </summary>
		/// <param name="error"></param>
		/// <param name="cmdReq"></param>
		public void PushErrorStack(QueryError error, CommandRequest cmdReq)
		{
			PushErrorStack(FormatError(error, cmdReq));
		}
		
		/// <summary>
		/// 使用指定的错误消息将错误信息压入堆栈
		/// </summary>
		/// <param name="errorMessage"></param>
		public void PushErrorStack(string errorMessage)
		{
			// A maximum of 0 means no limit. Otherwise the first 20 errors are kept and one -350
			// entry is added at the top.
			if (MaxCountOfErrorStack == 0 || _ErrorStack.Count < MaxCountOfErrorStack)
			{
				_ErrorStack.Push(errorMessage);
			}			
			///如果堆栈中的数量等于要记录的最大的错误数，则在堆栈中压入-350错误
			else if (_ErrorStack.Count == MaxCountOfErrorStack)
			{
				// After the -350 entry the count is 21, so later errors are discarded until
				// entries are popped.
				_ErrorStack.Push(FormatError(-350));
			}
		}
		
		/// <summary>
		/// 弹出堆栈中最后的一次错误。堆栈为空时返回0
		/// </summary>
		/// <returns></returns>
		public string PopErrorStack()
		{
			string error;
			///取出堆栈中的错误
			if (_ErrorStack.Count != 0)
			{
				// A LIFO stack, so the most recent error is returned first, which is the opposite
				// of a FIFO instrument error queue.
				_ErrorStack.TryPop(out error);
			}
			///堆栈中没有错误信息，则返回0, No Error,
			else
			{
				// An empty stack reports 0,"No error".
				error = FormatError(0);
			}
			return error;
		}
		
		/// <summary>
		/// 清除错误堆栈
		/// </summary>
		public void ClearErrorStack()
		{
			_ErrorStack.Clear();
		}
		
		/// <summary>
		/// 获取指定错误代码的错误类型
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		public static ErrorType GetErrorType(int errorCode)
		{
			if (errorCode <= -200 && errorCode >= -299)
				return ErrorType.ExecutionError;
			else if (errorCode <= -300 && errorCode >= -399)
				return ErrorType.DeviceSpecificError;
			else if (errorCode <= -400 && errorCode >= -499)
				return ErrorType.QueryError;
			else
				return ErrorType.CommandError;
		}
	}
}
