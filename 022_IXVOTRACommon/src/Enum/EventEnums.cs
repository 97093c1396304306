namespace IXVOTRA.Common.Enum
{
    public static class EventEnums
    {
        /// <summary>
        /// Progress values a gas controller reports while it runs an automatic operation (auto
        /// vent, auto tuning, pump exhausting). 100 is success; above 100 the operation finished
        /// without success.
        /// </summary>
        public enum GasAutoOptionProcess
        {
            Start = 0,
            /// <summary>
            /// Venting; the progress then rises from here by up to 60 while waiting for the vent.
            /// </summary>
            VentInExecuting = 10,
            VentCompleted = 70,
            ChangeControllingModuleInExecuting = 80,
            Success = 100,
            Failed = 101,
            PreTuneFailed = 102,
            TuneExecuteFailed = 103
        }
    }
}
