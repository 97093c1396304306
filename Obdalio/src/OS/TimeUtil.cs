using System.Runtime.InteropServices;

namespace Obdalio.OS
{
    /// <summary>Win32 SYSTEMTIME.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SystemTime
    {
        public ushort year;
        public ushort month;
        public ushort dayOfWeek;
        public ushort day;
        public ushort hour;
        public ushort minute;
        public ushort second;
        public ushort milliseconds;
    }

    /// <summary>The machine's local clock.</summary>
    public static class TimeUtil
    {
        [DllImport("kernel32.dll", EntryPoint = "SetLocalTime", SetLastError = true)]
        private static extern bool Win32SetLocalTime(ref SystemTime time);

        public static DateTime GetLocalTime() => DateTime.Now;

        public static SystemTime DateTime2SystemTime(DateTime time)
        {
            return new SystemTime
            {
                year = (ushort)time.Year,
                month = (ushort)time.Month,
                dayOfWeek = (ushort)time.DayOfWeek,
                day = (ushort)time.Day,
                hour = (ushort)time.Hour,
                minute = (ushort)time.Minute,
                second = (ushort)time.Second,
                milliseconds = (ushort)time.Millisecond,
            };
        }

        public static DateTime SystemTime2DateTime(SystemTime time)
        {
            return new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second, time.milliseconds);
        }

        /// <summary>Sets the local clock (needs the right to); false when it was not set.</summary>
        public static bool SetLocalTime(SystemTime time)
        {
            if (Shell.IsWindows)
                return Win32SetLocalTime(ref time);
            return Shell.Run("date", $"-s \"{SystemTime2DateTime(time):yyyy-MM-dd HH:mm:ss}\"");
        }
    }

    /// <summary>The machine's time zone.</summary>
    public static class DateTimeUtil
    {
        /// <summary>Sets the time zone by its id (Windows name there, IANA name on Linux).</summary>
        public static bool SetSystemTimeZone(string timeZoneId)
        {
            return Shell.IsWindows
                ? Shell.Run("tzutil", $"/s \"{timeZoneId}\"")
                : Shell.Run("timedatectl", $"set-timezone \"{timeZoneId}\"");
        }
    }
}
