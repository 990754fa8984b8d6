using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Valbetec.Pattern.Example
{
    /// <summary>
    /// A phone app and its user on the stand-in phone of stubs/. Arguments: "4x4" first for the
    /// 4x4 grid, then strokes such as 1-2-3-6-9, each drawn and followed by a one-second pause,
    /// or "back" for the hardware Back key. A pattern that is set is then asked for to unlock.
    /// </summary>
    class Program
    {
        static PatternLockDialog dialog;
        static bool unlocking, done;

        static void Main(string[] args)
        {
            PhoneApplicationPage page = new PhoneApplicationPage();
            page.ApplicationBar = new ApplicationBar();
            PhoneApplicationFrame frame = new PhoneApplicationFrame();
            frame.Content = page;
            new Application().RootVisual = frame;

            bool four = args.Length > 0 && args[0] == "4x4";
            dialog = new PatternLockDialog("Example", four ? PatternLockMatrix.Four : PatternLockMatrix.Three);
            dialog.Closed += Dialog_Closed;
            dialog.Show();

            for (int i = four ? 1 : 0; i < args.Length && !done; i++)
            {
                if (args[i] == "back") Console.WriteLine("Back cancelled: " + page.PressBackKey());
                else Draw(args[i]);
                if (!done) PrintOverlay();
            }
        }

        static void Dialog_Closed(object sender, EventArgs e)
        {
            if (unlocking)
            {
                Console.WriteLine("Unlocked");
                done = true;
            }
            else if (dialog.Password == "")
            {
                Console.WriteLine("No pattern set");
                done = true;
            }
            else
            {
                Console.WriteLine("Pattern set: " + dialog.Password);
                unlocking = true;
                dialog.Show(dialog.Password);
            }
        }

        /// <summary>
        /// The layout grid that Layout() builds: the info panel, then the dot grid.
        /// </summary>
        static Grid Overlay()
        {
            return (Grid)((Grid)VisualTreeHelper.GetOpenPopups().Last().Child).Children[0];
        }

        static void Draw(string stroke)
        {
            Grid dots = (Grid)Overlay().Children[1];
            foreach (string tag in stroke.Split('-'))
                foreach (Border dot in dots.Children)
                    if (dot.Tag.ToString() == tag) dot.RaiseMouseEnter();
            DispatcherTimer.LetTimePass(TimeSpan.FromSeconds(1));
        }

        static void PrintOverlay()
        {
            StackPanel info = (StackPanel)Overlay().Children[0];
            Console.WriteLine(((TextBlock)info.Children[1]).Text);
            string status = ((TextBlock)info.Children[2]).Text;
            if (status != "") Console.WriteLine(status);
        }
    }
}
