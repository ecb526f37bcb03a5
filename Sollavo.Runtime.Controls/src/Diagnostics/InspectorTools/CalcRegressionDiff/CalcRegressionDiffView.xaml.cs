/*
 * Code-behind for the regression diff view that sets the view model as DataContext and answers its
 * request for a regression formset file with an open-file dialog. It also attaches an expand
 * behavior to the grouped report list once that list has loaded.
 */
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using Microsoft.Win32;
    using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView;
    using Sollavo.Runtime.Windows;

    /// <summary>
    /// Interaction logic for CalcRegressionDiffView.xaml
    /// </summary>
    public partial class CalcRegressionDiffView : UserControl
    {
        public CalcRegressionDiffView(CalcRegressionDiffViewModel vm)
        {
            this.DataContext = vm;
            
            // The handler answers through args: Cancel is set when the user dismisses the dialog,
            // and Item carries the chosen path.
            vm.LoadRegressionFormset += (sender, args) =>
            {
                var loadDialog = new OpenFileDialog
                {
                    Filter = "Regression Formset (*.crz)|*.crz",
                    Multiselect = false
                };

                string fileName;

                // ShowDialog returns a nullable bool, so comparing with true treats both false and
                // null as a cancel.
                if (loadDialog.ShowDialog() != true)
                {
                    args.Cancel = true;
                    return;
                }

                fileName = loadDialog.FileName;
                // A chosen path that doesn't exist returns without setting either Cancel or Item,
                // unlike a dismissed dialog.
                if (!System.IO.File.Exists(fileName))
                {
                    return;
                }

                args.Item = fileName;
            };

            this.InitializeComponent();
        }

        /// <summary>
        /// Holds the keyboard and double-click expand behavior of the grouped report's list.
        /// </summary>
        private static readonly DependencyProperty ExpandableItemBehaviorProperty =
            DependencyProperty.RegisterAttached("ExpandableItemBehavior", typeof(ExpandableGridItemBehavior),
                typeof(CalcRegressionDiffView),
                new PropertyMetadata(null, (d, e) => Behavior.UpdateBehavior(d, e.Property,
                    (ExpandableGridItemBehavior)e.OldValue, (ExpandableGridItemBehavior)e.NewValue)));

        private void GroupedList_OnLoaded(object sender, RoutedEventArgs e)
        {
            var list = (Selector)sender;
            // Loaded can fire more than once for the same list, so a behavior is created only when
            // none is stored yet.
            if (Behavior.GetBehavior<ExpandableGridItemBehavior>(list, ExpandableItemBehaviorProperty) == null)
                Behavior.SetBehavior(list, ExpandableItemBehaviorProperty, new ExpandableGridItemBehavior());
        }
    }
}
