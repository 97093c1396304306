/*
 * Runs a queued command server: WriteToRequestQueue decodes each received buffer and queues it
 * with its request, and a listener thread started by Initialize takes the oldest entry, offers it
 * to an optional external handler, and otherwise parses and matches it against Commands and sends
 * the formatted reply through the request. Failures are pushed onto ErrorMgr instead of being
 * sent. The queue is shared by both sides under syncObj; Unitialize stops the thread and clears
 * commands and errors.
 */
using Obdalio.Comm.Server;
using System.Collections.Concurrent;
using System.Text;
using Obdalio.Protocols;
using Valraren.Protocol.Command;

namespace Valraren.Protocol
{
    /// <summary>
    /// 本机 SCPI 通信的实例。
    /// </summary>
    public class MCPI
    {
        #region Fields

        private Thread? _ListeningThread;
        /// <summary>
        /// Wakes the listener when a command is queued or on shutdown; being auto-reset, each Set
        /// releases a single wait.
        /// </summary>
        private AutoResetEvent _ListenEvent = new AutoResetEvent(false);

        #endregion Fields

        #region Properties

        /// <summary>
        /// 命令列表大小。
        /// </summary>
        public const int CommandRequestList_Size = 10;

        /// <summary>
        /// Both stay null until SetLogFunction is called; the listener invokes LogError with a null
        /// check.
        /// </summary>
        internal LogFunctionHandler LogInfo { get; private set; }
        internal LogFunctionHandler LogError { get; private set; }
        internal Action? BeepAction { get; private set; }

        /// <summary>
        /// 获取可用的命令集合。
        /// </summary>
        public MCPICommandCollection Commands => _Commands;

        /// <summary>
        /// Error Manager.
        /// </summary>
        public SCPIErrorManager ErrorMgr => _ErrorMgr;

        #endregion Properties

        #region Constructor

        public MCPI()
        {
        }

        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// 初始化。
        /// </summary>
        public void Initialize()
        {
            // Only one listener thread is started; calling again while it runs does nothing.
            if (_ListeningThread == null)
            {
                _ListenThreadExitFlag = false;
                _ListeningThread = new Thread(OnListenning);
                _ListeningThread.Start();
            }
        }

        /// <summary>
        /// 清理资源。
        /// </summary>
        public void Unitialize()
        {
            if (_ListeningThread != null)
            {
                _ListenThreadExitFlag = true;
                // The exit flag is set before signalling so the woken listener leaves its loop
                // instead of waiting again; Join waits at most 100 ms.
                _ListenEvent.Set();
                _ListeningThread.Join(100);
                _ListeningThread = null;
                // Disposed only after the listener has been signalled. A fresh event is created so
                // that Initialize can be called again afterwards.
                _ListenEvent.Dispose();
                _ListenEvent = new AutoResetEvent(false);
            }
            // Registered commands and stacked errors are discarded as well, so commands must be
            // registered again before reuse.
            Commands.Clear();
            ErrorMgr.ClearErrorStack();
        }

        /// <summary>
        /// 设置 BEEP=ON 的函数。
        /// </summary>
        /// <param name="beepAction"></param>
        public void SetBeepAction(Action beepAction)
        {
            BeepAction = beepAction;
        }

        /// <summary>
        /// 设置正常信息与错误信息记录函数。
        /// </summary>
        /// <param name="logInfo">正常信息记录函数。</param>
        /// <param name="logError">错误信息记录函数。</param>
        public void SetLogFunction(LogFunctionHandler logInfo, LogFunctionHandler logError)
        {
            LogInfo = logInfo;
            LogError = logError;
        }

        /// <summary>
        /// Proocess all commands.
        /// </summary>
        /// <param name="comandHandler"></param>
        public void SetProcessCommandHandle(ProcessCommandHandler comandHandler)
        {
            // A handler set here sees every message first; if it reports the message as handled,
            // the built-in matching is skipped.
            ProcessCommandHandle = comandHandler;
        }

        /// <summary>
        /// Formats the response.
        /// </summary>
        /// <param name="formatHandle"></param>
        public void SetFormatResponseHandle(Func<CommandRequest, CommandResponse, string> formatHandle)
        {
            FormatResponseHandle = formatHandle;
        }

        public void WriteToRequestQueue(IRequest request)
        {
            lock (syncObj)
            {
                // Null requests, null buffers and text that is empty after trimming are dropped
                // without recording an error.
                if (request == null || request.RcvBuffer == null)
                    return;
                // The whole buffer is decoded as UTF-8, then surrounding whitespace and '\0'
                // padding are removed: "Id?\0\0" becomes "Id?".
                string msg = System.Text.Encoding.UTF8.GetString(request.RcvBuffer, 0, request.RcvBuffer.Length).Trim().Trim('\0');
                if (string.IsNullOrEmpty(msg))
                    return;

                // At most 10 entries are held; the entry being processed stays in the list until
                // it finishes, so it counts toward the limit.
                if (_CommandList.Count < CommandRequestList_Size)
                {
                    _CommandList.Add(new Command(msg, request));
                    _ListenEvent.Set();
                }
                else
                {
                    // A full queue drops the request; the beep and the Queue_overflow error happen
                    // only when a beep action has been set.
                    if (BeepAction != null)
                    {
                        BeepAction.Invoke();
                        ErrorMgr.PushErrorStack(DeviceSpecificError.Queue_overflow);
                    }
                }
            }
        }


        public void WriteToRequestQueue(IRequest[] requests)
        {
            if (requests != null)
            {
                foreach (var item in requests)
                    WriteToRequestQueue(item);
            }
        }
        #endregion Public Methods

        #region Private Methods

        public class Command
        {
            public string Message { get; private set; }
            public IRequest? Request { get; private set; }


            public Command(string msg, IRequest request)
            {
                this.Message = msg;
                this.Request = request;
            }
        }


        private bool _ListenThreadExitFlag = false;
        private List<Command> _CommandList = new List<Command>();
        private object syncObj = new object();

        public delegate void LogFunctionHandler(System.Type type, string message);

        /// <summary>
        /// The listener ignores the returned value and reads only handled.
        /// </summary>
        public delegate bool ProcessCommandHandler(string message, IRequest request, out bool handled);
        private ProcessCommandHandler? ProcessCommandHandle { get; set; } = null;
        private Func<CommandRequest, CommandResponse, string>? FormatResponseHandle { get; set; } = null;
        private MCPICommandCollection _Commands = new MCPICommandCollection();
        public SCPIErrorManager _ErrorMgr = new SCPIErrorManager();

        private void OnListenning()
        {
            while (!_ListenThreadExitFlag)
            {
                // Only the head entry is processed per pass; the thread drains the list one entry
                // at a time and waits only once it is empty.
                if (_CommandList.Count > 0)
                {
                    try
                    {
                        var cmdPacket = _CommandList[0];
                        bool isHandled = false;
                        if (ProcessCommandHandle != null)
                        {
                            ProcessCommandHandle.Invoke(cmdPacket.Message, cmdPacket.Request, out isHandled);
                        }

                        // isHandled stays false when no external handler is set, so every message
                        // then goes through InternalProcessCommand.
                        if (isHandled == false)
                        {
                            // A false result means the header matched no command or the command
                            // had no handler; the beep action, if set, is then run.
                            if (InternalProcessCommand(cmdPacket.Message, cmdPacket.Request) == false)
                            {
                                if (BeepAction != null)
                                    BeepAction.Invoke();
                            }
                        }
                    }
                    catch (System.Net.Sockets.SocketException ex)
                    {
                        // Exceptions are logged and not rethrown, so one failing command does not
                        // stop the listener.
                        LogError?.Invoke(this.GetType(), string.Format("SCPI: {0}, {1}", ex.Message, ex.ErrorCode));
                    }
                    catch (Exception ex)
                    {
                        LogError?.Invoke(this.GetType(), string.Format("SCPI: {0}", ex.Message));
                    }
                    finally
                    {
                        lock (syncObj)
                        {
                            // The head is removed even after an exception, so a failing command is
                            // not retried; the lock matches the one WriteToRequestQueue adds
                            // under.
                            _CommandList.RemoveAt(0);
                        }
                    }
                    // Pauses 10 ms, the value of CommandRequestList_Size, between commands.
                    Thread.Sleep(CommandRequestList_Size);
                }
                else
                {
                    // Blocks until WriteToRequestQueue or Unitialize signals, after which the loop
                    // checks the exit flag and the list again.
                    _ListenEvent.WaitOne();
                }
            }// while
        }

        /// <summary>
        /// Returns false when the header matches no command or the command has no handler; in both
        /// cases the error is stacked and nothing is sent.
        /// </summary>
        private bool InternalProcessCommand(string message, IRequest? request)
        {

            // One request is built per message; the loop and the ';' joining below handle a list,
            // so several results would go out as one reply such as "A;B".
            var cmds = new List<CommandRequest>()
            {
                new CommandRequest(message, request!),
            };

            bool proccessResult = true;
            List<(CommandRequest cReq, CommandResponse cResp)> resultCollection = new List<(CommandRequest, CommandResponse)>();
            foreach (var cmdReq in cmds)
            {
                try
                {
                    MCPICommand? command = Commands.Match(cmdReq);
                    if (command == null)
                    {
                        ErrorMgr.PushErrorStack(CommandError.Command_header_error, cmdReq);
                        proccessResult = false;
                        break;
                    }

                    if (command.ExecuteHandle == null)
                    {
                        ErrorMgr.PushErrorStack(ExecutionError.Execution_error, cmdReq);
                        proccessResult = false;
                        break;
                    }

                    var cmdResp = command.ExecuteHandle.Invoke(cmdReq);
                    // A null response or a nonzero ErrorCode stacks an error but still counts as
                    // success, so a reply is sent; InternalFormatResponse turns a null response
                    // into empty text.
                    if (cmdResp == null)
                    {
                        ErrorMgr.PushErrorStack(ExecutionError.Execution_error, cmdReq);
                    }
                    else
                    {
                        if (cmdResp.ErrorCode != 0)
                        {
                            ErrorMgr.PushErrorStack(cmdResp.ErrorCode, cmdReq);
                        }
                    }

                    resultCollection.Add((cmdReq, cmdResp!));
                }
                catch
                {
                    // An exception from the handler stacks error -200 with the request's header
                    // and parameters and stops the loop; proccessResult keeps its value, and with
                    // no collected result nothing is sent.
                    var err = ErrorMgr.FormatError(-200, cmdReq);
                    ErrorMgr.PushErrorStack(err);
                    break;
                }
            } // foreach (var cmdReq in cmds)

            // Replies are sent only when every command matched and at least one result was
            // collected.
            if (proccessResult && resultCollection.Count > 0)
            {
                System.Text.StringBuilder strBuilder = new StringBuilder();
                foreach (var item in resultCollection)
                {
                    if (strBuilder.Length > 0)
                        strBuilder.Append(';');

                    string resultText = string.Empty;
                    if (FormatResponseHandle != null)
                    {
                        resultText = FormatResponseHandle.Invoke(item.cReq, item.cResp);
                    }
                    else
                    {
                        resultText = InternalFormatResponse(item.cReq, item.cResp);
                    }
                    strBuilder.Append(resultText);
                }
                if (request == null)
                {
                }
                else
                    request.Send(strBuilder.ToString());
            }// if

            return proccessResult;
        }

        /// <summary>
        /// Returns empty text when either argument is null, otherwise the response's OutputString
        /// unchanged.
        /// </summary>
        private string InternalFormatResponse(CommandRequest cmdReq, CommandResponse cmdResp)
        {
            if (cmdReq == null || cmdResp == null)
                return string.Empty;

            return cmdResp.OutputString;
        }

        #endregion Private Methods
    }
}
