using System.Text.RegularExpressions;

namespace Obdalio.Core
{
    /// <summary>
    /// A version text such as "IXVOTRA-DP V1.2.3.4": an optional category, then "V" and the
    /// numbers; text after them is ignored. Versions compare by their numbers.
    /// </summary>
    public class XVersion
    {
        private static readonly Regex _Pattern = new Regex(@"^(?:(?<cat>.*?)\s+)?[Vv]?(?<num>\d+(?:[._]\d+)*)(?:\s|$)");

        private string _Text = string.Empty;

        public XVersion()
        {
        }

        public XVersion(string text)
        {
            Text = text;
        }

        /// <summary>A new empty version; callers may change it.</summary>
        public static XVersion Default => new XVersion();

        /// <summary>The whole version text; setting it parses Category and the numbers again.</summary>
        public string Text
        {
            get => _Text;
            set
            {
                _Text = value ?? string.Empty;
                Match m = _Pattern.Match(_Text.Trim());
                Category = m.Success ? m.Groups["cat"].Value.Trim() : string.Empty;
                Numbers = m.Success ? m.Groups["num"].Value.Split('.', '_').Select(o => int.TryParse(o, out int v) ? v : 0).ToArray() : new int[0];
            }
        }

        public string Category { get; private set; } = string.Empty;

        protected int[] Numbers { get; private set; } = new int[0];

        public int Major => Numbers.Length > 0 ? Numbers[0] : 0;

        public static bool IsValid(XVersion version) => version is not null && version.Numbers.Length > 0;

        public override string ToString() => Text;

        /// <summary>Compares the numbers in order; a missing number counts as 0.</summary>
        private static int Compare(XVersion a, XVersion b)
        {
            int n = Math.Max(a.Numbers.Length, b.Numbers.Length);
            for (int i = 0; i < n; i++)
            {
                int x = i < a.Numbers.Length ? a.Numbers[i] : 0;
                int y = i < b.Numbers.Length ? b.Numbers[i] : 0;
                if (x != y) return x.CompareTo(y);
            }
            return 0;
        }

        public override bool Equals(object obj) => obj is XVersion v
            && string.Equals(Category, v.Category, StringComparison.OrdinalIgnoreCase) && Compare(this, v) == 0;

        public override int GetHashCode() => Category.ToUpperInvariant().GetHashCode() ^ Major;

        public static bool operator ==(XVersion a, XVersion b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(XVersion a, XVersion b) => !(a == b);

        public static bool operator >(XVersion a, XVersion b) => Compare(a, b) > 0;

        public static bool operator <(XVersion a, XVersion b) => Compare(a, b) < 0;
    }

    /// <summary>
    /// A hardware version such as "IXVOTRA-XX V1.0_2_1"; Tokens holds its numbers in order.
    /// </summary>
    public class XHardwareVersion : XVersion
    {
        public XHardwareVersion()
        {
        }

        public XHardwareVersion(string text) : base(text)
        {
        }

        public static new XHardwareVersion Default => new XHardwareVersion();

        public int[] Tokens => Numbers;
    }
}
