/*
 * Describes a stored form as a metadata collection identified by a string id. It also declares the
 * typed keys for the form's completion state, names, type, timestamps, master, key and list of
 * added forms. Each key pairs a string name with a default value of its type.
 */
using Sollavo.Core;
using Sollavo.Metadata;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using System;
using System.Collections.Generic;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public class FormDescriptor : MetadataCollection, IFormDescriptor
    {
        /// <summary>
        /// The id is stored exactly as given. Null or empty values are not checked here.
        /// </summary>
        public FormDescriptor(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Only code in this class can set the id, and only the constructor does so.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The second argument is the default returned for this key, here false.
        /// </summary>
        public static readonly MetadataKey<bool> IsCompleteKey = new MetadataKey<bool>("Form_IsComplete", false, true, null);

        public static readonly MetadataKey<DateTime> CompleteDateKey = new MetadataKey<DateTime>("Form_CompleteDate", default(DateTime), true, null);

        public static readonly MetadataKey<bool> CompleteWasSetKey = new MetadataKey<bool>("Form_CompleteWasSet", false, true, null);

        public static readonly MetadataKey<string> FormDisplayNameKey = new MetadataKey<string>("Form_FormDisplayName", null, true, null);

        public static readonly MetadataKey<string> FormMenuNameKey = new MetadataKey<string>("Form_FormMenuName", null, true, null);

        public static readonly MetadataKey<string> FormNameKey = new MetadataKey<string>("Form_FormName", null, true, null);

        public static readonly MetadataKey<string> FormTypeKey = new MetadataKey<string>("Form_FormType", null, true, null);

        /// <summary>
        /// CreatedKey and LastModifiedKey share the default default(DateTime) with CompleteDateKey.
        /// </summary>
        public static readonly MetadataKey<DateTime> CreatedKey = new MetadataKey<DateTime>("Form_Created", default(DateTime), true, null);

        public static readonly MetadataKey<DateTime> LastModifiedKey = new MetadataKey<DateTime>("Form_LastModified", default(DateTime), true, null);

        public static readonly MetadataKey<FormMasterId> FormMasterKey = new MetadataKey<FormMasterId>("Form_FormMaster", null, true, null);

        public static readonly MetadataKey<FormKey> FormKeyKey = new MetadataKey<FormKey>("Form_Key", default(FormKey), true, null);

        /// <summary>
        /// This key's name uses the "Forms_" prefix, not "Form_". Its default is null rather than
        /// an empty sequence, so callers must handle null.
        /// </summary>
        public static readonly MetadataKey<IEnumerable<string>> FormsAddedKey = new MetadataKey<IEnumerable<string>>("Forms_Added", null, true, null);
    }
}
