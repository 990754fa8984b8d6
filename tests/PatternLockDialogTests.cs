/*
 * Drives PatternLockDialog on the stub phone in xUnit facts: each test builds a frame and page,
 * opens a dialog, finds its overlay as the last open popup and draws strokes by raising MouseEnter
 * on dots tagged with their numbers. Draw then lets one second pass on the stub clock. The facts
 * check the prompt and status texts, whether the overlay is still open, how often Closed fired and
 * the resulting Password. The open-popup list, SystemTray.IsVisible and the timer clock are
 * static, so they carry over from one test to the next.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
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
        /// <summary>
        /// Counts Closed from every dialog made through NewDialog in one test, so with two dialogs
        /// it goes from 1 to 2.
        /// </summary>
        int closedCount;

        /// <summary>
        /// xUnit builds a new instance for each fact, so each test gets its own page. Without the
        /// ApplicationBar, the IsVisible check in SetPattern_SameStrokeTwice_ClosesWithThePassword
        /// would read null.
        /// </summary>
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

        /// <summary>
        /// OpenPopups is static and keeps popups from earlier tests, and a popup that opens goes to
        /// its end, so Last() is the overlay shown most recently.
        /// </summary>
        static Popup Overlay()
        {
            return VisualTreeHelper.GetOpenPopups().Last();
        }

        static Grid Layout()
        {
            // Child 0 of this layout grid is the info StackPanel read by Text; child 1 is the dot
            // grid searched by Dot.
            return (Grid)((Grid)Overlay().Child).Children[0];
        }

        /// <summary>
        /// Index 0 is the title given to the dialog, 1 the prompt such as "Choose pattern", 2 the
        /// status line such as "Connect at least 5 dots".
        /// </summary>
        static TextBlock Text(int index)
        {
            return (TextBlock)((StackPanel)Layout().Children[0]).Children[index];
        }

        /// <summary>
        /// Tags are ints, so they are matched through ToString. Single fails the test if no dot, or
        /// more than one, has the tag.
        /// </summary>
        static Border Dot(string tag)
        {
            return ((Grid)Layout().Children[1]).Children.Cast<Border>().Single(d => d.Tag.ToString() == tag);
        }

        /// <summary>
        /// One MouseEnter per tag in stroke order, then one stub second, so any DispatcherTimer due
        /// within it ticks before the caller's assertions.
        /// </summary>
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
            // An earlier test may have left this static flag false, so it is set true to show that
            // Show hides it.
            SystemTray.IsVisible = true;

            dialog.Show();
            // Captured now, because once the dialog closes its popup leaves the open list and
            // Overlay() would return another one.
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
            // Read inside Closed, so Password is already set when Closed fires. Each dot is
            // followed by a dash.
            Assert.Equal("1-2-3-6-9-", passwordInClosed);
        }

        [Fact]
        public void SetPattern_RefusesShortStrokeAndMismatch()
        {
            PatternLockDialog dialog = NewDialog(PatternLockMatrix.Three);
            dialog.Show();
            Popup overlay = Overlay();

            // Four dots are one too few: the status explains, and the prompt stays on the first
            // stroke.
            Draw("1-2-3-6");
            Assert.Equal("Connect at least 5 dots", Text(2).Text);
            Assert.Equal("Choose pattern", Text(1).Text);

            Draw("1-2-3-6-9");
            Draw("7-8-9-6-3");
            Assert.Equal("Pattern mismatch. Please try again", Text(2).Text);
            Assert.Equal("Choose pattern", Text(1).Text);

            // The mismatch starts over: the next stroke is a first one again.
            Draw("7-8-9-6-3");
            Assert.Equal("Choose pattern again", Text(1).Text);
            Assert.True(overlay.IsOpen);
            Assert.Equal(0, closedCount);
        }

        [Fact]
        public void Unlock_OnlyTheStoredPatternCloses()
        {
            PatternLockDialog dialog = NewDialog(PatternLockMatrix.Three);
            // Show with a string opens unlock mode against that password, in the dash-ended form
            // that Password produces.
            dialog.Show("1-2-3-6-9-");
            Popup overlay = Overlay();
            Assert.Equal("Draw pattern to unlock", Text(1).Text);

            Draw("1-2-3-6-5");
            Assert.Equal("Pattern mismatch. Please try again", Text(2).Text);
            Assert.True(overlay.IsOpen);
            Assert.Equal(0, closedCount);

            Draw("1-2-3-6-9");
            Assert.False(overlay.IsOpen);
            Assert.Equal(1, closedCount);
        }

        [Fact]
        public void BackKey_IsCancelled_AndClosesOnlyInSetMode()
        {
            PatternLockDialog setDialog = NewDialog(PatternLockMatrix.Three);
            setDialog.Show();
            Popup setOverlay = Overlay();
            Draw("1-2-3-6-9");

            // True means the Back key was cancelled. In set mode the dialog still closes, and with
            // only the first stroke drawn Password stays empty.
            Assert.True(page.PressBackKey());
            Assert.False(setOverlay.IsOpen);
            Assert.Equal(1, closedCount);
            Assert.Equal("", setDialog.Password);

            // Back in the middle of a stroke drops it, so no pattern is set.
            setDialog.Show();
            Dot("1").RaiseMouseEnter();
            Dot("2").RaiseMouseEnter();
            Assert.True(page.PressBackKey());
            DispatcherTimer.LetTimePass(TimeSpan.FromSeconds(1));
            Assert.Equal(2, closedCount);
            Assert.Equal("", setDialog.Password);

            PatternLockDialog unlockDialog = NewDialog(PatternLockMatrix.Three);
            unlockDialog.Show("1-2-3-6-9-");
            Popup unlockOverlay = Overlay();

            // In unlock mode Back is cancelled, yet the overlay stays open and closedCount stays
            // at the 2 from the set dialog.
            Assert.True(page.PressBackKey());
            Assert.True(unlockOverlay.IsOpen);
            Assert.Equal(2, closedCount);
        }

        [Fact]
        public void Grid_ThreeAndFourDotsASide()
        {
            NewDialog(PatternLockMatrix.Three).Show();
            Border[] three = ((Grid)Layout().Children[1]).Children.Cast<Border>().ToArray();
            Assert.Equal(Enumerable.Range(1, 9), three.Select(d => (int)d.Tag));
            Assert.All(three, d => Assert.Equal(100, d.Width));

            // The 3x3 popup is still open, but the new one is last, so Layout() now reads the 4x4
            // grid.
            NewDialog(PatternLockMatrix.Four).Show();
            Border[] four = ((Grid)Layout().Children[1]).Children.Cast<Border>().ToArray();
            Assert.Equal(Enumerable.Range(1, 16), four.Select(d => (int)d.Tag));
            Assert.All(four, d => Assert.Equal(90, d.Width));
        }

        [Fact]
        public void Look_TitleBrushesAndBackground()
        {
            PatternLockDialog dialog = NewDialog(PatternLockMatrix.Three);
            SolidColorBrush normal = new SolidColorBrush(Colors.Red);
            SolidColorBrush clicked = new SolidColorBrush(Colors.White);
            dialog.InnerBorderBackground = normal;
            dialog.OuterBorderBrushClicked = clicked;
            // With no clicked inner brush, the test expects a clicked dot's inner border to be
            // opaque black.
            dialog.InnerBorderBackgroundClicked = null;

            dialog.Show();
            Assert.Equal("Test app", Text(0).Text);
            Assert.Equal(Colors.Gray, ((SolidColorBrush)Layout().Background).Color);

            Dot("5").RaiseMouseEnter();
            // The outer border holds the very brush object that was set, while untouched dot 1
            // keeps the normal inner brush.
            Assert.Same(clicked, Dot("5").BorderBrush);
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), ((SolidColorBrush)((Border)Dot("5").Child).Background).Color);
            Assert.Same(normal, ((Border)Dot("1").Child).Background);

            BitmapImage image = new BitmapImage();
            dialog.BackgroundImage = image;
            // After BackgroundImage is set, the newest overlay gets an ImageBrush over that image
            // instead of gray.
            dialog.Show();
            ImageBrush background = (ImageBrush)Layout().Background;
            Assert.Same(image, background.ImageSource);
            Assert.Equal(Stretch.UniformToFill, background.Stretch);
        }

        [Fact]
        public void FourByFour_FourTwoDigitDotsAreTooFew()
        {
            NewDialog(PatternLockMatrix.Four).Show();

            // Eleven characters but only four dots; the count is by dots.
            Draw("10-11-12-13");
            Assert.Equal("Connect at least 5 dots", Text(2).Text);
            Assert.Equal("Choose pattern", Text(1).Text);
        }

        [Fact]
        public void FourByFour_DotInsideATwoDigitTagCounts_ARepeatedDotDoesNot()
        {
            PatternLockDialog dialog = NewDialog(PatternLockMatrix.Four);
            string passwordInClosed = null;
            dialog.Closed += delegate { passwordInClosed = dialog.Password; };
            dialog.Show();

            // Dot 1 counts although "1" sits inside "11", and the repeated 2 is not recorded, so
            // the next stroke matches.
            Draw("11-1-2-3-2-4");
            Draw("11-1-2-3-4");
            Assert.Equal("11-1-2-3-4-", passwordInClosed);
        }

        [Fact]
        public void Password_KeptAfterClosed_NextShowStartsEmpty()
        {
            PatternLockDialog dialog = NewDialog(PatternLockMatrix.Three);
            dialog.Show();
            Draw("1-2-3-6-9");
            Draw("1-2-3-6-9");
            Assert.Equal("1-2-3-6-9-", dialog.Password);

            // Password outlives the close and opens unlock mode, where the same dots reversed are
            // a mismatch.
            dialog.Show(dialog.Password);
            Popup overlay = Overlay();
            Draw("9-6-3-2-1");
            Assert.Equal("Pattern mismatch. Please try again", Text(2).Text);
            Assert.True(overlay.IsOpen);
        }
    }
}
