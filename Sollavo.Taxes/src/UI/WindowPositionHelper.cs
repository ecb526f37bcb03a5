/*
 * Keeps WPF windows on screen. A window counts as visible only when its rectangle lies wholly
 * inside one screen rectangle from the injected IScreenProvider. Otherwise the screen with the
 * largest overlap is chosen, or the provider's primary screen when there is none, and the window
 * is moved onto it. Window geometry is rounded to an integer Rectangle, with fallbacks for NaN
 * values. Static helpers work on the primary screen's working area, and user32 imports are
 * declared for restoring windows.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Taxes.UI
{
    [Export]
    public class WindowPositionHelper
    {
        #region members

        /// <summary>
        /// Used for a NaN Left, Top or Height. A NaN Width falls back to 300 instead.
        /// </summary>
        public const int DefaultWindowPositionGuess = 100;
        private readonly IScreenProvider _provider;

        #endregion members

        #region constructors

        [ImportingConstructor]
        public WindowPositionHelper(IScreenProvider provider)
        {
            this._provider = provider;
        }

        #endregion constructors

        #region methods

        public void EnsureWindowIsVisible(Window window)
        {
            if (!this.IsVisible(window))
            {
                this.RepositionWindow(this.GetBestMatch(window), window);
            }
        }

        public void EnsureAllWindowsAreVisible()
        {
            // Copies the application's window collection into a list before moving windows one by
            // one.
            System.Windows.Application.Current.Windows.Cast<Window>().ToList().ForEach(this.EnsureWindowIsVisible);
        }

        public static Rectangle GetPrimaryScreen()
        {
            var primary = Screen.PrimaryScreen;

            var screen = new Rectangle(
                primary.WorkingArea.Left,
                primary.WorkingArea.Top,
                primary.WorkingArea.Width,
                primary.WorkingArea.Height);

            return screen;
        }

        public static void ForceWindowToPrimaryScreenCenter(Window window)
        {
            var primaryScreen = GetPrimaryScreen();

            // Centers using only the primary working area's width and height.
            window.Top = primaryScreen.Height / 2 - (window.Height / 2);
            window.Left = primaryScreen.Width / 2 - (window.Width / 2);
        }

        public bool IsWindowVisible(Window window)
        {
            return this.IsVisible(window);
        }

        #region visibility detection

        /// <summary>
        /// A window split across two adjacent screens counts as not visible, because no single
        /// screen contains the whole rectangle.
        /// </summary>
        private bool IsVisible(Window window)
        {
            var rect = this.GetRectangle(window);

            return this._provider.GetAll().ToList().Any(
                s => s.Contains(rect));
        }

        #endregion visibility detection

        #region reposition best position

        /// <summary>
        /// When the window overlaps the screen, it is shifted by the part that sticks out. Example:
        /// screen X 0..1920 and window Left 1800, Width 300 give an intersection at 1800 with width
        /// 120; its Left differs from the screen's, so diffX = 120 - 300 = -180 and Left becomes
        /// 1620. With Left -100 the intersection starts at 0, so diffX = 300 - 200 = 100 and Left
        /// becomes 0.
        /// </summary>
        private void RepositionWindow(Rectangle screen, Window window)
        {
            var rect = this.GetRectangle(window);

            var intersection = this.GetIntersection(screen, rect);

            if (intersection != Rectangle.Empty)
            {
                var diffX = intersection.Left == screen.Left ?
                            rect.Width - intersection.Width :
                            intersection.Width - rect.Width;

                var diffY = intersection.Top == screen.Top ?
                            rect.Height - intersection.Height :
                            intersection.Height - rect.Height;

                window.Top += diffY;
                window.Left += diffX;
            }
            else
            {
                //place window in corner we left/topmost screen, bottom/right window starts -> place in bottom/right
                var left = rect.Left <= screen.Left ? screen.Left : screen.Right - rect.Width;
                // Example: a window below a screen whose Bottom is 1080, with Height 100, gets Top
                // 980.
                var top = rect.Top <= screen.Top ? screen.Top : screen.Bottom - rect.Height;

                window.Top = top;
                window.Left = left;
            }
        }

        #endregion reposition best position

        #region screen selection

        private Rectangle GetBestMatch(Window window)
        {
            var screens = this._provider.GetAll().ToList();

            //common cases
            if (screens.Count == 1)
            {
                // With one screen, it is returned without checking any overlap.
                return screens.First();
            }

            var rect = this.GetRectangle(window);

            //determine screen with greatest intersection
            var best = screens.Where(s => s.IntersectsWith(rect))
                              .Select(r => new { rect = r, area = this.GetArea(this.GetIntersection(r, rect)) })
                              .OrderByDescending(x => x.area)
                              .Select(x => x.rect)
                              .FirstOrDefault();

            // FirstOrDefault yields the default Rectangle, which equals Rectangle.Empty, when no
            // screen intersects.
            if (best != Rectangle.Empty)
            {
                return best;
            }

            //did not intersect any screen, just go with the primary
            return this._provider.GetPrimary();
        }

        #endregion screen selection

        #region calculations

        #region helper methods

        /// <summary>
        /// Intersect changes the rectangle it is called on, and it becomes Rectangle.Empty when
        /// there is no overlap.
        /// </summary>
        private Rectangle GetIntersection(Rectangle screen, Rectangle window)
        {
            var intersection = new Rectangle(screen.X, screen.Y, screen.Width, screen.Height);

            intersection.Intersect(window);

            return intersection;
        }

        private double GetArea(Rectangle rectangle)
        {
            return rectangle.Width * rectangle.Height;
        }

        private Rectangle GetRectangle(Window window)
        {
            // Unset WPF sizes and positions are NaN and get replaced by the fallback. Other values
            // are rounded by Convert.ToInt32.
            Func<double, int, int> calc = (d, i) => double.IsNaN(d) ? i : Convert.ToInt32(d);

            var rect = new Rectangle(calc(window.Left, DefaultWindowPositionGuess), calc(window.Top, DefaultWindowPositionGuess), Convert.ToInt32(calc(window.Width, 300)), Convert.ToInt32(calc(window.Height, DefaultWindowPositionGuess)));

            return rect;
        }

        #endregion helper methods

        #endregion calculations

        #region pinvoke methods for unminimizing windows

        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Values passed as ShowWindow's nCmdShow argument.
        /// </summary>
        public const int SW_SHOW = 5;
        public const int SW_MINIMIZE = 6;
        public const int SW_RESTORE = 9;

        #endregion pinvoke methods for unminimizing windows

        #endregion methods
    }
}
