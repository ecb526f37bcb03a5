/*
 * Holds the state of a print package: a name, the copy view models with the currently selected
 * copy, the available print devices, print preferences and a print copy repository. Derived
 * classes fill the protected collections, while this base supplies copy header lookup, per-copy
 * device filtering and disposal. Selection changes go through the virtual UpdateSelectedCopy, so
 * subclasses can react before or instead of the default notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sollavo.Core.Model;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Preferences;
using Sollavo.Runtime.Printing.Properties;
using Sollavo.Runtime.Printing.Storage;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public abstract class BasePackageViewModel<TCopyView, TTreeItem> : INotifyPropertyChanged, IDisposable
        where TCopyView : BaseCopyItemViewModel<TTreeItem>
        where TTreeItem : BaseTreeItemViewModel<TTreeItem>
    {
        /// <summary>
        /// Flag mask that combines all four copy types.
        /// </summary>
        protected const PrintCopyTypes AllCopies = PrintCopyTypes.Filing | PrintCopyTypes.Client | PrintCopyTypes.Preparer | PrintCopyTypes.Custom;

        #region Member Variables

        private string _name;
        protected ObservableCollection<IPrintDevice> _printDevices;
        protected ObservableCollection<TCopyView> _copyItems;
        protected TCopyView _selectedCopyItem;
        protected PrintPreferencesItem _preferences;
        protected IPrintCopyRepository _printCopyRepository;
        protected bool _disposed;

        #endregion Member Variables

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                NotifyPropertyChanged(nameof(Name));
            }
        }

        public virtual IEnumerable<TCopyView> CopyItems => _copyItems;

        public TCopyView SelectedCopyItem
        {
            get
            {
                return _selectedCopyItem;
            }
            set
            {
                if (value == _selectedCopyItem)
                    return;

                UpdateSelectedCopy(value);
            }
        }

        /// <summary>
        /// Created on first use and replaced with a fresh repository whenever the current one has a
        /// null PrintCopyItems, so callers never receive null.
        /// </summary>
        public IPrintCopyRepository PrintCopyRepository
        {
            get
            {
                if (_printCopyRepository == null || _printCopyRepository.PrintCopyItems == null)
                    _printCopyRepository = new PrintCopyRepository();
                return _printCopyRepository;
            }
        }

        public IEnumerable<IPrintDevice> PrintDevices => _printDevices;

        public IPrintDevice DefaultDevice { get; set; }

        public PrintPreferencesItem Preferences => _preferences;

        public bool IsLoaded { get; set; }

        #endregion Properties

        protected BasePackageViewModel() => _disposed = false;

        ~BasePackageViewModel() => Dispose(false);

        /// <summary>
        /// Maps the four localized copy names to their header resources by exact comparison; any
        /// other name is returned unchanged as its own header, for example a user-named custom
        /// copy.
        /// </summary>
        protected string GetCopyHeader(string copyName)
        {
            if (copyName.Equals(Resources.FilingCopy))
                return Resources.FilingCopy_Header;
            if (copyName.Equals(Resources.ClientCopy))
                return Resources.ClientCopy_Header;
            if (copyName.Equals(Resources.PreparerCopy))
                return Resources.PreparerCopy_Header;
            if (copyName.Equals(Resources.CustomCopy))
                return Resources.CustomCopy_Header;

            return copyName;
        }

        protected virtual void UpdateSelectedCopy(TCopyView copy)
        {
            _selectedCopyItem = copy;
            NotifyPropertyChanged(nameof(SelectedCopyItem));
        }

        /// <summary>
        /// Only the Filing copy, identified by its description string, is filtered: devices whose
        /// name contains "PDF" in any case are dropped unless they are the internal virtual PDF
        /// printer. Example: "Office PDF Writer" is removed and "Office Laser" is kept; other
        /// copies get the list unfiltered.
        /// </summary>
        protected virtual IEnumerable<IPrintDevice> FilterPrintDevices(IEnumerable<IPrintDevice> devices, string copyName)
        {
            if (copyName == PrintCopyTypes.Filing.ToDescription())
            {
                return devices.Where(device => device.IsVirtualPdfInternalPrinter() || !device.Name.ContainsIgnoreCase("PDF"));
            }
            return devices;
        }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName) => ViewModelHelpers.Notify(PropertyChanged, this, propertyName);

        #endregion INotifyPropertyChanged

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Uses the same _disposed guard. When disposing is true it empties and drops both
        /// collections and releases the default device, the selection, the repository and the
        /// preferences; the finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_printDevices != null)
                {
                    _printDevices.Clear();
                    _printDevices = null;
                }

                DefaultDevice = null;
                _selectedCopyItem = null;
                _printCopyRepository = null;
                _preferences = null;

                if (_copyItems != null)
                {
                    _copyItems.Clear();
                    _copyItems = null;
                }
            }

            _disposed = true;
        }

        #endregion IDisposable
    }
}
