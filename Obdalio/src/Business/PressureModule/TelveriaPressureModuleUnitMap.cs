using System;
using System.Linq;
using Obdalio.Core;

namespace Obdalio.Business.PressureModule
{
    /// <summary>
    /// Pressure units by the names the module commands use for them.
    /// </summary>
    public static class TelveriaPressureModuleUnitMap
    {
        /// <summary>the unit whose communication name (or name) is name; null when there is none</summary>
        public static PressureUnit? GetUnitByCommandsPUnitName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            name = name.Trim();
            return PressureUnit.Collection.FirstOrDefault(u => string.Equals(u.CommunicationName, name, StringComparison.OrdinalIgnoreCase))
                ?? PressureUnit.Collection.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>the name the module commands use for unit</summary>
        public static string GetCommandsPUnitName(PressureUnit unit) => unit?.CommunicationName ?? PressureUnit.kPa.CommunicationName;
    }
}
