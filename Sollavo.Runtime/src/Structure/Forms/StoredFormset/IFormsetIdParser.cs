using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    /// <summary>
    /// Converts a string into a stored formset ID
    /// </summary>
	public interface IFormsetIdParser
	{
        FormsetId Parse(string s);
	}
}
