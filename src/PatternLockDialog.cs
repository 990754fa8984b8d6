/*
 * Shows a full-screen pattern lock over the current phone page, either to set a new pattern or to
 * check one. Show() and Show(string) build a fresh element tree with Layout(), put it in a Popup,
 * hide the system tray and application bar, and hook the page's Back key. As the finger slides
 * over the dots, border_MouseEnter paints each dot, appends its number to the password string and
 * starts a one-second DispatcherTimer. Timer_Tick then judges the stroke: it either compares it
 * with GivenPassword or asks for the same pattern twice, and then resets the grid for another try.
 * close() unhooks Back, hides the popup and raises Closed, after which Password holds the result.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Valbetec.Pattern
{
    /// <summary>
    /// Brushes, BackgroundImage and AppTitle are read only when Layout() runs, so set them before
    /// calling Show or Show(string), and read Password in the Closed handler.
    /// </summary>
    public class PatternLockDialog : ContentControl
    {
        Grid popupGrid;
        Grid layout;
        Grid layoutBackground;
        Grid patternContent;
        StackPanel infoPanel;
        /// <summary>
        /// Indexed by dot number minus one; Layout() fills both arrays row by row, so array index
        /// and each border's Tag stay in step.
        /// </summary>
        Border[] allInnerBorders;
        Border[] allOuterBorders;

        TextBlock tbAppTitle;
        TextBlock tbInfo;
        TextBlock tbStatus;

        /// <summary>
        /// Dots per side, 3 or 4; both border arrays and the dot grid hold matrix * matrix dots.
        /// </summary>
        int matrix;
        /// <summary>
        /// Diameter in pixels of each outer dot; half of it is used as the corner radius that makes
        /// the square border round.
        /// </summary>
        int borderSize;

        /// <summary>
        /// check goes false once a dot has been handled, which is what lets a tick judge the
        /// stroke; finish gates border_MouseEnter; comparePasswords selects unlock mode over
        /// set-pattern mode.
        /// </summary>
        bool check = true, finish = true, comparePasswords = false;
        
        /// <summary>
        /// password is the stroke being drawn, with one "tag-" piece per dot, e.g. 1-5-9-8-7-;
        /// passwordCompare1 and passwordCompare2 hold the first and second strokes while a pattern
        /// is being set.
        /// </summary>
        string password = "", passwordCompare1 = "", passwordCompare2 = "";
        /// <summary>
        /// In unlock mode the stroke must equal this string exactly, trailing '-' included; a value
        /// read from Password after a set-pattern run has that format.
        /// </summary>
        string givenPassword = "";
        public string GivenPassword { get { return givenPassword; } set { givenPassword = value; } }
        /// <summary>
        /// Tag of the last dot added, so lingering on or re-entering that same dot adds nothing.
        /// </summary>
        string previous = "";
        /// <summary>
        /// After a set-pattern run that ends on a match, this holds the confirmed pattern; after
        /// Back it is empty.
        /// </summary>
        public string Password { get { return password; } }

        DispatcherTimer timer;

        /// <summary>
        /// Raised by close() after the popup has been hidden.
        /// </summary>
        public event EventHandler Closed;

        SolidColorBrush outerBorderBackground;
        SolidColorBrush outerBorderBrush;
        SolidColorBrush outerBorderBackgroundClick;
        SolidColorBrush outerBorderBrushClick;
        SolidColorBrush innerBorderBackground;
        SolidColorBrush innerBorderBrush;
        SolidColorBrush innerBorderBackgroundClick;
        SolidColorBrush innerBorderBrushClick;
        ImageBrush imageBrush;

        BitmapImage background;
        /// <summary>
        /// When not null, Layout() uses this as a UniformToFill background; otherwise the layout is
        /// gray.
        /// </summary>
        public BitmapImage BackgroundImage { get { return background; } set { background = value; } }

        /// <summary>
        /// Each brush setter ignores null and keeps the constructor's default. Layout() and reset()
        /// read these brushes, so a change shows from the next Show or the next reset.
        /// </summary>
        public SolidColorBrush OuterBorderBackground { get { return outerBorderBackground; } set { if (value != null) outerBorderBackground = value; } }
        public SolidColorBrush OuterBorderBackgroundClicked { get { return outerBorderBackgroundClick; } set { if (value != null) outerBorderBackgroundClick = value; } }
        public SolidColorBrush OuterBorderBrush { get { return outerBorderBrush; } set { if (value != null) outerBorderBrush = value; } }
        public SolidColorBrush OuterBorderBrushClicked { get { return outerBorderBrushClick; } set { if (value != null) outerBorderBrushClick = value; } }

        public SolidColorBrush InnerBorderBackground { get { return innerBorderBackground; } set { if (value != null) innerBorderBackground = value; } }
        public SolidColorBrush InnerBorderBackgroundClicked { get { return innerBorderBackgroundClick; } set { if (value != null) innerBorderBackgroundClick = value; } }
        public SolidColorBrush InnerBorderBrush { get { return innerBorderBrush; } set { if (value != null) innerBorderBrush = value; } }
        public SolidColorBrush InnerBorderBrushClicked { get { return innerBorderBrushClick; } set { if (value != null) innerBorderBrushClick = value; } }

        string appTitle;
        public string AppTitle { get { return appTitle; } set { appTitle = value; } }

        /// <summary>
        /// Four gives a 4x4 grid of 90-pixel dots; any other value gives a 3x3 grid of 100-pixel
        /// dots.
        /// </summary>
        public PatternLockDialog(string _appTitle, PatternLockMatrix _matrix)
        {
            this.DefaultStyleKey = typeof(PatternLockDialog);

            if (_matrix == PatternLockMatrix.Three)
            {
                matrix = 3;
                borderSize = 100;
            }
            if (_matrix == PatternLockMatrix.Four)
            {
                matrix = 4;
                borderSize = 90;
            }

            else { matrix = 3; borderSize = 100; }

            this.AppTitle = _appTitle;

            // Defaults: white inner dots that turn black when touched, and a clear outer ring that
            // takes a faint white fill and an opaque colored edge when touched.
            this.InnerBorderBackground = new SolidColorBrush(Colors.White);
            this.InnerBorderBrush = new SolidColorBrush(Colors.Transparent);
            this.InnerBorderBackgroundClicked = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            this.InnerBorderBrushClicked = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

            this.OuterBorderBackground = new SolidColorBrush(Colors.Transparent);
            this.OuterBorderBrush = new SolidColorBrush(Colors.Transparent);
            this.OuterBorderBackgroundClicked = new SolidColorBrush(Color.FromArgb(80, 255, 255, 255));
            this.OuterBorderBrushClicked = new SolidColorBrush(Color.FromArgb(255, 82, 255, 47));

            // The timer starts here, before anything has been drawn. A tick with no dot pending
            // stops it; each dot starts it again.
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Start();
        }
        /// <summary>
        /// Judges the stroke drawn so far when the timer fires after a dot. Both branches end by
        /// stopping the timer and, if the overlay is still open, clearing the grid so the next
        /// stroke starts empty.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!check)
            {
                // Unlock mode: a match closes the dialog; any other stroke shows the message and
                // the user may retry, with no limit on tries.
                if (comparePasswords)
                {
                    if (password == GivenPassword) close();
                    else tbStatus.Text = "Pattern mismatch. Please try again";
                }
                else
                {
                    // Each dot adds its tag and a '-', so the stroke has one piece per dot.
                    if (password.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries).Length < 5) tbStatus.Text = "Connect at least 5 dots";
                    else
                    {
                        // First valid stroke: keep it and ask for the pattern again. For example,
                        // 1-2-3-6-9- splits into five pieces, so it passes the length check and is
                        // stored here.
                        if (passwordCompare1 == "")
                        {
                            passwordCompare1 = password;
                            password = "";
                            tbInfo.Text = "Choose pattern again";
                        }
                        else
                        {
                            // Second valid stroke; the block below compares it with the first.
                            passwordCompare2 = password;
                            password = "";
                        }

                        // Both strokes are filled only after the second one; after the first, this
                        // test fails and the tick just resets the grid.
                        if (passwordCompare1 != "" && passwordCompare2 != "")
                        {
                            if (passwordCompare1 == passwordCompare2)
                            {
                                // Put back into password so that Password returns the confirmed
                                // pattern once Closed is raised.
                                password = passwordCompare2;
                                passwordCompare1 = "";
                                passwordCompare2 = "";
                                close();
                            }
                            else
                            {
                                // A mismatch drops both strokes, so the user starts again from the
                                // first one.
                                passwordCompare1 = "";
                                passwordCompare2 = "";
                                password = "";
                                tbInfo.Text = "Choose pattern";
                                tbStatus.Text = "Pattern mismatch. Please try again";
                            }
                        }
                    }
                }

                // Once the overlay has closed the stroke is not reset, so Password keeps the
                // pattern; Layout() starts the next Show from an empty stroke.
                timer.Stop();
                // reset() sets finish to false; the next line sets it back to true so the next dot
                // is accepted.
                if (popup.IsOpen) reset();
                finish = true;
            }
            else timer.Stop();
        }
        /// <summary>
        /// The dialog's elements come from Layout() and are shown in a Popup, not built from the
        /// template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


        /// <summary>
        /// Holds the overlay; each Show replaces it and close() hides it.
        /// </summary>
        internal Popup popup { get; private set; }

        /// <summary>
        /// The app's frame, or null when there is no Application or its root is not a
        /// PhoneApplicationFrame; Show and close() use its Content as the current page.
        /// </summary>
        private static PhoneApplicationFrame RootVisual
        {
            get
            {
                return Application.Current == null ? null : Application.Current.RootVisual as PhoneApplicationFrame;
            }
        }
        public void Show()
        {
            // The page is read before any null check, so Show needs a running app whose root frame
            // is showing a PhoneApplicationPage.
            PhoneApplicationPage PhonePage = (PhoneApplicationPage)RootVisual.Content;

            // Set-pattern mode: Timer_Tick asks for the same pattern twice.
            comparePasswords = false;
            // A first stroke left by a set-pattern run closed with Back is dropped.
            passwordCompare1 = "";

            if (popup == null) popup = new Popup();

            if (popup != null && Application.Current.RootVisual != null)
            {
                SystemTray.IsVisible = false;
                // A new Popup is always created here, so the one made just above is dropped.
                // Calling Show again closes the visible popup and replaces it.
                popup.IsOpen = false;
                popup = new Popup();

                // Layout() clears the stroke and builds new dots, so no state from an earlier Show
                // is reused.
                popupGrid = Layout();

                this.tbInfo.Text = "Choose pattern";

                popupGrid.Height = PhonePage.ActualHeight + 50;
                popupGrid.Width = PhonePage.ActualWidth;

                popup.Child = popupGrid;
                popup.IsOpen = true;
            }

            if (RootVisual != null)
            {
                if (PhonePage.ApplicationBar != null)
                    if (PhonePage.ApplicationBar.IsVisible == true)
                        PhonePage.ApplicationBar.IsVisible = false;

                // Removed first so that showing the dialog again keeps one handler, which close()
                // removes.
                PhonePage.BackKeyPress -= new EventHandler<CancelEventArgs>(PatternLockDialog_BackKeyPress);
                PhonePage.BackKeyPress += new EventHandler<CancelEventArgs>(PatternLockDialog_BackKeyPress);
            }
        }
        /// <summary>
        /// Unlock mode: the dialog closes only when a stroke equals _givenPassword, and Back does
        /// not close it.
        /// </summary>
        public void Show(string _givenPassword)
        {
            this.GivenPassword = _givenPassword;
            comparePasswords = true;

            PhoneApplicationPage PhonePage = (PhoneApplicationPage)RootVisual.Content;

            if (popup == null) popup = new Popup();

            if (popup != null && Application.Current.RootVisual != null)
            {
                SystemTray.IsVisible = false;
                // As in Show(), any open overlay is closed and a new Popup takes its place.
                popup.IsOpen = false;
                popup = new Popup();

                popupGrid = Layout();

                this.tbInfo.Text = "Draw pattern to unlock";

                popupGrid.Height = PhonePage.ActualHeight + 50;
                popupGrid.Width = PhonePage.ActualWidth;

                popup.Child = popupGrid;
                popup.IsOpen = true;
            }

            if (RootVisual != null)
            {
                if (PhonePage.ApplicationBar != null)
                    if (PhonePage.ApplicationBar.IsVisible == true)
                        PhonePage.ApplicationBar.IsVisible = false;

                PhonePage.BackKeyPress -= new EventHandler<CancelEventArgs>(PatternLockDialog_BackKeyPress);
                PhonePage.BackKeyPress += new EventHandler<CancelEventArgs>(PatternLockDialog_BackKeyPress);
            }
        }

        private void PatternLockDialog_BackKeyPress(object sender, CancelEventArgs e)
        {
            // Back is always cancelled while the overlay is up. Only in set-pattern mode does it
            // close the dialog, so an unlock cannot be skipped, and it drops a stroke still being
            // drawn, so no pattern is set.
            e.Cancel = true;
            if (!comparePasswords)
            {
                password = "";
                close();
            }
        }
        /// <summary>
        /// Unhooks Back from the current page before hiding the popup, then raises Closed, so a
        /// Closed handler can read Password or show the dialog again.
        /// </summary>
        private void close()
        {
            (RootVisual.Content as PhoneApplicationPage).BackKeyPress -= new EventHandler<CancelEventArgs>(PatternLockDialog_BackKeyPress);

            popup.IsOpen = false;
            if (Closed != null) Closed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the tree: a gray host grid, then a two-row layout grid with a 250-pixel info
        /// panel on top and the matrix x matrix dot grid below. The elements are rebuilt, and the
        /// stroke cleared, on every Show.
        /// </summary>
        private Grid Layout()
        {
            password = "";
            previous = "";
            layout = new Grid();
            layoutBackground = new Grid();

            layoutBackground.Background = new SolidColorBrush(Colors.Gray);

            RowDefinition infoRow = new RowDefinition();
            infoRow.Height = new GridLength(250);


            RowDefinition contentRow = new RowDefinition();
            layout.RowDefinitions.Add(infoRow);
            layout.RowDefinitions.Add(contentRow);

            layout.Background = new SolidColorBrush(Colors.Gray);

            patternContent = new Grid();

            // Dot n, counted from 1, lives at index n - 1 in both arrays.
            allInnerBorders = new Border[matrix * matrix];
            allOuterBorders = new Border[matrix * matrix];

            // Rows and columns are star-sized, so the 480-pixel pattern height splits into rows of
            // 160 pixels for 3x3 or 120 for 4x4, each taller than its dot.
            for (int x = 0; x < matrix; x++)
            {
                patternContent.ColumnDefinitions.Add(new ColumnDefinition());
                patternContent.RowDefinitions.Add(new RowDefinition());
            }

            int position = 0;
            for (int i = 0; i < matrix; i++)
            {
                for (int j = 0; j < matrix; j++)
                {
                    // Tags run from 1 to matrix * matrix, row by row. On a 3x3 grid, row 1 and
                    // column 2 (counted from zero) is position 5, which gets tag 6.
                    allOuterBorders[position] = new Border() { CornerRadius = new CornerRadius(borderSize / 2), Height = borderSize, Width = borderSize, Tag = position + 1 };
                    allOuterBorders[position].SetValue(Grid.RowProperty, i);
                    allOuterBorders[position].SetValue(Grid.ColumnProperty, j);
                    allOuterBorders[position].Background = OuterBorderBackground;
                    allOuterBorders[position].BorderThickness = new Thickness(4);
                    allOuterBorders[position].BorderBrush = OuterBorderBrush;

                    // MouseEnter fires as the pointer moves onto a dot, so a pattern is drawn in
                    // one drag instead of by separate taps.
                    allOuterBorders[position].MouseEnter += new MouseEventHandler(border_MouseEnter);

                    // Inner dot: a 30-pixel circle that shows the touched state.
                    allInnerBorders[position] = new Border() { CornerRadius = new CornerRadius(15), Height = 30, Width = 30, Tag = position + 1 };
                    allInnerBorders[position].Background = InnerBorderBackground;
                    allInnerBorders[position].BorderThickness = new Thickness(2);
                    allInnerBorders[position].BorderBrush = InnerBorderBrush;
                    allInnerBorders[position].Margin = new Thickness(10);


                    allOuterBorders[position].Child = allInnerBorders[position];

                    patternContent.Children.Add(allOuterBorders[position]);

                    position++;
                }
            }

            infoPanel = new StackPanel() { Orientation = System.Windows.Controls.Orientation.Vertical };
            infoPanel.SetValue(Grid.RowProperty, 0);
            infoPanel.Background = new SolidColorBrush(Color.FromArgb(90, 0, 0, 0));

            tbAppTitle = new TextBlock()
            {
                Text = AppTitle,
                FontSize = 20,
                Margin = new Thickness(5, 10, 5, 20),
                Foreground = new SolidColorBrush(Colors.White)
            };
            tbInfo = new TextBlock()
            {
                Text = "",
                FontSize = 40,
                Margin = new Thickness(15),
                Foreground = new SolidColorBrush(Colors.White)
            };
            tbStatus = new TextBlock()
            {
                Text = "",
                FontSize = 30,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(15),
                TextWrapping = System.Windows.TextWrapping.Wrap,
                Foreground = new SolidColorBrush(Colors.Red)

            };

            infoPanel.Children.Add(tbAppTitle);
            infoPanel.Children.Add(tbInfo);
            infoPanel.Children.Add(tbStatus);

            patternContent.SetValue(Grid.RowProperty, 1);
            patternContent.Background = new SolidColorBrush(Colors.Transparent);
            patternContent.Height = 480;
            patternContent.ShowGridLines = false;


            // When an image was given, it replaces the gray background set above.
            if (BackgroundImage != null)
            {
                imageBrush = new ImageBrush();
                imageBrush.ImageSource = BackgroundImage;
                imageBrush.Stretch = Stretch.UniformToFill;
                layout.Background = imageBrush;
            }
            else
            {
                layout.Background = new SolidColorBrush(Colors.Gray);
            }

            layout.Children.Add(infoPanel);
            layout.Children.Add(patternContent);

            layoutBackground.Children.Add(layout);

            return layoutBackground;
        }

        /// <summary>
        /// Returns every dot to its untouched look and clears the stroke; Timer_Tick calls it only
        /// while the popup is open.
        /// </summary>
        private void reset()
        {
            int position = 0;
            for (int i = 0; i < matrix; i++)
            {
                for (int j = 0; j < matrix; j++)
                {
                    allOuterBorders[position].CornerRadius = new CornerRadius(borderSize / 2);
                    allOuterBorders[position].Height = borderSize;
                    allOuterBorders[position].Width = borderSize;
                    allOuterBorders[position].Tag = position + 1;
                    allOuterBorders[position].SetValue(Grid.RowProperty, i);
                    allOuterBorders[position].SetValue(Grid.ColumnProperty, j);
                    allOuterBorders[position].Background = OuterBorderBackground;
                    allOuterBorders[position].BorderThickness = new Thickness(4);
                    allOuterBorders[position].BorderBrush = OuterBorderBrush;

                    // Removed first so that each dot keeps the one handler that Layout() added.
                    allOuterBorders[position].MouseEnter -= new MouseEventHandler(border_MouseEnter);
                    allOuterBorders[position].MouseEnter += new MouseEventHandler(border_MouseEnter);

                    allInnerBorders[position].CornerRadius = new CornerRadius(15);
                    allInnerBorders[position].Height = 30;
                    allInnerBorders[position].Width = 30;
                    allInnerBorders[position].Tag = position + 1;
                    allInnerBorders[position].Background = InnerBorderBackground;
                    allInnerBorders[position].BorderThickness = new Thickness(2);
                    allInnerBorders[position].BorderBrush = InnerBorderBrush;
                    allInnerBorders[position].Margin = new Thickness(10);

                    position++;
                }
            }

            password = "";
            previous = "";
            // Left false here; Timer_Tick sets it back to true right after calling reset().
            finish = false;
        }

        /// <summary>
        /// Handles each dot the finger passes over: it adds the dot to the stroke if the dot is
        /// new, paints it as touched and arms the timer.
        /// </summary>
        private void border_MouseEnter(object sender, MouseEventArgs e)
        {
            // Any dot entered clears the last error message, even when the dot itself is ignored.
            this.tbStatus.Text = "";
            if (finish)
            {
                Border border = (Border)sender;
                check = true;
                // Comparing with previous stops a repeat of the dot that was just added.
                if (previous != border.Tag.ToString())
                {
                    // Checking with a '-' on both sides keeps "1-" from matching inside "11-" on a
                    // 4x4 grid. Each dot can appear only once in a pattern.
                    if (!("-" + password).Contains("-" + border.Tag.ToString() + "-"))
                    {
                        previous = border.Tag.ToString();
                        password += previous + "-";
                    }
                }
                // Tag minus one is the array index of this dot's inner circle. A dot already in
                // the stroke is painted again and still rearms the timer.
                allInnerBorders[int.Parse(border.Tag.ToString()) - 1].Background = InnerBorderBackgroundClicked;
                allInnerBorders[int.Parse(border.Tag.ToString()) - 1].BorderBrush = InnerBorderBrushClicked;
                border.Background = OuterBorderBackgroundClicked;
                border.BorderBrush = OuterBorderBrushClicked;

                finish = true;
                // check ends false, so the next tick judges the stroke; finish stays true for the
                // next dot.
                check = false;
                // Arms the one-second tick that judges the stroke in Timer_Tick.
                timer.Start();
            }
            else
            {
                // A dot that arrives while finish is false is neither added nor painted, but the
                // dot after it is handled.
                finish = true;
            }
        }
    }

    /// <summary>
    /// Grid size passed to the constructor; any value other than Four is treated as Three.
    /// </summary>
    public enum PatternLockMatrix
    {
        Three,
        Four
    }
}
