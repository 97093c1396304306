/*
 * Keeps the latest pressure samples, each tagged with the controller running status, in a
 * fixed-size ring buffer and answers questions about the most recent window of them.
 * AddPressureKpa appends until the list holds Capacity items and then overwrites the oldest slot.
 * Head always points at the slot the next sample will use, so the newest sample sits at Head - 1,
 * wrapped. Each query turns seconds into a sample count as seconds * 1000 / HeartbeatMilliSeconds,
 * truncated. It then reports the average rate, the peak-to-peak spread, or whether every step rose
 * by more than a margin.
 */
using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.BLL.Controller.Calculator
{
    public class PressureChangeRateCalculator
    {
        /// <summary>
        /// Grows by Add while filling; once it holds Capacity items, entries are only overwritten
        /// in place.
        /// </summary>
        private List<Item> _LivePressureList;

        public int TimeSpanMilliSeconds { get; private set; }
        public int HeartbeatMilliSeconds { get; private set; }
        public IReadOnlyList<Item> LivePressureList => _LivePressureList;
        public int Capacity { get; private set; }
        /// <summary>
        /// Slot for the next sample; while filling it equals the number stored, once full it wraps
        /// from Capacity - 1 back to 0.
        /// </summary>
        public int Head { get; private set; }
        private bool IsFull { get; set; }
        public int Count
        {
            get
            {
                if (IsFull) return Capacity;
                else return Head;
            }
        }

        public PressureChangeRateCalculator(int timeSpanMilliseconds, int heartbeatMilliseconds)
        {
            TimeSpanMilliSeconds = timeSpanMilliseconds;
            HeartbeatMilliSeconds = heartbeatMilliseconds;
            // Ceiling division so the buffer covers at least the span, e.g. 10000 ms with a 300 ms
            // heartbeat gives (10000 + 299) / 300 = 34 slots; a zero heartbeat throws
            // DivideByZeroException.
            Capacity = (timeSpanMilliseconds + heartbeatMilliseconds - 1) / heartbeatMilliseconds;
            _LivePressureList = new List<Item>(Capacity);
            Head = 0;
            IsFull = false;
        }

        /// <summary>
        /// Drops all samples so the next add starts a new fill at index 0; Capacity and heartbeat
        /// stay as constructed.
        /// </summary>
        public void Reset()
        {
            _LivePressureList.Clear();
            Head = 0;
            IsFull = false;
        }

        /// <summary>
        /// Returns the indices of the oldest and newest of the last len samples, or (-1, -1) when
        /// len is 0 or above Count. Example: Capacity 10, full, Head 3 gives last 2 and, for len 5,
        /// start 2 - 5 + 1 = -2 wrapped to 8, so the window is 8, 9, 0, 1, 2.
        /// </summary>
        private (int startOffset, int lastOffset) GetLastSectionWithFixedLength(int len)
        {
            int fullCount = Count;

            if (len == 0 || len > fullCount)
            {
                return (-1, -1);
            }
            else
            {
                int lastOffset = Head - 1;
                if (lastOffset < 0) lastOffset += fullCount;

                int startOfsfet = lastOffset - len + 1;
                if (startOfsfet < 0) startOfsfet += fullCount;

                return (startOfsfet, lastOffset);
            }
        }

        public void AddPressureKpa(float pressure_kPa, ControllerRunningStatus status)
        {
            if (IsFull)
            {
                // When full, the slot at Head holds the oldest sample, so it is replaced and Head
                // advances, wrapping to 0.
                _LivePressureList[Head] = new Item(pressure_kPa, status);
                if (Head + 1 < Capacity) Head++;
                else Head = 0;
            }
            else
            {
                _LivePressureList.Add(new Item(pressure_kPa, status));
                int full = _LivePressureList.Count;

                // The add that fills the buffer sets Head to 0 so the following sample overwrites
                // index 0, the oldest.
                if (full == Capacity)
                {
                    IsFull = true;
                    Head = 0;
                }
                else Head = full;
            }
        }

        /// <summary>
        /// n samples span n - 1 heartbeats: with a 100 ms heartbeat and 3 s, 30 samples give
        /// (newest - oldest) / 2.9 s. NaN when the window is empty or longer than Count; a
        /// one-sample window divides by zero, which for float gives NaN or infinity.
        /// </summary>
        public float CalculateAvgRateKpaPerSecond(int timeSeconds)
        {
            int lenAfterConversion = ((timeSeconds * 1000) / HeartbeatMilliSeconds);
            var section = GetLastSectionWithFixedLength(lenAfterConversion);
            if (section.startOffset == -1 || section.lastOffset == -1) return float.NaN;
            else return (_LivePressureList[section.lastOffset].Pressure_kPa - _LivePressureList[section.startOffset].Pressure_kPa) / ((lenAfterConversion - 1) * HeartbeatMilliSeconds / 1000f);
        }

        public float CalculatePeaktoPeakPressurekPa(int timeSeconds)
        {
            // Passes false for the status check, so the status argument is never read.
            return CalculatePeaktoPeakPressurekPa(timeSeconds, false, (ControllerRunningStatus)(-1));
        }

        public float CalculatePeaktoPeakPressurekPa(int timeSeconds, ControllerRunningStatus status)
        {
            return CalculatePeaktoPeakPressurekPa(timeSeconds, true, status);
        }

        /// <summary>
        /// Finds min and max over the window and returns max - min. A zero-length window is not
        /// rejected here: start lands one past last, so the wrap-around branch scans every held
        /// sample. With no samples at all the result is float.MinValue - float.MaxValue, which is
        /// negative infinity.
        /// </summary>
        private float CalculatePeaktoPeakPressurekPa(int timeSeconds, bool isCheckStatus, ControllerRunningStatus status)
        {
            int lenAfterConversion = ((timeSeconds * 1000) / HeartbeatMilliSeconds);
            int full = Count;

            // A window longer than the samples held gives NaN rather than a partial result.
            if (lenAfterConversion > full)
            {
                return float.NaN;
            }
            else
            {
                int last = Head - 1;
                if (last < 0) last += full;
                int start = last - lenAfterConversion + 1;
                if (start < 0) start += full;

                float minValue = float.MaxValue;
                float maxValue = float.MinValue;

                // No wrap: the window is one contiguous run from start to last.
                if (last >= start) /* 데이터가 연속적으로 저장된 상황< start === [item][item][item] === last > */
                {
                    if (isCheckStatus)
                    {
                        bool isAbnormalFlag = false;
                        for (int i = start; i <= last; i++)
                        {
                            if (_LivePressureList[i].Status != status)
                            {
                                isAbnormalFlag = true;
                                break;
                            }
                            else
                            {
                                float v = _LivePressureList[i].Pressure_kPa;
                                if (v < minValue) minValue = v;
                                if (v > maxValue) maxValue = v;
                            }
                        }
                        // A status mismatch makes both ends NaN, so the returned difference is
                        // NaN.
                        if (isAbnormalFlag) { minValue = maxValue = float.NaN; }
                    }
                    else
                    {
                        for (int i = start; i <= last; i++)
                        {
                            float v = _LivePressureList[i].Pressure_kPa;
                            if (v < minValue) minValue = v;
                            if (v > maxValue) maxValue = v;
                        }
                    }
                }
                else /*< ==== last === head ------------------ start ==== full >*/
                {
                    // Wrapped window: indices 0..last and start..full - 1; scan order does not
                    // matter for min and max, and the second run is skipped after a mismatch.
                    if (isCheckStatus)
                    {
                        bool isAbnormalFlag = false;

                        for (int i = 0; i <= last; i++)
                        {
                            if (_LivePressureList[i].Status != status)
                            {
                                isAbnormalFlag = true;
                                break;
                            }
                            else
                            {
                                float v = _LivePressureList[i].Pressure_kPa;
                                if (v < minValue) minValue = v;
                                if (v > maxValue) maxValue = v;
                            }
                        }

                        if (!isAbnormalFlag)
                        {
                            for (int i = start; i < full; i++)
                            {
                                if (_LivePressureList[i].Status != status)
                                {
                                    isAbnormalFlag = true;
                                    break;
                                }
                                else
                                {
                                    float v = _LivePressureList[i].Pressure_kPa;
                                    if (v < minValue) minValue = v;
                                    if (v > maxValue) maxValue = v;
                                }
                            }
                        }

                        if (isAbnormalFlag) { minValue = maxValue = float.NaN; }
                    }
                    else
                    {
                        for (int i = 0; i <= last; i++)
                        {
                            float v = _LivePressureList[i].Pressure_kPa;
                            if (v < minValue) minValue = v;
                            if (v > maxValue) maxValue = v;
                        }
                        for (int i = start; i < full; i++)
                        {
                            float v = _LivePressureList[i].Pressure_kPa;
                            if (v < minValue) minValue = v;
                            if (v > maxValue) maxValue = v;
                        }
                    }
                }

                return maxValue - minValue;
            }
        }

        /// <summary>
        /// True only if each sample in the window exceeds the one before it by more than
        /// deltaValueForCheckRised; false when the window is empty or longer than Count. A
        /// one-sample window has no pairs and returns true.
        /// </summary>
        public bool IsLastPressureContinuousRise(int timeSeconds, double deltaValueForCheckRised)
        {
            int lenAfterConversion = ((timeSeconds * 1000) / HeartbeatMilliSeconds);
            var section = GetLastSectionWithFixedLength(lenAfterConversion);
            if (section.startOffset == -1 || section.lastOffset == -1) return false;
            else
            {
                // A window wraps only once the buffer is full, when Count equals Capacity, so
                // adding Capacity lets the loop walk down while % Capacity maps back to slots.
                // Example: Capacity 10, start 8, last 2 becomes 12, checking pairs (2,1), (1,0),
                // (0,9), (9,8).
                if (section.lastOffset < section.startOffset) section.lastOffset += Capacity;
                
                for (int i = section.lastOffset; i > section.startOffset; i--)
                {
                    int current = i % Capacity;
                    int prev = (i - 1) % Capacity;
                    // The negated comparison also treats a NaN on either side as not rising.
                    if (!(_LivePressureList[current].Pressure_kPa > _LivePressureList[prev].Pressure_kPa + deltaValueForCheckRised))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// One sample: pressure in kPa and the running status at the moment it was added.
        /// </summary>
        public struct Item
        {
            public float Pressure_kPa;
            public ControllerRunningStatus Status;

            public Item(float pressurekPa, ControllerRunningStatus status)
            {
                Pressure_kPa = pressurekPa;
                Status = status;
            }
        }
    }
}
