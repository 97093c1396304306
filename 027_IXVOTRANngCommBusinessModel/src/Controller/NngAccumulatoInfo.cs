namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Accumulator pressure check result. Both limit pairs and AccumulatoValue are expressed in the
    /// unit named by PUnitId and PUnitText.
    /// </summary>
    public class NngAccumulatoInfo
    {
        /// <remarks> 壓力數值。 </remarks>
        public double AccumulatoValue { get; set; }
        /// <remarks> 檢測儲壓日期。 格式：yyyyMMdd。 </remarks>
        public string CheckDate { get; set; }
        /// <remarks> 檢測儲壓時間。 格式：HHmmss。 </remarks>
        public string CheckTime { get; set; }
        /// <remarks> 是否超過操作的限制範圍。 </remarks>
        public bool OverWorkRange { get; set; }
        /// <remarks> 是否超過充壓的限制範圍。 </remarks>
        public bool OverInflationRange { get; set; }
        /// <remarks> 操作壓力下限。 </remarks>
        public double AccumulatoWorking_Lower { get; set; }
        /// <remarks> 操作壓力上限。 </remarks>
        public double AccumulatoWorking_Upper { get; set; }
        /// <remarks> 充壓壓力下限。 </remarks>
        public double AccumulatoInflation_Lower { get; set; }
        /// <remarks> 充壓壓力上限。 </remarks>
        public double AccumulatoInflation_Upper { get; set; }
        /// <remarks> 目標PType的單位ID。 </remarks>
        public int PUnitId { get; set; }
        /// <remarks> 目標PType的單位文字。 </remarks>
        public string PUnitText { get; set; }
    }
}
