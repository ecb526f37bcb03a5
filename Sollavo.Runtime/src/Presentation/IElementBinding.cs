using System;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// This is an abstract proxy element reference to an element in an underlying activeModel. 
	/// </summary>
	public interface IElementBinding : IComparable<IElementBinding>, IEquatable<IElementBinding>
	{
		/// <summary>
		/// This is the id of the corresponding reference in the active model. For a distributed repeating record's ActiveDistModel however
		/// this would be the id of the distribution element.
		/// </summary>
		IUniformId BindingId { get; }

		/// <summary>
		/// The ActiveModel cell id. For a distributed element in an ADM this would be the id of the numeric part in the element itself.
		/// </summary>
		IUniformId ResolvedBindingId { get; }

		/// <summary>
		/// The bound element (in the active model). Typically this is going to be returned from a Runtime accessor
		/// and will generate repetition static cell values.
		/// </summary>
		IRuntimeElement BoundElement { get; }

		/// <summary>
		/// Forms updates the proxy to match the ActiveModel element.
		/// </summary>
		void Update();
	}
}
