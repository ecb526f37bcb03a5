/*
 * Persists each window's bounds and state when its attached Save property is set to true. Setting
 * Save creates a WindowSettings object tied to that window, and the window's event subscriptions
 * keep it alive. On Initialized, stored settings keyed by the window's type name are applied, with
 * the window moved onto the owner's area if it would lie outside it. Moving or resizing an active
 * window switches it to manual placement, and on Closing the bounds and state are stored again.
 * One repository, resolved lazily through the service locator with an empty fallback, is shared by
 * all windows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using CommonServiceLocator;
using Gibraltar.Agent;
using System.Windows.Interop;
using IWindowApplicationSettingsRepository = Sollavo.UI.Wpf.UI.IWindowSettingsRepository;
using System.Reactive;
using Sollavo.Core;

namespace Sollavo.UI.Wpf.UI
{
    /// <summary>
    /// A WindowSetting instance that saves window location and state.
    /// </summary>
    [Serializable]
    public class WindowApplicationSettings
    {
        /// <summary>
        /// Normal-state bounds. Rect.Empty means no position is stored, and the window is centered
        /// instead.
        /// </summary>
        public Rect Location { get; set; }

        public WindowState WindowState { get; set; }
    }

    public class WindowSettings
    {
        /// <summary>
        /// Registered without a default value, so it starts false. Only a change to true does
        /// anything; setting it back to false detaches nothing.
        /// </summary>
        public static readonly DependencyProperty SaveProperty =
        DependencyProperty.RegisterAttached("Save", typeof(bool), typeof(WindowSettings), new FrameworkPropertyMetadata(OnSaveInvalidated));

        private readonly Window _window;
        // settingsrepo is lazily instantiated the first time settingsrepository is invoked
        private static IWindowSettingsRepository _settingsRepository;
        // settings for the instance window - lazily instaiated by defining settingRepository on the first instaniation of _window
        private Optional<WindowApplicationSettings> _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowSettings"/> class.
        /// </summary>
        /// <param name="window"></param>
        ///   A <see cref="Window"/> to attach the dialog to.
        public WindowSettings(Window window)
        {
            _window = window;
        }

        public static void SetSave(DependencyObject dependencyObject, bool enabled)
        {
            dependencyObject.SetValue(SaveProperty, enabled);
        }

        /// <summary>
        /// Each switch to true attaches a further WindowSettings instance. The property must be set
        /// before the window raises Initialized, for example in its XAML, or nothing is loaded.
        /// </summary>
        private static void OnSaveInvalidated(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var window = dependencyObject as Window;

            if (window == null || !(bool)e.NewValue)
            {
                return;
            }

            var settings = new WindowSettings(window);
            settings.Attach();
        }

        private void LoadWindowState()
        {
            // The key is the runtime type's full name, so all windows of one class share one
            // stored entry. If nothing is stored, the window keeps its own startup location and
            // state.
            _settings = SettingsRepository.Get(_window.GetType().FullName);

            if (!_settings.HasValue)
                return;

            if (_settings.Value.Location != Rect.Empty)
            {
                _window.Left = _settings.Value.Location.Left;
                _window.Top = _settings.Value.Location.Top;
                _window.Width = _settings.Value.Location.Width;
                _window.Height = _settings.Value.Location.Height;
                if (_window.Owner != null)
                {
                    Rect frame = Rect.Empty;
                    // A normal owner offers its restore bounds, and a maximized owner offers its
                    // monitor's working area. For a minimized owner, frame stays empty and no
                    // repositioning happens.
                    if (_window.Owner.WindowState == WindowState.Normal)
                        frame = new Rect(_window.Owner.RestoreBounds.Left, _window.Owner.RestoreBounds.Top,
                                         _window.Owner.RestoreBounds.Width, _window.Owner.RestoreBounds.Height);
                    else if (_window.Owner.WindowState == WindowState.Maximized)
                    {
                        var workingArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(_window.Owner).Handle).WorkingArea;
                        frame = new Rect(workingArea.Left, workingArea.Top, workingArea.Width, workingArea.Height);
                    }
                    if (!frame.IsEmpty)
                        RepositionWindow(frame);
                }
            }
            else _window.WindowStartupLocation = _window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            // A stored Minimized state reopens as Maximized, so the window never starts hidden;
            // Normal and Maximized are restored as stored.
            _window.WindowState = _settings.Value.WindowState == WindowState.Minimized ? WindowState.Maximized : _settings.Value.WindowState;
        }

        private void SaveWindowState()
        {
            // Windows still set to CenterOwner are not saved. Any move or resize while the window
            // is active switches it to Manual, which enables saving.
            if (_window.WindowStartupLocation == WindowStartupLocation.CenterOwner) return;

            var s = _settings.HasValue ? _settings.Value : new WindowApplicationSettings();
            s.Location = _window.RestoreBounds; //Store all location data as if we are never in maximized mode
            s.WindowState = _window.WindowState;
            SettingsRepository.Set(_window.GetType().FullName, s);
        }

        /// <summary>
        /// Keeps the restored size and moves only the top-left corner. Example: with owner frame
        /// (0,0,1920,1080) and restored window (2500,100,800,600), there is no overlap, so the
        /// window moves to (0,0).
        /// </summary>
        private void RepositionWindow(Rect owner)
        {
            var window = new Rect(_window.Left, _window.Top, _window.Width, _window.Height);
            Rect intersection = GetIntersection(owner, window);

            //avoid having the app "jump" to a random location if the screen has become smaller
            //only set to the top-left corner of the owner (and not the specific monitor position where it was last placed for the window) 
            if (intersection == Rect.Empty)
            {
                _window.Left = owner.Left;
                _window.Top = owner.Top;
            }
        }

        /// <summary>
        /// Intersects a copy of the frame with the window bounds. Any exception is logged and
        /// returns Rect.Empty, which RepositionWindow treats as no overlap.
        /// </summary>
        Rect GetIntersection(Rect screen, Rect win)
        {
            try
            {
                var intersection = new Rect(screen.X, screen.Y, screen.Width, screen.Height);
                intersection.Intersect(win);
                return intersection;
            }
            catch (Exception ex)
            {
                Log.Error(ex, GetType().Namespace, "Error placing window",
                          "Failed to place window ({0}, {1}) - ({2}, {3}) on screen ({4}, {5}) - ({6}, {7})", win.X, win.Y, win.Width, win.Height,
                          screen.X, screen.Y, screen.Width, screen.Height);
                return Rect.Empty;
            }
        }

        /// <summary>
        /// Initialized fires before Loaded, so stored bounds are applied before the window is first
        /// shown.
        /// </summary>
        private void Attach()
        {
            if (_window == null)
                return;

            _window.Closing += Window_Closing;
            _window.Initialized += Window_Initialized;
            _window.Loaded += Window_Loaded;
            _window.LocationChanged += Window_LocationChanged;
            _window.SizeChanged += Window_SizeChanged;
        }

        /// <summary>
        /// Applies Maximized again after the window has loaded; other stored states stay as
        /// LoadWindowState set them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_settings.HasValue && _settings.Value.WindowState == WindowState.Maximized)
            {
                _window.WindowState = _settings.Value.WindowState;
            }
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            LoadWindowState();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveWindowState();
        }

        private void Window_LocationChanged(object sender, System.EventArgs e)
        {
            // Only changes made while the window is active count, so moves during loading before
            // activation do not enable saving.
            if (_window.IsActive)
            {
                _window.WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_window.IsActive)
            {
                _window.WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }

        [Browsable(false)]
        public static IWindowSettingsRepository SettingsRepository
        {
            // Resolves the repository through ServiceLocator.Current. A null locator and three
            // listed exception types are logged as warnings, and the finally block falls back to
            // EmptyWindowSettingsRepository. Other exceptions still propagate, but later calls
            // return the cached fallback.
            get
            {
                if (_settingsRepository != null)
                {
                    return _settingsRepository;
                }
                try
                {
                    var serviceLocator = ServiceLocator.Current;
                    if (serviceLocator == null)
                    {
                    Log.Warning(typeof(WindowSettings).Namespace, "Creating IWindowApplicationSettings ",
                                "Null ServiceLocator.Current.");
                    }
                    else
                    {
                        // The alias names the same IWindowSettingsRepository interface.
                        _settingsRepository = serviceLocator.GetInstance<IWindowApplicationSettingsRepository>();
                    }
                }
                catch (NullReferenceException ex)
                {
                    Log.Warning(ex, typeof(WindowSettings).Namespace, "Creating IWindowApplicationSettings ",
                                "Null reference exception when accessing ServiceLocator.Current.");
                }
                catch (InvalidOperationException ex)
                {
                    Log.Warning(ex, typeof(WindowSettings).Namespace, "Creating IWindowApplicationSettings ",
                                "Invalid operation exception when accessing ServiceLocator.Current.");
                }
                catch (ActivationException ex)
                {
                    Log.Warning(ex, typeof(WindowSettings).Namespace, "Creating IWindowApplicationSettings ",
                                "Activation exception when accessing ServiceLocator.Current.");
                }
                finally
                {
                    if (_settingsRepository == null)
                    {
                        _settingsRepository = new EmptyWindowSettingsRepository();
                    }
                }
                return _settingsRepository;
            }
        }
    }
}
