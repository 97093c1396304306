using System;
using System.Threading;

namespace Obdalio.Business.Output
{
    /// <summary>
    /// Drives an <see cref="IOutputable"/> to the points of an <see cref="OutputMethodParam"/> and
    /// watches it on a 100 ms timer: once the output reports settled for the dwell time the arrival
    /// callback is raised, if the timeout passes first the timeout callback is raised. Each point
    /// raises at most one of the two.
    /// </summary>
    public class OutputMethod
    {
        const int PollMilliseconds = 100;

        readonly IOutputable _Output;
        readonly object _Lock = new object();
        Timer? _Timer;
        OutputMethodParam? _Param;
        DateTime _StartTime;
        DateTime? _StabledSince;
        bool _IsWatching;

        public OutputMethod(IOutputable output)
        {
            _Output = output;
        }

        public IOutputable Output => _Output;

        /// <summary>
        /// Starts the output at the point's target and begins watching it.
        /// </summary>
        public bool StartOutput(OutputMethodParam param)
        {
            lock (_Lock)
            {
                StopWatching();
                _Param = param;
            }
            if (param == null || !_Output.StartOuput(param.TargetUnit, param.TargetValue))
                return false;
            lock (_Lock)
            {
                if (_Param != param) return true;
                _StartTime = DateTime.UtcNow;
                _StabledSince = null;
                _IsWatching = true;
                _Timer = new Timer(OnPoll, param, PollMilliseconds, PollMilliseconds);
            }
            return true;
        }

        /// <summary>
        /// Stops watching and stops the output.
        /// </summary>
        public bool StopOutput()
        {
            lock (_Lock)
            {
                StopWatching();
            }
            return _Output.StopOutput();
        }

        /// <summary>
        /// Drops the watch of the present point (no callback will follow for it); the output keeps
        /// running until the next point is started.
        /// </summary>
        public void RefreshOutput()
        {
            lock (_Lock)
            {
                StopWatching();
            }
        }

        /// <summary>
        /// Starts the last point again (after a pause).
        /// </summary>
        public bool RestartOutput()
        {
            OutputMethodParam? param;
            lock (_Lock)
            {
                param = _Param;
            }
            return param != null && StartOutput(param);
        }

        private void StopWatching()
        {
            _IsWatching = false;
            _Timer?.Dispose();
            _Timer = null;
        }

        private void OnPoll(object? state)
        {
            var param = (OutputMethodParam)state!;
            bool arrived = false, timedOut = false;
            lock (_Lock)
            {
                if (!_IsWatching || _Param != param) return;
                var now = DateTime.UtcNow;
                if (_Output.IsTargetStabled)
                {
                    _StabledSince ??= now;
                    arrived = (now - _StabledSince.Value).TotalMilliseconds >= param.DwellTimeMillseconds;
                }
                else
                {
                    _StabledSince = null;
                }
                timedOut = !arrived && param.TimeoutMilliseconds > 0 && (now - _StartTime).TotalMilliseconds >= param.TimeoutMilliseconds;
                if (!arrived && !timedOut) return;
                StopWatching();
            }
            var callback = arrived ? param.OnTargetArrived : param.OnTargetArriveTimeout;
            callback?.Invoke(this, param);
        }
    }
}
