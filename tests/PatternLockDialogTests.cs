using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Xunit;

namespace Valbetec.Pattern.Tests
{
    /// <summary>
    /// Each test is a phone app on the stand-in phone of stubs/: a frame and a page as the
    /// RootVisual, the overlay found through GetOpenPopups(), strokes drawn with the finger.
    /// </summary>
    public class PatternLockDialogTests
    {
        PhoneApplicationPage page;
        int closedCount;

        public PatternLockDialogTests()
        {
            page = new PhoneApplicationPage();
            page.ApplicationBar = new ApplicationBar();
            PhoneApplicationFrame frame = new PhoneApplicationFrame();
            frame.Content = page;
            new Application().RootVisual = frame;
        }

        PatternLockDialog NewDialog(PatternLockMatrix matrix)
        {
            PatternLockDialog dialog = new PatternLockDialog("Test app", matrix);
            dialog.Closed += delegate { closedCount++; };
            return dialog;
        }

        static Popup Overlay()
        {
            return VisualTreeHelper.GetOpenPopups().Last();
        }

        static Grid Layout()
        {
            return (Grid)((Grid)Overlay().Child).Children[0];
        }

        static TextBlock Text(int index)
        {
            return (TextBlock)((StackPanel)Layout().Children[0]).Children[index];
        }

        static Border Dot(string tag)
        {
            return ((Grid)Layout().Children[1]).Children.Cast<Border>().Single(d => d.Tag.ToString() == tag);
        }

        static void Draw(string stroke)
        {
            foreach (string tag in stroke.Split('-')) Dot(tag).RaiseMouseEnter();
            DispatcherTimer.LetTimePass(TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void SetPattern_SameStrokeTwice_ClosesWithThePassword()
        {
            PatternLockDialog dialog = NewDialog(PatternLockMatrix.Three);
            string passwordInClosed = null;
            dialog.Closed += delegate { passwordInClosed = dialog.Password; };
            SystemTray.IsVisible = true;

            dialog.Show();
            Popup overlay = Overlay();
            Assert.False(SystemTray.IsVisible);
            Assert.False(page.ApplicationBar.IsVisible);
            Assert.Equal("Choose pattern", Text(1).Text);

            Draw("1-2-3-6-9");
            Assert.Equal("Choose pattern again", Text(1).Text);
            Assert.True(overlay.IsOpen);

            Draw("1-2-3-6-9");
            Assert.False(overlay.IsOpen);
            Assert.Equal(1, closedCount);
            Assert.Equal("1-2-3-6-9-", passwordInClosed);
        }
    }
}
