// Stand-in for the Windows Phone 8 SDK (Silverlight's System.Windows.dll): brushes, colours and
// images as plain values, and VisualTreeHelper.GetOpenPopups(). No drawing.
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            Color color = new Color();
            color.A = a;
            color.R = r;
            color.G = g;
            color.B = b;
            return color;
        }
    }

    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color Gray { get { return Color.FromArgb(255, 128, 128, 128); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
    }

    public abstract class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public enum Stretch
    {
        /// <summary>
        /// Only Fill and UniformToFill exist in this stub; Silverlight's Stretch also has None and
        /// Uniform.
        /// </summary>
        Fill,
        UniformToFill
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public Stretch Stretch { get; set; }
    }

    public abstract class ImageSource
    {
    }

    public static class VisualTreeHelper
    {
        public static IEnumerable<Popup> GetOpenPopups()
        {
            return new List<Popup>(Popup.OpenPopups);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// This stub has no UriSource and loads nothing, unlike Silverlight's BitmapImage.
    /// </summary>
    public class BitmapImage : ImageSource
    {
    }
}
