/*
 * Shows a JumpToViewModel as a dialog that closes with a true result as soon as the view model
 * reports a selected target.
 */
using Sollavo.UI.Wpf.UI;
using System.Windows.Controls;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// Interaction logic for JumpToDialog.xaml
    /// </summary>
    public partial class JumpToDialog : StandardDialog
    {
        public JumpToDialog(JumpToViewModel vm) : base(vm)
        {
            InitializeComponent();
            vm.TargetSelected += (s, e) =>
            {
                this.DialogResult = true;
                this.Close();
            };

            // The JumpTo variant has no value column, so it is removed from the list's grid view.
            if (vm.Type == "JumpTo")
            {
                if (listView1.View is GridView view)
                {
                    view.Columns.Remove(valueColumn);
                }
            }
        }

        public new JumpToViewModel ViewModel
        {
            get { return base.ViewModel as JumpToViewModel; }
        }

    }
}
