// Stand-in for the Windows Phone 8 SDK (Silverlight's System.Windows.dll): the application, the
// element base classes and the value types that PatternLockDialog calls. No layout, no drawing.
using System;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
    }

    public class DependencyProperty
    {
        internal DependencyProperty()
        {
        }
    }

    public class DependencyObject
    {
        // Grid.Row and Grid.Column are for layout, which the stand-in does not do.
        public void SetValue(DependencyProperty dp, object value)
        {
        }
    }

    public class UIElement : DependencyObject
    {
        public event System.Windows.Input.MouseEventHandler MouseEnter;

        /// <summary>
        /// A finger moving onto the element: raises MouseEnter.
        /// </summary>
        public void RaiseMouseEnter()
        {
            if (MouseEnter != null) MouseEnter(this, new System.Windows.Input.MouseEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }

        public virtual void OnApplyTemplate()
        {
        }
    }

    // Margins, corners and row heights are for layout and drawing, which the stand-in does not
    // do, so their lengths are not kept.
    public struct Thickness
    {
        public Thickness(double uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
        }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius)
        {
        }
    }

    public struct GridLength
    {
        public GridLength(double pixels)
        {
        }
    }

    public struct FontWeight
    {
    }

    public static class FontWeights
    {
        public static FontWeight Bold { get { return new FontWeight(); } }
    }

    public enum HorizontalAlignment
    {
        Center
    }

    public enum TextWrapping
    {
        Wrap
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseEventArgs : EventArgs
    {
    }
}
