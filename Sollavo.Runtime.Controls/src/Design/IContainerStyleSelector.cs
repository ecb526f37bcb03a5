using System.Windows;

namespace Sollavo.Runtime.Controls.Design
{
	/// <summary>
	/// Chooses a Style for each item and also exposes its ResourceDictionary.
	/// </summary>
	public interface IContainerStyleSelector
	{
		/// <summary>
		/// Gets the resources.
		/// </summary>
		ResourceDictionary Resources { get; }

		/// <summary>
		/// Selects the style.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>Returns the style associated with the item.</returns>
		Style SelectStyle(object item);
	}
}
