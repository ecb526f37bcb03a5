/*
 * Code-behind for the change-printer dialog: it binds the view model, closes itself when the view
 * model raises CloseRequest, and drops the binding once unloaded.
 */
using System.Windows;

using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.Runtime.Printing.UI
{
    public partial class ChangePrinterDialog : StandardDialog
    {
        public ChangePrinterDialog(ChangePrinterViewModel model)
        {
            DataContext = model;
            InitializeComponent();
            model.CloseRequest += (s, e) => Close();
            // Clearing DataContext on unload detaches the XAML bindings from the view model once
            // the dialog is gone.
            Unloaded += (s, e) => DataContext = null;
        }
    }
}
