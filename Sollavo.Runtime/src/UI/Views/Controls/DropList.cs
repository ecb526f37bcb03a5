/*
 * An editable drop-down list with type-ahead. CacheValues reads the display and backing string of
 * each item into two parallel lists, and all matching uses those lists. When the user types in the
 * inner text box, the text is completed to the first matching display value, the completed tail is
 * selected, and the matching item is selected. Enter, Tab or a mouse click commits through
 * RaiseItemEntered. The flags _settingText, _selectedItemChanged, _pickedFromList and
 * _deletingLetters let programmatic text changes bypass the type-ahead logic and make sure a
 * commit fires only after something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.UI.Views.Controls
{
    /// <summary>
    /// The payload of ItemEntered. It carries either the chosen list item or, when IsUnlisted is
    /// set, the raw typed string. SelectedManuallyFromList is true when the commit came from a
    /// mouse click on an item.
    /// </summary>
    public class DropListEventArgs : EventArgs
    {
        public bool IsUnlisted { get; set; }

        public object Item { get; set; }

        public bool SelectedManuallyFromList { get; set; }
    }

    public partial class DropList
    {
        /// <summary>
        /// Raised by RaiseItemEntered when a value is committed. It is not raised if nothing
        /// changed since the previous commit.
        /// </summary>
        public event EventHandler<DropListEventArgs> ItemEntered;

        public event EventHandler<EventArgs<string>> TextChanged;

        /// <summary>
        /// A change to the items, to the display path or to the backing path rebuilds both cached
        /// string lists.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource",
                typeof(IEnumerable<object>), typeof(DropList),
                new PropertyMetadata(OnItemsSourceChanged));

        public static readonly DependencyProperty LimitToListProperty =
            DependencyProperty.Register("LimitToList",
                typeof(bool), typeof(DropList),
                new PropertyMetadata(false));

        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register("DisplayMemberPath",
                typeof(string), typeof(DropList),
                new PropertyMetadata(OnDisplayMemberChanged));

        public static readonly DependencyProperty BackingMemberPathProperty =
            DependencyProperty.Register("BackingMemberPath",
                typeof(string), typeof(DropList),
                new PropertyMetadata(OnBackingMemberChanged));

        /// <summary>
        /// The change callback only marks the selection as changed, so that the next commit can
        /// raise ItemEntered.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof (object), typeof (DropList),
            new PropertyMetadata(OnSelectedItemChanged));

        /// <summary>
        /// The callback copies Text into the inner combo box and raises TextChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof (string), typeof (DropList),
            new PropertyMetadata(OnTextChanged));

        /// <summary>
        /// If the editable text is blank and the original value doesn't exist in the list, display this surrogate text instead.
        /// </summary>
        public static readonly DependencyProperty SurrogateBlankProperty =
            DependencyProperty.Register("SurrogateBlank",
                typeof(string), typeof(DropList));

        /// <summary>
        /// When true, CacheValues and size changes recompute DesiredPopupWidth from the longest
        /// display value.
        /// </summary>
        public static readonly DependencyProperty AutoUpdateDesiredPopupWidthProperty =
            DependencyProperty.Register("AutoUpdateDesiredPopupWidth",
                typeof(bool), typeof(DropList),
                new PropertyMetadata(true));

        /// <summary>
        /// Starts as NaN, and only UpdateDesiredWidth assigns it.
        /// </summary>
        public static readonly DependencyProperty DesiredPopupWidthProperty =
            DependencyProperty.Register("DesiredPopupWidth",
                typeof(double), typeof(DropList),
                new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty MaxPopupWidthProperty =
            DependencyProperty.Register("MaxPopupWidth",
                typeof(double), typeof(DropList),
                new PropertyMetadata(600d));

        private static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var droplist = obj as DropList;
            if (droplist == null) return;

            droplist.CacheValues();
        }

        private static void OnDisplayMemberChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var droplist = obj as DropList;
            if (droplist == null) return;

            droplist.CacheValues();
        }

        private static void OnBackingMemberChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var droplist = obj as DropList;
            if (droplist == null) return;

            droplist.CacheValues();
        }

        private static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var droplist = obj as DropList;
            if (droplist == null) return;

            droplist._selectedItemChanged = true;
        }

        private static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var droplist = obj as DropList;
            if (droplist == null) return;

            droplist.OnTextChanged();
        }

        private void OnTextChanged()
        {
            // The flag is set around the copy so that the inner text box's change handler ignores
            // this programmatic update.
            _settingText = true;
            PART_EditableText.Text = Text;
            _settingText = false;

            if (TextChanged != null)
                TextChanged.Invoke(this, new EventArgs<string>(Text));
        }

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>) GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool LimitToList
        {
            get { return (bool) GetValue(LimitToListProperty); }
            set { SetValue(LimitToListProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string) GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public string BackingMemberPath
        {
            get { return (string) GetValue(BackingMemberPathProperty); }
            set { SetValue(BackingMemberPathProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }

            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// If the editable text is blank and the original value doesn't exist in the list, display this surrogate text instead.
        /// </summary>
        public string SurrogateBlank
        {
            get { return (string) GetValue(SurrogateBlankProperty); }
            set { SetValue(SurrogateBlankProperty, value); }
        }

        public bool AutoUpdateDesiredPopupWidth
        {
            get { return (bool)GetValue(AutoUpdateDesiredPopupWidthProperty); }
            set { SetValue(AutoUpdateDesiredPopupWidthProperty, value); }
        }

        public double DesiredPopupWidth
        {
            get { return (double)GetValue(DesiredPopupWidthProperty); }
            set { SetValue(DesiredPopupWidthProperty, value); }
        }

        public double MaxPopupWidth
        {
            get { return (double)GetValue(MaxPopupWidthProperty); }

            set { SetValue(MaxPopupWidthProperty, value); }
        }

        /// <summary>
        /// Built by CacheValues. It turns an item into the string that is shown and matched. It
        /// reads the DisplayMemberPath property when that property exists and can be read, and
        /// otherwise uses ToString. It is null until items are first cached.
        /// </summary>
        protected Func<object, string> ItemDisplayGetter { get; private set; }

        /// <summary>
        /// Parallel lists: index i of each holds the display string and backing string of the i-th
        /// item of ItemsSource. Matches map back to items through ElementAt(IndexOf(...)), so when
        /// display strings are duplicated the first item wins.
        /// </summary>
        private readonly List<string> _displayValues = new List<string>();
        private readonly List<string> _backingValues = new List<string>();

        public DropList()
        {
            InitializeComponent();

            //Used for undoing formula changes using Ctrl + Z
            InputBindings.Add(new KeyBinding(ApplicationCommands.Undo, Key.Z, ModifierKeys.Control));
        }

        /// <summary>
        /// With selectInReverse, the whole text is selected by putting the caret at the end and
        /// extending the selection leftward, so the selection is anchored at the end.
        /// </summary>
        private void SelectAllText(bool selectInReverse = false)
        {
            if (InnerEditableTextBox == null || Text == null) return;
            
            if(!selectInReverse)
            {
                InnerEditableTextBox.SelectAll();
                return;
            }

            var sLen = Text.Length;
            SelectTextFromRightToLeft(sLen, sLen);
        }

        /// <summary>
        /// For example, endIndex 8 with selectionLength 3 issues three SelectLeftByCharacter
        /// commands and selects characters 5 to 7.
        /// </summary>
        private void SelectTextFromRightToLeft(int endIndex, int selectionLength)
        {
            InnerEditableTextBox.CaretIndex = endIndex;
            for (var i = 0; i < selectionLength; i++)
                System.Windows.Documents.EditingCommands.SelectLeftByCharacter.Execute(null, InnerEditableTextBox);
        }

        /// <summary>
        /// A null or empty source leaves both lists empty and returns before ItemDisplayGetter is
        /// reset, so the previous getter stays in place.
        /// </summary>
        private void CacheValues()
        {
            _displayValues.Clear();
            _backingValues.Clear();

            if (ItemsSource == null) return;
            if (!ItemsSource.Any()) return;

            ItemDisplayGetter = null;

            if (!string.IsNullOrWhiteSpace(DisplayMemberPath))
            {
                // The property is looked up only on the runtime type of the first item, and that
                // PropertyInfo is then used to read every item.
                var propInfo = ItemsSource.First().GetType().GetProperty(DisplayMemberPath);
                if (propInfo != null && propInfo.CanRead)
                    ItemDisplayGetter = x =>
                    {
                        if (x == null) return string.Empty;
                        var val = propInfo.GetValue(x, null);
                        return val == null ? string.Empty : val.ToString();
                    };
            }

            Func<object, string> itemBackingGetter = null;
            if (!string.IsNullOrWhiteSpace(BackingMemberPath))
            {
                var propInfo = ItemsSource.First().GetType().GetProperty(BackingMemberPath);
                if (propInfo != null && propInfo.CanRead)
                    itemBackingGetter = x =>
                    {
                        if (x == null) return string.Empty;
                        var val = propInfo.GetValue(x, null);
                        return val == null ? string.Empty : val.ToString();
                    };
            }

            // With no usable display path, ToString is used. With no usable backing path, every
            // backing value is the empty string.
            if (ItemDisplayGetter == null)
                ItemDisplayGetter = x => x == null ? string.Empty : x.ToString();

            if (itemBackingGetter == null)
                itemBackingGetter = x => string.Empty;

            foreach (var item in ItemsSource)
            {
                _displayValues.Add(ItemDisplayGetter(item));
                _backingValues.Add(itemBackingGetter(item));
            }

            UpdateDesiredWidth();
        }

        private bool _isDropListEventsRegistered;
        /// <summary>
        /// True while code, not the user, changes the text or the selection, so that the
        /// text-changed handler and SetSelectedItem skip their reactions.
        /// </summary>
        private bool _settingText;
        /// <summary>
        /// Set by selection changes, by most keys and by SelectedItem changes, and cleared on
        /// commit. RaiseItemEntered does nothing while this flag is false.
        /// </summary>
        private bool _selectedItemChanged;
        /// <summary>
        /// True only during a mouse pick. Its value is copied into SelectedManuallyFromList.
        /// </summary>
        private bool _pickedFromList;
        /// <summary>
        /// Set on Backspace so that the next text change passes through without completion;
        /// otherwise the shortened prefix would be completed straight back to the full match.
        /// </summary>
        private bool _deletingLetters;
        

        private void PART_EditableText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_deletingLetters)
            {
                _deletingLetters = false;
                return;
            }
            if (_settingText) return;
            var editableText = InnerEditableTextBox;
            var newText = editableText == null ? string.Empty : editableText.Text;
            // Clearing the box clears Text, both selections and the remembered previous text.
            if (newText.Length == 0)
            {
                _prevText = "";
                SetText("");
                SelectedItem = null;
                PART_EditableText.SelectedItem = null;
                return;
            }

            var match = FindMatch(newText);
            if (match == null)
            {
                //If the full text is selected, and we didn't match it, the user must have pressed delete, so erase it.
                if (editableText.SelectionLength == editableText.Text.Length && editableText.SelectionStart == 0)
                {
                    SetText("");
                    return;
                }
                // With LimitToList, unmatched input is reverted to the last accepted text.
                // Otherwise it is kept as free text.
                if (LimitToList)
                {
                    editableText.Text = _prevText;
                    return;
                }
                SetText(newText);
                return;
            }

            // In free-text mode, when the match equals the previously typed text, or is shorter
            // than it while the list is closed, the match is shown fully selected. The method then
            // returns before any item is selected.
            if (!LimitToList && ((!PART_EditableText.IsDropDownOpen && match.Length < _prevText.Length) || match.Equals(_prevText)))
            {
                SetText(match);
                // Deferred through the dispatcher so the selection is applied after the text box
                // has finished handling the current change.
                Dispatcher.BeginInvoke((Action) (() =>
                {
                    SelectAllText(true);
                }));
                _prevText = newText;
                return;
            }
            else
            {
                SetText(match);
                // Selects the completed tail. Typing "app" against "Apple" gives 5 - 3 = 2 and
                // selects "le"; a match of the same length as the typed text selects the whole
                // text.
                var start = match.Length == newText.Length
                    ? match.Length
                    : match.Length - newText.Length;

                Dispatcher.BeginInvoke((Action) (() =>
                {
                    SelectTextFromRightToLeft(Text.Length, start);
                }));
            }
            _settingText = true;
            // The match is mapped back to its item. Because _settingText is set, SetSelectedItem
            // stores SelectedItem without rewriting Text or raising ItemEntered.
            PART_EditableText.SelectedItem = ItemsSource.ElementAt(_displayValues.IndexOf(match));
            SetSelectedItem();
            _settingText = false;
            _prevText = newText;
        }

        private string FindMatch(string newText)
        {
            return FindMatch(_displayValues, newText);
        }

        /// <summary>
        /// An exact case-insensitive match, with both sides trimmed, takes priority over a prefix
        /// match. With "Apple" and "App" listed in that order, "app" returns "App" and "ap" returns
        /// "Apple". Returns null when neither kind of match exists.
        /// </summary>
        public static string FindMatch(List<string> displayValues, string newText)
        {
            var fullMatch = displayValues.FirstOrDefault(x => (x.Trim()).EqualsIgnoreCase(newText.Trim()));
            if (fullMatch != null) return fullMatch;
            fullMatch = displayValues.FirstOrDefault(x => (x.Trim()).StartsWithIgnoreCase(newText.Trim()));

            return fullMatch;
        }

        /// <summary>
        /// Writes Text with _settingText set, so the inner text box handler ignores the echo. When
        /// raiseEvent is true, OnTextChanged is called explicitly even if Text did not change,
        /// because the property callback only runs on a real change.
        /// </summary>
        private void SetText(string text, bool raiseEvent = true)
        {
            _settingText = true;
            Text = text;
            if(raiseEvent) 
                OnTextChanged();
            _settingText = false;
        }

        /// <summary>
        /// On focus, Text is normalised to a display value and copied into the editor. The text is
        /// then fully selected, and the matching item is selected or the list is scrolled to its
        /// first item.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            AssignFocus();

            PART_EditableText.Text = Text;
            FocuseAndSelectAllText();
            BringIntoSelectedItemIntoView();
        }

        private void FocuseAndSelectAllText()
        {
            PART_EditableText.Focus();
            SelectAllText(true);
        }

        private void BringIntoSelectedItemIntoView()
        {
            string matched;
            // With empty or unmatched text, the first item container is brought into view if it
            // has been generated. Otherwise the matched item is selected.
            if (string.IsNullOrEmpty(Text) || (matched = FindMatch(Text)) == null)
            {
                if (PART_EditableText.ItemContainerGenerator.ContainerFromIndex(0) is ComboBoxItem item)
                    item.BringIntoView();
            }
            else
                PART_EditableText.SelectedItem = ItemsSource.ElementAt(_displayValues.IndexOf(matched));
        }

        /// <summary>
        /// Looked up by name in the combo box template on every access, so it is null before the
        /// template is applied. Its context menu is removed each time it is found.
        /// </summary>
        private TextBox InnerEditableTextBox
        {
            get
            {
                var txt = PART_EditableText.Template.FindName("PART_EditableTextBox", PART_EditableText) as TextBox;
                if (txt != null)
                    txt.ContextMenu = null;
                return txt;
            }
        }

        /// <summary>
        /// Turns a stored value into display text. If Text is already a display value, nothing
        /// changes. If Text equals a backing value, the corresponding display value is shown unless
        /// it is SurrogateBlank. Otherwise the first display value that starts with Text is used.
        /// </summary>
        private void AssignFocus()
        {
            if (_displayValues.Any(x => x.EqualsIgnoreCase(Text))) return;
            // When there is no backing path, every backing string is empty, so an empty Text is
            // not looked up against them.
            var match = string.IsNullOrWhiteSpace(BackingMemberPath) && string.IsNullOrEmpty(Text)
                ? null
                : _backingValues.FirstOrDefault(x => x.Equals(Text));
            if (match != null)
            {
                var displayValue = _displayValues[_backingValues.IndexOf(match)];
                if (displayValue != SurrogateBlank)
                {
                    SetText(displayValue, false);
                }
            }
            else if (!string.IsNullOrEmpty(Text))
            {
                var prefixMatch = _displayValues.FirstOrDefault(x => x.StartsWithIgnoreCase(Text));
                if (prefixMatch != null)
                {
                    SetText(prefixMatch, false);
                }
            }
        }

        private string _prevText = "";

        /// <summary>
        /// Runs when the inner combo box loads. It normalises Text, focuses and selects it, then
        /// hooks the inner text box, which only exists once the template has been applied.
        /// </summary>
        private void PART_EditableText_Loaded(object sender, EventArgs e)
        {
            AssignFocus();
            FocuseAndSelectAllText();
            RegisterTextBoxEvents();
        }

        private void RegisterTextBoxEvents()
        {
            // The flag stops repeated Loaded events from subscribing the handler more than once.
            if (InnerEditableTextBox == null || _isDropListEventsRegistered) return;
            InnerEditableTextBox.TextChanged += PART_EditableText_TextChanged;
            _isDropListEventsRegistered = true;
        }

        /// <summary>
        /// A mouse pick sets the selection and commits at once, with _pickedFromList set for the
        /// duration so the event reports SelectedManuallyFromList.
        /// </summary>
        private void ComboBoxItem_PreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            var selectedValue = ((ListBoxItem)sender).DataContext;
            PART_EditableText.SelectedItem = selectedValue;

            _pickedFromList = true;
            SetSelectedItem();
            _pickedFromList = false;
        }

        private void PART_EditableText_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                _selectedItemChanged = true;
            }
        }

        /// <summary>
        /// Copies the combo box selection into SelectedItem. Unless code is setting the text, it
        /// also rewrites Text to the item's display string and attempts a commit.
        /// </summary>
        private void SetSelectedItem()
        {
            SelectedItem = PART_EditableText.SelectedItem;
            if (_settingText) return;
            if (SelectedItem != null)
            {
                Text = ItemDisplayGetter(SelectedItem);
            }

            RaiseItemEntered();
        }
        

        private void PART_EditableText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PreviewKeyHandler(e);
        }

        private void PART_EditableText_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateDesiredWidth();
        }

        protected void PreviewKeyHandler(KeyEventArgs e)
        {
            // Enter, Return and Tab commit the current text.
            if (e.Key == Key.Enter || e.Key == Key.Return || e.Key == Key.Tab)
            {
                RaiseItemEntered();
            }
            else if (e.Key == Key.Down || e.Key == Key.Up)
            {
                // Up and Down are handled here rather than by the combo box. They step from the
                // first display value that starts with the current text, or from -1 when there is
                // none. Down from no match therefore lands on the first item, and Up from the
                // first item does nothing.
                e.Handled = true;
                var currentIndex = -1;
                var currentText = PART_EditableText.Text;
                if (!string.IsNullOrEmpty(currentText))
                {
                    var currentItem = _displayValues.FirstOrDefault(x => x.StartsWithIgnoreCase(currentText));
                    if (currentItem != null)
                        currentIndex = _displayValues.IndexOf(currentItem);
                }

                currentIndex += e.Key == Key.Down ? 1 : -1;

                if (currentIndex < _displayValues.Count && currentIndex >= 0)
                {
                    Text = _displayValues[currentIndex];
                    SelectAllText(true);
                }
            }
            else if (e.Key == Key.Back)
            {
                _deletingLetters = true;
            }
            else
                _selectedItemChanged = true;
        }

        /// <summary>
        /// Blank text becomes SurrogateBlank when that is a listed value; otherwise the empty
        /// string is committed as unlisted. Listed text selects its item. Unlisted text is
        /// committed as typed, except under LimitToList, where nothing is raised.
        /// </summary>
        public void RaiseItemEntered()
        {
            var currentText = PART_EditableText.Text;

            if (string.IsNullOrWhiteSpace(currentText))
            {
                // only allow blank if it is one of the options
                if (_displayValues.Contains(SurrogateBlank))
                    currentText = SurrogateBlank;
                else
                {
                    RaiseItemEntered(string.Empty);
                    return;
                }
            }
                
            var currentItem = _displayValues.FirstOrDefault(x => x.EqualsIgnoreCase(currentText));
            if (currentItem == null)
            {
                if (!LimitToList)
                {
                    RaiseItemEntered(currentText);
                    return;
                }
            }
            else
            {
                SelectedItem = ItemsSource.ElementAt(_displayValues.IndexOf(currentItem));
                RaiseItemEntered(null);
            }
        }

        /// <summary>
        /// Returns without clearing the flag when nothing changed or nothing is subscribed.
        /// Otherwise it clears the flag and reports either the unlisted string or SelectedItem. If
        /// both are null, no event is raised.
        /// </summary>
        private void RaiseItemEntered(string unlistedValue)
        {
            if (!_selectedItemChanged) return;
            if (ItemEntered == null) return;
            _selectedItemChanged = false;

            //The text isn't in the list (or blank is chosen but not allowed)
            if (unlistedValue != null)
            {
                ItemEntered(this, new DropListEventArgs
                {
                    IsUnlisted = true,
                    Item = unlistedValue,
                    SelectedManuallyFromList = _pickedFromList
                });
                return;
            }
            //The selected value is selected inside the list
            if (SelectedItem != null)
            {
                ItemEntered(this, new DropListEventArgs
                {
                    IsUnlisted = false,
                    Item = SelectedItem,
                    SelectedManuallyFromList = _pickedFromList
                });
            }
        }

        /// <summary>
        /// Measures the display value with the most characters in the combo box font. The popup
        /// width becomes that width plus 50, but never less than the combo box width plus 5. For
        /// example, a 180-wide string in a 100-wide box gives max(230, 105) = 230.
        /// </summary>
        private void UpdateDesiredWidth()
        {
            if (!AutoUpdateDesiredPopupWidth || !_displayValues.Any()) return;

            var comboBox = PART_EditableText;
            if (comboBox == null) return;

            var longestValue = _displayValues.OrderByDescending(v => v.Length).FirstOrDefault();

            var formattedText = 
                new TextFormat(
                    comboBox.FontWeight.ToOpenTypeWeight(),
                    Dimension.FromPoints(comboBox.FontSize),
                    comboBox.FontFamily.FamilyNames.FirstOrDefault().Value,
                    comboBox.FontStyle == FontStyles.Italic,
                    false,
                    false,
                    comboBox.FontStretch.ToOpenTypeStretch(),
                    TextFormat.DefaultTextColor).CreateFormattedText(longestValue, comboBox.FontSize, comboBox.Foreground, TextFormattingMode.Ideal, false);

            DesiredPopupWidth = Math.Max(formattedText.Width + 50, comboBox.ActualWidth + 5);
        }
    }
}
