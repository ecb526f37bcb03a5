/*
 * Keeps one print copy's settings in step with a tree of printable items. It holds the copy model,
 * the print device choice and the output flags, and reads and writes check states through the root
 * item view model in _rootPrintableItemVm. The constructor seeds values from the model.
 * LoadPrintPacketsSettings and LoadPrintPreferencesSettings then overwrite model-level values only
 * while the copy has no saved settings. Their tree-level parts do nothing until IsLoaded is true.
 * Root IsChecked changes are relayed as AllItemsChecked and SomeItemsChecked notifications by a
 * handler that is attached in OnRootTreeItemChanged and detached in Dispose. GetItemsToBePrinted
 * groups the tree's children by agency level and then by state, and returns the checked leaves.
 */
namespace Sollavo.Runtime.Printing.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.Printing.Preferences;

    /// <summary>Represents printable copy content.</summary>
    public class CopyItemViewModel : BaseCopyItemViewModel<PrintableItemViewModel>
    {
        /// <summary>
        /// Holds the printDeviceName passed to the constructor, separate from the model's own
        /// PrintingDeviceName, and is handed to UpdatePrintToFlags when print preferences are
        /// applied.
        /// </summary>
        private readonly string _defaultPrintDevice;

        /// <summary>Gets a value indicating whether this instance is checked.</summary>
        public virtual bool IsChecked
        {
            get
            {
                // True as soon as any one of the three output targets is selected.
                return this.PrintToDevice || this.PrintToPdf || this.UploadToClientPortal;
            }
        }

        /// <summary>Gets or sets a value indicating whether [all items checked].</summary>
        public bool AllItemsChecked
        {
            get
            {
                // The root's IsChecked is compared against true and false, so it can also be
                // indeterminate (null), and that state reads as false here.
                return this._rootPrintableItemVm.IsChecked == true;
            }

            set
            {
                // Skips the assignment and the notification when the root already holds the
                // requested state.
                if (this._rootPrintableItemVm.IsChecked == value)
                {
                    return;
                }

                this._rootPrintableItemVm.IsChecked = value;
                this.NotifyPropertyChanged("AllItemsChecked");
            }
        }

        /// <summary>Gets a value indicating whether this instance has items checked.</summary>
        public bool SomeItemsChecked
        {
            get
            {
                // True when the root has at least one child in its view and is checked or
                // indeterminate. For example, a root that is null with children gives true, a root
                // that is false gives false, and a root with no children gives false.
                return
                    this._rootPrintableItemVm.ChildrenView.OfType<PrintableItemViewModel>().Any()
                    && this._rootPrintableItemVm.IsChecked != false;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="CopyItemViewModel"/> class.</summary>
        /// <param name="copyItemModel">The copy item model.</param>
        /// <param name="copyHeader">The copy header.</param>
        /// <param name="copySupportsDuplex">if set to <c>true</c> [copy supports duplex].</param>
        /// <param name="copySupportsStaple">if set to <c>true</c> [copy supports staple].</param>
        /// <param name="copySupportsWatermark">if set to <c>true</c> [copy supports watermark].</param>
        /// <param name="printers">The printers.</param>
        /// <param name="printDeviceName">The print device name.</param>
        /// <param name="rootPrintableItem">The root printable item.</param>
        /// <param name="isClientPortalUploadSupported">if set to <c>true</c> if client portal upload is supported.</param>
        /// <param name="clientPortalDisabledMessage">The client portal disabled message.</param>
        public CopyItemViewModel(
            IPrintCopyItem copyItemModel,
            string copyHeader,
            bool copySupportsDuplex,
            bool copySupportsStaple,
            bool copySupportsWatermark,
            IEnumerable<IPrintDevice> printers,
            string printDeviceName,
            PrintableItemViewModel rootPrintableItem,
            bool isClientPortalUploadSupported = false,
            string clientPortalDisabledMessage = "")
        {
            // Capability flags are stored before use. The watermark starts checked only when the
            // model asks for it and the copy supports it.
            this._copySupportsDuplex = copySupportsDuplex;
            this._copySupportsStaples = copySupportsStaple;
            this._copySupportsWatermark = copySupportsWatermark;
            this.CopyItem = copyItemModel;
            this.CopyHeader = copyHeader;
            this.IsDuplexEnable = this._copySupportsDuplex;
            this.IsWatermarkChecked = this.CopyItem.IsWatermark && this._copySupportsWatermark;
            this._defaultPrintDevice = printDeviceName;
            // The model's saved device name wins, and the passed printDeviceName is used only when
            // the saved name is null, empty or whitespace.
            this.LoadPrintDevices(printers, string.IsNullOrWhiteSpace(copyItemModel.PrintingDeviceName) ? printDeviceName : copyItemModel.PrintingDeviceName);
            // The constructor stores the root but does not attach
            // RootPrintableItemVmPropertyChanged; that subscription is made in
            // OnRootTreeItemChanged.
            this._rootPrintableItemVm = rootPrintableItem;
            // Keeps Copies in the range 1 to 10: 0 or 12 becomes 1, while 10 is kept.
            if (this.CopyItem.Copies <= 0 || this.CopyItem.Copies > 10)
            {
                this.CopyItem.Copies = 1;
            }

            // The portal option is shown when uploads are supported, and it is enabled only when
            // no disabled message was passed; that message becomes the tooltip. For example, a
            // non-blank message disables the option, so UploadToClientPortal ends up false
            // whatever the model says.
            this.IsPrintingToClientPortalVisible = isClientPortalUploadSupported;
            this.IsPrintingToClientPortalEnabled = string.IsNullOrWhiteSpace(clientPortalDisabledMessage);
            this.ClientPortalDisabledTooltip = clientPortalDisabledMessage;
            this.UploadToClientPortal = this.CopyItem.UploadToClientPortal && this.IsPrintingToClientPortalEnabled && this.IsPrintingToClientPortalVisible;
            // Stays false until it is set elsewhere. While it is false,
            // LoadPrintPacketsTreeSettings and LoadPrintPreferencesTreeSettings leave the tree
            // untouched.
            this.IsLoaded = false;
        }

        private void RootPrintableItemVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only check-state changes on the root affect the two aggregate properties this
            // handler raises.
            if (!e.PropertyName.Equals("IsChecked"))
            {
                return;
            }

            this.NotifyPropertyChanged("AllItemsChecked");
            this.NotifyPropertyChanged("SomeItemsChecked");
        }

        /// <summary>
        /// Called when root tree item is changed.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public override void OnRootTreeItemChanged(PrintableItemViewModel oldValue, PrintableItemViewModel newValue)
        {
            // oldValue is null on the first assignment. Unsubscribing from the old root stops its
            // changes from raising notifications here. newValue is not null-checked, so it must be
            // non-null.
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= this.RootPrintableItemVmPropertyChanged;
            }

            newValue.PropertyChanged += this.RootPrintableItemVmPropertyChanged;
            // Every property derived from the root is re-raised so that bindings read from the new
            // tree.
            this.NotifyPropertyChanged(nameof(this.CopyItems));
            this.NotifyPropertyChanged(nameof(this.CopyItemsView));
            this.NotifyPropertyChanged(nameof(this.AllItemsChecked));
            this.NotifyPropertyChanged(nameof(this.SomeItemsChecked));
        }

        /// <summary>Synchronizes the copy items.</summary>
        /// <param name="rootTreeItemVm">The root tree item vm.</param>
        /// <param name="packetsCopyItem">The packets copy item.</param>
        /// <param name="onChildrenLoadedCallback">The on children loaded callback.</param>
        public void SynchronizeCopyItems(PrintableItemViewModel rootTreeItemVm, IPrintCopyItem packetsCopyItem, Action<CancelEventArgs> onChildrenLoadedCallback)
        {
            // Without a copy model there is no tree to build, so the method returns at once.
            if (this.CopyItem == null)
            {
                return;
            }

            // Wraps the copy's PrintableTreeItems under a synthetic "Root" model, matching the
            // shape the root view model loads. A null callback is replaced by one that sets Cancel
            // to false, so loading is never cancelled by default.
            var copyItemPrintableTree = new PrintableItemModel("Root", true);
            copyItemPrintableTree.SetChildren(this.CopyItem.PrintableTreeItems);
            var packetsToCheck = new PrintableItemModel("Root", true);
            rootTreeItemVm.LoadPrintableItemModel(copyItemPrintableTree, onChildrenLoadedCallback ?? (e => e.Cancel = false));

            if (packetsCopyItem != null)
            {
                packetsToCheck.SetChildren(packetsCopyItem.PrintableTreeItems);
                // Passing false leaves nodes with saved changes as they are.
                rootTreeItemVm.LoadPrintPacketsSettings(packetsToCheck, false);
            }

            // Feeds the loaded tree's children back into the copy model.
            this.CopyItem.AddPrintableItems(copyItemPrintableTree.Children);
        }

        /// <summary>Loads the print packets settings.</summary>
        /// <param name="packetsCopyItem">The packets copy item.</param>
        public void LoadPrintPacketsSettings(IPrintCopyItem packetsCopyItem)
        {
            if (packetsCopyItem == null)
            {
                return;
            }

            // Model-level packet values apply only when the copy has no saved settings; the
            // tree-level load below runs in either case.
            if (!this.CopyItem.HasSavedSettings)
            {
                this.CopyItem.QueueName = packetsCopyItem.QueueName;
                this.CopyItem.PrintingDeviceName = packetsCopyItem.PrintingDeviceName;
                // A blank name or one containing the virtual PDF printer name selects the first
                // device in the list. Any other name selects the first device whose DisplayName
                // matches exactly. Either branch gives null when nothing is found.
                this.SelectedDeviceItem = (packetsCopyItem.PrintingDeviceName.IsNullOrWhiteSpace()
                                           || packetsCopyItem.PrintingDeviceName.Contains(
                                               VirtualPdfPrinter.VirtualPdfPrinterName))
                                              ? this._printDevices.FirstOrDefault()
                                              : this._printDevices.FirstOrDefault(
                                                  p => p.PrintDevice.DisplayName.Equals(this.CopyItem.PrintingDeviceName));

                this.Copies = packetsCopyItem.Copies;
                this.IsDuplexChecked = packetsCopyItem.IsDuplex;
                this.IsWatermarkChecked = packetsCopyItem.IsWatermark;
                this.TextWatermark = packetsCopyItem.TextWatermark;
                this.PrintToDevice = packetsCopyItem.PrintToDevice;
                this.PrintToPdf = packetsCopyItem.PrintToPdf;
                // As in the constructor, both the enabled flag and visibility are checked here.
                this.UploadToClientPortal = packetsCopyItem.UploadToClientPortal && this.IsPrintingToClientPortalEnabled && this.IsPrintingToClientPortalVisible;
            }

            // Passing false keeps nodes with saved changes. This call does nothing until IsLoaded
            // is true.
            this.LoadPrintPacketsTreeSettings(packetsCopyItem, false);
        }

        /// <summary>Loads the print packets tree settings.</summary>
        /// <param name="packetsCopyItem">The packets copy item.</param>
        /// <param name="includeNodesWithSavedChanges">if set to <c>true</c> [include nodes with saved changes].</param>
        public void LoadPrintPacketsTreeSettings(IPrintCopyItem packetsCopyItem, bool includeNodesWithSavedChanges)
        {
            // Before loading, the tree has not been built, so there is nothing to apply settings
            // to.
            if (!this.IsLoaded)
            {
                return;
            }

            // packetsCopyItem is not null-checked here, so callers must pass one. Its tree is
            // wrapped under a synthetic root to match the root view model.
            var packetsToCheck = new PrintableItemModel("Root", true);

            packetsToCheck.SetChildren(packetsCopyItem.PrintableTreeItems);
            this._rootPrintableItemVm.LoadPrintPacketsSettings(packetsToCheck, includeNodesWithSavedChanges);
        }

        /// <summary>Loads the print preferences settings.</summary>
        /// <param name="shouldPrintWaterMarkOnClientCopy">if set to <c>true</c> [should print water mark on client copy].</param>
        /// <param name="shouldPrintCopy">if set to <c>true</c> [should print copy].</param>
        /// <param name="shouldReloadTree">if set to <c>true</c> [should reload tree].</param>
        public void LoadPrintPreferencesSettings(
            bool shouldPrintWaterMarkOnClientCopy,
            bool shouldPrintCopy,
            bool shouldReloadTree)
        {
            // Preferences are applied to the copy only when it has no saved settings. The
            // watermark preference affects only the copy whose name equals the client copy type's
            // description.
            if (!this.CopyItem.HasSavedSettings)
            {
                if (this.CopyItem.Name.Equals(PrintCopyTypes.Client.ToDescription()))
                {
                    this.IsWatermarkChecked = shouldPrintWaterMarkOnClientCopy;
                }

                // UpdatePrintToFlags changes the model flags without going through this view
                // model's setters, so the three flags and the derived IsChecked are raised by
                // hand.
                this.CopyItem.UpdatePrintToFlags(this._defaultPrintDevice, shouldPrintCopy);
                this.NotifyPropertyChanged("PrintToDevice");
                this.NotifyPropertyChanged("PrintToPdf");
                this.NotifyPropertyChanged("UploadToClientPortal");
                this.NotifyPropertyChanged("IsChecked");
            }

            this.LoadPrintPreferencesTreeSettings(shouldReloadTree, false);
        }

        /// <summary>Loads the print preferences tree settings.</summary>
        /// <param name="shouldReloadTree">if set to <c>true</c> [should reload tree].</param>
        /// <param name="includeNodesWithSavedChanges">if set to <c>true</c> [include nodes with saved changes].</param>
        public void LoadPrintPreferencesTreeSettings(bool shouldReloadTree, bool includeNodesWithSavedChanges)
        {
            // A tree reload needs both a loaded tree and an explicit request.
            if (this.IsLoaded && shouldReloadTree)
            {
                this._rootPrintableItemVm.LoadPrintPreferencesSettings(includeNodesWithSavedChanges);
            }
        }

        /// <summary>Gets the items to be printed.</summary>
        public IEnumerable<IPrintableItemBase> GetItemsToBePrinted() => GroupStatePrintableItems(this._rootPrintableItemVm.ChildrenView.Cast<PrintableItemViewModel>())
                                                                            .SelectMany(groupedItems =>
                                                                            {
                                                                                // Children at the Agency level are split by the
                                                                                // State of their PrintableItemGroup's Agency. Each
                                                                                // state is walked on its own and the results are
                                                                                // joined; other levels are walked directly.
                                                                                if (groupedItems.Key == FormAgencyLevel.Agency)
                                                                                {
                                                                                    return groupedItems.Value.GroupBy(stateVm => ((PrintableItemGroup)stateVm.Item).Agency.State).
                                                                                        SelectMany(vmByAgency => GetItemsToBePrinted(vmByAgency), (vmByAgency, vmInGroup) => vmInGroup);
                                                                                }

                                                                                return GetItemsToBePrinted(groupedItems.Value);
                                                                            });

        /// <summary>
        /// Items that are checked or indeterminate are kept, and unchecked ones are dropped with
        /// their whole subtree. A kept item with no Children yields its own Item; otherwise the
        /// method recurses into its ChildrenView. For example, an indeterminate parent with checked
        /// A and unchecked B yields only A.
        /// </summary>
        private static IEnumerable<IPrintableItemBase> GetItemsToBePrinted(IEnumerable<PrintableItemViewModel> printableItemViewModels)
        {
            return printableItemViewModels.SelectMany(item => item.IsChecked != false
                                                          ? item.Children.Count <= 0
                                                                ? new List<IPrintableItemBase>
                                                                  {
                                                                      item.Item
                                                                  }
                                                                : GetItemsToBePrinted(item.ChildrenView.OfType<PrintableItemViewModel>())
                                                          : Enumerable.Empty<IPrintableItemBase>());
        }

        /// <summary>
        /// Top-level items themselves never appear in the output, only their children. Consecutive
        /// Agency items have their children merged into one group. Any other item starts its own
        /// group, because the starting level None never equals Agency. For example, [Agency,
        /// Agency, X] gives an Agency group holding both items' children, then an X group.
        /// </summary>
        private static IEnumerable<KeyValuePair<FormAgencyLevel, IEnumerable<PrintableItemViewModel>>> GroupStatePrintableItems(IEnumerable<PrintableItemViewModel> printableItemViewModels)
        {
            var formAgencyTypeValue = FormAgencyLevel.None;
            var formAgencyItems = new List<PrintableItemViewModel>();
            foreach (var printableItemViewModel in printableItemViewModels)
            {
                if (printableItemViewModel.Item.AgencyType != FormAgencyLevel.Agency || printableItemViewModel.Item.AgencyType != formAgencyTypeValue)
                {
                    if (formAgencyItems.Any())
                    {
                        yield return new KeyValuePair<FormAgencyLevel, IEnumerable<PrintableItemViewModel>>(formAgencyTypeValue, formAgencyItems);
                    }

                    // Starts a new group from this item's children.
                    formAgencyItems = new List<PrintableItemViewModel>(printableItemViewModel.ChildrenView.OfType<PrintableItemViewModel>());

                    formAgencyTypeValue = printableItemViewModel.Item.AgencyType;
                }
                else
                {
                    formAgencyItems.AddRange(printableItemViewModel.ChildrenView.OfType<PrintableItemViewModel>());
                }
            }

            // The last group is yielded even when it is empty. For example, an empty input yields
            // one (None, empty) pair, which adds nothing to the items to be printed.
            yield return new KeyValuePair<FormAgencyLevel, IEnumerable<PrintableItemViewModel>>(formAgencyTypeValue, formAgencyItems);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (!this._disposed && disposing)
            {
                // Detaches from the root so that the root no longer calls into a disposed
                // instance.
                this._rootPrintableItemVm.PropertyChanged -= this.RootPrintableItemVmPropertyChanged;
            }

            base.Dispose(disposing);
        }
    }
}
