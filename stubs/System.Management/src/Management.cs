// Stand-in for Windows' WMI (System.Management): answers the Win32_Processor query from this machine.
using System.Collections;

namespace System.Management
{
    public class ConnectionOptions { }

    public class ManagementPath
    {
        public ManagementPath(string path) { Path = path; }
        public string Path { get; }
    }

    public class ManagementScope
    {
        public ManagementPath Path { get; set; }
        /// <summary>
        /// Does nothing here, unlike WMI's Connect, which connects to the scope's namespace.
        /// </summary>
        public void Connect() { }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString) { QueryString = queryString; }
        public string QueryString { get; }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;
        internal ManagementObject(Dictionary<string, object> properties) { this.properties = properties; }
        public object this[string propertyName] => properties[propertyName];
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;
        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery query;
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { this.query = query; }

        public ManagementObjectCollection Get()
        {
            var items = new List<ManagementObject>();
            // Unlike WMI, which runs any query, only one ending in Win32_Processor is answered, by
            // one object holding just AddressWidth; other queries find nothing.
            if (query.QueryString.Trim().EndsWith("Win32_Processor", StringComparison.OrdinalIgnoreCase))
            {
                // One processor package: its AddressWidth is the width the running OS uses.
                items.Add(new ManagementObject(new Dictionary<string, object>
                {
                    ["AddressWidth"] = (ushort)(Environment.Is64BitOperatingSystem ? 64 : 32)
                }));
            }
            return new ManagementObjectCollection(items);
        }
    }
}
