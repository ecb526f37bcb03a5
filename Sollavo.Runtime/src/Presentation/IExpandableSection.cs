using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// An expandable section in a Form. This interface is being trimmed back as the repeating section
	/// design is abandoned.
	/// </summary>
	public interface IExpandableSection : IIdentifiable<string>
	{
		/// <summary>
		/// Describes records laid out from Start in steps of Stride, shown between the minimum and
		/// maximum record counts, bound to the array BoundArray.
		/// </summary>
		SectionOrientation Orientation { get; set; }
		int Start { get; set; }
		int Stride { get; set; }
		int MinVisibleRecords { get; set; }
		int MaxVisibleRecords { get; set; }
		IUniformId BoundArray { get; set; }
	}
}
