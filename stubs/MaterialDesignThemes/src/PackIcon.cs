// Stand-in for MaterialDesignThemes' PackIcon: draws the outline of the few icon kinds the UI's XAML names, in its Foreground brush.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Check,
        ChevronLeft,
        ChevronRight,
        Close,
        CloseCircle,
        Eraser,
        KeyboardSpace,
        Web
    }

    public class PackIcon : Control
    {
        // Outlines on a 24 x 24 grid.
        private static readonly Dictionary<PackIconKind, string> _Data = new Dictionary<PackIconKind, string>
        {
            { PackIconKind.Check, "M4,12 L9,17 L20,6" },
            { PackIconKind.ChevronLeft, "M15,5 L8,12 L15,19" },
            { PackIconKind.ChevronRight, "M9,5 L16,12 L9,19" },
            { PackIconKind.Close, "M5,5 L19,19 M19,5 L5,19" },
            { PackIconKind.CloseCircle, "M2,12 A10,10 0 1 1 22,12 A10,10 0 1 1 2,12 M8,8 L16,16 M16,8 L8,16" },
            { PackIconKind.Eraser, "M3,15 L12,6 L19,13 L12,20 L8,20 Z M7,11 L14,18" },
            { PackIconKind.KeyboardSpace, "M3,9 L3,15 L21,15 L21,9" },
            { PackIconKind.Web, "M2,12 A10,10 0 1 1 22,12 A10,10 0 1 1 2,12 M2,12 L22,12 M12,2 A5,10 0 0 0 12,22 A5,10 0 0 0 12,2" },
        };

        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(default(PackIconKind), FrameworkPropertyMetadataOptions.AffectsRender));

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (!_Data.TryGetValue(Kind, out var data) || ActualWidth <= 0 || ActualHeight <= 0) return;
            var geometry = Geometry.Parse(data).Clone();
            double scale = System.Math.Min(ActualWidth, ActualHeight) / 24.0;
            geometry.Transform = new ScaleTransform(scale, scale);
            drawingContext.DrawGeometry(null, new Pen(Foreground ?? Brushes.Black, 2 * scale), geometry);
        }
    }
}
