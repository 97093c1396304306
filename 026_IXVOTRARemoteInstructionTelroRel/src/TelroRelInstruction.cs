/*
 * Runs a SCPI command engine behind an instruction interface. Initialize builds the engine once,
 * registers the common commands, the logging callbacks and the reply formatter, then starts it.
 * CreateProtocol returns an ASCII protocol that pushes parsed requests into the engine's request
 * queue. Uninitialize calls Unitialize on the engine and clears it, so a later Initialize builds a
 * new one.
 */
using IXVOTRA.Common;
using Obdalio.Comm.Server;
using NLog;
using Obdalio.Log;
using Obdalio.Protocols.Scpi;
using Obdalio.Protocols.Scpi.Command;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using IXVOTRA.Remote.Instruction.TelroRel.Commands;

namespace IXVOTRA.Remote.Instruction.TelroRel
{
    public class TelroRelInstruction : IInstruction
    {
        private SCPI _SCPIEntity = null;
        public SCPI SCPIEntity
        {
            get => _SCPIEntity;
            private set => _SCPIEntity = value;
        }

        public IProtocol CreateProtocol()
        {
            return new AsciiProtocol((requests) =>
            {
                // Requests that arrive before Initialize or after Uninitialize are dropped,
                // because the engine reference is null then.
                SCPIEntity?.WriteToRequestQueue(requests);
            });
        }

        /// <summary>
        /// Rebuilds the command header of a query from the short form of each node. A colon goes
        /// before each name that does not start with '*', and the node's index is appended when it
        /// is above 1. For example, SOUR with index 2 and FREQ with index 1 give ":SOUR2:FREQ"
        /// followed by a space and the output. Non-queries and missing headers yield an empty
        /// string.
        /// </summary>
        private string FormatSCPIResponse(CommandRequest cmdReq, CommandResponse cmdResp)
        {
            var headerInfo = cmdReq.HeaderInfo;

            if (cmdReq.HeaderInfo.IsQuery)
            {
                SCPICommandHeader header = headerInfo.CommandHeader;

                if (header != null)
                {
                    StringBuilder sb = new StringBuilder();

                    foreach (var node in header.CommandHeadNodes)
                    {
                        string name = node.ShortFormText;

                        int index = headerInfo[name];

                        if (!name.StartsWith('*'))
                            sb.Append(":");

                        sb.Append(name);

                        if (index > 1)
                            sb.Append(index);
                    }

                    return $"{sb} {cmdResp.OutputString}";
                }
            }

            return string.Empty;
        }

        public void Initialize(string name)
        {
            // 异步加载日志配置文件
            Task.Run(() =>
            {
                // Both steps run on a background task, and the variable is set only after the
                // config file loads, so early engine log calls may run before either takes effect.
                LogHelper.CreateConfigFileLogger(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Obdalio.Log.config"));
                LogManager.Configuration.Variables["DynamicAddress"] = ConfigDefine.Path_logs;
            });


            // The guard means a repeated Initialize keeps the running engine.
            if (SCPIEntity == null)
            {
                // Commands, log callbacks and the formatter are all registered before the engine's
                // own Initialize runs.
                SCPIEntity = new SCPI();
                SCPIEntity.SetLogFunction(this.LogInfo, this.LogError);
                SCPICommonCommand.Initialize(SCPIEntity);
                // Query replies carry their command header, as FormatSCPIResponse builds them.
                SCPIEntity.SetFormatResponseHandle(FormatSCPIResponse);
                SCPIEntity?.Initialize();
            }
        }

        public void Uninitialize()
        {
            SCPIEntity?.Unitialize();
            SCPIEntity = null;
        }

        /// <summary>
        /// 记录日志信息，基于日志配置记录相关信息。
        /// 函数将会定义为SCPI引擎的日志处理函数。不需要提前赋值。
        /// </summary>
        /// <param name="type">日志类型</param>
        /// <param name="message">日志信息</param>
        public void LogInfo(Type type, string message)
        {
            LogHelper.Info(message);
        }

        /// <summary>
        /// 记录日志信息，基于日志配置记录相关信息。
        /// 函数将会定义为SCPI引擎的日志处理函数。不需要提前赋值。
        /// </summary>
        /// <param name="type">日志类型</param>
        /// <param name="message">日志信息</param>
        public void LogError(Type type, string message)
        {
            LogHelper.Error(message);
        }
    }
}
