using System.Collections.Generic;
using Sollavo.Runtime.Controls.Primitives;

namespace Sollavo.Runtime.Controls.Services
{
	/// <summary>
	/// Interface to service providing RenderContextProviders
	/// </summary>
	public interface IContentResolutionServices
	{
		/// <summary>
		/// Resolves a datacontext into a rendering context
		/// </summary>
		RenderContext ResolveRenderContext(object dataContext);

		/// <summary>
		/// Provide an object ready to be integrated into a control
		/// </summary>
		void ApplyBindings(object                      dataContext,
		                   IEnumerable<IBindableControl> bindableObjects);
	}
}
