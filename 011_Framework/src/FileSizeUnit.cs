/*
 * Defines a fixed set of five file size units, each an instance pairing a numeric ID with a
 * display label. The static constructor creates them once, and read-only static properties hand
 * out those shared instances. GetUnitByID maps an ID back to its label through a switch over the
 * same five values.
 */
namespace Framework
{
    public class FileSizeUnit
    {
        private static readonly FileSizeUnit _Byte;
        private static readonly int _Count;
        private static readonly FileSizeUnit _GB;
        private static readonly FileSizeUnit _KB;
        private static readonly FileSizeUnit _MB;
        private static readonly FileSizeUnit _TB;

        /// <summary>
        /// Runs once before the first use of the class. Count is the literal 5, not derived from
        /// the fields, so it must be kept in step by hand if a unit is added or removed.
        /// </summary>
        static FileSizeUnit()
        {
            _Count = 5;
            _Byte = new FileSizeUnit(10, "Byte");
            _KB = new FileSizeUnit(20, "KB");
            _MB = new FileSizeUnit(30, "MB");
            _GB = new FileSizeUnit(40, "GB");
            _TB = new FileSizeUnit(50, "TB");
        }

        /// <summary>
        /// Private, so the five shared instances are the only ones, and reference comparison
        /// between units works.
        /// </summary>
        private FileSizeUnit(int id, string desc)
        {
            ID = id;
            Description = desc;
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
        /// 唯一标记
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Only 10, 20, 30, 40 and 50 are recognised. Any other value, for example 15 or 0, returns
        /// an empty string instead of throwing. The label is read from the shared instance, so
        /// setting KB.Description through its public setter changes what 20 returns.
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
