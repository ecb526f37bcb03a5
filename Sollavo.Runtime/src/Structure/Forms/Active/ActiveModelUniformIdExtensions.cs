/*
 * Reads the cell position, range, sheet name and form key from a uniform id by finding its
 * ancestor on the matching axis and taking that segment's value. A missing ancestor yields an
 * invalid value, null or FormKey.Null.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public static class ActiveModelUniformIdExtensions
  {
    public static MatrixPos GetCellPosition(this IUniformId id)
    {
      var parentCellId = id.GetParentId(FormsetUniformIdAxis.MatrixCell);
      return (parentCellId == null) ? MatrixPos.InvalidCell : parentCellId.Segment.GetValue<MatrixPos>();
    }

    public static MatrixRange GetMatrixRange(this IUniformId id)
    {
      var parentCellId = id.GetParentId(FormsetUniformIdAxis.MatrixRange);
      // With no range ancestor, a valid cell position becomes a one-by-one range at that cell.
      if (parentCellId == null)
      {
        var cellPos = id.GetCellPosition();
        return cellPos.Invalid ? MatrixRange.InvalidRange : MatrixRange.Create(cellPos, 1, 1);
      }
      else
        return parentCellId.Segment.GetValue<MatrixRange>();
    }

    public static string GetSheetName(this IUniformId id)
    {
      var parentSheetId = id.GetParentId(FormsetUniformIdAxis.Sheet);
      return (parentSheetId == null) ? null : parentSheetId.Segment.GetValue<string>();
    }

    public static FormKey GetFormKey(this IUniformId id)
    {
      var formId = id.GetParentId(FormsetUniformIdAxis.FormInstance);
      return (formId == null) ? FormKey.Null : formId.Segment.GetValue<FormKey>();
    }
  }
}
