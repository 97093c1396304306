/*
 * Converts instruction set entries to and from text in which each entry ends with ';' and holds
 * comma-separated name, library path, enable flag and supports-config flag. Text from GetText
 * parses back to the same values unless a name or path contains ',' or ';'.
 */
namespace IXVOTRA.ConfigCenter.Instruction
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// 通讯指令配置的详细
    /// </summary>
    public class InstructionConfig
    {
        public List<InstructionConfigItem> Items { get; set; } = new List<InstructionConfigItem>();

        /// <summary>
        /// 从文本中转换出通讯配置对象
        /// </summary>
        /// <param name="text">文本
        /// 格式: 电控指令集名字1,电控指令集名字1扩展库路径,启用1,是否支持通讯配置1;电控指令集名字2,电控指令集名字2扩展库路径,启用2,是否支持通讯配置2
        /// </param>
        /// <returns>通讯指令配置对象</returns>
        public static List<InstructionConfigItem> ParaseItemsFromText(string text)
        {
            List<InstructionConfigItem> list = new List<InstructionConfigItem>();
            // Empty pieces are dropped, so the trailing ';' written by GetText adds no item; a
            // null text throws.
            string[] itemSplit = text.Split(";", System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in itemSplit)
            {
                string[] keyValue = item.Split(",");
                // A missing enable field leaves true, but a present value that bool.TryParse
                // rejects gives false, because TryParse writes false on failure.
                bool enable = true;
                if (keyValue.Length >= 3)
                    bool.TryParse(keyValue[2], out enable);
                bool canConfig = false;
                if (keyValue.Length >= 4)
                    bool.TryParse(keyValue[3], out canConfig);
                // Each entry needs at least a name and a path; an entry with no comma makes
                // keyValue[1] throw IndexOutOfRangeException out of this method.
                list.Add(new InstructionConfigItem(keyValue[0].ToString(), keyValue[1].ToString(), enable, canConfig));
            }
            return list;
        }

        /// <summary>
        /// 转换成文本的形式
        /// </summary>
        /// <param name="items">通讯列表</param>
        /// <returns>字符串文本</returns>
        public static string GetText(List<InstructionConfigItem> items)
        {
            StringBuilder sbResult = new StringBuilder();
            foreach (InstructionConfigItem item in items)
            {
                // Gives, for example, "Name,Path,True,False;", since bool formats as True or
                // False, which the parser accepts.
                sbResult.Append($"{item.Name},{item.Dll},{item.Enable},{item.IsSupportConfig};");
            }
            return sbResult.ToString();
        }


    }

    public class InstructionConfigItem
    {
        public string Name { get; set; }

        public string Dll { get; set; }

        public bool Enable { get; set; } = true;

        public bool IsSupportConfig { get; set; } = false;

        /// <summary>
        /// Every other constructor chains here; the defaults are enabled and not configurable.
        /// </summary>
        public InstructionConfigItem(string name, string dll, bool enable, bool canConfig)
        {
            this.Name = name;
            this.Dll = dll;
            this.Enable = enable;
            this.IsSupportConfig = canConfig;
        }

        public InstructionConfigItem(string name, string dll) : this(name, dll, true, false)
        {
        }

        public InstructionConfigItem(string name, string dll, bool enable) : this(name, dll, enable, false)
        {
        }

        public InstructionConfigItem() : this(string.Empty, string.Empty, true)
        {
        }




    }
}
