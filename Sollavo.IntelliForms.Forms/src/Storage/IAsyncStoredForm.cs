/*
 * Contract for a stored form with a file path, loaded asynchronously as a descriptor or as data
 * within a formset.
 */
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Data;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Forms.Storage
{
	public interface IAsyncStoredForm : IIdentifiable<string>
	{
		string FilePath { get; }

		Task<IFormDescriptor> LoadDescriptorAsync();

		Task<IFormData> LoadDataAsync(IFormsetData formsetData);

		Task UpdateAsync(IFormDescriptor descriptor, IFormData formData = null);

		Task RepairAsync();
	}
}
