using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// Binding to cells (with element index).
	/// This interface is used in Forms, where elements may be Distributed/Arrays etc.
	/// Base interface is used on lower levels for runtime (and translations), where every value is
	/// referred by cell id.
	/// </summary>
	public interface ICellBinding : IElementBinding
	{
		/// <summary>
		/// Cell at the record given by RecordNumber; changing RecordNumber rebinds to another
		/// repetition.
		/// </summary>
		ICell BoundCell { get; }

		int RecordNumber { get; set; }
	}
}
