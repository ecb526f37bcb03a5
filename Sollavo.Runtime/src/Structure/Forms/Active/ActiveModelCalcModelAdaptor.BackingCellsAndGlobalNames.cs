using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public partial class ActiveModelCalcModelAdaptor
  {
    /// <summary>
    /// Like ResolveBackingCell, but a matrix cell that does not exist yet is created on its sheet
    /// (the sheet loads cells lazily). Any other id that does not resolve gives null.
    /// </summary>
    public IUniformId CreateBackingCell(IUniformId cellId, out ICell cell)
    {
      var id = ResolveBackingCell(cellId, out cell);
      if (id != null || cellId == null || cellId.Segment.Axis != FormsetUniformIdAxis.MatrixCell)
      {
        return id;
      }

      var sheet = _formsetElement.ResolveId(cellId.Parent) as ISheet;
      if (sheet == null)
      {
        return null;
      }

      var position = (MatrixPos)cellId.Segment.Value;
      cell = sheet.Cell(position.Row, position.Column);
      return cell?.UniformId;
    }

    /// <summary>
    /// The name is defined on the form that holds the referenced element.
    /// </summary>
    public void SetGlobalName(string identifier, IUniformId uniformId)
    {
      var formId = uniformId.GetParentId(FormsetUniformIdAxis.FormInstance);
      var form = formId == null ? null : _formsetElement.ResolveId(formId) as IForm;
      if (form == null)
      {
        throw new System.InvalidOperationException("Need form in the id of a global name");
      }
      form.DefineName(identifier, uniformId);
    }
  }
}
