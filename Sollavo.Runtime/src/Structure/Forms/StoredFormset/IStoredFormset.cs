using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Core;
namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    /// <summary>
    /// Provides low level access to the attachments and formset data associated with a single formset object stored in a persistent manner
    /// </summary>
	public interface IStoredFormset : IIdentifiable<FormsetId>
	{
        /// <summary>
        /// Summary record of the formset, usable without loading its data.
        /// </summary>
        IFormsetDescriptor GetDescriptor();
        IAttachmentProvider Attachments { get; }
        /// <summary>
        /// Loads with an optional password, or with a salt and hash pair instead.
        /// </summary>
        IFormsetData Load(string password = null);
        IFormsetData Load(string salt, string hash);
	}
}
