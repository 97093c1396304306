// Stand-in for MaterialDesignThemes' PaletteHelper: switches the application's base brushes between light and dark.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: XmlnsPrefix("http://materialdesigninxaml.net/winfx/xaml/themes", "materialDesign")]

namespace MaterialDesignThemes.Wpf
{
    public class PaletteHelper
    {
        /// <summary>
        /// Sets the base-theme brushes (paper, body text, dividers) of Application.Current.Resources for a dark or a light theme.
        /// </summary>
        public void SetLightDark(bool isDark)
        {
            var resources = Application.Current?.Resources;
            if (resources == null) return;
            SetBrush(resources, "MaterialDesignPaper", isDark ? "#FF303030" : "#FFFAFAFA");
            SetBrush(resources, "MaterialDesignBackground", isDark ? "#FF000000" : "#FFFFFFFF");
            SetBrush(resources, "MaterialDesignBody", isDark ? "#DDFFFFFF" : "#DD000000");
            SetBrush(resources, "MaterialDesignBodyLight", isDark ? "#89FFFFFF" : "#89000000");
            SetBrush(resources, "MaterialDesignDivider", isDark ? "#1FFFFFFF" : "#1F000000");
        }

        private static void SetBrush(ResourceDictionary resources, string key, string color)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            brush.Freeze();
            resources[key] = brush;
        }
    }
}
