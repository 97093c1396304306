/*
 * Writes program log records through DBProgramLogInfo.Insert. Each level method fills a record
 * with the type, level, text, a bucket name and a millisecond timestamp while holding one static
 * lock. The bucket name groups records of one type and level in runs of 100 by counting the
 * existing rows first. ConvertLongToDateTime turns the stored timestamp back into a DateTime.
 */
using IXVOTRA.Common;
using IXVOTRA.DataCenter.Data.DB;

namespace IXVOTRA.DataCenter
{
    public class ProgramLogHelper
    {
        /// <summary>
        /// One lock serves all levels and types, so a Debug write also waits for an Error write
        /// that is in progress.
        /// </summary>
        private static object locker = new object();

        #region 写入本地日志
        public static void Debug(string message, string type = "UI")
        {
            // The lock is taken before GetLogName counts rows, so two writers cannot both read the
            // same count. Exit is in a finally block, so an exception from Insert releases the lock.
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Debug");
            log.Type = type;
            log.Level = "Debug";
            log.Content = message;
            // DateTime.Now is local time, matching the time-zone-adjusted base in
            // ConvertDateTimeToLong.
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        public static void Trace(string message, string type = "UI")
        {
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Trace");
            log.Type = type;
            log.Level = "Trace";
            log.Content = message;
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        public static void Info(string message, string type = "UI")
        {
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Info");
            log.Type = type;
            log.Level = "Info";
            log.Content = message;
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        public static void Warn(string message, string type = "UI")
        {
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Warn");
            log.Type = type;
            log.Level = "Warn";
            log.Content = message;
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        /// <summary>
        /// A null exception is logged with empty content; otherwise the full ToString text,
        /// including the stack trace, is stored.
        /// </summary>
        public static void Error(Exception ex, string type = "UI")
        {
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Error");
            log.Type = type;
            log.Level = "Error";
            log.Content = ex?.ToString() ?? string.Empty;
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        public static void Error(string message, string type = "UI")
        {
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Error");
            log.Type = type;
            log.Level = "Error";
            log.Content = message;
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        public static void Fatal(string message, string type = "UI")
        {
            Monitor.Enter(locker);
            try
            {
            var log = new DBProgramLogInfo();
            log.Name = GetLogName(type, "Fatal");
            log.Type = type;
            log.Level = "Fatal";
            log.Content = message;
            log.DateTimeTicks = ConvertDateTimeToLong(DateTime.Now);

            //插入消息记录
            DBProgramLogInfo.Insert(log);
            }
            finally
            {
                Monitor.Exit(locker);
            }
        }

        /// <summary>
        /// These shortcuts log errors under type BLL or Remote instead of the default UI.
        /// </summary>
        public static void ErrorBLL(Exception ex)
        {
            Error(ex, "BLL");
        }

        public static void ErrorBLL(string message)
        {
            Error(message, "BLL");
        }

        public static void ErrorRemote(Exception ex)
        {
            Error(ex, "Remote");
        }

        public static void ErrorRemote(string message)
        {
            Error(message, "Remote");
        }
        #endregion

        #region private methods
        private static string GetLogName(string type, string level)
        {
            string LogName = string.Empty;

            // Counts the rows already stored for this type and level before the insert. With 250
            // stored Info rows of type UI, Index is 2 and the name is "Info_2", so the name
            // changes every 100 records.
            int LogCount = DBProgramLogInfo.GetCountByTypeAndLevel(type, level);
            int Index = LogCount / 100;

            LogName = $"{level}_{Index}";

            return LogName;
        }

        private static long ConvertDateTimeToLong(DateTime dt)
        {
            // The base is the Unix epoch passed through the current time zone.
            // ConvertLongToDateTime uses the same base, so the pair round-trips on one machine.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dt.Subtract(dtStart);
            long timeStamp = toNow.Ticks;
            // Dropping the last four digits of the tick count divides it by 10,000, turning 100 ns
            // ticks into milliseconds: 1.5 s after the base is 15,000,000 ticks, stored as 1500.
            timeStamp = long.Parse(timeStamp.ToString().Substring(0, timeStamp.ToString().Length - 4));
            return timeStamp;
        }

        public static DateTime ConvertLongToDateTime(long d)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending four zeros multiplies by 10,000 back into ticks, so 1500 gives 15,000,000
            // ticks, 1.5 s after the base. Anything below a millisecond was already lost when the
            // value was stored.
            long lTime = long.Parse(d + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            var dt = dtStart.Add(toNow);
            return dt;
        }
        #endregion
    }
}
