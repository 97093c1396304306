namespace IXVOTRA.UI
{
    /// <summary>
    /// 诊断(报警)代码字典
    /// </summary>
    public static class DiagnoseCodeDictionary
    {
        /// <summary>
        /// 诊断(报警)字典
        /// </summary>
        public static Dictionary<int, string> DicExceptionCode = new Dictionary<int, string>
            {
                {201,"Diagnose_201" },
                {202,"Diagnose_202" },
                {203,"Diagnose_203" },
                {204,"Diagnose_204" },
                {205,"Diagnose_205" },

                {210,"Diagnose_210" },
                {211,"Diagnose_211" },
                {212,"Diagnose_212" },
                {213,"Diagnose_213" },
                {214,"Diagnose_214" },
                {215,"Diagnose_215" },
                {216,"Diagnose_216" },
                {217,"Diagnose_217" },
                {218,"Diagnose_218" },
                {219,"Diagnose_219" },
                {220,"Diagnose_220" },
                {221,"Diagnose_221" },
                {222,"Diagnose_222" },
                {223,"Diagnose_223" },
                {224,"Diagnose_224" },
                {225,"Diagnose_225" },
                {226,"Diagnose_226" },
                {227,"Diagnose_227" },
                {228,"Diagnose_228" },

                {240,"Diagnose_240" },
                {241,"Diagnose_241" },
                {242,"Diagnose_242" },
                {243,"Diagnose_243" },
                {244,"Diagnose_244" },
                {245,"Diagnose_245" },
                {246,"Diagnose_246" },
                {247,"Diagnose_247" },
                {248,"Diagnose_248" },
                {249,"Diagnose_249" },
                {250,"Diagnose_250" },
                {251,"Diagnose_251" },
                {252,"Diagnose_252" },
                {253,"Diagnose_253" },
                {254,"Diagnose_254" },
                {255,"Diagnose_255" },
                {256,"Diagnose_256" },
                {257,"Diagnose_257" },
                {258,"Diagnose_258" },
                {259,"Diagnose_259" },
                {260,"Diagnose_260" },
                {261,"Diagnose_261" },
                {262,"Diagnose_262" },

                {270, "Diagnose_270"},
                {271, "Diagnose_271"},
            };
    }
}
