/*
 * Looks up measurement units loaded once from a JSON file. The static constructor deserializes
 * Base/unit.json into a Units list, and the two lookups search that list by numeric value or by
 * display text, returning null when nothing matches.
 */
using IXVOTRA.CloudClient.LinkToServer;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obdalio.Log;

namespace IXVOTRA.CloudClient
{
    public static class UnitList
    {
        private static Units units { get; set; }

        static UnitList()
        {
            // The path is relative to the process working directory and is read on first use of
            // UnitList, so a missing or invalid file makes that first use throw.
            string jsonText = File.ReadAllText("Base/unit.json");
            units = JsonConvert.DeserializeObject<Units>(jsonText);
        }
        /// <summary>
        /// 获取单位byValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Unit GetUnitsByValue(int value)
        {
            Unit unit = units.units.FirstOrDefault(x => x.value == value);
            return unit;
        }

        /// <summary>
        /// 获取单位byDisplay
        /// </summary>
        /// <param name="display"></param>
        /// <returns></returns>
        public static Unit GetUnitsByDisplay(string display)
        {
            Unit unit = units.units.FirstOrDefault(x => x.display == display);
            return unit;
        }
    }

    public class Units
    {
        public List<Unit> units { get; set; }
    }

    public class Unit
    {
        public int value { get; set; }
        public string display { get; set; }
    }
}
