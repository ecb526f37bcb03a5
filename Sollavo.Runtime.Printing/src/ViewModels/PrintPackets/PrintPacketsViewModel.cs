/*
 * Runs the print packets dialog over every package name the extractor gives. One package view
 * model is built for each name, and all of them share the printer list, copy provider, preferences
 * and user name. A package loads the first time it is selected, or when a reset reaches it. Every
 * package's HasChanges notification is forwarded so that the Save and Undo commands re-check
 * whether they can run. Save and Reset write through the copy provider under the user's name, and
 * the owner handles closing and reset confirmation through the RequestClose and RequestReset
 * events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Prism.Commands;
using Sollavo.Runtime.Printing.Messages;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.SecurityManager.Interfaces;

namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    /// <summary>
    /// The print packets dialog: every packet package with its copies, for the signed-in user.
    /// A package is loaded when it is first selected; Save stores the changed ones.
    /// </summary>
    public class PrintPacketsViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly IPacketsPrintCopyProvider _copyProvider;
        private readonly string _userName;
        private ObservableCollection<PrintPacketsPackageViewModel> _packages;
        private PrintPacketsPackageViewModel _selectedPackage;
        private DelegateCommand _saveCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _undoCommand;
        private DelegateCommand<string> _resetCommand;
        private bool _disposed;

        public PrintPacketsViewModel(
            IEnumerable<IPrintDevice> printers,
            IPrintDevice defaultPrinter,
            PrintPreferencesItem preferences,
            IPacketItemsExtractor itemsExtractor,
            IPacketsPrintCopyProvider copyProvider,
            ISecurityManagerService securityManager,
            bool importFromUserIsEnabled)
        {
            _copyProvider = copyProvider;
            // A null security manager leaves the user name null, and that null is passed on to
            // every package and save.
            _userName = securityManager?.UserName;
            IsImportFromUserEnabled = importFromUserIsEnabled;
            // The printers are copied into one list so every package gets the same devices; null
            // becomes an empty list.
            var printerList = printers == null ? new List<IPrintDevice>() : printers.ToList();
            _packages = new ObservableCollection<PrintPacketsPackageViewModel>(
                itemsExtractor.GetPackages().Select(name => new PrintPacketsPackageViewModel(
                    printerList, defaultPrinter, name, copyProvider, itemsExtractor, preferences, _userName)));
            _packages.ForEach(p => p.PropertyChanged += OnPackagePropertyChanged);
            // This goes through the setter, so the first package loads at once; with no packages
            // the selection stays null.
            SelectedPackage = _packages.FirstOrDefault();
        }

        public IEnumerable<PrintPacketsPackageViewModel> Packages => _packages;

        public PrintPacketsPackageViewModel SelectedPackage
        {
            get { return _selectedPackage; }
            set
            {
                if (value == _selectedPackage) { return; }

                _selectedPackage = value;
                // A package is loaded only once, and a null selection is allowed.
                if (_selectedPackage != null && !_selectedPackage.IsLoaded)
                {
                    _selectedPackage.LoadPackage();
                }
                NotifyPropertyChanged(nameof(SelectedPackage));
            }
        }

        public bool IsImportFromUserEnabled { get; private set; }

        /// <summary>
        /// Packages never selected or reset are not loaded and never count as changed.
        /// </summary>
        public bool HasChanges => _packages.Any(p => p.IsLoaded && p.HasChanges);

        /// <summary>
        /// Created on first use; its CanExecute is re-checked in OnPackagePropertyChanged.
        /// </summary>
        public DelegateCommand SaveCommand => _saveCommand ??= new DelegateCommand(Save, () => HasChanges);

        public DelegateCommand CancelCommand => _cancelCommand ??= new DelegateCommand(() => OnRequestClose());

        /// <summary>
        /// The action assumes a selected package and copy; CanExecute returns false when either is
        /// null.
        /// </summary>
        public DelegateCommand UndoCommand => _undoCommand ??= new DelegateCommand(
            () => SelectedPackage.SelectedCopyItem.Undo(),
            () => SelectedPackage?.SelectedCopyItem != null && SelectedPackage.SelectedCopyItem.HasChanges);

        /// <summary>
        /// "All" resets every copy of every package; any other parameter resets the selected
        /// package. Nothing is reset when the confirmation is cancelled.
        /// </summary>
        public DelegateCommand<string> ResetCommand => _resetCommand ??= new DelegateCommand<string>(Reset);

        public event EventHandler RequestClose;
        public event EventHandler<ShowResetPrintPacketsEventArgs> RequestReset;

        /// <summary>
        /// Stores every loaded package that has changes, then asks to close.
        /// </summary>
        public void Save()
        {
            foreach (var package in _packages.Where(p => p.IsLoaded && p.HasChanges))
            {
                _copyProvider.SaveCopyRepository(package.Name, package.PrintCopyRepository, _userName);
            }

            OnRequestClose();
        }

        public void Reset(string scope)
        {
            // The comparison ignores case, so "all" and "ALL" also reset everything; null or any
            // other text resets only the selected package.
            var resetAll = string.Equals(scope, "All", StringComparison.OrdinalIgnoreCase);
            var args = new ShowResetPrintPacketsEventArgs { ResetAllPackets = resetAll };
            // A listener asks for confirmation and can set Cancel; this is checked before any
            // package is touched.
            RequestReset?.Invoke(this, args);
            if (args.Cancel) { return; }

            var packages = resetAll ? _packages.ToList() : new List<PrintPacketsPackageViewModel> { SelectedPackage };
            // The selected package can be null, and it is skipped then.
            foreach (var package in packages.Where(p => p != null))
            {
                // An unloaded package is loaded first, so there is a copy repository to reset and
                // save.
                if (!package.IsLoaded)
                {
                    package.LoadPackage();
                }
                package.ResetAllCopiesToDefault();
                // A reset is written to storage at once rather than waiting for Save.
                _copyProvider.SaveCopyRepository(package.Name, package.PrintCopyRepository, _userName);
            }

            NotifyPropertyChanged(nameof(HasChanges));
        }

        private void OnPackagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasChanges is forwarded; both commands depend on it.
            if (e.PropertyName == nameof(PrintPacketsPackageViewModel.HasChanges))
            {
                NotifyPropertyChanged(nameof(HasChanges));
                SaveCommand.RaiseCanExecuteChanged();
                UndoCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnRequestClose()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // A second call does nothing.
            if (_disposed) { return; }

            _packages.ForEach(p =>
            {
                // The handler is removed before the package is disposed, so notifications raised
                // while it is disposed do not reach this object.
                p.PropertyChanged -= OnPackagePropertyChanged;
                p.Dispose();
            });
            _packages.Clear();
            _selectedPackage = null;
            // Clearing the events releases the owner's handlers.
            RequestClose = null;
            RequestReset = null;
            _disposed = true;
        }
    }
}
