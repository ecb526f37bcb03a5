using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms; // needed for calling help

namespace Sollavo.Taxes
{
    /// <summary>
    /// Launches context sensitive help when the user presses F1. HelpNamespace must be set or inherited.
    /// Without a HelpKeyword the help opens at its index.
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// Both properties inherit down the element tree, so setting them on a window covers all of
        /// its descendants.
        /// </summary>
        public static readonly DependencyProperty HelpNamespaceProperty;
        public static readonly DependencyProperty HelpKeywordProperty;

        public static string GetHelpNamespace(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpNamespaceProperty);
        }

        public static void SetHelpNamespace(DependencyObject obj, string value)
        {
            obj.SetValue(HelpNamespaceProperty, value);
        }


        public static string GetHelpKeyword(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpKeywordProperty);
        }

        public static void SetHelpKeyword(DependencyObject obj, string value)
        {
            obj.SetValue(HelpKeywordProperty, value);
        }

        /// <summary>
        /// Registration happens in the static constructor, so F1 handling is only active once the
        /// Help class has been touched, for example by XAML using these attached properties.
        /// </summary>
        static Help()
        {
            HelpNamespaceProperty = DependencyProperty.RegisterAttached("HelpNamespace", typeof(string), typeof(Help), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits));
            HelpKeywordProperty = DependencyProperty.RegisterAttached("HelpKeyword", typeof(string), typeof(Help), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits));

            //Intercept user pressing F1
            CommandManager.RegisterClassInputBinding(typeof(UIElement), new KeyBinding(ApplicationCommands.Help, Key.F1, ModifierKeys.None));

            //Bind the F1 command to execute the Help Executed method
            CommandManager.RegisterClassCommandBinding(typeof(UIElement), new CommandBinding(ApplicationCommands.Help, new ExecutedRoutedEventHandler(HelpExecuted), new CanExecuteRoutedEventHandler(HelpCanExecute)));

            // Copy HelpNamespace to newly shown Window
            EventManager.RegisterClassHandler(typeof(Window), Window.LoadedEvent, new RoutedEventHandler(WindowLoaded));
        }

        /// <summary>
        /// Owned windows are not in the owner's visual tree, so the inherited namespace would not
        /// reach them. The namespace is copied over here, but only when the window has none of its
        /// own.
        /// </summary>
        static void WindowLoaded(Object sender, RoutedEventArgs e)
        {
            Window window = e.Source as Window;
            // This assumes the source is a Window; for any other source the cast gives null and
            // accessing Owner throws.
            if (window.Owner != null && string.IsNullOrEmpty(GetHelpNamespace(window)))
            {
                string helpNamespace = GetHelpNamespace(window.Owner);
                if (!string.IsNullOrEmpty(helpNamespace))
                {
                    SetHelpNamespace(window, helpNamespace);
                }
            }
        }

        /// <summary>
        /// F1 is disabled when no help namespace resolves. The event is always marked handled, so
        /// outer handlers never see it.
        /// </summary>
        static void HelpCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            string nameSpace = GetHelpNamespace(e.OriginalSource as DependencyObject);
            e.CanExecute = !string.IsNullOrEmpty(nameSpace);
            e.Handled = true;
        }

        static void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DependencyObject target = e.OriginalSource as DependencyObject;

            // Get HelpNamespace property from nearest ancestor / self with property explicitly set
            string nameSpace = GetHelpNamespace(target);
            // A string passed as the command parameter takes precedence over the attached keyword.
            string keyword = e.Parameter as string ?? GetHelpKeyword(target);

            if (string.IsNullOrEmpty(keyword))
            {
                // Default to Index if not keyword is specified
                e.Handled = true;
                // Passing a null parent means the help window has no owning control.
                global::System.Windows.Forms.Help.ShowHelp(null, nameSpace, HelpNavigator.Index);
            }
            else
            {
                // Otherwise use the specified keyword
                e.Handled = true;
                global::System.Windows.Forms.Help.ShowHelp(null, nameSpace, HelpNavigator.Topic, keyword);
            }
        }
    }
}
