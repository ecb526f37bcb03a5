using System;
using System.Reactive.Disposables;
using Prism.Events;

using Sollavo.Core.Model;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Args to notify that a user login has completed.
    /// </summary>
    public class UserLogInCompleteEvent : PubSubEvent<Object>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to determine if any returns are opened.
    /// </summary>
    public class AnyReturnsOpenedEvent : PubSubEvent<AnyReturnsOpenedEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to Open a tax return.
    /// </summary>
    public class OpenReturnEvent : PubSubEvent<OpenReturnEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Args to initiate handling of an opening return, prior to its completion.
    /// </summary>
    public class ReturnOpeningEvent : PubSubEvent<ReturnOpenedEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to handle OpenReturnEvents gracefully.
    /// </summary>
    public class ReturnOpenedEvent : PubSubEvent<ReturnOpenedEventArgs>
    {
    }

    /// <summary>
    /// Publish event for cleanup/handling of a return after the return opening has complete (successful or otherwise).
    /// </summary>
    public class ReturnOpenCleanupEvent : PubSubEvent<ReturnOpenedEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to handle OpenReturnEvents gracefully.
    /// </summary>
    public class ReturnNotOpenedEvent : PubSubEvent<ReturnNotOpenedEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Args to handle CloseReturnEvents gracefully.
    /// </summary>
    public class ClosingReturnEvent : PubSubEvent<ClosingReturnEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Args to handle CloseReturnEvents gracefully.
    /// </summary>
    public class ReturnClosedEvent : PubSubEvent<ReturnClosedEventArgs> { }

    /// <summary>
    /// Publish/Subscribe event for formset being closed
    /// </summary>
    public class FormsetClosedEvent : PubSubEvent<FormsetClosedEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to save the open return (same as save menu command).
    /// </summary>
    public class SaveReturnEvent : PubSubEvent<SaveReturnEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Args to handle ReturnSavingEvents gracefully.
    /// </summary>
    public class ReturnSavingEvent : PubSubEvent<ReturnSavingEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to get the progress when we are Saving the Return
    /// </summary>
    public class SaveReturnProgressEvent : PubSubEvent<SaveReturnProgressEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to save the updated return header form information
    /// </summary>
    public class UpdatedReturnHeaderEvent : PubSubEvent<IFormsetDescriptor>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to close any/all open returns.
    /// </summary>
    public class CloseAllReturnsEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to handle CloseAllReturnsEvents gracefully.
    /// </summary>
    public class AllReturnsClosedEvent : PubSubEvent<object> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to determine if return view is open and active.
    /// </summary>
    public class ReturnViewActiveEvent : PubSubEvent<bool> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to determine if new return view is created or not.
    /// </summary>
    public class ReturnViewCreatedEvent : PubSubEvent<ReturnViewCreatedEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to determine if form is being removed before being closed.
    /// </summary>
    public class FormRemovingEvent : PubSubEvent<FormRemovingEventArgs> { }

    /// <summary>
    /// Publish/Subscribe Event Arguments to set bottom return visibility on return view.
    /// </summary>
    public class SetVisibleReturnEvent : PubSubEvent<SetVisibleReturnEventArgs> { }

    /// <summary>
    /// Added Forms completed event.
    /// The ADD_FORM_RESPONSE_PUBSUB_EVENT is an event channel to listen for when "Add Form"
    /// function completed. Listener should unsubscribe event channel, after complete react.
    /// A tuple is output to indicate what/where the new form was added.
    /// </summary>
    public class AddFormsCompleteEvent : PubSubEvent<Tuple<IFormset, IForm>>
    {
    }

    /// <summary>
    /// The AddAssociatedForms event is used if a template include associated forms that require
    /// to be added.
    /// </summary>
    public class AddAssociatedFormsEvent : PubSubEvent<AddAssociatedFormsEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to handle CompanyManagerClosed event.
    /// </summary>
    public class CompanyManagerClosedEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to handle PayerManagerClosed event.
    /// </summary>
    public class PayerManagerClosedEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Args to handle PreparerManagerClosed event.
    /// </summary>
    public class PreparerManagerClosedEvent : PubSubEvent<object>
    {
    }


    /// <summary>
    /// Publish/Subscribe Event Args to handle BillingManagerClosed event.
    /// </summary>
    public class BillingManagerClosedEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The AutoSaveStartedEvent Publish/Subscribe event notifies subscribers that automatic saving has started.
    /// </summary>
    public class AutoSaveStartedEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The AutoSaveCompletedEvent Publish/Subscribe event is an acknowledgment considered as a safe notification
    /// that the automatic saving event has completed. It allows event subscribers to actually do an action once 
    /// the auto saving event is completed.
    /// </summary>
    public class AutoSaveCompletedEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The ActiveFormsetChanged Publish/Subscribe event notifies subscribers when the active formset changes
    /// or is closed and no other formsets are open. If no other formsets are open, the published formset
    /// is null so subscribers can disable their menu commands.
    /// </summary>
    public class ActiveFormsetChangedEvent : PubSubEvent<IFormset>
    {
    }

    /// <summary>
    /// The ActiveCellIdChangedEvent Publish/Subscribe event notifies subscribers when the active cell changes.
    /// This event does not notify subscribers when the active formset changes.
    /// </summary>
    public class ActiveCellIdChangedEvent : PubSubEvent<IUniformId>
    {
    }

    /// <summary>
    /// The ResetActiveCellEvent Publish/Subscribe event notifies subscribers when they need to
    /// reset their information regarding the active cell and formset.  This can happen when
    /// the filing model changes or if a formset is being closed.
    /// </summary>
    public class ResetActiveCellEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Refresh open formsets Publish/Subscribe event is used to refresh the open forms after
    /// any reset properties are done in the calculation service
    /// </summary>
    public class RefreshOpenFormsetsEvent : PubSubEvent<object>
    {
    }



    /// <summary>
    /// PreTransmitEfilesEvent Publish/Subscribe event notifies subscribers when
    /// a list of formsets will be tranmitted next
    /// </summary>
    public class PreTransmitEfilesEvent : PubSubEvent<System.Collections.Generic.IList<IFormset>>
    {
    }

    /// <summary>
    /// HideDiagnosticsEvent Publish/Subscribe event notifies subscribers that
    ///  the diagnostics window needs to be hidden
    /// </summary>
    public class HideDiagnosticsEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The AddTaxSummaryFormEvent Publish/Subscribe event notifies subscribers ask vendors 
    /// to add a Tax Summary Form and corresponding S1 Apportionment form if there are associated forms in the return
    /// </summary>
    public class AddTaxSummaryFormEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The ChangePrinterEvent Publish/Subscribe event notifies subscribers to disable or enable printing related commands
    /// </summary>
    public class ChangePrinterEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The PrintingReturnEvent Publish/Subscribe event notifies subscribers that
    ///  a return is about to be printed
    /// </summary>
    public class PrintingReturnEvent : PubSubEvent<CancelEventArgs<IFormset>>
    {
    }

    /// <summary>
    /// The PrintActiveSheetEvent Publish/Subscribe event notifies subscribers that
    ///  the active sheet is to be printed.
    /// </summary>
    public class PrintActiveSheetEvent : PubSubEvent<object>
    {
    }


    /// <summary>
    /// The PrintReturnOnSuccessfulEFileCreation Publish/Subscribe event notifies subscribers
    /// that e-file was successfully created and print return button 
    /// should be clicked if print to file manager is enabled
    /// </summary>
    public class PrintReturnOnSuccessfulEFileCreation : PubSubEvent<object>
    {
    }

    /// <summary>
    /// The InsertEditNotesEvent Publish/Subscribe event notifies subscribers that
    /// edit notes command is executed from comments command button on the ribbon
    /// </summary>
    public class InsertEditNotesEvent : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Event to notify subscribers to update status messages during form update
    /// </summary>
    public class UpdateFormsEvent : PubSubEvent<UpdateFormsEventArgs>
    {
    }

    /// <summary>
    /// Event to notify subscribers to update status messages during assembling form insrtuctions
    /// </summary>
    public class UpdateFormInstructionsEvent : PubSubEvent<UpdateFormInstructionsEventArgs>
    {
    }

    /// <summary>
    /// Event to notify subscribers to make regular/batch return visibility changes
    /// </summary>
    public class ChangeBatchReturnVisibility : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Event to notify subscribers to enable/disable redownload forms menu option under help
    /// </summary>
    public class ChangeRedownloadFormsVisibility : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Event to notify subscribers to let print extensions know when to run
    /// </summary>
    public class ChangePrintExtensionsVisibility : PubSubEvent<object>
    {
    }

    /// <summary>
    /// Event to notify subscribers that the form update has completed
    /// </summary>
    public class UpdateFormsEventComplete : PubSubEvent<UpdateFormsEventArgs>
    {
    }

    /// <summary>
    /// Event to notify subscribers that unmarking a return has completed
    /// </summary>
    public class UnmarkingReturnComplete : PubSubEvent<System.ComponentModel.CancelEventArgs>
    {
    }
}
