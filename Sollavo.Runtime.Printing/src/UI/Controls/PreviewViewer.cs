/*
 * Extends the WPF DocumentViewer with a one-based CurrentIndex page property and next, previous
 * and go-to-page commands. A new CurrentIndex is coerced into the range 1 to PageCount and then
 * moves the viewer to that page. When the viewer itself moves to another page,
 * OnMasterPageNumberChanged copies the page number back into CurrentIndex with navigation
 * suppressed through allowIndex. CanGoToNext is refreshed only there, and loading a document with
 * pages resets the index to 1.
 */
namespace Sollavo.Runtime.Printing.UI.Controls
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;

  [TemplatePart(Name = "PART_ContentHost", Type = typeof(ScrollViewer))]
  public class PreviewViewer : DocumentViewer
  {
    public static DependencyProperty CurrentIndexProperty;
    public static DependencyProperty CanGoToNextProperty;

    private static RoutedCommand _nextCommand;
    private static RoutedCommand _previousCommand;
    private static RoutedCommand _goToPageCommand;

    // first index change might need to be ignored
    private bool allowIndex = true;

    public PreviewViewer()
    {
      InitializeCommands();
    }

    static PreviewViewer()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(PreviewViewer), new FrameworkPropertyMetadata(typeof(PreviewViewer)));

      var metadata = new FrameworkPropertyMetadata(
        0,
        OnCurrentChanged,
        CoerceIndexChange);

      CurrentIndexProperty = DependencyProperty.Register(
        "CurrentIndex",
        typeof(int),
        typeof(PreviewViewer),
        metadata);

      CanGoToNextProperty = DependencyProperty.Register(
        "CanGoToNext",
        typeof(bool),
        typeof(PreviewViewer));
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }

    #region public int CurrentIndex

    public int CurrentIndex
    {
      get
      {
        return (int)this.GetValue(CurrentIndexProperty);
      }
      set
      {
        this.SetValue(CurrentIndexProperty, value);
      }
    }

    #endregion

    #region public bool CanGoToNext

    public bool CanGoToNext
    {
      get
      {
        return (bool)this.GetValue(CanGoToNextProperty);
      }
    }

    #endregion

    public int NumberOfPages
    {
      get
      {
        return (int)this.GetValue(PageCountProperty);
      }
    }

    #region commands

    public RoutedCommand NextCommand
    {
      get { return _nextCommand; }
    }

    public RoutedCommand PreviousCommand
    {
      get { return _previousCommand; }
    }

    public RoutedCommand GoToPageCommand
    {
      get { return _goToPageCommand; }
    }

    private void InitializeCommands()
    {
      _nextCommand = new RoutedCommand("NextCommand", typeof(PreviewViewer));
      _previousCommand = new RoutedCommand("PreviousCommand", typeof(PreviewViewer));
      _goToPageCommand = new RoutedCommand("GoToPageCommand", typeof(PreviewViewer));

      // The bindings are added to this instance, so the commands are handled when routed through
      // this viewer.
      CommandBindings.Add(
        new CommandBinding(_nextCommand, OnNextCommand, OnCanGoToNextExecute));
      CommandBindings.Add(
        new CommandBinding(_previousCommand, OnPreviousCommand, OnCanGoToPreviousExecute));
      CommandBindings.Add(
        new CommandBinding(_goToPageCommand, OnGoToPageCommand));
    }

    private static void OnPreviousCommand(object sender, ExecutedRoutedEventArgs e)
    {
      var viewer = sender as PreviewViewer;

      if (viewer != null)
      {
        viewer.CurrentIndex--;
        // CurrentIndex is read back after coercion, so going back from page 1 stays on page 1.
        viewer.OnGoToPageCommand(viewer.CurrentIndex);
      }
    }

    private static void OnCanGoToPreviousExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var viewer = sender as PreviewViewer;

      // CanExecute starts false, so the command stays disabled unless this check passes.
      if (viewer != null && viewer.CurrentIndex > 0)
      {
        e.CanExecute = true;
      }
    }

    private static void OnNextCommand(object sender, ExecutedRoutedEventArgs e)
    {
      var viewer = sender as PreviewViewer;

      if (viewer != null)
      {
        viewer.CurrentIndex++;
        viewer.OnGoToPageCommand(viewer.CurrentIndex);
      }
    }

    private static void OnCanGoToNextExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var viewer = sender as PreviewViewer;

      // With 5 pages, next is enabled at index 4 and disabled at index 5.
      if (viewer != null && viewer.CurrentIndex < viewer.PageCount)
      {
        e.CanExecute = true;
      }
    }

    private static void OnGoToPageCommand(object sender, ExecutedRoutedEventArgs e)
    {
      var viewer = sender as PreviewViewer;
      // The parameter is parsed from its string form, so both an int and a numeric string such as
      // "3" work, and anything non-numeric is ignored.
      if (viewer != null && int.TryParse(e.Parameter.ToString(), out int pageNumber))
      {
        viewer.OnGoToPageCommand(pageNumber);
      }
    }

    #endregion commands

    protected override void OnMasterPageNumberChanged()
    {
      base.OnMasterPageNumberChanged();
      // A page number of 0 or less leaves CurrentIndex and CanGoToNext unchanged.
      if (this.MasterPageNumber > 0)
      {
        // Navigation is suppressed because the viewer is already on this page. Resetting
        // afterwards covers the case where the value did not change and no callback ran.
        allowIndex = false;
        CurrentIndex = this.MasterPageNumber;
        allowIndex = true;
        if (CurrentIndex < this.PageCount)
        {
          SetValue(CanGoToNextProperty, true);
        }
        else
        {
          SetValue(CanGoToNextProperty, false);
        }
      }
    }

    protected override void OnDocumentChanged()
    {
      base.OnDocumentChanged();

      if (this.PageCount > 0)
      {
        // A document with pages starts at page 1, and one without pages leaves the index
        // unchanged.
        CurrentIndex = 1;
      }

      // Command states are re-queried so the next and previous commands pick up the new page count
      // at once.
      CommandManager.InvalidateRequerySuggested();
    }

    #region dependency properties coerce/changed methods

    /// <summary>
    /// Use PageCount to limit the index
    /// </summary>
    /// <param name="d">Dependency object</param>
    /// <param name="value">New index value</param>
    /// <returns>Limited index value</returns>
    private static object CoerceIndexChange(DependencyObject d, object value)
    {
      var viewer = d as PreviewViewer;
      var index = (int)value;

      // With PageCount 5, a value of 0 becomes 1 and a value of 7 becomes 5. The lower bound is
      // checked first, so with no pages a value below 1 still becomes 1.
      if (index < 1)
      {
        value = 1;
      }
      else if (index > viewer.PageCount)
      {
        value = viewer.PageCount;
      }

      return value;
    }

    private static void OnCurrentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var index = (int)e.NewValue;
      var viewer = d as PreviewViewer;

      if (viewer != null)
      {
        // allowIndex is false only while OnMasterPageNumberChanged sets the index, so that update
        // does not navigate again, and it is reset to true here either way.
        if (viewer.allowIndex)
        {
          viewer.OnGoToPageCommand(index);
        }

        viewer.allowIndex = true;
      }
    }

    #endregion dependency priperty coers/changed methods
  }
}
