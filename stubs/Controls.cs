// Stand-in for the Windows Phone 8 SDK (Silverlight's System.Windows.dll): the controls and the
// Popup that PatternLockDialog builds its overlay from, as plain properties. No layout, no drawing.
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        protected object DefaultStyleKey { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Panel : FrameworkElement
    {
        List<UIElement> children = new List<UIElement>();

        public Brush Background { get; set; }
        public List<UIElement> Children { get { return children; } }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = new DependencyProperty();
        public static readonly DependencyProperty ColumnProperty = new DependencyProperty();

        List<RowDefinition> rowDefinitions = new List<RowDefinition>();
        List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();

        public List<RowDefinition> RowDefinitions { get { return rowDefinitions; } }
        public List<ColumnDefinition> ColumnDefinitions { get { return columnDefinitions; } }
        public bool ShowGridLines { get; set; }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public enum Orientation
    {
        /// <summary>
        /// Only Vertical exists in this stub; Silverlight's Orientation also has Horizontal.
        /// </summary>
        Vertical
    }

    public class Border : FrameworkElement
    {
        public UIElement Child { get; set; }
        public CornerRadius CornerRadius { get; set; }
        public Brush Background { get; set; }
        public Thickness BorderThickness { get; set; }
        public Brush BorderBrush { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
        public FontWeight FontWeight { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        // The open popups, in the order they opened, as VisualTreeHelper.GetOpenPopups() lists them.
        internal static List<Popup> OpenPopups = new List<Popup>();

        bool isOpen;

        public UIElement Child { get; set; }

        public bool IsOpen
        {
            get { return isOpen; }
            // Setting IsOpen here only updates OpenPopups and raises no Opened or Closed event,
            // unlike Silverlight's Popup, which raises them.
            set
            {
                isOpen = value;
                OpenPopups.Remove(this);
                if (isOpen) OpenPopups.Add(this);
            }
        }
    }
}
