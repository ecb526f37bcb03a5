/*
 * Resolves a cell inside a form only for ids whose parent segment lies on the CurrentForm axis,
 * using the id's own segment as the cell name. Any other parent axis throws CalcRuntimeException.
 */
using Sollavo.Core.Collections;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	public static class IFormDataExtensions
	{
		public static ICellData ResolveCellData(this IFormData formData, IUniformId uniformId, bool createIfNotFound = true)
		{
			if (uniformId.Parent.Segment.Axis == FormsetUniformIdAxis.CurrentForm)
			{
				var cellName = uniformId.Segment.GetValue<string>();
				// createIfNotFound is passed straight to GetItem.
				return formData.Cells.GetItem(cellName, createIfNotFound);
			}

			throw new CalcRuntimeException("CellDataResolution across forms is not supported.");
		}
	}
}
