namespace Obdalio.Protocols.Cppi
{
    /// <summary>C-class error codes a board reports in ErrorCode with status STATUS_CERROR.</summary>
    public enum CPPIC_ERR : short
    {
        /// <summary>No self-tuning (archive) data stored yet.</summary>
        F_NOSELFTUNEDATE = 1,
        /// <summary>No archive offset data stored yet.</summary>
        F_NOARCHIVEDATE = 2,
    }
}
