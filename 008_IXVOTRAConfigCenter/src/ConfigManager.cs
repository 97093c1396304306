/*
 * Static helpers for derived configuration classes that keep settings in a caller-owned dictionary
 * keyed by file name without extension, each value a SettingCollections loaded from one file.
 * LoadDirectory fills the dictionary, GetSetting and SetSetting read and change entries in memory,
 * SaveConfig writes one collection back through its Save, and GetFilePath builds the ".config"
 * path for a name.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.ConfigCenter
{
  public class ConfigManager
  {
    /// <summary>
    /// 加载配置文件目录
    /// </summary>
    /// <param name="directoryPath">目录文件</param>
    protected static void LoadDirectory(string directoryPath, Dictionary<string, SettingCollections> configs)
    {
      // A missing directory leaves the dictionary unchanged.
      if (!Directory.Exists(directoryPath)) return;
      var files = Directory.GetFiles(directoryPath);
      foreach (var item in files)
      {
        // Keys drop the extension, so "a.config" and "a.xml" in one folder share the key "a" and
        // the later file processed replaces the earlier one.
        var configName = Path.GetFileNameWithoutExtension(item);
        var directory = SettingCollections.Load(item);
        // A file that loads as null is skipped and any existing entry under its key is kept.
        if (directory != null)
          configs[configName] = directory;
      }
    }


    /// <summary>
    /// 获取配置项
    /// </summary>
    /// <param name="configs">基础配置</param>
    /// <param name="fileName">文件名</param>
    /// <param name="keyName">配置项名称</param>
    protected static Setting? GetSetting(Dictionary<string, SettingCollections> configs, string fileName, string keyName)
    {
      // A null dictionary or an unknown file name yields null rather than an exception.
      if (configs == null) return null;
      if (!configs.ContainsKey(fileName))
      {
        return null;
      }
      // Returns the first setting whose Name matches keyName exactly (ordinal, case-sensitive), or
      // null when there is none or Settings is null.
      var directory = configs[fileName]?.Settings?.FirstOrDefault(o => o.Name == keyName);
      return directory;
    }

    /// <summary>
    /// 保存易失性参数设置
    /// </summary>
    /// <param name="configs">配置库</param>
    /// <param name="fileName">配置文件名</param>
    /// <param name="keyName">配置项名称</param>
    /// <param name="value">值</param>
    /// <param name="filePath">文件路径</param>
    /// <param name="saveFlag">是否直接保存到文件</param>
    protected static void SetSetting(Dictionary<string, SettingCollections> configs, string fileName, string keyName, string value, Lazy<string> filePath, bool saveFlag = false)
    {
      // For a known file with a settings list the key is updated or appended; otherwise a new
      // one-setting collection is created, and only in that case is the lazy filePath evaluated.
      if (configs.ContainsKey(fileName) && configs[fileName]?.Settings != null)
      {
        var item = configs[fileName]?.Settings?.FirstOrDefault(o => o.Name == keyName);
        if (item == null)
        {
          item = new Setting();
          item.Name = keyName;
          item.Value = value;
          if (configs[fileName].Settings == null)
          {
            configs[fileName].Settings = new List<Setting>();
          }
          configs[fileName].Settings.Add(item);
        }
        else
        {
          item.Value = value;
        }
      }
      else
      {
        var configFile = new SettingCollections();
        configFile.Settings = new List<Setting>();
        var setting = new Setting();
        setting.Name = keyName;
        setting.Value = value;
        configFile.Settings.Add(setting);
        configFile.FilePath = filePath.Value;
        configs[fileName] = configFile;
      }
      // Without saveFlag the change stays in memory until SaveConfig is called for this file.
      if (saveFlag)
      {
        SaveConfig(configs, fileName);
      }

    }


    /// <summary>
    /// 获取配置路径
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="basePath">目录</param>
    protected static string GetFilePath(string fileName, string basePath)
    {
      // Names that parse as a ConfigFileName go through the enum overload and may map to a
      // relative path; others, for example "Foo", become basePath/Foo.config.
      if (Enum.TryParse<ConfigFileName>(fileName, out var configFile))
      {
        return GetFilePath(configFile, basePath);
      }
      else
      {
        return Path.Combine(basePath, fileName + ".config");
      }
    }

    /// <summary>
    /// 获取配置路径
    /// </summary>
    /// <param name="fileName">枚举文件名</param>
    /// <param name="basePath">目录</param>
    protected static string GetFilePath(ConfigFileName fileName, string basePath)
    {
      // A mapped entry's relative value replaces the enum name in the path; unmapped members use
      // their own name.
      if (ConfigDefine.ConfigFileName_RelativePath.ContainsKey(fileName))
      {
        return Path.Combine(basePath, ConfigDefine.ConfigFileName_RelativePath[fileName] + ".config");
      }
      else
      {
        return Path.Combine(basePath, fileName.ToString() + ".config");
      }
    }

    /// <summary>
    /// 保存配置文件
    /// </summary>
    /// <param name="fileName">配置文件名</param>
    /// <returns>是否成功</returns>
    protected static bool SaveConfig(Dictionary<string, SettingCollections> configs, string fileName)
    {
      // An unknown file name returns false without writing anything; otherwise the result of Save
      // is passed back.
      if (configs.ContainsKey(fileName))
      {
        return configs[fileName].Save();
      }
      else
      {
        return false;
      }
    }


    /// <summary>
    /// 配置文件恢复当前配置
    /// </summary>
    /// <returns></returns>
    public static bool CurrentReset()
    {
      return true;

    }

    /// <summary>
    /// 配置文件恢复出厂配置
    /// </summary>
    /// <returns></returns>
    public static bool InitReset()
    {
      return true;
    }
  }
}
