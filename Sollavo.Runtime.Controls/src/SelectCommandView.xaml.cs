/*
 * Hosts a command list bound to a SelectCommandViewModel that the constructor creates and sets as
 * DataContext. Assigning the CommandManager dependency property forwards the manager to the view
 * model, which then rebuilds its Items. Selection changes in listView1 are copied into the view
 * model's SelectedItems, and SelectedItem and SelectedItems read straight from the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Controls
{
    /// <summary>
    /// Interaction logic for SelectCommandView.xaml
    /// </summary>
    public partial class SelectCommandView : UserControl, INotifyPropertyChanged
    {
        public Windows.SollavoCommandManager CommandManager
        {
            get { return (Windows.SollavoCommandManager)GetValue(CommandManagerProperty); }
            set { SetValue(CommandManagerProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CommandManager.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CommandManagerProperty =
            DependencyProperty.Register("CommandManager", typeof(Windows.SollavoCommandManager), typeof(SelectCommandView), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnCommandManagerChanged)));

        private static void OnCommandManagerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as SelectCommandView;
            if (view != null)
            {
                view.OnCommandManagerChanged(e);
            }
        }

        /// <summary>
        /// Relies on ViewModel already existing, which the constructor ensures for values set after
        /// construction; a value that is not a SollavoCommandManager reaches the view model as
        /// null.
        /// </summary>
        private void OnCommandManagerChanged(DependencyPropertyChangedEventArgs e)
        {
            ViewModel.CommandManager = e.NewValue as Windows.SollavoCommandManager;
        }


        /// <summary>
        /// Gets or sets the view model
        /// </summary>
        public SelectCommandViewModel ViewModel { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="SelectCommandView"/> class.
        /// </summary>
        public SelectCommandView()
        {
            InitializeComponent();
            ViewModel = new SelectCommandViewModel();
            // Set after ViewModel is created so that bindings in the XAML resolve against it.
            this.DataContext = this.ViewModel;
        }

        public Windows.SollavoCommandView SelectedItem
        {
            get
            {
                return ViewModel.SelectedItem;
            }
        }

        public IEnumerable<Windows.SollavoCommandView> SelectedItems
        {
            get
            {
                return ViewModel.SelectedItems;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes a new snapshot of the whole selection on each change rather than applying
            // added and removed items; any entry that is not a SollavoCommandView is stored as
            // null.
            var selectedItems = new List<Windows.SollavoCommandView>(listView1.SelectedItems.Count);
            foreach (var item in listView1.SelectedItems)
            {
                selectedItems.Add(item as Windows.SollavoCommandView);
            }
            ViewModel.SelectedItems = selectedItems;
        }
    }
}
