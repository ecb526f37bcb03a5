using System.Windows;

namespace Sollavo.Runtime.Controls.Primitives
{
	/// <summary>
	/// Interface to aggregate a geometry description and a bindable control object together
	/// </summary>
	public interface IRegion 
	{
		/// <summary>
		/// Gets or sets a region's geometry description
		/// </summary>
		Rect Rect { get; set; }

		/// <summary>
		/// Gets or sets a region's tab order
		/// </summary>
		int TabOrder { get; set; }

		/// <summary>
		/// Gets whether the expandable object can be selected via arrow keys.
		/// </summary>
		bool IndexForSelection { get; }
		/// <summary>
		/// Returns changed dataContext for some expandables
		/// </summary>
		IBindableControl GetBindable();
	}
}
