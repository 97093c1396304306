/*
 * Swaps the application's SVG icon dictionary between the light and dark variants: any merged
 * dictionary whose source names either file is removed, then the chosen one is added.
 */
using System;
using System.Linq;
using System.Windows;

namespace IconPacks
{
    /// <summary>
    /// 切换SVG图标的日间/夜间资源字典
    /// </summary>
    public class SvgIconHelper
    {
        private const string LightSource = "pack://application:,,,/IconPacks;component/Themes/SVGIcons.Light.xaml";
        private const string DarkSource = "pack://application:,,,/IconPacks;component/Themes/SVGIcons.Dark.xaml";

        /// <summary>
        /// 用夜间(isDark)或日间图标替换应用资源中的图标字典
        /// </summary>
        public void SetLightDark(bool isDark)
        {
            var resources = Application.Current?.Resources;
            // With no current application resources, nothing changes.
            if (resources == null) return;
            // Matched by file name inside the source string, so any URI form of either file is
            // removed; dictionaries without a Source are skipped.
            var oldDictionaries = resources.MergedDictionaries
                .Where(d => d.Source != null && (d.Source.OriginalString.Contains("SVGIcons.Light.xaml") || d.Source.OriginalString.Contains("SVGIcons.Dark.xaml")))
                .ToList();
            // The matches were copied to a list first, because removing entries while enumerating
            // MergedDictionaries would break the enumeration.
            foreach (var dictionary in oldDictionaries)
            {
                resources.MergedDictionaries.Remove(dictionary);
            }
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(isDark ? DarkSource : LightSource) });
        }
    }
}
