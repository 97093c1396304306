using Obdalio.Log;

namespace Obdalio.Diagnosis
{
    /// <summary>A check that DiagnosisMgr runs every IntervalMilliseconds.</summary>
    public interface IDiagnosisable
    {
        int IntervalMilliseconds { get; }

        List<XException> Execute();
    }

    /// <summary>
    /// Runs each registered check on its own timer and keeps what it finds in
    /// LiveDiagnosis.ExceptionMgr.
    /// </summary>
    public static class DiagnosisMgr
    {
        private static readonly List<Timer> _Timers = new List<Timer>();

        public static void Register(IDiagnosisable diagnosis)
        {
            var running = new object();
            var timer = new Timer(_ =>
            {
                if (!Monitor.TryEnter(running)) return;
                try
                {
                    LiveDiagnosis.ExceptionMgr.Update(diagnosis, diagnosis.Execute() ?? new List<XException>());
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
                finally
                {
                    Monitor.Exit(running);
                }
            }, null, diagnosis.IntervalMilliseconds, diagnosis.IntervalMilliseconds);
            lock (_Timers) _Timers.Add(timer);
        }
    }

    /// <summary>The diagnoses currently raised by the registered checks, by error code.</summary>
    public class XExceptionManager
    {
        private readonly Dictionary<IDiagnosisable, List<XException>> _BySource = new Dictionary<IDiagnosisable, List<XException>>();
        private Dictionary<int, XException> _Current = new Dictionary<int, XException>();

        /// <summary>A snapshot; a diagnosis keeps its first time while it stays raised.</summary>
        public IReadOnlyDictionary<int, XException> ExceptionDictionary => _Current;

        /// <summary>A diagnosis has been raised (true) or cleared (false).</summary>
        public event Action<XException, bool> Changed;

        internal void Update(IDiagnosisable source, List<XException> found)
        {
            lock (_BySource)
            {
                _BySource[source] = found;
                var next = new Dictionary<int, XException>();
                foreach (var e in _BySource.Values.SelectMany(o => o))
                {
                    if (_Current.TryGetValue(e.ErrorCode, out var old)) e.ExceptionDateTime = old.ExceptionDateTime;
                    next[e.ErrorCode] = e;
                }
                var raised = next.Values.Where(e => !_Current.ContainsKey(e.ErrorCode)).ToList();
                var cleared = _Current.Values.Where(e => !next.ContainsKey(e.ErrorCode)).ToList();
                _Current = next;
                raised.ForEach(e => Changed?.Invoke(e, true));
                cleared.ForEach(e => Changed?.Invoke(e, false));
            }
        }
    }

    public static class LiveDiagnosis
    {
        public static XExceptionManager ExceptionMgr { get; } = new XExceptionManager();
    }
}
