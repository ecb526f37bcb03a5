/*
 * Adds free-text notes to tax form sheets and lets users edit and delete them. The text is kept as
 * serialized FlowDocument XAML on an ICustomUserElement. Initialize builds the Insert and Remove
 * commands, adds them to the Edit menu and the sheet context menu, and hooks keyboard,
 * double-click and sheet-selection events. Inserting is a mode. StartInsert subscribes to sheet
 * mouse events and shows a cross cursor, and the next left-button release ends the mode and places
 * the element where the user clicked. Edits, inserts and removals mark the active form as
 * modified. The host must call Initialize before either command is used.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Layout;
using Sollavo.Infrastructure.UI;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Application;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using System.Reactive;
using System.ComponentModel;
using Prism.Commands;
using System.IO;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
    [Export("TaxManager", typeof(IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InsertTextFieldPlugin : IPlugin
    {
        private readonly IMultiYearFormMasterRepository _formMasterRepository;
        private readonly ITopLevelRegionManager _topLevelRegionManager;

        /// <summary>
        /// Set in Initialize; every member that goes through ActiveSheet depends on it.
        /// </summary>
        private TaxManagerViewModel _taxManagerViewModel;
        /// <summary>
        /// Mouse and sheet-change subscriptions for the current insert mode; they are only live
        /// while _insertStarted is true.
        /// </summary>
        private IDisposable _subscriptions;
        /// <summary>
        /// Guards StartInsert and EndInsert so that a second start does not subscribe twice and a
        /// second end does not dispose twice.
        /// </summary>
        private bool _insertStarted;

        public DelegateCommand<string> InsertTextFieldCommand { get; private set; }
        public DelegateCommand<string> RemoveTextFieldCommand { get; private set; }

        private IfSheetViewModel ActiveSheet
        {
            // Yields null when there is no active sheet view or it is not an IfSheetViewModel, so
            // callers that can run in that state check for null first.
            get { return  _taxManagerViewModel.FormsetViewModel.ActiveSheetView as IfSheetViewModel; }
        }

        [ImportingConstructor]
        public InsertTextFieldPlugin(IMultiYearFormMasterRepository formMasterRepository, ITopLevelRegionManager topLevelRegionManager)
        {
            _formMasterRepository = formMasterRepository;
            _topLevelRegionManager = topLevelRegionManager;
        }

        #region Implementation of IPlugin

        public IDisposable Initialize(IPluginHost host)
        {
            _taxManagerViewModel = host.Resolve<TaxManagerViewModel>();
            var taxManagerView = host.Resolve<TaxManagerView>();
            var sheetControl = taxManagerView.SheetControl as IfSheetControl;

            // The can-execute check ignores the string parameter; menu items pass "Menu" or
            // "Contextmenu" only for the usage metric.
            InsertTextFieldCommand = new DelegateCommand<string>(InsertTextFieldExecute, s => CanInsertTextField());
            RemoveTextFieldCommand = new DelegateCommand<string>(RemoveTextExecute, CanExecuteRemoveText);

            // Keeps the selection subscription and the commands' enabled state in step with
            // whichever sheet becomes active.
            IDisposable toDispose = _taxManagerViewModel.FormsetViewModel.ActiveSheetViewChanged.Subscribe(OnActiveSheetViewChanged);

            if (sheetControl != null)
            {
                sheetControl.PreviewKeyDown += OnPreviewKeyDown;
                sheetControl.PreviewMouseDoubleClick += OnPreviewMouseDoubleClick;
                // Combines the sheet subscription with the handler removal so that one Dispose in
                // the returned disposable undoes both.
                toDispose = new CompositeDisposable(
                    toDispose,
                    Disposable.Create(() =>
                                          {
                                              sheetControl.PreviewMouseDoubleClick -= OnPreviewMouseDoubleClick;
                                              sheetControl.PreviewKeyDown -= OnPreviewKeyDown;
                                          }));
            }

            // Runs the sheet-change handler once for the sheet already active, because the
            // subscription above only reports later changes.
            OnActiveSheetViewChanged(ActiveSheet);
            // An empty PluginCommand is registered at the "Note" path before the two items placed
            // beneath it.
            host.AddMenuItem(new PluginCommand(), 2d, "TopMenu", "E_dit", "Note");
            host.AddMenuItem(new PluginCommand
                                 {
                                     Caption = "In_sert Text Field",
                                     CommandParameter = "Menu",
                                     Command = InsertTextFieldCommand
                                 },
                             2d, "TopMenu", "E_dit", "Note", "In_sert Text Field");

            host.AddMenuItem(new PluginCommand
                                 {
                                     Caption = "Remo_ve Text Field",
                                     CommandParameter = "Menu",
                                     Command = RemoveTextFieldCommand
                                 },
                             3d, "TopMenu", "E_dit", "Note", "Remo_ve Text Field");

            host.AddMenuItem(new PluginCommand(), 3d, "TaxManagerContextMenu", "Text");
            host.AddMenuItem(new PluginCommand
                                 {
                                     Caption = "Insert Text",
                                     Command = InsertTextFieldCommand,
                                     CommandParameter = "Contextmenu"
                                 },
                             1d, "TaxManagerContextMenu", "Text", "Insert Text");

            host.AddMenuItem(new PluginCommand
                                 {
                                     Caption = "Remove Text",
                                     Command = RemoveTextFieldCommand,
                                     CommandParameter = "Contextmenu"
                                 },
                             2d, "TaxManagerContextMenu", "Text", "Remove Text");

            // Teardown releases the per-sheet selection subscription, then the event hooks, and
            // finally leaves insert mode if it is still on, which also clears the cursor override.
            return Disposable.Create(() =>
                                         {
                                             if (_selectedCustomUserElementSubscription != null)
                                             {
                                                 _selectedCustomUserElementSubscription.Dispose();
                                                 _selectedCustomUserElementSubscription = null;
                                             }

                                             toDispose.Dispose();
                                             EndInsert();
                                         });
        }

        /// <summary>
        /// A double-click on a selected text element opens the edit dialog for it and marks the
        /// event handled, so the sheet does not process the double-click itself.
        /// </summary>
        private void OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IfSheetViewModel activeSheet = ActiveSheet;
            if (activeSheet == null) return;
            FrameworkElement selectedCustomUserElementView = activeSheet.SelectedCustomUserElement;
            if (selectedCustomUserElementView == null) return;

            var customUserElement = selectedCustomUserElementView.DataContext as ICustomUserElement;
            if (customUserElement == null) return;

            EditTextItem(customUserElement);
            e.Handled = true;

        }

        /// <summary>
        /// Delete removes the selected text element only after the user confirms. The key is marked
        /// handled even when the user cancels, so the sheet never acts on it while a text element
        /// is selected.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete) return;

            IfSheetViewModel activeSheet = ActiveSheet;
            if (activeSheet == null) return;
            FrameworkElement selectedCustomUserElementView = activeSheet.SelectedCustomUserElement;
            if (selectedCustomUserElementView == null) return;

            var customUserElement = selectedCustomUserElementView.DataContext as ICustomUserElement;
            if (customUserElement == null) return;

            if (ShowDeleteCustomItemConfirmation())
            {
                RemoveCustomItem(activeSheet, customUserElement);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Refreshes the Remove command's state after removal, because the sheet may now have no
        /// custom items left.
        /// </summary>
        private void RemoveCustomItem(IfSheetViewModel activeSheet, ICustomUserElement element)
        {
            activeSheet.CustomUserItems.Remove(element);
            activeSheet.Form.SetModified();
            RemoveTextFieldCommand.RaiseCanExecuteChanged();
        }

        #endregion

        private IDisposable _selectedCustomUserElementSubscription;
        /// <summary>
        /// Drops the subscription to the previous sheet before subscribing to the new one, so
        /// selection changes on a sheet that is no longer active raise nothing.
        /// </summary>
        private void OnActiveSheetViewChanged(IIfSheetViewModel ifSheetViewModel)
        {
            if (_selectedCustomUserElementSubscription != null)
            {
                _selectedCustomUserElementSubscription.Dispose();
                _selectedCustomUserElementSubscription = null;
            }
            if (ifSheetViewModel != null)
            {
                _selectedCustomUserElementSubscription = Observable.FromEventPattern<PropertyChangedEventArgs>(ifSheetViewModel, "PropertyChanged")
                    .Where(e => e.EventArgs.PropertyName == "SelectedCustomUserElement")
                    .Select(s => Unit.Default)
                    .Subscribe(_ => OnSelectedCustomUserElementChanged());
                // Syncs once right away for the new sheet's current selection instead of waiting
                // for its first property change.
                OnSelectedCustomUserElementChanged();
            }
            InsertTextFieldCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-evaluates Remove on each selection change. When the selection is a custom text
        /// element, it commits any pending cell edit on the sheet.
        /// </summary>
        private void OnSelectedCustomUserElementChanged()
        {
            RemoveTextFieldCommand.RaiseCanExecuteChanged();
            if (ActiveSheet.SelectedCustomUserElement != null)
            {
                if (ActiveSheet.SelectedCustomUserElement.DataContext is ICustomUserElement)
                {
                    ActiveSheet.CommitEdit();
                }
            }
        }

        private bool CanExecuteRemoveText(string source)
        {
            // Remove is enabled only when the active sheet has custom items and the selected
            // element's DataContext is an ICustomUserElement.
            return ActiveSheet != null &&
                   ActiveSheet.CustomUserItems.Any() &&
                   ActiveSheet.SelectedCustomUserElement != null &&
                   ActiveSheet.SelectedCustomUserElement.DataContext is ICustomUserElement;
        }

        private void RemoveTextExecute(string source)
        {
            // Repeats the can-execute checks because the selection can change between the check
            // and execution.
            if (ActiveSheet.SelectedCustomUserElement == null || !(ActiveSheet.SelectedCustomUserElement.DataContext is ICustomUserElement)) return;
            var selectedCustomUserElement = (ICustomUserElement)ActiveSheet.SelectedCustomUserElement.DataContext;
            if (ShowDeleteCustomItemConfirmation())
            {
                RemoveCustomItem(ActiveSheet, selectedCustomUserElement);
            }
        }

        private static bool ShowDeleteCustomItemConfirmation()
        {
            var buttons = new ButtonBase[]
            {
                new Button
                {
                    IsDefault = true,
                    Content = "_Delete",
                    Tag = "Delete",
                },
                new Button
                {
                    IsCancel = true,
                    Content = "_Cancel",
                    Tag = "Cancel"
                }
            };

            // Any non-null dialog result counts as confirmation.
            return SimpleMessage.ShowDialog(WindowExtensions.GetCurrentActiveWindow(System.Windows.Application.Current), "Delete Text",
                                            "Are you sure you want to delete the selected text?", SollavoDialogIcons.Question,
                                            "Inserting Text on Forms", false, buttons) != null;
        }

        private void InsertTextFieldExecute(string source)
        {
            if(ActiveSheet == null) return;
            // The metric name takes the command parameter, or "Unspecified" when none was given,
            // and the metric is disposed once StartInsert returns.
            using (new MenuUsageMetric("{0} - Insert Text Field".FormatWith(source ?? "Unspecified"), "Tax Manager"))
            {
                StartInsert();
            }
        }

        /// <summary>
        /// Only enters insert mode; the element itself is created later, on mouse release, in
        /// Insert.
        /// </summary>
        private void StartInsert()
        {
            if (_insertStarted) return;
            _insertStarted = true;
            var sheetUiEventHandler = (IfAppSheetUiEventHandler)ActiveSheet.SheetUiEventHandler;
            // Besides the mouse handlers, switching the active sheet or the selected manager ends
            // insert mode, so an insert never lands on a different sheet.
            _subscriptions = new CompositeDisposable(
                sheetUiEventHandler.OnMouseEnter.Subscribe(OnMouseEnter),
                sheetUiEventHandler.OnMouseLeftButtonUp.Subscribe(OnMouseLeftButtonUp),
                sheetUiEventHandler.OnMouseMove.Subscribe(OnMouseMove),
                _taxManagerViewModel.FormsetViewModel.ActiveSheetViewChanged.Subscribe(model => EndInsert()),
                _topLevelRegionManager.SelectedManagerChanged.Subscribe(m => EndInsert()));

            SetCursor(InsertCursorType.Cross);
        }

        private void OnMouseMove(Tuple<MouseEventArgs, Point> tuple)
        {
            // The sheet rectangle starts at 0,0, so a point outside the sheet's actual size drops
            // the override cursor, and moving back inside restores the cross.
            SetCursor(
                GetActiveSheetActualDimension().Contains(tuple.Item2)
                    ? InsertCursorType.Cross
                    : InsertCursorType.None);
        }

        /// <summary>
        /// Any left-button release while in insert mode places the element, using the sheet bounds
        /// as the limits.
        /// </summary>
        private void OnMouseLeftButtonUp(Tuple<MouseButtonEventArgs, Point> tuple)
        {
            Insert(GetActiveSheetActualDimension(), tuple.Item2);
        }

        private void OnMouseEnter(MouseEventArgs mouseEventArgs)
        {
            SetCursor(InsertCursorType.Cross);
        }

        /// <summary>
        /// Safe to call repeatedly; teardown and the sheet-change subscriptions can both call it.
        /// </summary>
        private void EndInsert()
        {
            if (!_insertStarted) return;
            _insertStarted = false;
            SetCursor(InsertCursorType.None);
            _subscriptions.Dispose();
        }

        private void Insert(Rect sheetLimits, Point point)
        {
            // Leaves insert mode before opening the dialog, so the cursor is reset and further
            // clicks do not start another insert.
            EndInsert();
            ICustomUserElement element = CustomUserElementFactory.Create(CellPresentationType.String);
            element.CanBeResized = true;
            // The element is added to the sheet only when the user confirms the dialog; a cancel
            // discards it.
            if (EditTextItem(element))           
                AddToViewModel(element, point, sheetLimits);
        }

        /// <summary>
        /// Used for new and existing elements. Existing Data is parsed as XAML into a FlowDocument;
        /// empty or null Data starts an empty paragraph in Arial 12. Returns false on cancel,
        /// leaving Data and the form untouched.
        /// </summary>
        private bool EditTextItem(ICustomUserElement el)
        {
            // edit text
            FlowDocument appliedDocument = null;
            if (el.Data != null && el.Data.Length > 0)
            {
                using (var ms = new MemoryStream(el.Data))
                {
                    appliedDocument = (FlowDocument)XamlReader.Load(ms);
                }
            }

            var document = appliedDocument ?? new FlowDocument(new Paragraph())
            {
                FontFamily = new System.Windows.Media.FontFamily("Arial"),
                FontSize = 12.0
            };


            var dialog = new InsertTextDialog(document)
                             {
                                 Owner = WindowExtensions.GetCurrentActiveWindow(System.Windows.Application.Current)
                             };
            if (dialog.ShowDialog() != true)
                return false;
 
            // Writes the edited document back as XAML bytes, rewinding the stream first so the
            // bytes are read from the start.
            using (var ms = new MemoryStream())
            {
                XamlWriter.Save(dialog.Document, ms);
                ms.Seek(0, SeekOrigin.Begin);
                el.Data = ms.GetBytes();
            }
            ActiveSheet.Form.SetModified();
            return true;
        }

        /// <summary>
        /// Stores X and Y converted with ToUnscaledValue against the sheet's current scale, and
        /// records that scale on the element. Width and Height from the element are kept if
        /// positive, otherwise the defaults are used; for a new String element that is 200 wide and
        /// 0 high. The Max values receive the sheet rectangle, whose X and Y are always 0.
        /// </summary>
        private void AddToViewModel(ICustomUserElement element, Point point, Rect sheetLimits)
        {
            Rect defaultSize = GetDefaultItemSize(element.Type, point);
            double scaleX = ActiveSheet.ScaleX;
            double scaleY = ActiveSheet.ScaleY;
            element.X = defaultSize.X.ToUnscaledValue(scaleX);
            element.Y = defaultSize.Y.ToUnscaledValue(scaleY);
            element.ScaleX = scaleX;
            element.ScaleY = scaleY;
            element.Width = element.Width > 0 ? element.Width : defaultSize.Width;
            element.Height = element.Height > 0 ? element.Height : defaultSize.Height;
            element.MaxX = sheetLimits.X;
            element.MaxY = sheetLimits.Y;
            element.MaxWidth = sheetLimits.Width;
            element.MaxHeight = sheetLimits.Height;
            ActiveSheet.CustomUserItems.Add(element);
            ActiveSheet.Form.SetModified();
        }

        private Rect GetActiveSheetActualDimension()
        {
            // Converts the sheet's actual size to WPF units as a rectangle at the origin; mouse
            // points are tested against it and it bounds new elements.
            RectDimension rectDimension = ActiveSheet.ActualDimension;
            return new Rect(0, 0, rectDimension.Width.WpfUnits, rectDimension.Height.WpfUnits);
        }

        private bool CanInsertTextField()
        {
            // Without the form alert, insertion is allowed on any sheet. With it, only pages whose
            // first print area resolves to MainForm or SuspenseAligned qualify.
            if (ActiveSheet == null || ActiveSheet.ActiveForm == null) return false;
            if (!HasFormAlert(ActiveSheet.ActiveForm)) return true;
            PageCategory category = GetPageCategory(ActiveSheet);
            return category == PageCategory.MainForm || category == PageCategory.SuspenseAligned;
        }

        private static PageCategory GetPageCategory(ISimpleSheetViewModel viewModel)
        {
                // Uses only the first print area; with no layout, sheet or print area the category
                // is None, which disallows insertion when the form has the alert.
                if (viewModel == null) return PageCategory.None;
                ISheetLayout layout = viewModel.SheetLayout;
                ISheetPrintArea printArea = null;

                if(layout != null && layout.Sheet != null && layout.Sheet.PrintAreas != null)
                    printArea = layout.Sheet.PrintAreas.Items.FirstOrDefault();

                return printArea == null ? PageCategory.None : PageCategoryResolver.GetPageCategory(printArea);

        }

        private bool HasFormAlert(IForm form)
        {
            if (form == null) return false;

            // Looks up the form's master descriptor by the master id's year and name in the
            // multi-year repository.
            var storedItemDescriptor = _formMasterRepository.GetManifestServer(form.MasterId.Year).FormMasterMetadataRepository().GetDescriptorById(form.MasterId.Name);

            if (!storedItemDescriptor.Metadata.HasValue(FormMasterMetadata.Alert))
                return false;

            string alert = storedItemDescriptor.Metadata.GetValue(FormMasterMetadata.Alert).AsString;

            // The alert counts only when the stored string matches ",1," exactly.
            return alert == ",1,";
        }

        private static Rect GetDefaultItemSize(CellPresentationType type, Point point)
        {
            int width = 200;
            // Non-string types default to a 200 by 200 box anchored at the click point.
            int height = type == CellPresentationType.String ? 0 : 200;
            return new Rect(point, new Size(width, height));
        }

        private void SetCursor(InsertCursorType insertCursorType)
        {
            switch (insertCursorType)
            {
                case InsertCursorType.None:
                    Mouse.OverrideCursor = null;
                    break;
                case InsertCursorType.Cross:
                    // Skips reassigning when the cross is already set, since this runs on every
                    // mouse move during insert mode.
                    if (Mouse.OverrideCursor == Cursors.Cross) return;
                    Mouse.OverrideCursor = Cursors.Cross;
                    break;
                case InsertCursorType.Invalid:
                    if (Mouse.OverrideCursor == Cursors.No) return;
                    Mouse.OverrideCursor = Cursors.No;
                    break;
            }
        }

        private enum InsertCursorType
        {
            None,
            Cross,
            Invalid
        }
    }
}
