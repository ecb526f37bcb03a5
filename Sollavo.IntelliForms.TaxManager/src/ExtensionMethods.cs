/*
 * Picks the lowest free instance number for a new form of a given table and year.
 * GetNextInstanceId gathers the instance ids already used, both in the client repository's stored
 * descriptors and in the open formset. It then returns the first positive integer not among them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sollavo.IntelliForms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Forms.Processors;
using Sollavo.IntelliForms.BaseModels.UI.Forms;
using Sollavo.Metadata;
using Sollavo.Runtime.UI;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.TaxManager
{
	public static class ExtensionMethods
	{
		public static int GetNextInstanceId(this IFormset formset, IFormRepository clientFormRepository, FormManifestDescriptor id)
		{
			FormMasterId formMasterIdToAdd = id.ToAddId;

			IEnumerable<int> clientIds
				= clientFormRepository == null ? Enumerable.Empty<int>()
				: clientFormRepository.Descriptors.AsEnumerable().
					Select(desc => new { desc, masterKey = desc.GetValue(FormDescriptor.FormMasterKey) }).
					Select(withMaster => new { withMaster, tableName = withMaster.desc.GetValue(FormDescriptor.FormKeyKey).OriginalTableName }).
					Where(item => item.tableName == id.OriginalTableName && item.withMaster.masterKey.Year.Equals(formMasterIdToAdd.Year)).
					Select(item => item.withMaster.desc.GetValue(FormDescriptor.FormKeyKey).InstanceId);

			// A null repository or a null formset adds no ids. Online-only forms are matched in
			// the formset against the BONLINE table instead of the descriptor's table.
			var ids = formset == null ? clientIds.ToHashSet()
				: clientIds.Concat(
				formset.Forms.Where(f => f.FormKey.OriginalTableName == (id.IsOnlineOnly ? "BONLINE" : id.OriginalTableName) && f.MasterId.Year == formMasterIdToAdd.Year).
				Select(f => f.FormKey.InstanceId)).ToHashSet();

			// Example: used ids {1, 2, 4} give 3, and no used ids give 1.
			return Enumerable.Range(1, int.MaxValue).First(instance => !ids.Contains(instance));
		}
	}
}
