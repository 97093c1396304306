/*
 * Provides a fixed set of five shared size-unit objects (Byte, KB, MB, GB, TB). The static
 * constructor creates them once with IDs 10 to 50 in steps of 10. The private constructor stops
 * callers from making more, and GetUnitByID maps one of those IDs back to its description text.
 */
namespace IXVOTRA.Common
{
    public class FileSizeUnit
    {
        /// <summary>
        /// The five instances are shared, so setting ID or Description on one changes it for every
        /// user. GetUnitByID matches the literal IDs, not this property.
        /// </summary>
        public int ID { get; set; }



        /// <summary>
        ///文件大小的表现方式
        /// </summary>
        public string Description { get; set; }

        #region StaticMembers

        private static readonly int _Count;
        private static readonly FileSizeUnit _Byte;
        private static readonly FileSizeUnit _KB;
        private static readonly FileSizeUnit _MB;
        private static readonly FileSizeUnit _GB;
        private static readonly FileSizeUnit _TB;
        #endregion

        static FileSizeUnit()
        {
            _Count = 5;
            _Byte = new FileSizeUnit(10, "Byte");
            _KB = new FileSizeUnit(20, "KB");
            _MB = new FileSizeUnit(30, "MB");
            _GB = new FileSizeUnit(40, "GB");
            _TB = new FileSizeUnit(50, "TB");
        }
        private FileSizeUnit(int id, string desc)
        {
            ID = id; Description = desc;
        }
        public static int Count
        {
            get { return _Count; }
        }
        public static FileSizeUnit Byte
        {
            get { return _Byte; }
        }
        public static FileSizeUnit KB
        {
            get { return _KB; }
        }
        public static FileSizeUnit MB
        {
            get { return _MB; }
        }
        public static FileSizeUnit GB
        {
            get { return _GB; }
        }
        public static FileSizeUnit TB
        {
            get { return _TB; }
        }
        /// <summary>
        /// Any ID other than 10, 20, 30, 40 or 50 falls through the switch and yields string.Empty.
        /// For example, 30 returns "MB" and 35 returns "".
        /// </summary>
        public static string GetUnitByID(int id)
        {
            string result = string.Empty;
            switch (id)
            {
                case 10:
                    result = _Byte.Description;
                    break;
                case 20:
                    result = _KB.Description;
                    break;
                case 30:
                    result = _MB.Description;
                    break;
                case 40:
                    result = _GB.Description;
                    break;
                case 50:
                    result = _TB.Description;
                    break;
            }
            return result;
        }

    }
}
