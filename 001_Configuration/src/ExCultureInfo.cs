/*
 * Plain data holder for a language option: a system code, a display name, a flag marking custom
 * entries, and a font code and size, both kept as strings. The properties wrap their fields
 * directly, with no change notification or validation.
 */
namespace Configuration
{
    public class ExCultureInfo
    {

        private string _systemCode;
        public string SystemCode
        {
            get => _systemCode;
            set => _systemCode = value;
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        private bool _IsCustom;
        public bool IsCustom
        {
            get => _IsCustom;
            set => _IsCustom = value;
        }

        private string _FontCode;
        public string FontCode
        {
            get => _FontCode;
            set => _FontCode = value;
        }

        private string _FontSize;
        public string FontSize
        {
            get => _FontSize;
            set => _FontSize = value;
        }
    }
}
