/*
 * Describes a sheet section identified by a string, with its orientation, type, start, stride,
 * visible record limits, bound array id and active record name.
 */
using Sollavo.Core;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// The description of the section's behavior.
	/// </summary>
	public interface ISheetSection : IIdentifiable<string>
	{
		SectionOrientation Orientation { get; set; }
		SheetSectionType SectionType { get; set; }
		int Start { get; set; }
		int Stride { get; set; }
		int MinVisibleRecords { get; set; }
		int MaxVisibleRecords { get; set; }
		IUniformId BoundArray { get; set; }
		string ActiveRecordName { get; set; }
	}
}
