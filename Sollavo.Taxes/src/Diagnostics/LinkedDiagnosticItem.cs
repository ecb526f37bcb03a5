/*
 * Extends a diagnostic with the form, sheet and cell it refers to, plus a record number and row
 * id. Equality first compares the four inherited values. It then needs the very same Form, Sheet
 * and Cell objects and equal Record and RowId. DeepLink, Value, ArrayName, ColumnName,
 * IsOnHiddenSheet and SupplementalData do not affect it. GetHashCode starts from the base hash and
 * adds the UniformId of each location object present.
 */
using System;
using Sollavo.Runtime;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Taxes.Diagnostics
{
  using System.Diagnostics;

  [DebuggerDisplay("{GetType().Name}: [{Form.TableName}]'{Sheet.Name}'!{Cell.Pos} {Level} {Message}")]
  public class LinkedDiagnosticItem
    : DiagnosticItem
  {
    public IForm Form { get; set; }

    public ISheet Sheet { get; set; }

    public ICell Cell { get; set; }

    public string DeepLink { get; set; }

    public RuntimeValue Value { get; set; }

    public int? Record { get; set; }

    public Guid? RowId { get; set; }

    public string ArrayName { get; set; }

    public string ColumnName { get; set; }

    public bool IsOnHiddenSheet { get; set; }

    public string SupplementalData { get; set; }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return base.Equals(obj);
      }

      if (!(obj is LinkedDiagnosticItem))
      {
        return false;
      }

      return Equals((LinkedDiagnosticItem)obj);
    }

    public bool Equals(LinkedDiagnosticItem other)
      => this == other;

    public static bool operator ==(LinkedDiagnosticItem first, LinkedDiagnosticItem second)
    {
      if (ReferenceEquals(first, second))
      {
        return true;
      }

      if (first is null || second is null)
      {
        return false;
      }

      return
        first.Equals((DiagnosticItem)second) &&
        ReferenceEquals(first.Form, second.Form) &&
        ReferenceEquals(first.Sheet, second.Sheet) &&
        ReferenceEquals(first.Cell, second.Cell) &&
        first.Record == second.Record &&
        first.RowId == second.RowId;
    }

    public static bool operator !=(LinkedDiagnosticItem first, LinkedDiagnosticItem second)
      => !(first == second);

    public override int GetHashCode()
    {
      unchecked
      {
        int hashCode = base.GetHashCode();
        hashCode = (hashCode * 397) ^ (Form != null ? UniformIdExtensions.GetHashCode(Form.UniformId) : 0);
        hashCode = (hashCode * 397) ^ (Sheet != null ? UniformIdExtensions.GetHashCode(Sheet.UniformId) : 0);
        hashCode = (hashCode * 397) ^ (Cell != null ? UniformIdExtensions.GetHashCode(Cell.UniformId) : 0);
        // A null Record or RowId hashes to 0, just as a null Form, Sheet or Cell adds 0 above.
        hashCode = (hashCode * 397) ^ Record.GetHashCode();
        return (hashCode * 397) ^ RowId.GetHashCode();
      }
    }
  }
}
