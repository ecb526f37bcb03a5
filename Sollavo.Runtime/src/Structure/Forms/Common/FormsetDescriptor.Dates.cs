using System;

using Sollavo.Core;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    /// <summary>
	/// Describes a Formset in its most pure form and contains descriptive and meta-data
    /// This type takes the dynamic storage nature of a descriptor and overrides the base type to make unique interaction with the descriptor concrete type.
    /// This versioning does not simply "fall back" since formsets between versions may not be compatible.
    /// </summary>
    /// <remarks>
    /// The purpose of this type is to serve as a free standing outline of the formset.
    /// </remarks>
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        #region Forms Metadata

        /// <summary>
        /// Each date reads back through GetDate rather than casting the Bag value, since the
        /// dynamic store may hold the entry in another form or not at all; writes go straight into
        /// the Bag.
        /// </summary>
        public DateTime Modified
        {
            // The Bag key is ReturnHeader_Modified, so this date shares the return header entry
            // names used by the other dates here.
            get { return this.GetDate(Bag.ReturnHeader_Modified); }
            set { Bag.ReturnHeader_Modified = value; }
        }

        /// <summary>
        /// Setting a date only stores it in the Bag; nothing checks it against FilerDob or the
        /// other dates.
        /// </summary>
        public DateTime SpouseDob
        {
            get { return this.GetDate(Bag.ReturnHeader_SpouseDob); }
            set { Bag.ReturnHeader_SpouseDob = value; }
        }

        public DateTime FilerDob
        {
            get { return this.GetDate(Bag.ReturnHeader_FilerDob); }
            set { Bag.ReturnHeader_FilerDob = value; }
        }

        public DateTime DateBilled
        {
            get { return this.GetDate(Bag.ReturnHeader_DateBilled); }
            set { Bag.ReturnHeader_DateBilled = value; }
        }

        public DateTime DateDue
        {
            get { return this.GetDate(Bag.ReturnHeader_DateDue); }
            set { Bag.ReturnHeader_DateDue = value; }
        }

        public DateTime Prepared
        {
            get { return this.GetDate(Bag.ReturnHeader_Prepared); }
            set { Bag.ReturnHeader_Prepared = value; }
        }

        #endregion
    }
}
