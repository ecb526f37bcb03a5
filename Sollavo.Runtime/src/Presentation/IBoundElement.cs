using System;
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Describes the interface to the form element that contains a link to a particular cell in a form. The form in this case
	/// is the active model form.
	/// </summary>
	public interface IBoundElement:IComparable<IBoundElement>, IEquatable<IBoundElement>
	{
		/// <summary>
		/// This is the id of the corresponding cell in the active model. For a distributed repeating record's ActiveDistModel however
		/// this would be the id of the distribution element.
		/// </summary>
		IUniformId BindingId{get;}

		/// <summary>
		/// The ActiveModel cell id. For a distributed element in an ADM this would be the id of the numeric part in the element itself.
		/// </summary>
		IUniformId ResolvedBindingId { get; }

		/// <summary>
		/// The cell in the active model currently bound to the proxy.
		/// </summary>
		Runtime.Structure.Forms.ICell BoundCell { get; }

		/// <summary>
		/// The boundElement's current record. Useful for outside code in case they need to know where 
		/// this is bound in case they have an accessor on it. This is a pseudo IElementBinding and should really
		/// be pruned.
		/// </summary>
		int RecordNumber { get; set; }

		/// <summary>
		/// The bound element (in the active model). Typically this is going to be returned from a Runtime accessor
		/// and will generate repetition static cell values.
		/// </summary>
		Sollavo.Runtime.Calculation.Values.IRuntimeElement BoundElement { get; }

		/// <summary>
		/// Forms updates the proxy to match the ActiveModel element.
		/// </summary>
		void UpdateBinding();
	}
}
