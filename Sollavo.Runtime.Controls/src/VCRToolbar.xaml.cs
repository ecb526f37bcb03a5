/*
 * Defines the code-behind for a record-navigation toolbar that exposes its inputs as dependency
 * properties for a host to bind: eight navigation and record commands, the current record number,
 * the search text, five Can* switches and a detail view type. None of the properties has a change
 * or coerce callback, so the values are just stored and read back. The constructor loads the
 * markup and makes the search box select all of its text whenever it gets focus. FocusOnSearchBox
 * moves keyboard focus into that box, which sets off the same selection.
 */
using System.Windows;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls
{
	/// <summary>
	/// Interaction logic for VCRToolbar.xaml
	/// </summary>
	public partial class VCRToolbar
	{
		/// <summary>
		/// Command properties have no default and stay null until bound.
		/// </summary>
		public static readonly DependencyProperty FirstRecordCommandProperty = DependencyProperty.Register("FirstRecordCommand", typeof(ICommand), typeof(VCRToolbar));
		/// <summary>
		/// Each name string passed to Register must match its CLR wrapper's name below, because
		/// XAML and bindings look the property up by that string.
		/// </summary>
		public static readonly DependencyProperty PreviousRecordCommandProperty = DependencyProperty.Register("PreviousRecordCommand", typeof(ICommand), typeof(VCRToolbar));
		public static readonly DependencyProperty NextRecordCommandProperty = DependencyProperty.Register("NextRecordCommand", typeof(ICommand), typeof(VCRToolbar));
		public static readonly DependencyProperty LastRecordCommandProperty = DependencyProperty.Register("LastRecordCommand", typeof(ICommand), typeof(VCRToolbar));
		public static readonly DependencyProperty AddRecordCommandProperty = DependencyProperty.Register("AddRecordCommand", typeof(ICommand), typeof(VCRToolbar));
		public static readonly DependencyProperty DeleteRecordCommandProperty = DependencyProperty.Register("DeleteRecordCommand", typeof(ICommand), typeof(VCRToolbar));
		public static readonly DependencyProperty FindCommandProperty = DependencyProperty.Register("FindCommand", typeof(ICommand), typeof(VCRToolbar));
		public static readonly DependencyProperty SortRecordsCommandProperty = DependencyProperty.Register("SortRecordsCommand", typeof(ICommand), typeof(VCRToolbar));
		/// <summary>
		/// RecordNumber defaults to 0.
		/// </summary>
		public static readonly DependencyProperty RecordNumberProperty = DependencyProperty.Register("RecordNumber", typeof(int), typeof(VCRToolbar), new PropertyMetadata(0));

		/// <summary>
		/// Defaults to an empty string, not null, so the bound search box never starts with null
		/// text.
		/// </summary>
		public static readonly DependencyProperty SearchStringProperty = DependencyProperty.Register(
			"SearchString", typeof(string), typeof(VCRToolbar), new PropertyMetadata(string.Empty));

		/// <summary>
		/// All Can* flags default to true, so each feature is enabled unless the host binds it to
		/// false.
		/// </summary>
		public static readonly DependencyProperty CanAddRecordsProperty = DependencyProperty.Register("CanAddRecords", typeof(bool), typeof(VCRToolbar), new PropertyMetadata(true));
		/// <summary>
		/// The Can* flags are independent plain bools; nothing in this class combines them, so
		/// CanDeleteRecords being false leaves CanDeleteCurrentRecord at its own value.
		/// </summary>
		public static readonly DependencyProperty CanDeleteRecordsProperty = DependencyProperty.Register("CanDeleteRecords", typeof(bool), typeof(VCRToolbar), new PropertyMetadata(true));
		public static readonly DependencyProperty CanDeleteCurrentRecordProperty = DependencyProperty.Register("CanDeleteCurrentRecord", typeof(bool), typeof(VCRToolbar), new PropertyMetadata(true));
		public static readonly DependencyProperty CanFindRecordsProperty = DependencyProperty.Register("CanFindRecords", typeof(bool), typeof(VCRToolbar), new PropertyMetadata(true));
		public static readonly DependencyProperty CanSortRecordsProperty = DependencyProperty.Register("CanSortRecords", typeof(bool), typeof(VCRToolbar), new PropertyMetadata(true));
		/// <summary>
		/// ViewType starts at DetailViewType.None until a host sets or binds it.
		/// </summary>
		public static readonly DependencyProperty ViewTypeProperty = DependencyProperty.Register("ViewType", typeof(Runtime.UI.ViewModel.Application.DetailViewType), typeof(VCRToolbar), new PropertyMetadata(Runtime.UI.ViewModel.Application.DetailViewType.None));
		/// <summary>
		/// Each wrapper only forwards to GetValue or SetValue. WPF bindings and styles set the
		/// dependency property directly and skip the wrapper, so logic added inside a setter would
		/// not run on bound updates.
		/// </summary>
		public ICommand FirstRecordCommand
		{
			get { return (ICommand)GetValue(FirstRecordCommandProperty); }
			set { SetValue(FirstRecordCommandProperty, value); }
		}
		public ICommand PreviousRecordCommand
		{
			get { return (ICommand)GetValue(PreviousRecordCommandProperty); }
			set { SetValue(PreviousRecordCommandProperty, value); }
		}
		public ICommand NextRecordCommand
		{
			get { return (ICommand)GetValue(NextRecordCommandProperty); }
			set { SetValue(NextRecordCommandProperty, value); }
		}
		public ICommand LastRecordCommand
		{
			get { return (ICommand)GetValue(LastRecordCommandProperty); }
			set { SetValue(LastRecordCommandProperty, value); }
		}
		public ICommand AddRecordCommand
		{
			get { return (ICommand)GetValue(AddRecordCommandProperty); }
			set { SetValue(AddRecordCommandProperty, value); }
		}
		public ICommand DeleteRecordCommand
		{
			get { return (ICommand)GetValue(DeleteRecordCommandProperty); }
			set { SetValue(DeleteRecordCommandProperty, value); }
		}
		public ICommand FindCommand
		{
			get { return (ICommand)GetValue(FindCommandProperty); }
			set { SetValue(FindCommandProperty, value); }
		}
		public ICommand SortRecordsCommand
		{
			get { return (ICommand)GetValue(SortRecordsCommandProperty); }
			set { SetValue(SortRecordsCommandProperty, value); }
		}
		/// <summary>
		/// RecordNumber has no validation or coercion, so any int is kept as given, including zero
		/// or negative numbers.
		/// </summary>
		public int RecordNumber
		{
			get { return (int)GetValue(RecordNumberProperty); }
			set { SetValue(RecordNumberProperty, value); }
		}
		/// <summary>
		/// The empty-string default applies only until a value is set; assigning null explicitly is
		/// still accepted, and the getter then returns null.
		/// </summary>
		public string SearchString
		{
			get { return (string)GetValue(SearchStringProperty); }
			set { SetValue(SearchStringProperty, value); }
		}
		public bool CanAddRecords
		{
			get { return (bool)GetValue(CanAddRecordsProperty); }
			set { SetValue(CanAddRecordsProperty, value); }
		}
		public bool CanDeleteRecords
		{
			get { return (bool)GetValue(CanDeleteRecordsProperty); }
			set { SetValue(CanDeleteRecordsProperty, value); }
		}
		/// <summary>
		/// CanDeleteCurrentRecord is kept apart from CanDeleteRecords so a host can switch off
		/// deleting only the current record while deletion stays allowed in general.
		/// </summary>
		public bool CanDeleteCurrentRecord
		{
			get { return (bool)GetValue(CanDeleteCurrentRecordProperty); }
			set { SetValue(CanDeleteCurrentRecordProperty, value); }
		}
		public bool CanFindRecords
		{
			get { return (bool)GetValue(CanFindRecordsProperty); }
			set { SetValue(CanFindRecordsProperty, value); }
		}
		public bool CanSortRecords
		{
			get { return (bool)GetValue(CanSortRecordsProperty); }
			set { SetValue(CanSortRecordsProperty, value); }
		}

		/// <summary>
		/// The cast in the getter matches the type given at registration, so the stored value is
		/// always this enum.
		/// </summary>
		public Runtime.UI.ViewModel.Application.DetailViewType ViewType
		{
			get { return (Runtime.UI.ViewModel.Application.DetailViewType)GetValue(ViewTypeProperty); }
			set { SetValue(ViewTypeProperty, value); }
		}

		/// <summary>
		/// Calling this before the control is loaded or while it is hidden may leave focus where it
		/// was. The element returned by Keyboard.Focus is not checked.
		/// </summary>
		public void FocusOnSearchBox()
		{
			// Keyboard focus raises GotFocus, which selects any previous search text.
			Keyboard.Focus(DetailSearchBox);
		}

		/// <summary>
		/// The GotFocus lambda refers only to the toolbar's own search box, so the handler and the
		/// box share one lifetime and nothing has to unsubscribe it.
		/// </summary>
		public VCRToolbar()
		{
			// DetailSearchBox is assigned by InitializeComponent, so it must run before the
			// handler is attached.
			InitializeComponent();
			// Selecting all on focus makes new typing replace the previous search.
			DetailSearchBox.GotFocus += (s, e) => DetailSearchBox.SelectAll();
		}
	}
}
