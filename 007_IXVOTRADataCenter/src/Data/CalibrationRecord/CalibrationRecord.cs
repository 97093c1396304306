/*
 * Plain data holders for a calibration record: an identifier, a range, a time and a record type,
 * plus a list of pairs that match each standard value with its indicating value.
 */
using System;
using System.Collections.Generic;

namespace IXVOTRA.DataCenter.Data.CalibrationRecord
{
    public class CalibrationRecord
    {
        public string ID { get; set; }
        public string Range { get; set; }
        public string CalibrationTime { get; set; }
        public Common.Enum.CalibrationRecordType type { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add values without first checking for null.
        /// </summary>
        public List<CalibrationValue> CalibrationValues { get; set; } = new List<CalibrationValue>();
    }
    public class CalibrationValue
    {
        public string StandardValues { get; set; }
        public string IndicatingValues { get; set; }
    }
}
