/*
 * A combo box that attaches itself to whatever RichEditViewModel becomes its DataContext. It
 * detaches the previous view model first. It then hands the new one its key handler, and for
 * combo-box editors also its commit callback. It subscribes to value refreshes and loads the items
 * and text. Text edits mark the sheet as edited, except while a context swap is setting Text.
 * CalculatedWidth is reported as changed on context and size changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Sollavo.Runtime.UI.Views.Interactivity;

namespace Sollavo.Runtime.UI.Views.Controls
{
    public class RichEditComboBox 
        : ComboBoxWithUiHandler<RichEditViewModel>, INotifyPropertyChanged
    {
        public RichEditComboBox()
        {
            DataContextChanged += (s, e) =>
            {
                // Keeps the Text assignment below, which comes from the view model, from marking
                // the sheet as edited.
                _changingContext = true;
                
                var old = e.OldValue as RichEditViewModel;
                var richEdit = ViewModel;
                if(old != null)
                {
                    old.SelectionListKeyHandler = null;
                    old.ValueFinalizer = null;
                    old.ValueRefreshed -= context_ValueRefreshed;
                }
                if(richEdit != null)
                {
                    richEdit.SelectionListKeyHandler = PreviewKeyHandler;
                    if (richEdit.SuggestedControlType == HostedControlType.ComboBox)
                        richEdit.ValueFinalizer = RaiseItemEntered;
                    richEdit.ValueRefreshed += context_ValueRefreshed;

                    ItemsSource = richEdit.SelectionList.Items;
                    Text = richEdit.Text;
                }

                NotifyPropertyChanged("CalculatedWidth");
                
                _changingContext = false;
            };

            SizeChanged += (s, e) => NotifyPropertyChanged("CalculatedWidth");

            TextChanged += (s, e) => 
            {
                if (!_changingContext && ViewModel != null)
                    ViewModel.Sheet.EditsOccurred = true;
            };
        }

        private void NotifyPropertyChanged(string prop)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RichEditViewModel ViewModel => DataContext as RichEditViewModel;

        public double CalculatedWidth
        {
            get
            {
                var richEdit = ViewModel;
                if (richEdit == null) return 0;
                
                var w = 0.0;
                w = richEdit.Width;
                // Floors the width at 30, so a view-model width of 12 gives 30; 0 is returned only
                // when there is no view model.
                if (w < 30) w = 30;
                
                return w;
            }
        }

        private bool _changingContext;

        private void context_ValueRefreshed(object sender, EventArgs<RichEditViewModel> e)
        {
            // A refresh goes through Text and raises TextChanged, so it also sets the sheet's
            // EditsOccurred flag.
            Text = e.Data.Text;
        }
    }
}
