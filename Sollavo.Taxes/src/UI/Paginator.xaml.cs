/*
 * Provides a paging control that holds a zero-based page index, a page size, the allowed page
 * sizes and a total item count as dependency properties, and derives the page count and the
 * one-based range of shown items from them. The TotalItems, Page and PageSize callbacks pull Page
 * back into range, then re-evaluate the navigation commands' CanExecute and raise PropertyChanged
 * for the derived values. The navigation commands are created lazily and only assign Page, so
 * every move passes through the same callback. A refresh command pushes onto an observable for
 * subscribers, enabled only while AreUpdatesAvailable is true. On the first load while visible,
 * PageSize is chosen from PageSizes, preferring DefaultPageSize.
 */
namespace Sollavo.Taxes.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Subjects;
    using System.Windows;
    using System.Windows.Controls;
    using Prism.Commands;

    /// <summary>
    /// Interaction logic for Paginator.xaml
    /// </summary>
    public partial class Paginator : UserControl, INotifyPropertyChanged, IDataSourceAware
    {
        #region Dependency Property Field Registrations

        /// <summary>
        /// The default sizes start with 10, which matches the PageSize default, so an unconfigured
        /// control begins on a size that is in the list.
        /// </summary>
        public static readonly DependencyProperty PageSizesProperty = 
            DependencyProperty.Register(
                "PageSizes", 
                typeof(IEnumerable<int>), 
                typeof(Paginator),
                new UIPropertyMetadata(new[] { 10, 50, 100 }, OnPageSizesChanged));

        public static readonly DependencyProperty TotalItemsProperty = 
            DependencyProperty.Register(
                "TotalItems",
                typeof(int),
                typeof(Paginator),
                new UIPropertyMetadata(default(int), OnTotalItemsChanged));

        /// <summary>
        /// Page is zero-based; StartItemNumber adds one when turning it into an item number.
        /// </summary>
        public static readonly DependencyProperty PageProperty = 
            DependencyProperty.Register(
                "Page", 
                typeof(int), 
                typeof(Paginator),
                new UIPropertyMetadata(default(int), OnPageChanged));

        public static readonly DependencyProperty PageSizeProperty = 
            DependencyProperty.Register(
                "PageSize", 
                typeof(int),
                typeof(Paginator),
                new UIPropertyMetadata(10, OnPageSizeChanged));

        /// <summary>
        /// Read only in PaginatorLoaded; the default 0 is not in the default size list, so
        /// PageSizes.First() is used unless this is set.
        /// </summary>
        public static readonly DependencyProperty DefaultPageSizeProperty = 
            DependencyProperty.Register(
            "DefaultPageSize", 
            typeof(int), 
            typeof(Paginator),
            new UIPropertyMetadata(0));

        #endregion

        /// <summary>
        /// Backing value for AreUpdatesAvailable, which also gates RefreshCommand.
        /// </summary>
        private bool _areUpdatesAvailable;
        /// <summary>
        /// Exposed only as IObservable through RefreshRequested, so subscribers can listen but
        /// cannot push values.
        /// </summary>
        private readonly Subject<Unit> _refreshRequested;

        private DelegateCommand<object> _refreshCommand;
        private DelegateCommand<object> _firstPageCommand;
        private DelegateCommand<object> _previousPageCommand;
        private DelegateCommand<object> _nextPageCommand;
        private DelegateCommand<object> _lastPageCommand;

        #region Dependency Property Callbacks

        private static void OnPageSizesChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var paginator = o as Paginator;
            if (paginator != null)
                paginator.OnPageSizesChanged(
                    (IEnumerable<int>) e.OldValue,
                    (IEnumerable<int>)e.NewValue
                 );
        }

        protected virtual void OnPageSizesChanged(IEnumerable<int> oldValue, IEnumerable<int> newValue)
        {
            // While the control is hidden, a new size list leaves PageSize unchanged.
            if (!this.IsVisible)
                return;

            // Materialises the sequence once so Contains and FirstOrDefault do not enumerate it
            // twice.
            IList<int> pageSizes = newValue as IList<int> ?? newValue.ToList();
            
            if(pageSizes.Contains(this.PageSize))
                return;

            // Falls back to the first allowed size; an empty list gives 0.
            this.PageSize = pageSizes.FirstOrDefault();
        }

        [System.ComponentModel.TypeConverter(typeof(StringToIntsConverter))]
        public IEnumerable<int> PageSizes
        {
            get { return (IEnumerable<int>)GetValue(PageSizesProperty); }
            set { SetValue(PageSizesProperty, value); }
        }

        private static void OnTotalItemsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var paginator = o as Paginator;
            if (paginator != null)
                paginator.OnTotalItemsChanged((int)e.OldValue, (int)e.NewValue);
        }

        public void OnTotalItemsChanged(int oldValue, int newValue)
        {
            // Example: 95 items at size 10 on Page 8, then TotalItems drops to 30; Pages becomes
            // 3, so Page is set to 2, which also runs OnPageChanged.
            if (this.Page > this.Pages - 1)
                this.Page = this.Pages - 1;
            this.RefreshNavigationCommands();
            this.RefreshCounts();
        }

        public int TotalItems
        {
            get { return (int)GetValue(TotalItemsProperty); }
            set { SetValue(TotalItemsProperty, value); }
        }

        private static void OnPageChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            Paginator paginator = o as Paginator;
            if (paginator != null)
                paginator.OnPageChanged(paginator, (int)e.OldValue, (int)e.NewValue);
        }

        public void OnPageChanged(Paginator p, int oldValue, int newValue)
        {
            // An out-of-range assignment is undone by writing the old value back, which fires this
            // callback once more before the refresh below.
            if (newValue < 0 || newValue >= p.Pages)
                p.Page = oldValue;
            this.RefreshNavigationCommands();
            this.RefreshCounts();
        }

        private static object OnCoercePage(DependencyObject o, object value)
        {
            var paginator = o as Paginator;

            if (paginator != null)
                return paginator.OnCoercePage(paginator, (int) value);

            return value;
        }


        protected virtual int OnCoercePage(Paginator paginator, int value)
        {
            if(value <= 0 || value > paginator.Pages - 1)
                return paginator.Page;

            return value;
        }

        public int Page
        {
            get { return (int)GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }

        private static void OnPageSizeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var paginator = o as Paginator;
            if (paginator != null)
                paginator.OnPageSizeChanged((int)e.OldValue, (int)e.NewValue);
        }

        public void OnPageSizeChanged(int oldValue, int newValue)
        {
            // Example: 45 items on Page 4 at size 10, then size changes to 50; Pages becomes 1, so
            // Page is set to 0.
            if (this.Page > this.Pages - 1)
                this.Page = this.Pages - 1;
            this.RefreshNavigationCommands();
            this.RefreshCounts();

            // RefreshCounts does not include PageSize, so it is raised here for bindings that
            // listen through INotifyPropertyChanged.
            OnPropertyChanged("PageSize");
        }

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public int DefaultPageSize
        {
            get { return (int)GetValue(DefaultPageSizeProperty); }
            set {  SetValue(DefaultPageSizeProperty, value); }
        }

        #endregion

        public DelegateCommand<object> RefreshCommand
        {
            get
            {
                // Built on first access; its CanExecute reads AreUpdatesAvailable, whose setter
                // raises CanExecuteChanged.
                return _refreshCommand ?? (_refreshCommand = new DelegateCommand<object>(
                    unused => this._refreshRequested.OnNext(Unit.Default),
                    unused => this.AreUpdatesAvailable
                    ));
            }
        }

        public IObservable<Unit> RefreshRequested { get { return _refreshRequested; } }

        public bool AreUpdatesAvailable
        {
            get { return _areUpdatesAvailable; }
            set
            {
                // Skipping unchanged values avoids redundant notifications and command
                // re-evaluation.
                if (_areUpdatesAvailable == value)
                    return;

                _areUpdatesAvailable = value;
                this.OnPropertyChanged("AreUpdatesAvailable");
                this.RefreshCommand.RaiseCanExecuteChanged();
            }
        }

        public Paginator()
        {
            InitializeComponent();
            _refreshRequested = new Subject<Unit>();
            Loaded += PaginatorLoaded;
        }
        
        private void PaginatorLoaded(object sender, RoutedEventArgs e)
        {
            if (!this.IsVisible) 
                return;
            
            // Uses DefaultPageSize only when it is one of the allowed sizes.
            this.PageSize = this.PageSizes.Contains(this.DefaultPageSize) 
              ? this.DefaultPageSize 
              : this.PageSizes.First();

            // Detached only after a run while visible, so a later reload keeps the chosen size,
            // and a load while hidden retries on the next Loaded.
            this.Loaded -= this.PaginatorLoaded;
        }

        #region Public Properties

        /// <summary>
        /// Example: 95 items at size 10 gives ceiling(9.5) = 10 pages; 0 items still gives 1 page,
        /// so Page 0 stays valid.
        /// </summary>
        public int Pages { get { return Math.Max(1, (int)Math.Ceiling((double)TotalItems / (double)PageSize)); } }

        public int StartItemNumber
        {
            get
            {
                int itemsOnEarlierPages = this.Page * this.PageSize;
                // Example: Page 2 at size 10 gives 21; with no items it gives 0 so an empty list
                // shows 0 to 0.
                return this.TotalItems == 0 ? 0 : ++itemsOnEarlierPages;
            }
        }

        /// <summary>
        /// Example: 95 items, Page 9, size 10 gives start 91 and end min(100, 95) = 95.
        /// </summary>
        public int EndItemNumber { get { return Math.Min(StartItemNumber + (PageSize - 1), TotalItems); } }

        public DelegateCommand<object> FirstPageCommand
        {
            get
            {
                // Each navigation command's CanExecute disables it at the matching boundary, so
                // bound buttons grey out on the first or last page.
                return _firstPageCommand ?? (_firstPageCommand =
                    new DelegateCommand<object>(_ => this.Page = 0,
                        _ => this.Page > 0));
            }
        }

        public DelegateCommand<object> PreviousPageCommand
        {
            get
            {
                return _previousPageCommand ?? (_previousPageCommand =
                    new DelegateCommand<object>(_ => this.Page -= 1,
                        _ => Page > 0));
            }
        }

        public DelegateCommand<object> NextPageCommand
        {
            get
            {
                return _nextPageCommand ?? (_nextPageCommand =
                    new DelegateCommand<object>(_ => this.Page += 1,
                        _ => Page < Pages - 1));
            }
        }
        public DelegateCommand<object> LastPageCommand
        {
            get
            {
                return _lastPageCommand ?? ( _lastPageCommand = 
                    new DelegateCommand<object>(_ => this.Page = this.Pages - 1,
                        _ => Page < Pages - 1));
            }
        }

        /// <summary>
        /// Only commands that have already been created, for example by a binding reading the
        /// property, are notified; the others are built later with current state.
        /// </summary>
        private void RefreshNavigationCommands()
        {
            if (_lastPageCommand != null)
                _lastPageCommand.RaiseCanExecuteChanged();

            if (_nextPageCommand != null)
                _nextPageCommand.RaiseCanExecuteChanged();

            if (_firstPageCommand != null)
                _firstPageCommand.RaiseCanExecuteChanged();

            if (_previousPageCommand != null)
                _previousPageCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// These values are computed or changed by callbacks, so bindings learn of changes only
        /// through these notifications.
        /// </summary>
        private void RefreshCounts()
        {
            OnPropertyChanged("Pages");
            OnPropertyChanged("StartItemNumber");
            OnPropertyChanged("EndItemNumber");
            OnPropertyChanged("TotalItems");
            OnPropertyChanged("Page");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
