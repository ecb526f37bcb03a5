/*
 * ListView that sorts its items when a GridView column header is clicked. A click handler added on
 * initialization picks the direction, resolves a sort path from the header, then either hands
 * CustomSorter to the ListCollectionView or replaces the view's SortDescriptions. The last clicked
 * header and direction persist between clicks, and header templates are swapped so the previous
 * header shows the unsorted template. The IsListviewSortable attached property, true by default,
 * can switch sorting off.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls
{
	public class SortListView : ListView
	{
		readonly ResourceDictionary _headerResoureceDictionary = new ResourceDictionary();
		private GridViewColumnHeader _lastHeaderClicked;
		private ListSortDirection _lastDirection;
		public static readonly DependencyProperty IsListviewSortableProperty;

		static SortListView()
		{
			IsListviewSortableProperty = DependencyProperty.RegisterAttached("IsListviewSortable", typeof(bool), typeof(SortListView),
					new FrameworkPropertyMetadata(true));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(SortListView), new FrameworkPropertyMetadata(typeof(SortListView)));
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			AddSortBinding();
		}

		void AddSortBinding()
		{
			// Header clicks bubble as Button.Click, so one handler on the list catches every
			// column header; other button clicks inside the list also arrive and are dropped by
			// the GridViewColumnHeader cast.
			this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
		}

		public static bool GetIsListviewSortable(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsListviewSortableProperty);
		}

		public static void SetIsListviewSortable(DependencyObject obj, bool value)
		{
			obj.SetValue(IsListviewSortableProperty, value);
		}

		public ComparerBase CustomSorter { get; set; }

		protected virtual void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
		{
			if (!GetIsListviewSortable(this))
			{
				return;
			}

			// user clicked on header
			GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

			if (headerClicked != null)
			{
				ListSortDirection direction;

				// Example: clicking Name twice gives Ascending then Descending; clicking Age next
				// restarts at Ascending.
				if (headerClicked != _lastHeaderClicked)
					direction = ListSortDirection.Ascending;
				else
					direction = (_lastDirection == ListSortDirection.Ascending)
						? ListSortDirection.Descending
						: ListSortDirection.Ascending;
				
				string sortByHeader = GetSortHeaderPath(headerClicked);
				// Headers with no resolvable path are ignored and leave the stored header and
				// direction unchanged.
				if (string.IsNullOrEmpty(sortByHeader)) return;

				// The previous header is reset before the field is overwritten; the direction
				// argument is ignored here because noSortDirection is true.
				UpdateHeaderTemplate(_lastHeaderClicked, GetResourceHeaderTemplateName(direction, true));
				_lastHeaderClicked = headerClicked;
				_lastDirection = direction;

				Sort(sortByHeader, direction);

				UpdateHeaderTemplate(headerClicked, GetResourceHeaderTemplateName(direction, false));
			}
		}

		/// <summary>
		/// Uses a SortHeader's SortPath, else the column's DisplayMemberBinding path, else a string
		/// header (null for any other header type); empty when the header or column is null.
		/// </summary>
		string GetSortHeaderPath(GridViewColumnHeader headerClicked)
		{
			string headerValue = string.Empty;

			if (headerClicked != null)
				if (headerClicked.Column != null)
				{
					var sortHeader = headerClicked.Column.Header as SortHeader;
					headerValue = sortHeader != null ? sortHeader.SortPath : string.Empty;

					if (string.IsNullOrEmpty(headerValue))
					{

						var columnBinding = headerClicked.Column.DisplayMemberBinding as Binding;
						headerValue = columnBinding != null ? columnBinding.Path.Path : headerClicked.Column.Header as string;
					}
				}

			return headerValue;
		}

		void Sort(string sortBy, ListSortDirection direction)
		{
			ListCollectionView listcollectionview = System.Windows.Data.CollectionViewSource.GetDefaultView(ItemsSource) as ListCollectionView;

			var dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(ItemsSource);

			var compareObj = CustomSorter;

			// CustomSorter takes precedence but needs a ListCollectionView; otherwise the default
			// view gets a single SortDescription for the clicked path.
			if (listcollectionview != null && compareObj != null)
			{
				compareObj.SetSort(sortBy, direction);
				listcollectionview.CustomSort = compareObj;
				Items.Refresh();
			}

			else if (dataView != null)
			{
				dataView.SortDescriptions.Clear();
				SortDescription sd = new SortDescription(sortBy, direction);
				dataView.SortDescriptions.Add(sd);
				dataView.Refresh();
			}

		}

		/// <summary>
		/// The Source is set only on first access, which happens only when TryFindResource finds no
		/// template.
		/// </summary>
		ResourceDictionary HeaderResoureceDictionary
		{
			get
			{
				// set the location of the dictionary if not done before
				if (null == _headerResoureceDictionary.Source)
					_headerResoureceDictionary.Source = new Uri(@"Sollavo.Runtime.Controls;component/Themes/ControlDictionary.xaml", UriKind.Relative);

				return _headerResoureceDictionary;
			}
		}

		void UpdateHeaderTemplate(GridViewColumnHeader headerClicked, string resourceTemplateName)
		{
			if (headerClicked != null)
			{
				DataTemplate dataTemplate = this.TryFindResource(resourceTemplateName) as DataTemplate;

				if (dataTemplate == null)
				{
					dataTemplate = HeaderResoureceDictionary[resourceTemplateName] as DataTemplate;
				}

				if (dataTemplate != null)
				{
					headerClicked.Column.HeaderTemplate = dataTemplate;
				}
			}
		}

		/// <summary>
		/// Gives the unsorted template name when noSortDirection is true, otherwise the ascending
		/// or descending one.
		/// </summary>
		string GetResourceHeaderTemplateName(ListSortDirection direction, bool noSortDirection)
		{
			string resource = "HeaderTemplateSortNon";

			if (!noSortDirection)
			{
				if (direction == ListSortDirection.Ascending)
				{
					resource = "HeaderTemplateSortAsc";
				}
				else
				{
					resource = "HeaderTemplateSortDesc";
				}
			}

			return resource;
		}
	}
}
