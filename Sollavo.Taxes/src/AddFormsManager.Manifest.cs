using System.Collections.Generic;
using System.Linq;

using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Taxes
{
		public partial class AddFormsManager
		{
				/// <summary>
				/// The manifest's descriptors of the named forms (matched by master name), in manifest
				/// order. Names the manifest does not know are left out.
				/// </summary>
				private IEnumerable<IStoredItemDescriptor> GetFormDescriptors(IEnumerable<string> names)
				{
						var repository = _manifestServer.FormMasterMetadataRepository();
						if (repository == null || names == null)
								return Enumerable.Empty<IStoredItemDescriptor>();

						var wanted = new HashSet<string>(names.Where(n => n != null));

						return repository.Descriptors.AsEnumerable()
								.Where(d => d != null
										&& d.Metadata.HasValue(FormMasterMetadata.MasterName)
										&& wanted.Contains(d.Metadata[FormMasterMetadata.MasterName].AsString))
								.ToList();
				}
		}
}
