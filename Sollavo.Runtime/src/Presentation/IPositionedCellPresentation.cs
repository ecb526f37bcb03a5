using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// A cell in a form
	/// </summary>
	public interface IPositionedCellPresentation : ICellPresentation, IHasSheetUniqueId
	{
		/// <summary>
		/// Position of element in form (twips)
		/// </summary>
		RectDimension Position { get; set; }
	}
}
