/*
 * Turns diagnosis events into text blocks appended to one log file per day. DiagnosisLogItem holds
 * one immutable record. Log writes a star-line separator followed by one labelled line per field,
 * then appends the block under a lock. RecordUsersDiagnosis connects a single logger to the
 * exception manager's Changed event, so every raise or clear from then on becomes a record.
 * Calling it twice adds a second handler and writes each record twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using Obdalio.Diagnosis;

namespace IXVOTRA.BLL.Diagnosis.Logs
{
    /// <summary>
    /// One diagnosis record: raised ("+") or restored ("-"), with the code's parameters.
    /// </summary>
    public class DiagnosisLogItem
    {
        public DiagnosisLogItem(DateTime dateTime, int errorCode, TriggerType triggerType, string message, string causes, string solution, List<string> parameters = null, bool specialFlag = false)
        {
            DateTime = dateTime;
            ErrorCode = errorCode;
            TriggerType = triggerType;
            Message = message;
            Causes = causes;
            Solution = solution;
            // A null parameter list becomes an empty one, so Log's join yields an empty "Params: "
            // line instead of failing.
            Parameters = parameters ?? new List<string>();
            SpecialFlag = specialFlag;
        }

        public DateTime DateTime { get; }
        public int ErrorCode { get; }
        public TriggerType TriggerType { get; }
        public string Message { get; }
        public string Causes { get; }
        public string Solution { get; }
        public List<string> Parameters { get; }
        public bool SpecialFlag { get; }
    }

    /// <summary>
    /// Appends diagnosis records to a day file in a diagnosis log folder (ConfigDefine.UserDiagnosisPath
    /// or FactoryDiagnosisPath), in the block layout the NNG service's GetDiagnosis reads back.
    /// </summary>
    public class DiagnosisLogger
    {
        private readonly string _Directory;

        public DiagnosisLogger(string directory)
        {
            _Directory = directory;
        }

        /// <summary>From now on writes each diagnosis the checks raise or clear to ConfigDefine.UserDiagnosisPath.</summary>
        public static void RecordUsersDiagnosis()
        {
            var logger = new DiagnosisLogger(ConfigDefine.UserDiagnosisPath);
            // A raise is stamped with the event's own time, while a clear takes the current time;
            // Causes and Solution are written as empty text.
            LiveDiagnosis.ExceptionMgr.Changed += (e, raised) => logger.Log(new DiagnosisLogItem(raised ? e.ExceptionDateTime : DateTime.Now, e.ErrorCode,
                raised ? TriggerType.Increased : TriggerType.Disappeared, e.Message, "", "", e.Params, e.SpecialFlag));
        }

        public void Log(DiagnosisLogItem item)
        {
            var text = new StringBuilder();
            text.AppendLine("********************************");
            text.AppendLine($"DateTime: {item.DateTime:yyyy-MM-dd HH:mm:ss.fff}");
            text.AppendLine($"ErrorCode: {item.ErrorCode}");
            // Increased is written as "+", Disappeared as "-", and any other trigger type as its
            // enum name.
            text.AppendLine($"TriggerType: {(item.TriggerType == TriggerType.Increased ? "+" : item.TriggerType == TriggerType.Disappeared ? "-" : item.TriggerType.ToString())}");
            // Parameters are joined with "^", so ["3.2", "kPa"] becomes "Params: 3.2^kPa".
            text.AppendLine($"Params: {string.Join("^", item.Parameters)}");
            text.AppendLine($"SpecialFlag: {item.SpecialFlag}");
            text.AppendLine($"Message: {item.Message}");
            text.AppendLine($"Causes: {item.Causes}");
            text.AppendLine($"Solution: {item.Solution}");
            // The lock only serializes appends through this same instance, which keeps two blocks
            // from interleaving in the file.
            lock (this)
            {
                // The folder is created on every write, so a deleted folder is made again.
                Directory.CreateDirectory(_Directory);
                // The file is chosen by the record's own date rather than the clock, so a raise
                // and its later clear can land in different day files.
                File.AppendAllText(Path.Combine(_Directory, $"{item.DateTime:yyyyMMdd}.log"), text.ToString());
            }
        }
    }
}
