/*
 * Plain data holder for a date-format option: a code, three string parts named First, Second and
 * Third, and an IsCurrent flag. Setters store values directly without change notification, so
 * bound views do not refresh on edits.
 */
namespace Configuration
{
    public class ExDateFormatInfo
    {
        private string _Code;
        public string Code
        {
            get => _Code;
            set => _Code = value;
        }

        private string _First;
        public string First
        {
            get => _First;
            set => _First = value;
        }
        private string _Second;
        public string Second
        {
            get => _Second;
            set => _Second = value;
        }
        private string _Third;
        public string Third
        {
            get => _Third;
            set => _Third = value;
        }
        private bool _IsCurrent;
        public bool IsCurrent
        {
            get => _IsCurrent;
            set => _IsCurrent = value;
        }
    }
}
