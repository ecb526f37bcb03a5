using System;
using System.Collections.Generic;

using Prism.Events;

using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Taxes.Interfaces;


namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Arguments to add a new tax return.
    /// </summary>
    public class AddFormsEvent : PubSubEvent<AddFormsEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Arguments to add state input forms.
    /// </summary>
    public class AddFormDefaultsEvent : PubSubEvent<AddFormsEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Arguments to handle Organizer details.
    /// </summary>
    public class AddOrganizerEvent : PubSubEvent<AddFormsEventArgs>
    {
    }

    /// <summary>
    /// Publish/Subscribe Event Arguments to add a new tax return.
    /// </summary>
    public class AddFormsEventArgs
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the formset.
        /// </summary>
        /// <value>
        /// The formset.
        /// </value>
        public IFormset formset { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether [add information worksheet].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [add information worksheet]; otherwise, <c>false</c>.
        /// </value>
        public bool AddInfoWorksheet { get; set; } 

        /// <summary>
        /// Gets or sets the name of the return.
        /// </summary>
        /// <value>
        /// The name of the return.
        /// </value>
        public string ReturnName { get; set; }

        /// <summary>
        /// Outcome of the add operation, left for a handler to set so the publisher can read it
        /// after publishing.
        /// </summary>
        public FormsAdded Result { get; set; }

        /// <summary>
        /// Disposable tied to load progress, carried with the request so the handler that finishes
        /// the work can dispose it and end the progress display.
        /// </summary>
        public IDisposable ProgressDisposable { get; set; }

        /// <summary>
        /// Updater that handlers use to report return load progress while forms are being added.
        /// </summary>
        public IReturnLoadProgressUpdater ProgressUpdater { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is for create return.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is for create return; otherwise, <c>false</c>.
        /// </value>
        public bool IsForCreateReturn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether customize (masters) is the current operating mode
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is for customizing masters; otherwise, <c>false</c>.
        /// </value>
        public bool CustomizeMastersMode { get; set; }

        /// <summary>
        /// When IsForCreateReturn is true, the new return will be created without prompting the user for
        /// template/form selection. The return will be created using the settings established by the
        /// user via the Options dialog.
        /// </summary>
        public bool SilentCreate { get; set; }

        /// <summary>
        /// Gets or sets the forms to add, this field is used to configure the return. 
        /// </summary>
        /// <value>
        /// Id properties of tax form descriptors to add.
        /// </value>
        public IEnumerable<string> FormsToAdd { get; set; }

        /// <summary>
        /// When a new return is created, the user has the chance to designate forms to be removed, added or modified.
        /// This property indicates whenther or not that configuration action was completed (true), or canceled (false).
        /// </summary>
        public bool Canceled { get; set; }

        /// <summary>
        /// Agency to use by default when forms are added; null or empty leaves the choice to the
        /// handler.
        /// </summary>
        public string DefaultAgency { get; set; }

        /// <summary>
        /// When true, a state is selected by default during form selection.
        /// </summary>
        public bool SelectStateByDefault { get; set; }

        #endregion
    }
}
