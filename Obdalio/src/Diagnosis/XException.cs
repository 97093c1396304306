namespace Obdalio.Diagnosis
{
    /// <summary>How a diagnosis is reported: recorded and shown as a fault, or published live.</summary>
    public enum ExceptionLogLevel
    {
        MustRecord = 0,
        InformationLog = 1,
    }

    /// <summary>Severity of a diagnosis; 4 and above ask to stop the running job.</summary>
    public enum ExceptionLevel
    {
        InformNoNeedExit = 2,
        NeedWarning = 3,
        NeedExitButCanBeCancelled = 4,
        NeedExitAndCannotBeCancelled = 5,
    }

    /// <summary>
    /// One diagnosis found by a check: its code, text, parameters for the text, and when it was
    /// raised.
    /// </summary>
    public class XException : Exception
    {
        public XException(int errorCode, string message, ExceptionLogLevel loglevel, ExceptionLevel exceptionLevel)
            : base(message)
        {
            ErrorCode = errorCode;
            Loglevel = loglevel;
            ExceptionLevel = exceptionLevel;
        }

        public int ErrorCode { get; }

        public ExceptionLogLevel Loglevel { get; }

        public ExceptionLevel ExceptionLevel { get; }

        public List<string> Params { get; } = new List<string>();

        public bool SpecialFlag { get; set; }

        public DateTime ExceptionDateTime { get; internal set; } = DateTime.Now;

        public void AddParam(string param) => Params.Add(param);
    }
}
