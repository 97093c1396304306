using Obdalio.Comm.Server;
using Obdalio.Protocols.Scpi.Command;
using System.Text;

namespace Obdalio.Protocols.Scpi
{
    /// <summary>
    /// 本机 SCPI 通信的实例: queues received messages and runs them against the command table
    /// on one listener thread.
    /// </summary>
    public class SCPI
    {
        #region Fields

        /// <summary>
        /// One listener thread drains _CommandList. It starts in Initialize and stops in
        /// Unitialize.
        /// </summary>
        private Thread? _ListeningThread;
        /// <summary>
        /// Set when a command is queued or at shutdown, so the listener does not busy-wait on an
        /// empty queue.
        /// </summary>
        private readonly AutoResetEvent _ListenEvent = new AutoResetEvent(false);
        private volatile bool _ListenThreadExitFlag = false;
        private readonly List<Command> _CommandList = new List<Command>();
        private readonly object syncObj = new object();

        #endregion Fields

        #region Properties

        /// <summary>
        /// 命令列表大小。
        /// </summary>
        public const int CommandRequestList_Size = 10;

        internal LogFunctionHandler? LogInfo { get; private set; }
        internal LogFunctionHandler? LogError { get; private set; }

        /// <summary>
        /// 获取可用的命令集合。
        /// </summary>
        public SCPICommandCollection Commands { get; } = new SCPICommandCollection();

        /// <summary>
        /// Error Manager.
        /// </summary>
        public SCPIErrorManager ErrorMgr { get; } = new SCPIErrorManager();

        /// <summary>
        /// Receives the type of the instance that logs, together with the text.
        /// </summary>
        public delegate void LogFunctionHandler(System.Type type, string message);

        /// <summary>
        /// Runs before the built-in command table. If handled comes back true, the table lookup and
        /// its error reporting are skipped. The bool return value is ignored.
        /// </summary>
        public delegate bool ProcessCommandHandler(string message, IRequest? request, out bool handled);
        private ProcessCommandHandler? ProcessCommandHandle { get; set; } = null;
        private Func<CommandRequest, CommandResponse, string>? FormatResponseHandle { get; set; } = null;

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// 初始化: starts the listener thread (once).
        /// </summary>
        public void Initialize()
        {
            if (_ListeningThread == null)
            {
                _ListenThreadExitFlag = false;
                _ListeningThread = new Thread(OnListenning) { IsBackground = true, Name = "SCPI" };
                _ListeningThread.Start();
            }
        }

        /// <summary>
        /// 清理资源: stops the listener, clears the commands and the error stack.
        /// </summary>
        public void Unitialize()
        {
            if (_ListeningThread != null)
            {
                // The flag is set before the event is signalled, so a listener woken from WaitOne
                // sees it and leaves the loop.
                _ListenThreadExitFlag = true;
                _ListenEvent.Set();
                // Waits at most 100 ms. A handler that is still running may outlive this call.
                _ListeningThread.Join(100);
                _ListeningThread = null;
            }
            Commands.Clear();
            ErrorMgr.ClearErrorStack();
        }

        /// <summary>
        /// 设置正常信息与错误信息记录函数。
        /// </summary>
        public void SetLogFunction(LogFunctionHandler logInfo, LogFunctionHandler logError)
        {
            LogInfo = logInfo;
            LogError = logError;
        }

        /// <summary>
        /// Sets the hook that sees every message before the command table.
        /// </summary>
        public void SetProcessCommandHandle(ProcessCommandHandler comandHandler)
        {
            ProcessCommandHandle = comandHandler;
        }

        /// <summary>
        /// Formats the response of each command; without it the response's OutputString is sent.
        /// </summary>
        public void SetFormatResponseHandle(Func<CommandRequest, CommandResponse, string> formatHandle)
        {
            FormatResponseHandle = formatHandle;
        }

        /// <summary>
        /// Decodes one received buffer as UTF-8 and queues it. Blank payloads are dropped, and so is
        /// a message arriving while CommandRequestList_Size messages wait.
        /// </summary>
        public void WriteToRequestQueue(IRequest request)
        {
            lock (syncObj)
            {
                if (request == null || request.RcvBuffer == null)
                    return;
                string msg = Encoding.UTF8.GetString(request.RcvBuffer, 0, request.RcvBuffer.Length).Trim().Trim('\0');
                if (string.IsNullOrEmpty(msg))
                    return;

                if (_CommandList.Count < CommandRequestList_Size)
                {
                    _CommandList.Add(new Command(msg, request));
                    _ListenEvent.Set();
                }
                else
                    LogError?.Invoke(GetType(), $"SCPI: request queue full, dropped {msg}");
            }
        }

        /// <summary>
        /// Each item is queued separately, so some items can be accepted and others dropped.
        /// </summary>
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

        private class Command
        {
            public string Message { get; private set; }
            public IRequest Request { get; private set; }

            public Command(string msg, IRequest request)
            {
                Message = msg;
                Request = request;
            }
        }

        /// <summary>
        /// Listener loop. This thread is the one consumer and only removes index 0.
        /// </summary>
        private void OnListenning()
        {
            while (!_ListenThreadExitFlag)
            {
                Command? cmdPacket = null;
                lock (syncObj)
                {
                    if (_CommandList.Count > 0)
                        cmdPacket = _CommandList[0];
                }
                if (cmdPacket == null)
                {
                    // A Set that arrives during processing is kept until the next wait, so no
                    // command is missed.
                    _ListenEvent.WaitOne();
                    continue;
                }
                try
                {
                    LogInfo?.Invoke(GetType(), $"SCPI: {cmdPacket.Message}");
                    bool isHandled = false;
                    ProcessCommandHandle?.Invoke(cmdPacket.Message, cmdPacket.Request, out isHandled);
                    // Falls back to the registered commands when there is no external handler or
                    // when it declined the message.
                    if (!isHandled)
                        InternalProcessCommand(cmdPacket.Message, cmdPacket.Request);
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    LogError?.Invoke(GetType(), string.Format("SCPI: {0}, {1}", ex.Message, ex.ErrorCode));
                }
                catch (Exception ex)
                {
                    LogError?.Invoke(GetType(), string.Format("SCPI: {0}", ex.Message));
                }
                finally
                {
                    // The command is removed even when processing threw, so one bad command
                    // cannot block the queue.
                    lock (syncObj)
                        _CommandList.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Splits a message into its commands at ';' outside quotes: "*CLS;SYST:ERR?" gives two.
        /// Each command is complete, from the root of the command tree.
        /// </summary>
        private static List<string> SplitCommands(string message)
        {
            var result = new List<string>();
            char quote = '\0';
            int start = 0;
            for (int i = 0; i < message.Length; i++)
            {
                char c = message[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                    quote = c;
                else if (c == ';')
                {
                    result.Add(message.Substring(start, i - start));
                    start = i + 1;
                }
            }
            result.Add(message.Substring(start));
            return result.Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
        }

        /// <summary>
        /// Runs the commands of one message in order and sends their non-empty outputs joined with
        /// ';'. An unknown header or a command without handler pushes an error and stops the
        /// message without reply; a failing response pushes its code and still replies.
        /// </summary>
        private bool InternalProcessCommand(string message, IRequest request)
        {
            bool proccessResult = true;
            var resultCollection = new List<(CommandRequest cReq, CommandResponse cResp)>();
            foreach (var text in SplitCommands(message))
            {
                var cmdReq = new CommandRequest(text, request);
                try
                {
                    SCPICommand? command = Commands.Match(cmdReq);
                    if (command == null || command.ExecuteHandle == null)
                    {
                        ErrorMgr.PushErrorStack(command == null ? (int)CommandError.UndefinedHeader : (int)ExecutionError.ExecutionError, cmdReq);
                        proccessResult = false;
                        break;
                    }

                    var cmdResp = command.ExecuteHandle.Invoke(cmdReq);
                    if (cmdResp == null)
                        ErrorMgr.PushErrorStack((int)ExecutionError.ExecutionError, cmdReq);
                    else if (cmdResp.ErrorCode != 0)
                        ErrorMgr.PushErrorStack(cmdResp.ErrorCode, cmdReq);
                    resultCollection.Add((cmdReq, cmdResp ?? new CommandResponse(string.Empty)));
                }
                catch (Exception ex)
                {
                    // An exception from a handler is recorded as -200 with the header and
                    // parameters; the outputs gathered so far are still sent.
                    ErrorMgr.PushErrorStack((int)ExecutionError.ExecutionError, cmdReq);
                    LogError?.Invoke(GetType(), $"SCPI: {text}: {ex.Message}");
                    break;
                }
            }

            if (proccessResult && resultCollection.Count > 0)
            {
                var outputs = resultCollection
                    .Select(item => FormatResponseHandle != null ? FormatResponseHandle.Invoke(item.cReq, item.cResp) : item.cResp.OutputString)
                    .Where(s => !string.IsNullOrEmpty(s));
                string reply = string.Join(";", outputs);
                // Commands that answer nothing (set commands) send no reply at all.
                if (request != null && reply.Length > 0)
                {
                    LogInfo?.Invoke(GetType(), $"SCPI: {message} -> {reply}");
                    request.Send(reply);
                }
            }
            return proccessResult;
        }

        #endregion Private Methods
    }
}
