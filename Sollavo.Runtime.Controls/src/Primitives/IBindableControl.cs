using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Primitives
{
	/// <summary>
	/// Interface to support batch bindings between a data context and a control
	/// </summary>
	public interface IBindableControl
	{
		/// <summary>
		/// Get or set the data context to be used asynchronously
		/// </summary>
		object DataContext { get; set; }

		/// <summary>
		/// Clear current bindings before applying future bindings through a single weak binding interface
		/// </summary>
		void ApplyBindings(IEnumerable<BindingApplier> appliers);
	}
}
