using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    /// <summary>
    /// Converts a stored formset ID into a string
    /// </summary>
	public interface IFormsetIdFormatter
	{
        /// <summary>
        /// Must yield a string that IFormsetIdParser turns back into the same id.
        /// </summary>
        string Format(FormsetId id);
	}
}
