using Sollavo.Runtime.Structure.Forms;
using System.Collections.Generic;
using Prism.Events;

namespace Sollavo.Taxes.Messages
{
    /// <summary>
    /// Publish/Subscribe Event Arguments to create a new tax return.
    /// </summary>
    public class CreateNewReturnEvent : PubSubEvent<CreateNewReturnEventArgs>
    {        
    }

    /// <summary>
    /// Publish/Subscribe Event Arguments to create a new tax return.
    /// </summary>
    public class CreateNewReturnEventArgs
    {
        /// <summary>
        /// When the return is to be created via the Create New Return menu command, the
        /// new return will be created without prompting the user for template/form selection.
        /// The return will be created using the settings established by the user
        /// via the Options dialog.
        /// </summary>
        public bool SilentCreate { get; set; }

        /// <summary>
        /// When the return is to be crated via the Create New Return menu command, this
        /// field is used to configure the return. When a new return is created, the user is
        /// allowed to designate forms to be removed, added or modified, and this property
        /// indicates which forms are to be included in the new return.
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
    }
}
