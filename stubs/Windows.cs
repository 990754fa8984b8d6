// Stand-in for the Windows Phone 8 SDK (Silverlight's System.Windows.dll): the application, the
// element base classes and the value types that PatternLockDialog calls. No layout, no drawing.
using System;
using System.Collections.Generic;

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
        Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public void SetValue(DependencyProperty dp, object value)
        {
            values[dp] = value;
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

    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius)
        {
            TopLeft = uniformRadius;
            TopRight = uniformRadius;
            BottomRight = uniformRadius;
            BottomLeft = uniformRadius;
        }

        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels)
        {
            Value = pixels;
        }

        public double Value { get; private set; }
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
