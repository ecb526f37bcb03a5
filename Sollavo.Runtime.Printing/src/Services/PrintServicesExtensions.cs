using System;
using System.Collections.Generic;


using Sollavo.Core.Preferences;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Storage;
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.Runtime.Printing.ViewModels.PrintPackets;
using Sollavo.SecurityManager.Interfaces;

namespace Sollavo.Runtime.Printing.Services
{
	public static class PrintServicesExtensions
	{
		/// <summary>
		/// Get the ViewModel associated with the Print Dialog.
		/// </summary>
		/// <param name="printServices">The print services instance.</param>
		/// <param name="preferenceRepository">The users preferences repository.</param>
        /// <param name="desiredDevice">The device we want to push print to</param>
        /// <param name="documentPaginatorSourceProvider">Provides source for paginators (source created from various data sources, such as, input, zips, etc.)</param>
        /// <param name="printableItemsProvider">A factory method to create print item view models from an input.</param>
        /// <param name="printContext">Contextual wrapper for printing, e.g. to pass current copy, drive printing behavior etc.</param>
        /// <param name="printCopyRepositoryProvider">Provides access to the PrintCopyRepository</param>
        /// <param name="printPacketsCopyRepository">The print Packets copy repository.</param>
        /// <param name="preferences">Printing preferences; in particular duplex, landscape etc. preferences.</param>
        /// <param name="configuration">the printing configuration to be used.</param>
        /// <returns>The ViewModel associated with the supplied print services instance.</returns>
        public static IPrintViewModel GetPrintDialogViewModel(this IPrintServices printServices,
            PreferenceRepository preferenceRepository, IPrintDevice desiredDevice,
			Func<IEnumerable<IPrintableItemBase>, IPrintDevice, bool, IDocumentPaginator> documentPaginatorSourceProvider,
            Func<string, IEnumerable<PrintableItemViewModel>> printableItemsProvider,
            IPrintContext printContext, Func<IPrintCopyRepository> printCopyRepositoryProvider,
            IPrintCopyRepository printPacketsCopyRepository, PrintPreferencesItem preferences,
			IPrintUiConfiguration configuration)
        {
            // An explicitly requested device wins; the application default is only consulted when
            // none is passed.
            var printDevice = desiredDevice ?? printServices.GetApplicationDevice();
            // Both the requested device and the application default can be null, so a view model
            // is never built without a device.
            if (printDevice == null)
            {
				throw new InvalidOperationException("No Printers available");
			}

            // Passes null for copy item providers; use the overload that takes them when custom
            // copy items are needed.
            return new PrintViewModel(printServices.GetLocalPrintDevices(), printDevice, 
                                         documentPaginatorSourceProvider, printServices.CreatePrintPreview, 
                                         printContext, printCopyRepositoryProvider, printPacketsCopyRepository,
                                         preferences,
                                         preferenceRepository,
                                         configuration, printableItemsProvider, null);
        }


        /// <summary>
        /// Same as the overload above, but forwards the supplied copy item providers to the view
        /// model instead of null.
        /// </summary>
        public static IPrintViewModel GetPrintDialogViewModel(this IPrintServices printServices,
            PreferenceRepository preferenceRepository, IPrintDevice desiredDevice,
            Func<IEnumerable<IPrintableItemBase>, IPrintDevice, bool, IDocumentPaginator> documentPaginatorSourceProvider,
            Func<string, IEnumerable<PrintableItemViewModel>> printableItemsProvider,
            IPrintContext printContext, Func<IPrintCopyRepository> printCopyRepositoryProvider,
            IPrintCopyRepository printPacketsCopyRepository, PrintPreferencesItem preferences,
            IEnumerable<ICopyItemProvider> copyItemProviders, IPrintUiConfiguration configuration)
        {
            // Same device fallback as the first overload: the desired device first, then the
            // application default.
            var printDevice = desiredDevice ?? printServices.GetApplicationDevice();
            if (printDevice == null)
            {
                throw new InvalidOperationException("No Printers available");
            }

            return new PrintViewModel(printServices.GetLocalPrintDevices(), printDevice,
                                         documentPaginatorSourceProvider, printServices.CreatePrintPreview,
                                         printContext, printCopyRepositoryProvider, printPacketsCopyRepository,
                                         preferences,
                                         preferenceRepository,
                                         configuration, printableItemsProvider, copyItemProviders);
        }

        /// <summary>
        /// Builds the packet print dialog model; it needs no paginator or copy repositories, only
        /// the packet extractor and copy provider.
        /// </summary>
        public static PrintPacketsViewModel GetPrintPacketsDialogViewModel(this IPrintServices printServices,
       IPrintDevice desiredDevice, PrintPreferencesItem preferences, IPacketItemsExtractor itemsExtractor,
       IPacketsPrintCopyProvider copyProvider, ISecurityManagerService securityManager, bool importfromUserIsEnabled)
        {
            // The packet dialog uses the same rule: no device from either source means an
            // exception rather than an empty dialog.
            var printDevice = desiredDevice ?? printServices.GetApplicationDevice();
            if (printDevice == null)
            {
                throw new InvalidOperationException("No Printers available");
            }

            return new PrintPacketsViewModel(printServices.GetLocalPrintDevices(), printDevice, preferences, itemsExtractor, copyProvider, securityManager, importfromUserIsEnabled);
        }
    }
}
