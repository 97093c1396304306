/*
 * Plain data holder for a time-zone option, with code, key and UTC text, each a string stored
 * directly without notification or validation.
 */
namespace Configuration
{
    public class ExTimeZoneInfo
    {

        private string _Code;
        public string Code
        {
            get => _Code;
            set => _Code = value;
        }

        private string _Key;
        public string Key
        {
            get => _Key;
            set => _Key = value;
        }

        private string _UTC;
        public string UTC
        {
            get => _UTC;
            set => _UTC = value;
        }


    }
}
