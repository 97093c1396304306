/*
 * Queues incoming requests and handles them one at a time on a background thread.
 * WriteToCommandQueue decodes each request's receive buffer as UTF-8, appends it under syncObj and
 * signals _ListenEvent. OnListenning takes the oldest entry, replies with the configured notation
 * format if the message is empty, or parses a non-empty message and executes it through
 * CommandCollection, and then removes the entry. Initialize must run before anything queued is
 * processed, and Unitialize stops the thread.
 */
#region

using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IXVOTRA.Remote.Instruction.DPI.Commands;
using Obdalio.Comm.Server;

#endregion

namespace IXVOTRA.Remote.Instruction.DPI
{
    public class Processor
    {
        #region logging

        /// <summary>
        /// Receives the type of the reporting class and the message text.
        /// </summary>
        public delegate void LogFunctionHandler(Type type, string message);

        internal LogFunctionHandler LogInfo { get; private set; }

        internal LogFunctionHandler LogError { get; private set; }

        #endregion

        #region Listenning Thread

        private Thread _ListeningThread;

        #endregion

        #region Listen Event

        /// <summary>
        /// Wakes the worker when it is waiting on an empty queue; each enqueue and Unitialize set
        /// it.
        /// </summary>
        private AutoResetEvent _ListenEvent = new AutoResetEvent(false);
        private bool _ListenThreadExitFlag = false;

        #endregion
        public class Command
        {
            public string Message { get; private set; }

            public IRequest Request { get; private set; }

            public Command(string msg, IRequest request)
            {
                Message = msg;
                Request = request;
            }
        }

        #region Command

        /// <summary>
        /// Pending entries, counting the one being processed, are capped at 20; a request that
        /// arrives when the queue is full is dropped and BeepAction runs instead.
        /// </summary>
        public const int CommandRequestList_Size = 20;
        private readonly System.Collections.Generic.List<Command> _CommandList = new System.Collections.Generic.List<Command>();

        #endregion

        internal Processor()
        {
        }

        public void Initialize()
        {
            // A second call while a thread exists does nothing.
            if (_ListeningThread == null)
            {
                _ListenThreadExitFlag = false;
                _ListeningThread = new Thread(OnListenning);
                _ListeningThread.Start();
            }
        }

        public void Unitialize()
        {
            if (_ListeningThread != null)
            {
                _ListenThreadExitFlag = true;
                // Setting the event wakes a worker blocked in WaitOne so it can see the exit flag.
                _ListenEvent.Set();
                // Waits at most 100 ms; the thread is not aborted if it takes longer.
                _ListeningThread.Join(100);
                _ListeningThread = null;
                _ListenEvent.Dispose();
                // A fresh unsignaled event is ready for a later Initialize.
                _ListenEvent = new AutoResetEvent(false);
            }
        }

        internal Action BeepAction { get; private set; }

        private object syncObj = new object();

        public void WriteToCommandQueue(IRequest request)
        {
            lock (syncObj)
            {
                // A null request, or one without a client, is ignored.
                if (request == null || request.Client == null)
                    return;

                // The whole receive buffer is decoded and trimmed, so a message of only whitespace
                // becomes empty and is answered with the notation reply.
                var msg = Encoding.UTF8.GetString(request.RcvBuffer, 0, request.RcvBuffer.Length).Trim();

                if (_CommandList.Count < CommandRequestList_Size)
                {
                    _CommandList.Add(new Command(msg, request));
                    _ListenEvent.Set();
                }
                else
                {
                    if (BeepAction != null)
                    {
                        BeepAction();
                    }
                }
            }
        }

        public void WriteToCommandQueue(IRequest[] requests)
        {
            foreach (var r in requests) WriteToCommandQueue(r);
        }

        /// <summary>
        /// 监听命令队列进程
        /// </summary>
        private void OnListenning()
        {
            while (!_ListenThreadExitFlag)
                if (_CommandList.Count > 0)
                {
                    try
                    {
                        Command item;
                        lock (syncObj)
                        {
                            // The head is only read here and stays queued until the finally block,
                            // so the size cap counts it.
                            item = _CommandList[0];
                        }

                        // An empty message gets the reply for the current
                        // Settings.Instance.NotationCode.
                        if (item.Message.Length == 0)
                        {
                            if (item.Request != null)
                            {
                                item.Request.Send(DPICommandResponse.GetResponse(Settings.Instance.NotationCode));
                            }
                        }
                        else
                        {
                            var bStandard = false;

                            if (!bStandard)
                            {
                                if (!InternalProcessCommand(item.Message, item.Request))
                                {
                                    if (BeepAction != null)
                                        BeepAction();
                                }
                            }
                        }
                    }
                    catch (SocketException ex)
                    {
                        if (LogError != null)
                            LogError(GetType(), string.Format("DPI Protocol: {0}, {1}", ex.Message, ex.ErrorCode));
                    }
                    catch (Exception ex)
                    {
                        if (LogError != null)
                            LogError(GetType(), string.Format("DPI Protocol: {0}", ex.Message));
                    }
                    finally
                    {
                        lock (syncObj)
                        {
                            // Removal happens even when handling throws, so a failing message
                            // cannot stall the queue.
                            _CommandList.RemoveAt(0);
                        }
                    }

                    // A 10 ms pause between entries.
                    Thread.Sleep(10);
                }
                else
                {
                    _ListenEvent.WaitOne();
                }
        }

        
        private bool InternalProcessCommand(string message, IRequest request)
        {
            var result = true;

            // Parse returns null only for empty text; the commands run in the order they appear in
            // the message.
            var req = DPICommandRequest.Parse(message, request);
            if (req != null)
            {
                foreach (var dpiCommand in req.Commands)
                {
                    CommandCollection.Execute(dpiCommand);
                }
            }

            return result;
        }
    }
}
