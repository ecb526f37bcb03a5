/*
 * Adds page zoom to the tax manager through Enlarge/Reduce Page menu items, Ctrl with plus or
 * minus, Ctrl with the mouse wheel, and a slider with a percentage readout in the sheet bar. The
 * view's Zoom property holds a factor where 1.0 means 100%, while the settings MinZoom, MaxZoom
 * and ZoomIncrement are in percent, so every comparison divides them by 100. The keys and the
 * wheel go through the two commands, so the same clamping and enabled checks apply to both. A
 * PropertyChanged subscription on the view keeps the wheel hook attached to the current sheet
 * control and refreshes the commands when Zoom changes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.TaxManager.Properties;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Controls.LorviLin;
using System.Reactive.Disposables;
using System.Reactive.Linq;
namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions {

    [Export("TaxManager", typeof (IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ZoomPlugin : IPlugin {
        /// <summary>
        /// Resolved once in Initialize. Both commands, the bindings and the wheel hook read Zoom
        /// and SheetControl from it.
        /// </summary>
        private TaxManagerView _view;
        private DelegateCommand<string> _zoomInCommand;
        private DelegateCommand<string> _zoomOutCommand;
        /// <summary>
        /// Detaches the wheel handler from the sheet control it was attached to. It is null while
        /// no control is hooked.
        /// </summary>
        private IDisposable _previewMouseWheelSubscription;

        public IDisposable Initialize(IPluginHost host) {
            _view = host.Resolve<TaxManagerView>();
            _zoomInCommand = new DelegateCommand<string>(ZoomInExecute,
                                                              ZoomInCanExecute);
            _zoomOutCommand = new DelegateCommand<string>(ZoomOutExecute,
                                                              ZoomOutCanExecute);
            host.AddMenuItem(new PluginCommand {
                Caption = "E_nlarge Page",
                Command = _zoomInCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+(+)"
            },
                             1,
                             "TopMenu",
                             "_Tools",
                             "Page",
                             "E_nlarge Page");
            host.AddMenuItem(new PluginCommand {
                Caption = "_Reduce Page",
                Command = _zoomOutCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+(-)"
            },
                             2,
                             "TopMenu",
                             "_Tools",
                             "Page",
                             "_Reduce Page");
            // Key.Add and Key.OemPlus cover the numeric keypad and the main keyboard. The two
            // zoom-out bindings below do the same for minus.
            host.AddKeyBinding(new PluginCommand {
                Command = _zoomInCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.Add, ModifierKeys.Control)
            });

            host.AddKeyBinding(new PluginCommand {
                Command = _zoomInCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.OemPlus, ModifierKeys.Control)
            });

            host.AddKeyBinding(new PluginCommand {
                Command = _zoomOutCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.Subtract, ModifierKeys.Control)
            });

            host.AddKeyBinding(new PluginCommand {
                Command = _zoomOutCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.OemMinus, ModifierKeys.Control)
            });

            var panel = new StackPanel { Orientation = Orientation.Horizontal };

            panel.Children.Add(new TextBlock {
                Text = "Zoom",
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(3)
            });

            // The slider works in percent, so its range is MinZoom to MaxZoom exactly as stored in
            // settings, and its Middle of 100 matches a Zoom of 1.0.
            var slider = new AsymmetricSlider {
                Width = 100,
                Height = 23,
                Minimum = Settings.Default.MinZoom,
                Maximum = Settings.Default.MaxZoom,
                Middle = 100,
                VerticalAlignment = VerticalAlignment.Center
            };
            panel.Children.Add(slider);
            // Two-way through ZoomConverter: a Zoom of 1.25 shows as 125 on the slider, and
            // dragging the slider to 80 writes 0.8 back to the view.
            slider.SetBinding(AsymmetricSlider.ValueProperty, new Binding("Zoom") {
                Source = _view,
                Converter = new ZoomConverter(),
                Mode = BindingMode.TwoWay
            });

            var percentageTextBlock = new TextBlock {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(3)
            };
            panel.Children.Add(percentageTextBlock);
            // One-way readout; for example, a Zoom of 1.2 shows "120%".
            percentageTextBlock.SetBinding(TextBlock.TextProperty, new Binding("Zoom") {
                Source = _view,
                Converter = new ZoomToPercentageConverter()
            });
            host.AddUiElement("SheetBarPlugins",
                              panel);
            // Hooks the control present now. Later replacements are handled by the subscription
            // below.
            SubscribePreviewMouseWheel();
            var sheetControlSubscription = Observable.FromEventPattern<PropertyChangedEventArgs>(_view, "PropertyChanged")
                .Select(pattern => pattern.EventArgs)
                .Subscribe(e => {
                    // When the sheet control changes, the handler is taken off the previous
                    // control before it is attached to the new one, so only one control stays
                    // hooked.
                    if (e.PropertyName.Equals("SheetControl")) {
                        UnsubscribePreviewMouseWheel();
                        SubscribePreviewMouseWheel();
                    } else if (e.PropertyName.Equals("Zoom")) {
                        // The commands' enabled state depends on Zoom and is not tied to WPF's
                        // requery, so it is refreshed here on every Zoom change.
                        _zoomInCommand.RaiseCanExecuteChanged();
                        _zoomOutCommand.RaiseCanExecuteChanged();
                    }
                });

            // Disposing stops listening to the view and detaches the wheel handler from whichever
            // control is hooked at that moment.
            return new CompositeDisposable(
                sheetControlSubscription,
                Disposable.Create(UnsubscribePreviewMouseWheel)
                );
        }

        private void ZoomInExecute(string source) {
            using(new MenuUsageMetric("{0} - Enlarge Page".FormatWith(source ?? "Unspecified"), "Tax Manager")) {
                // Steps by ZoomIncrement percent and clamps at the maximum. With an increment of
                // 10 and MaxZoom 200, a Zoom of 1.95 becomes 2.0 rather than 2.05.
                _view.Zoom = Math.Min(_view.Zoom + Settings.Default.ZoomIncrement/100d, Settings.Default.MaxZoom/100d);
            }
        }

        private bool ZoomInCanExecute(string source) {
            // Enabled only while Zoom is more than one percent below the maximum. A value just
            // under the cap, such as 1.999 with MaxZoom 200, gives 2.009, which is not below 2.0,
            // so it counts as already at the limit.
            return _view.SheetControl != null && _view.Zoom + 0.01 < Settings.Default.MaxZoom/100d;
        }

        private void ZoomOutExecute(string source) {
            using(new MenuUsageMetric("{0} - Reduce Page".FormatWith(source ?? "Unspecified"), "Tax Manager")) {
                // Mirror of zoom in: with an increment of 10 and MinZoom 50, a Zoom of 0.55
                // becomes 0.5 rather than 0.45.
                _view.Zoom = Math.Max(_view.Zoom - Settings.Default.ZoomIncrement/100d, Settings.Default.MinZoom/100d);
            }
        }

        private bool ZoomOutCanExecute(string source) {
            // Uses the same one-percent margin at the lower bound. Both commands stay disabled
            // while there is no sheet control.
            return _view.SheetControl != null && _view.Zoom - 0.01 > Settings.Default.MinZoom/100d;
        }

        /// <summary>
        /// Maps the factor to the slider's percent scale and back. Both directions cast to double,
        /// so the bound values must be doubles.
        /// </summary>
        private class ZoomConverter : IValueConverter {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
                return (double) value*100d;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
                return (double) value/100d;
            }
        }

        private class ZoomToPercentageConverter : IValueConverter {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
                return ((double) value*100d).ToString("0") + "%";
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
                // Binding.DoNothing leaves the source untouched, so the readout never writes back
                // to Zoom.
                return Binding.DoNothing;
            }
        }
        /// <summary>
        /// Does nothing when the view has no sheet control, which leaves the field as it was.
        /// </summary>
        private void SubscribePreviewMouseWheel() {
            if (_view.SheetControl != null) {
                var sheetControl = _view.SheetControl;
                sheetControl.PreviewMouseWheel += SheetControlOnPreviewMouseWheel;
                // The removal lambda detaches from the control that was subscribed here, not
                // whatever _view.SheetControl holds when disposed.
                _previewMouseWheelSubscription =
                Disposable.Create(() => sheetControl.PreviewMouseWheel -= SheetControlOnPreviewMouseWheel);
            }
        }

        /// <summary>
        /// Clears the field after disposing it, so repeated calls, from the PropertyChanged handler
        /// and from the final disposal, dispose the hook only once.
        /// </summary>
        private void UnsubscribePreviewMouseWheel() {
            if (_previewMouseWheelSubscription != null) {
                _previewMouseWheelSubscription.Dispose();
                _previewMouseWheelSubscription = null;
            }
        }

        private void SheetControlOnPreviewMouseWheel(object sender, MouseWheelEventArgs e) {
            // Acts only while either Ctrl key is held. Plain wheel input passes through untouched.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
                // A negative delta zooms out and a positive delta zooms in; a zero delta changes
                // nothing. Each step goes through CanExecute, so the wheel respects the same
                // limits as the menu and keys.
                if (e.Delta < 0) {
                    if (_zoomOutCommand.CanExecute("MouseWheel")) _zoomOutCommand.Execute("MouseWheel");
                } else if (e.Delta > 0) {
                    if (_zoomInCommand.CanExecute("MouseWheel")) _zoomInCommand.Execute("MouseWheel");
                }
                // Marked handled whenever Ctrl is down, even at a limit or with a zero delta, so
                // the sheet does not also act on the Ctrl+wheel input.
                e.Handled = true;
            }
        }
    }
}
