/*
 * Presents one print copy for editing. The copy's settings (number of copies, duplex, watermark
 * and output destinations) are exposed as notifying properties that read from the wrapped
 * IPrintCopyItem. Each setter writes through a protected virtual Set* hook and then raises change
 * notifications, so derived classes can change how a value is stored. A derived class is expected
 * to set CopyItem, fill the device list with LoadPrintDevices and attach a tree root with
 * LoadCopyItems. Picking a device writes its queue name into the copy item. Change events from the
 * root's expand flags refresh the Expand All and Collapse All commands, and Dispose detaches that
 * handler and disposes the device items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Validation.Rules;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// T is the tree item type whose root supplies CopyItems and CopyItemsView; as an
    /// IValidationRuleProvider the class supplies the watermark rule through GetRules.
    /// </summary>
    public abstract class BaseCopyItemViewModel<T> : INotifyPropertyChanged, IValidationRuleProvider, IDisposable
        where T : BaseTreeItemViewModel<T>
    {
        /// <summary>
        /// Key under which GetRules registers the watermark regex; the constructor also uses it as
        /// both the partial and the final watermark rule name.
        /// </summary>
        public const string WatermarkTextRuleName = "WatermarkTextRule";
        protected ObservableCollection<PrintDeviceItem> _printDevices;
        protected PrintDeviceItem _selectedDeviceItem;
        protected bool _disposed;
        protected bool _isDuplexEnable;
        protected bool _copySupportsDuplex;
        protected bool _forceDuplexPrinting;
        protected bool _isStapleEnable;
        protected bool _copySupportsStaples;
        protected bool _copySupportsWatermark;
        protected T _rootPrintableItemVm;
        /// <summary>
        /// Backing model for most property getters, which read it without a null check, so it must
        /// be set before a view reads them.
        /// </summary>
        protected IPrintCopyItem _copyItem;
        protected DelegateCommand<string> _collapseAllCommand;
        protected DelegateCommand<string> _expandAllCommand;

        #region Properties

        public bool IsPrintingToClientPortalEnabled { get; set; } = true;
        public IPrintCopyItem CopyItem
        {
            get { return _copyItem; }
            protected set
            {
                if (_copyItem == value)
                    return;

                _copyItem = value;

                // Replacing the copy item changes every value read from it, so all dependent
                // properties are raised. "IsChecked", "IsStapleChecked" and "PrintToPaperlessPlus"
                // are passed as literals because this class declares no such members.
                NotifyPropertyChanged(nameof(CopyItem));
                NotifyPropertyChanged("IsChecked");
                NotifyPropertyChanged(nameof(Copies));
                NotifyPropertyChanged(nameof(IsDuplexChecked));
                NotifyPropertyChanged("IsStapleChecked");
                NotifyPropertyChanged(nameof(IsWatermarkChecked));
                NotifyPropertyChanged(nameof(TextWatermark));
                NotifyPropertyChanged(nameof(PrintToDevice));
                NotifyPropertyChanged(nameof(PrintToPdf));
                NotifyPropertyChanged("PrintToPaperlessPlus");
                NotifyPropertyChanged(nameof(UploadToClientPortal));
            }
        }

        public string CopyName { get => CopyItem.Name; }

        public string CopyHeader { get; protected set; }

        /// <summary>
        /// Start 1 with count 10 gives the choices 1 through 10; it is virtual so a derived copy
        /// can offer a different range.
        /// </summary>
        public virtual IEnumerable<int> CopyRange { get => Enumerable.Range(1, 10); }

        public int Copies
        {
            get
            {
                return CopyItem.Copies;
            }
            set
            {
                // Skipping an unchanged value avoids a redundant write through SetNumberOfCopies
                // and a redundant notification.
                if (CopyItem == null || value == CopyItem.Copies)
                    return;

                SetNumberOfCopies(value);

                NotifyPropertyChanged(nameof(Copies));
            }
        }

        public IEnumerable<PrintDeviceItem> PrintDevices => _printDevices;

        public PrintDeviceItem SelectedDeviceItem
        {
            get { return _selectedDeviceItem; }
            set
            {
                // Compared by reference; SetSelectedDevice applies the duplex rules and the queue
                // name before the notification is raised.
                if (value == _selectedDeviceItem)
                    return;

                SetSelectedDevice(value);

                NotifyPropertyChanged(nameof(SelectedDeviceItem));
            }
        }
        /// <summary>
        /// Null while no device item is selected.
        /// </summary>
        public IPrintDevice SelectedDevice => _selectedDeviceItem == null ? null : _selectedDeviceItem.PrintDevice;
        public bool PrintToDevice
        {
            get
            {
                return CopyItem.PrintToDevice;
            }
            set
            {
                if (value == CopyItem.PrintToDevice)
                    return;

                SetPrintToDevice(value);

                NotifyPropertyChanged(nameof(PrintToDevice));
                // Changing a destination also raises "IsChecked", because that state depends on
                // the destinations.
                NotifyPropertyChanged("IsChecked");
            }
        }

        public bool IsLoaded { get; set; }

        public IEnumerable<T> CopyItems { get => _rootPrintableItemVm.Children; }

        public ICollectionView CopyItemsView => _rootPrintableItemVm.ChildrenView;

        public bool IsDuplexChecked
        {
            get
            {
                return CopyItem.IsDuplex;
            }
            set
            {
                // Unlike the other setters there is no same-value check, so every assignment
                // writes and notifies; ForceDuplexPrinting and SetSelectedDevice rely on it to
                // push the state.
                if (CopyItem == null)
                    return;

                SetDuplexCheckState(value);

                NotifyPropertyChanged(nameof(IsDuplexChecked));
                NotifyPropertyChanged("IsChecked");
            }
        }

        public bool IsDuplexEnable
        {
            get { return _isDuplexEnable; }
            set
            {
                _isDuplexEnable = value;
                NotifyPropertyChanged(nameof(IsDuplexEnable));
            }
        }

        public bool ForceDuplexPrinting
        {
            get { return _forceDuplexPrinting; }
            set
            {
                if (value == _forceDuplexPrinting)
                    return;

                _forceDuplexPrinting = value;

                // Turning the force on checks duplex only when a selected device can duplex;
                // turning it off leaves the current duplex state alone. No notification is raised
                // for this property.
                if (_forceDuplexPrinting &&
                    _selectedDeviceItem != null &&
                    _selectedDeviceItem.PrintDevice.CanDuplex)
                {
                    IsDuplexChecked = true;
                }
            }
        }

        public bool IsWatermarkChecked
        {
            get { return CopyItem.IsWatermark; }
            set
            {
                if (CopyItem == null || value == CopyItem.IsWatermark)
                    return;

                SetWatermarkCheckState(value);

                NotifyPropertyChanged(nameof(IsWatermarkChecked));
            }
        }

        /// <summary>
        /// Read-only, with no notification of its own.
        /// </summary>
        public bool IsWatermarkEnable => _copySupportsWatermark;
        public string TextWatermark
        {
            get { return CopyItem.TextWatermark; }
            set
            {
                if (CopyItem == null || value == CopyItem.TextWatermark)
                    return;

                SetTextWatermark(value);

                NotifyPropertyChanged(nameof(TextWatermark));
            }
        }

        public bool PrintToPdf
        {
            get { return CopyItem.PrintToPdf; }
            set
            {
                if (CopyItem == null || value == CopyItem.PrintToPdf)
                    return;

                SetPrintToPdf(value);

                NotifyPropertyChanged(nameof(PrintToPdf));
                NotifyPropertyChanged("IsChecked");
            }
        }

        public bool IsPrintingToClientPortalVisible { get; set; }

        public string ClientPortalDisabledTooltip { get; set; }

        public bool UploadToClientPortal
        {
            get { return CopyItem.UploadToClientPortal; }
            set
            {
                if (CopyItem == null || value == CopyItem.UploadToClientPortal)
                    return;

                SetUploadToClientPortal(value);

                NotifyPropertyChanged(nameof(UploadToClientPortal));
                NotifyPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Both commands are created on first access; their can-execute checks read the root tree
        /// item, so a root must be loaded before the view queries them.
        /// </summary>
        public DelegateCommand<string> CollapseAllCommand => _collapseAllCommand ??= new DelegateCommand<string>(CollapseAllCommandExecute,
            _ => _rootPrintableItemVm.HasItemsInViewToCollapse);

        public DelegateCommand<string> ExpandAllCommand => _expandAllCommand ??= new DelegateCommand<string>(ExpandAllCommandExecute,
            _ => _rootPrintableItemVm.HasItemsInViewToExpand);
        public string WatermarkTextPartialRule { get; set; }
        public string WatermarkTextFinalRule { get; set; }
        public IValidationEngine Engine { get; protected set; }
        #endregion Properties

        protected BaseCopyItemViewModel()
        {
            // The field already starts false, so this assignment returns early without side
            // effects.
            ForceDuplexPrinting = false;
            WatermarkTextPartialRule = WatermarkTextRuleName;
            WatermarkTextFinalRule = WatermarkTextRuleName;
            // Passes this instance, which provides its rules through GetRules.
            Engine = ValidationEngine.CreateDefaultRuleBasedEngine(this);
            _disposed = false;
        }

        /// <summary>
        /// The finalizer path only marks the instance disposed; managed references are released
        /// only by Dispose().
        /// </summary>
        ~BaseCopyItemViewModel() => Dispose(false);

        /// <summary>
        /// Relays the root's expand and collapse flag changes to the matching command so bound
        /// buttons re-evaluate whether they are enabled.
        /// </summary>
        private void OnTreeItemVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(_rootPrintableItemVm.HasItemsInViewToExpand)))
            {
                ExpandAllCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName.Equals(nameof(_rootPrintableItemVm.HasItemsInViewToCollapse)))
            {
                CollapseAllCommand.RaiseCanExecuteChanged();
            }
        }

        public abstract void OnRootTreeItemChanged(T oldValue, T newValue);

        /// <summary>
        /// Moves the handler from the old root to the new one and expands the new root so its
        /// children are shown. The field is assigned before OnRootTreeItemChanged runs, so the
        /// override already sees the new root. A null root only detaches the old one.
        /// </summary>
        public void LoadCopyItems(T rootTreeItemVm)
        {
            var oldValue = _rootPrintableItemVm;
            var newValue = rootTreeItemVm;

            if (oldValue != null)
                oldValue.PropertyChanged -= OnTreeItemVmPropertyChanged;

            if (newValue != null)
            {
                newValue.PropertyChanged += OnTreeItemVmPropertyChanged;
                newValue.IsExpanded = true;
            }

            _rootPrintableItemVm = newValue;

            OnRootTreeItemChanged(oldValue, newValue);
            ExpandAllCommand.RaiseCanExecuteChanged();
            CollapseAllCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Replaces the collection and notifies before filling it, so the view binds to the new
        /// instance and then sees each item added. A null list leaves the collection empty and the
        /// selection untouched.
        /// </summary>
        protected void LoadPrintDevices(IEnumerable<IPrintDevice> printDevices, string defaultPrintDevice)
        {
            _printDevices = new ObservableCollection<PrintDeviceItem>();
            NotifyPropertyChanged(nameof(PrintDevices));

            if (printDevices == null)
                return;

            printDevices.ForEach(p => _printDevices.Add(new PrintDeviceItem(p)));

            SetDefaultSelectedDevice(defaultPrintDevice);
        }

        /// <summary>
        /// Toggling the whole tree can change both flags, so both commands are refreshed after
        /// expanding or collapsing.
        /// </summary>
        private void CollapseAllCommandExecute(string param)
        {
            _rootPrintableItemVm.RecursiveToggleIsExpanded(false);
            ExpandAllCommand.RaiseCanExecuteChanged();
            CollapseAllCommand.RaiseCanExecuteChanged();
        }

        private void ExpandAllCommandExecute(string param)
        {
            _rootPrintableItemVm.RecursiveToggleIsExpanded(true);
            ExpandAllCommand.RaiseCanExecuteChanged();
            CollapseAllCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Matches DisplayName exactly and case-sensitively. Example: with devices "Front" and
        /// "Back" and default "back", no item matches, the selection briefly becomes null and then
        /// falls back to "Front". With an empty list the selection stays null.
        /// </summary>
        protected void SetDefaultSelectedDevice(string defaultPrintingDeviceName)
        {
            if (!string.IsNullOrWhiteSpace(defaultPrintingDeviceName))
            {
                SelectedDeviceItem = _printDevices.
                    FirstOrDefault(p => p.PrintDevice.DisplayName.Equals(defaultPrintingDeviceName));
            }

            // If no printing device was found, select the first printer
            if (SelectedDevice == null)
                SelectedDeviceItem = _printDevices.FirstOrDefault();
        }

        /// <summary>
        /// Duplex is enabled only when both the copy and the device support it. When duplex is
        /// forced, the check follows the device's capability. The device's UNC name and display
        /// name are copied into the copy item. A null printer clears the selection but leaves the
        /// copy item's queue fields unchanged.
        /// </summary>
        protected virtual void SetSelectedDevice(PrintDeviceItem printer)
        {
            _selectedDeviceItem = printer;

            if (_selectedDeviceItem != null)
            {
                IsDuplexEnable = _copySupportsDuplex && _selectedDeviceItem.PrintDevice.CanDuplex;

                if (ForceDuplexPrinting)
                    IsDuplexChecked = _selectedDeviceItem.PrintDevice.CanDuplex; // check it only if device supports duplex

                CopyItem.QueueName = _selectedDeviceItem.PrintDevice.UNCName;
                CopyItem.PrintingDeviceName = _selectedDeviceItem.PrintDevice.DisplayName;
            }
        }

        /// <summary>
        /// The default hooks write straight to CopyItem; an override can add side effects before or
        /// after the write.
        /// </summary>
        protected virtual void SetPrintToDevice(bool state) => CopyItem.PrintToDevice = state;

        protected virtual void SetDuplexCheckState(bool state) => CopyItem.IsDuplex = state;

        protected virtual void SetStapleCheckState(bool state) => CopyItem.IsStaple = state;

        protected virtual void SetWatermarkCheckState(bool state) => CopyItem.IsWatermark = state;

        protected virtual void SetTextWatermark(string text) => CopyItem.TextWatermark = text;

        protected virtual void SetNumberOfCopies(int value) => CopyItem.Copies = value;

        protected virtual void SetPrintToPdf(bool value) => CopyItem.PrintToPdf = value;

        protected virtual void SetUploadToClientPortal(bool value) => CopyItem.UploadToClientPortal = value;

        /// <summary>
        /// The pattern needs at least one character and allows only word characters and whitespace.
        /// Example: "Draft copy" passes, while "Draft-1" fails because of the hyphen, and an empty
        /// text also fails; the message is "Invalid watermark".
        /// </summary>
        public IEnumerable<Tuple<string, IValidationRule>> GetRules() => new[]
        {
            Tuple.Create(WatermarkTextRuleName, (IValidationRule)new RegexRule(@"^[\w\s]+$", "Invalid watermark", ""))
        };

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged members

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed guard makes repeated calls no-ops. Managed cleanup runs only when
        /// disposing is true: the tree handler is detached, and each device item is disposed before
        /// the list is cleared and every reference dropped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _rootPrintableItemVm.PropertyChanged -= OnTreeItemVmPropertyChanged;
                _rootPrintableItemVm = null;

                _printDevices.ForEach(d => d.Dispose());
                _printDevices.Clear();
                _printDevices = null;

                _copyItem = null;

                _collapseAllCommand = null;
                _expandAllCommand = null;
            }

            _disposed = true;
        }
        #endregion IDisposable Members
    }
}
