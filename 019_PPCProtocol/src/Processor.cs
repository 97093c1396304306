/*
 * Queues incoming requests and runs them one at a time on a background thread. WriteToCommandQueue
 * decodes each receive buffer and appends it under syncObj to a list capped at ten entries, then
 * wakes the listener. OnListenning offers the head entry to an optional external handler. Unless
 * that handler marks it handled, InternalProcessCommand matches it in Commands, runs the command
 * handler, records errors in ErrorMgr and sends the formatted reply. Initialize must run before
 * queued commands are processed, and Unitialize stops the thread and clears commands and errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Obdalio.Comm;
using Obdalio.Comm.Server;

namespace PPC.Protocol
{
	/// <summary>
	/// 控制卡和HS通信中的Command对象
	/// </summary>
    public class Command
    {
		/// <summary>
		/// 命令消息
		/// </summary>
		public string Message { get; private set; }
		
		/// <summary>
		/// 命令请求
		/// </summary>
		public IRequest Request { get; private set; }

		/// <summary>
		/// Pairs the trimmed message text with the request it arrived on, so the reply can be sent
		/// back through that request.
		/// </summary>
		public Command(string msg, IRequest request)
		{
			Message = msg;
			Request = request;
		}
	}

	/// <summary>
	/// NNG使用的PPC命令处理引擎
	/// </summary>
	public class Processor
	{
		/// <summary>
		/// 找到命令后处理程序要执行的命令
		/// </summary>
		/// <param name="message">执行的指令text</param>
		/// <param name="request">客户端的请求对象</param>
		/// <param name="handled">命令请求是否已经处理结束(设置为true后，不再处理此命令)</param>
		/// <returns></returns>
		public delegate bool ProcessCommandHandler(string message, IRequest request, out bool handled);

		/// <summary>
		/// ProcessCommandHandler处理程序的setter
		/// </summary>
		private ProcessCommandHandler ProcessCommandHandle { get; set; } = null;

		/// <summary>
		/// 写日志回调
		/// </summary>
		/// <param name="type"></param>
		/// <param name="message"></param>
		public delegate void LogFunctionHandler(Type type, string message);

		/// <summary>
		/// 通讯中收到的命令
		/// </summary>
		internal LogFunctionHandler LogInfo { get; private set; }

		/// <summary>
		/// 命令执行错误的回调
		/// </summary>
		internal LogFunctionHandler LogError { get; private set; }

		/// <summary>
		/// 响应负BEEP的回调
		/// </summary>
		internal Action BeepAction { get; private set; }

		/// <summary>
		/// 命令集合
		/// </summary>
		public PPCCommandCollection Commands
		{
			get => _Commands;
		}

		/// <summary>
		/// 控制卡的错误管理器
		/// </summary>
		public SCPIErrorManager ErrorMgr
		{
			get => _ErrorMgr;
		}

		/// <summary>
		/// 响应回调函数
		/// </summary>
		private Func<CommandRequest, CommandResponse, string> FormatResponseHandle { get; set; } = null;

		/// <summary>
		/// 控制卡命令集合
		/// </summary>
		private PPCCommandCollection _Commands = new PPCCommandCollection();

		/// <summary>
		/// 控制卡的错误管理器
		/// </summary>
		public SCPIErrorManager _ErrorMgr = new SCPIErrorManager();


		/// <summary>
		/// Signalled when a command is queued or on shutdown; the listener blocks on it while the
		/// list is empty.
		/// </summary>
		private AutoResetEvent _ListenEvent = new AutoResetEvent(false);
		private bool _ListenThreadExitFlag = false;		

		/// <summary>
		/// Caps the queue length and also serves as the pause, in milliseconds, after each
		/// processed command.
		/// </summary>
		public const int CommandRequestList_Size = 10;
		private List<Command> _CommandList = new List<Command>();
		private object syncObj = new object();

		/// <summary>
		/// 侦听线程
		/// </summary>
		private Thread _ListeningThread;

		public Processor() { }

		/// <summary>
		/// 初始化命令解析处理器
		/// </summary>
		public void Initialize()
		{
			if (_ListeningThread == null)
			{
				_ListenThreadExitFlag = false;
				_ListeningThread = new Thread(OnListenning);
				_ListeningThread.Start();
			}
		}

		/// <summary>
		/// 卸载命令解析处理器
		/// </summary>
		public void Unitialize()
		{
			if(_ListeningThread != null)
			{
				// Setting the flag before signalling lets the woken listener see it and leave its
				// loop; Join waits at most 100 ms.
				_ListenThreadExitFlag= true;
				_ListenEvent.Set();
				_ListeningThread.Join(100);
				_ListeningThread = null;
				// The event is replaced so a later Initialize starts with a fresh, unsignalled
				// event.
				_ListenEvent.Dispose();
				_ListenEvent = new AutoResetEvent(false);
			}
			// Runs even when no thread was started, so registered commands and queued errors are
			// dropped in every case.
			Commands.Clear();
			ErrorMgr.ClearErrorStack();
		}

		/// <summary>
		/// 设置负BEEP命令
		/// </summary>
		/// <param name="beepAction"></param>
		public void SetBeepAction(Action beepAction)
		{
			BeepAction= beepAction;
		}
		
		/// <summary>
		/// 设置写日志的回调函数
		/// </summary>
		/// <param name="logInfo"></param>
		/// <param name="logError"></param>
		public void SetLogFunction(LogFunctionHandler logInfo, LogFunctionHandler logError)
		{
			LogInfo= logInfo;
			LogError= logError;
		}

		/// <summary>
		/// 设置处理程序回调函数
		/// </summary>
		/// <param name="comandHandler"></param>
		public void SetProcessCommandHandle(ProcessCommandHandler comandHandler)
		{
			ProcessCommandHandle = comandHandler;
		}

		/// <summary>
		/// 设置格式化响应的回调函数
		/// </summary>
		/// <param name="formatHandle"></param>
		public void SetFormatResponseHandle(Func<CommandRequest, CommandResponse, string> formatHandle)
		{
			FormatResponseHandle = formatHandle;
		}

		/// <summary>
		/// 中塞消息队列中取出命令处理
		/// </summary>
		private void OnListenning()
		{
			while(!_ListenThreadExitFlag)
			{
				if (_CommandList.Count > 0)
				{
					try
					{
						// The head entry stays in the list while it runs and is removed in
						// finally, so it counts toward the cap and is dropped even when processing
						// throws.
						var m = _CommandList[0];
						bool handled = false;
						if(ProcessCommandHandle != null)
						{
							// The handler's return value is ignored; only handled decides whether
							// internal processing is skipped.
							ProcessCommandHandle(m.Message, m.Request, out handled);							
						}
						if (!handled)
						{
							// InternalProcessCommand returns false for an unknown header or a
							// command without a handler, which sounds the beep.
							if (!InternalProcessCommand(m.Message, m.Request))
							{
								if (BeepAction != null) BeepAction();
							}
						}
					}
					catch(System.Net.Sockets.SocketException sockExecpt)
					{
						if(LogError != null)
							LogError(this.GetType(), string.Format("SCPI: {0}, {1}", sockExecpt.Message, sockExecpt.ErrorCode));

					}
					catch (Exception e)
					{
						if (LogError != null)
							LogError(this.GetType(), string.Format("SCPI: {0}", e.Message));
					}
					finally
					{
						lock (syncObj)
						{
							_CommandList.RemoveAt(0);
						}
					}
					Thread.Sleep(CommandRequestList_Size);
				}
				else
				{
					// Blocks until WriteToCommandQueue or Unitialize sets the event.
					_ListenEvent.WaitOne();
				}
			}
		}

		
		/// <summary>
		/// 内部处理收到的COMMAND
		/// </summary>
		/// <param name="message"></param>
		/// <param name="request"></param>
		/// <returns></returns>
		private bool InternalProcessCommand(string message, IRequest request)
		{
			///创建CommandRequest对象, 包含的message，request,是否查询标记，header,是否回显标记等信息
			List<CommandRequest> commandRequsts = new List<CommandRequest> { new CommandRequest(message, request) };
			// The request list holds a single entry, so the loop body runs once; processed turns
			// false only for an unknown header or a missing handler.
			bool processed = true;
			var respList = new List<(CommandRequest, CommandResponse)>();

			foreach(var cr in commandRequsts)
			{
				///命令执行时出现异常时的捕获
				try
				{
					///从命令集合中匹配当前的Header的命令
					PPCCommand command = Commands.Match(cr);
					///如果命令没有匹配上，则命令头出现错误,设置当前错误，记录到错误文本记录中
					if (command == null)
					{
						// Example: "FOO=1" with no "foo" registered makes Match return null, and
						// the pushed entry carries the text "FOO 1".
						ErrorMgr.PushErrorStack(CommandError.Command_header_error, cr);
						processed = false;
						break;
					}
					///如果命令执行处理程序为NULL,则输出错误信息
					if (command.ExecuteHandle == null)
					{
						ErrorMgr.PushErrorStack(ExecutionError.Execution_error, cr);
						processed = false;
						break;
					}
					///执行命令
					if (command.HeaderFormatLowercase != "!pr" && IXVOTRA.Remote.Instruction.PPC.PPCCommonCommmand.decreasePressureSlow)
					{
						// Any command other than "!pr" clears the shared decreasePressureSlow flag
						// before its handler runs.
						IXVOTRA.Remote.Instruction.PPC.PPCCommonCommmand.decreasePressureSlow = false;
					}
					CommandResponse resp = command.ExecuteHandle(cr);
					///如果命令执行后返回NULL，则输出错误出错误信息以及消息
					if (resp == null)
					{
						// A null response is still added to respList; the default formatter turns
						// it into an empty string.
						ErrorMgr.PushErrorStack(ExecutionError.Execution_error, cr);
					}
					///如果命令的错误码(0--NO ERROR)
					else
					{
						// A non-zero code is recorded on the error stack, yet the response is
						// still sent with its output text.
						if (resp.ErrorCode != 0)
						{
							///如果错误代号不是NO ERROR,则将错误代号的的错误文本以及消息写入到错误记录文本删除中
							ErrorMgr.PushErrorStack(resp.ErrorCode, cr);
						}
					}
					///命令执行后返回的输出字符串被添加响应支集合中
					respList.Add((cr, resp));
				}
				///处理异常，则发出错误文本以及出错时的错误消息
				catch
				{
					// An exception from matching or the handler is recorded as -200 with the
					// header and parameters; processed stays true, but nothing was collected, so
					// no reply is sent.
					string errorMsg = ErrorMgr.FormatError(-200, cr);
					ErrorMgr.PushErrorStack(errorMsg);
					break;
				}
			}

			///已经成功处理了消息，将响应收集器中的响应发送到客户端
			if (processed && respList.Count > 0)
			{
				// Responses are joined with ';', and a formatter set through
				// SetFormatResponseHandle replaces the default for each one.
				StringBuilder sb = new StringBuilder();
				foreach (var r in respList)
				{
					if (sb.Length > 0)
						sb.Append(';');
					string msg = string.Empty;
					if(FormatResponseHandle != null)
					{
						msg = FormatResponseHandle(r.Item1, r.Item2);
					}
					else
					{
						msg = InternalFormatResponse(r.Item1, r.Item2);
					}
					sb.Append(msg);
				}
				// When processing fails no reply is sent and the error waits on ErrorMgr's stack;
				// a null request skips sending.
				request?.Send(sb.ToString());
			}

			///返回命令是否已经被成功地处理
			return processed;
		}

		/// <summary>
		/// 一条命令的处理使用处理程序返回输出响应的字符串数据，如果是一条COM1端口的命令比如
		/// VOL=15,则需要紧跟着下哦一条query命令，以满足COM出场标准第16.4.3的规定
		/// </summary>
		/// <param name="res"></param>
		/// <param name="req"></param>
		/// <returns></returns>
		private async Task<string> EnhancedCommandResponese(CommandResponse res, CommandRequest req)
		{
			// On COM1 an empty output is replaced by the query form's answer: "VOL=15" has header
			// "VOL", which becomes "VOL?" and matches a registered "VOL?" command.
			string response = res.OutputString;			
			if(CommandConfigure.Port == CommunicatrionPort.COM1 && string.IsNullOrEmpty(res.OutputString))
			{
				// PadRight to Length + 1 appends exactly one '?'.
				string queryFormat = req.Header.PadRight(req.Header.Length + 1, '?');
				CommandRequest queryReq = new CommandRequest(queryFormat, req.Request);
				var command = Commands.Match(queryReq);
				if(command != null)
				{
					// Waits 20 ms, then runs the query handler on the thread pool; the await
					// completes before response is returned, so the lambda's assignment is seen.
					Thread.Sleep(20);
					await Task.Run(()=>
					{
						// The query request is passed to the handler.
						CommandResponse queryResp = command.ExecuteHandle(queryReq);
						if(queryResp != null)
						{
							response= queryResp.OutputString;
						}
						return response;
					});					
				}
			}
			return response;
		}

		/// <summary>
		/// 组合发送到客户端的一条响应
		/// </summary>
		/// <param name="cmdReq"></param>
		/// <param name="cmdResp"></param>
		/// <returns></returns>
		private string InternalFormatResponse(CommandRequest cmdReq, CommandResponse cmdResp)
		{
			if (cmdReq == null || cmdResp == null)
				return string.Empty;
			// Blocks the listening thread until the follow-up query, if any, has completed.
			string enhancedResp = EnhancedCommandResponese(cmdResp, cmdReq).Result;			
			return enhancedResp;
		}

		/// <summary>
		/// 写入命令到LINUX MPC或者系统中的其他硬件中
		/// </summary>
		/// <param name="request"></param>
		public void WriteToCommandQueue(IRequest request)
		{
			lock (syncObj)
			{
				if (request == null || request.Client == null)
					return;

				// The whole receive buffer is decoded as UTF-8 and trimmed before queueing.
				string command = Encoding.UTF8.GetString(request.RcvBuffer, 0, request.RcvBuffer.Length).Trim();

				// With ten entries pending, including the one being run, the new command is
				// discarded and only the beep signals it.
				if (_CommandList.Count < CommandRequestList_Size)
				{
					///创建Command对象加入到命令Queue中
					_CommandList.Add(new Command(command, request));
					_ListenEvent.Set();
				}
				else
				{
					if (BeepAction!= null)
					{
						BeepAction();
					}
				}
			}
		}

	}
}
