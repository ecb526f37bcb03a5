/*
 * Exposes formset fields stored in the dynamic bag as typed properties, stamping a completion date
 * when the formset is marked complete.
 */
using System;
using Raven.Imports.Newtonsoft.Json;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        /// <summary>
        /// JsonIgnore keeps the metadata and bag overrides out of Json.NET serialization of the
        /// descriptor.
        /// </summary>
        [JsonIgnore]
        public override IMetadata Metadata { get { return base.Metadata; } }

        [JsonIgnore]
        public override dynamic Bag { get { return base.Bag; } }

        public bool Complete
        {
            // A missing bag value reads as false.
            get { return Bag.Formset_Complete ?? false; }
            set
            {
                Bag.Formset_Complete = value;
                // Completing stamps the current time when no date exists or the stored date
                // precedes _cutoffDate; setting false keeps the old date.
                if ((value && Bag.Formset_CompletedDate == null) || (value && Bag.Formset_CompletedDate != null && Bag.Formset_CompletedDate < _cutoffDate))
                    Bag.Formset_CompletedDate = DateTime.Now;

                OnPropertyChanged("Complete");
            }
        }

        public string Address
        {
            get { return GetString(Bag.ReturnHeader_Address); }
            set { Bag.ReturnHeader_Address = value; }
        }

        public string City
        {
            get { return GetString(Bag.ReturnHeader_City); }
            set { Bag.ReturnHeader_City = value; }
        }
    }
}
