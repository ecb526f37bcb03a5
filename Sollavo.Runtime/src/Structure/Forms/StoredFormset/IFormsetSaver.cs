using Sollavo.Core.Values;
namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
	/// <summary>
	/// Provides a 'service' for saving changes made to stored formset objects
	/// </summary>
	public interface IFormsetSaver
	{
        /// <summary>
        /// Settings may be omitted and default to null.
        /// </summary>
        void Save(IFormset formset, IFormsetSaveSettings saveSettings = null);
	}
}
