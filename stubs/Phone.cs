// Stand-in for the Windows Phone 8 SDK (Microsoft.Phone.dll): the frame, the page and the shell
// parts that PatternLockDialog calls, as plain properties and events.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
    }

    public class PhoneApplicationPage : FrameworkElement
    {
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }

        // The screen of a WVGA phone, in view pixels; the stand-in does no layout.
        public double ActualWidth { get { return 480; } }
        public double ActualHeight { get { return 800; } }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        /// <summary>
        /// The hardware Back key: raises BackKeyPress and tells whether a handler cancelled it.
        /// </summary>
        public bool PressBackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (BackKeyPress != null) BackKeyPress(this, e);
            return e.Cancel;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public static class SystemTray
    {
        static bool isVisible = true;
        public static bool IsVisible { get { return isVisible; } set { isVisible = value; } }
    }

    public class ApplicationBar
    {
        bool isVisible = true;
        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
    }
}
