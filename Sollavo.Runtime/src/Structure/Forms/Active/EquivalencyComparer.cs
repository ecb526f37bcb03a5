/*
 * Decides whether two formsets are structurally equal by walking downward from formset to forms,
 * sheets, cells, value and formula slots, and finally single values and references. Each level
 * checks cheap properties such as names and counts before comparing children pairwise, and it
 * stops at the first mismatch. Formulas are flattened by the nested visitor into lists of
 * elements, which are then compared position by position. The only instance state is the optional
 * line writer, which receives a short reason for each failed check as the failure passes back up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  /// <summary>
  /// The only state an instance holds is the writer, so one instance can be reused for any number
  /// of comparisons, and each formula comparison builds its own element lists.
  /// </summary>
  public class EquivalencyComparer
  {
    // For debugging purposes (optional, that is)
    private readonly Action<string> _lineWriter;

    // For debugging purposes (optional, that is)
    public EquivalencyComparer(Action<string> lineWriter)
    {
      _lineWriter = lineWriter;
    }

    #region Helpers

    // For debugging purposes (optional, that is)
    private void Reason(string line)
    {
      if (_lineWriter != null)
      {
        _lineWriter(line);
      }
    }

    #endregion

    #region Formsets/Forms/Cells

    /// <summary>
    /// Entry point for a whole-formset comparison. The name is checked first, then the form count,
    /// and only then the forms themselves.
    /// </summary>
    public bool CompareFormsets(IFormset left,
                                IFormset right)
    {
      // Name
      if (left.Name != right.Name)
      {
        Reason("Formset names differ");
        return false;
      }

      // A count mismatch gets its own reason line here, before any pairwise comparison, so the log
      // shows which check failed.
      if (((IFormProvider)left).Forms.Count != ((IFormProvider)right).Forms.Count)
      {
        Reason("Form Counts differ");
        return false;
      }
      else
      {
        // The delegate turns each form match into 0 and each mismatch into 1, and the formsets
        // count as equal only when the provider comparison as a whole returns 0.
        return ((IFormProvider)left).Forms.CompareItemProviderTo(((IFormProvider)right).Forms, (l, r) => CompareForms(l, r) ? 0 : 1, null) == 0;
      }
    }

    private bool CompareForms(IForm left,
                              IForm right)
    {
      // Same shape as the formset level: sheet counts must match before any sheets are paired.
      if (((ISheetProvider)left).Sheets.Count != ((ISheetProvider)right).Sheets.Count)
      {
        Reason("Sheet Counts differ");
        return false;
      }
      else
      {
        // Unlike the formset level, which passes null, this call gives the provider comparison a
        // logger. The reason line names both forms by their table names.
        bool success = (((ISheetProvider)left).Sheets.CompareItemProviderTo(((ISheetProvider)right).Sheets, (l, r) => CompareSheets(l, r) ? 0 : 1, LogFactory.Create<EquivalencyComparer>()) == 0);
        if (!success)
        {
          Reason("Forms {0} and {1} differ".FormatWith(left.Id.TableName, right.Id.TableName));
        }
        return success;
      }
    }

    private bool CompareSheets(ISheet left,
                               ISheet right)
    {
      // Name
      if (left.Name != right.Name)
      {
        Reason("Sheet Names differ (sheet ordering?)");
        return false;
      }

      // Cell-by-cell comparison is handed to the SpreadsheetCells collection's IsEqualTo, with
      // CompareCells as the per-pair test. The message allows for a false result caused by a cell
      // missing on one side rather than by differing contents.
      bool result = left.SpreadsheetCells.IsEqualTo(right.SpreadsheetCells, CompareCells);
      if (!result)
      {
        Reason(("Cells differ comparing sheets {0} and {1} (if cell contents don't differ, a cell must be missing from " +
                "one 'side' or the other)").FormatWith(left.Name, right.Name));
      }
      return result;
    }

    private bool CompareCells(ICell left,
                              ICell right)
    {
      // The cell itself serves as both the navigator and the value slot. Because of &&, formulas
      // are compared only when the values already match.
      bool result = CompareValueSlots(left, right, left, right) && CompareFormulaSlots(left, right, left.FormulaSlot, right.FormulaSlot);

      if (!result)
      {
        Reason("Cell contents differ");
      }
      return result;
    }

    /// <summary>
    /// CalculatedValue is compared before EnteredValue, and EnteredValue is checked only if the
    /// calculated values match, so at most one of the two reason lines is written.
    /// </summary>
    private bool CompareValueSlots(INavigableByUniformId leftNavigator,
                                   INavigableByUniformId rightNavigator,
                                   IValueSlot left,
                                   IValueSlot right)
    {
      // CalculatedValue
      bool result = CompareValues(leftNavigator, rightNavigator, left.CalculatedValue, right.CalculatedValue);
      if (!result)
      {
        Reason("CalculatedValue Differ");
      }
      else
      {
        // EnteredValue
        result = CompareValues(leftNavigator, rightNavigator, left.EnteredValue, right.EnteredValue);
        if (!result)
        {
          Reason("EnteredValue Differ");
        }
      }

      return result;
    }

    private bool CompareFormulaSlots(INavigableByUniformId leftNavigator,
                                     INavigableByUniformId rightNavigator,
                                     IActiveFormulaSlot left,
                                     IActiveFormulaSlot right)
    {
      bool result = CompareFormulas(leftNavigator, rightNavigator, left.Formula, right.Formula);
      if (!result)
      {
        Reason("Formulas Differ");
      }
      return result;
    }

    /// <summary>
    /// Two missing formulas count as equal, while a formula on only one side is a mismatch; this
    /// null handling runs before any visitor is created.
    /// </summary>
    private bool CompareFormulas(INavigableByUniformId leftNavigator,
                                 INavigableByUniformId rightNavigator,
                                 IFormula left,
                                 IFormula right)
    {
      if (left == null)
      {
        // Special case (if no left, but is on right, can't be equal).
        if (right == null)
        {
          return true;
        }
        Reason("left side formula missing");
        return false;
      }

      if (right == null)
      {
        Reason("right side formula missing");
        return false;
      }

      // Fresh listers are created on every call, so no element list is shared between comparisons.
      var leftVisitor = new FormulaElementLister();
      var rightVisitor = new FormulaElementLister();

      left.Accept(UnusedType.Value, leftVisitor);
      right.Accept(UnusedType.Value, rightVisitor);

      // The count check matters because Zip stops at the shorter list; without it, a formula that
      // extends the other one with extra elements would compare as equal.
      if (leftVisitor.Elements.Count != rightVisitor.Elements.Count)
      {
        Reason("Formula element counts differ");
        return false;
      }
      else
      {
        // Elements are paired by position. For example, lists [Constant 1, Constant 2, Function id
        // 5 with 2 arguments] against [Constant 1, Constant 3, Function id 5 with 2 arguments]
        // fail at the second pair. Any stops at the first false, so later pairs are not evaluated.
        return !leftVisitor.Elements.Zip(rightVisitor.Elements, (l, r) => CompareFormulaElements(leftNavigator, rightNavigator, l, r))
                           .Any(areEqual => !areEqual);
      }
    }

    /// <summary>
    /// Tags each flattened formula element so that CompareFormulaElements knows which fields of
    /// FormulaElement to compare.
    /// </summary>
    internal enum FormulaElementType
    {
      Constant,
      Reference,
      Function,
      FlowControlOp
    }

    /// <summary>
    /// A flat record for one formula element. Only the properties that belong to its ElementType
    /// are set by the lister; the rest keep their default values.
    /// </summary>
    internal class FormulaElement
    {
      public FormulaElementType ElementType { get; set; }

      public Variant Value { get; set; }

      public IReference Reference { get; set; }

      public int FunctionId { get; set; }

      public int NumberOfArguments { get; set; }

      public FlowControlOp FlowControlOpOp { get; set; }

      public int FlowFalse { get; set; }

      public int FlowTrue { get; set; }
    }

    private bool CompareFormulaElements(INavigableByUniformId leftNavigator,
                                        INavigableByUniformId rightNavigator,
                                        FormulaElement left,
                                        FormulaElement right)
    {
      // The element types must match first, because the switch below reads only the fields of the
      // left element's type.
      if (left.ElementType != right.ElementType)
      {
        Reason("Formula element types differ");
        return false;
      }

      bool result;
      switch (left.ElementType)
      {
        case FormulaElementType.Constant:
          result = CompareValues(leftNavigator, rightNavigator, left.Value, right.Value);
          break;
        case FormulaElementType.Reference:
          result = CompareReferences(leftNavigator, rightNavigator, left.Reference, right.Reference);
          break;
        case FormulaElementType.Function:
          // A function element matches by id and argument count only. The runtime function object
          // is never recorded, so it plays no part in the result.
          result = left.FunctionId.Equals(right.FunctionId) && left.NumberOfArguments == right.NumberOfArguments;
          break;
        case FormulaElementType.FlowControlOp:
          // A flow-control element matches only when the op value and both span lengths agree.
          result = left.FlowControlOpOp.Equals(right.FlowControlOpOp) && left.FlowTrue == right.FlowTrue && left.FlowFalse == right.FlowFalse;
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      if (!result)
      {
        Reason("Formula elements differ");
      }
      return result;
    }

    /// <summary>
    /// Flattens a formula into an ordered list of elements by recording each visitor callback as
    /// one FormulaElement, in the order Accept makes the calls.
    /// </summary>
    private class FormulaElementLister : IFormulaVisitor, IFormulaVisitor<UnusedType>
    {
      private readonly List<FormulaElement> _elements = new List<FormulaElement>();

      public IList<FormulaElement> Elements
      {
        get
        {
          return _elements;
        }
      }

      #region Implementation of IFormulaVisitor<UnusedType>

      /// <summary>
      /// Records nothing, so the element count covers only values, references, functions and flow
      /// controls, not the formula header.
      /// </summary>
      public void VisitFormula(UnusedType context,
                               int numComponents)
      {
      }

      public FlowControl VisitValue(UnusedType context,
                                    Variant value)
      {
        var element = new FormulaElement {ElementType = FormulaElementType.Constant, Value = value};
        _elements.Add(element);
        // Each visit returns null as its FlowControl, in addition to appending the recorded
        // element.
        return null;
      }

      public FlowControl VisitReference(UnusedType context,
                                        IReference reference)
      {
        var element = new FormulaElement {ElementType = FormulaElementType.Reference, Reference = reference};
        _elements.Add(element);
        return null;
      }

      public FlowControl VisitFunction(UnusedType context,
                                       int functionId,
                                       int numArguments)
      {
        var element = new FormulaElement {ElementType = FormulaElementType.Function, FunctionId = functionId, NumberOfArguments = numArguments};
        _elements.Add(element);
        return null;
      }

      /// <summary>
      /// This overload forwards to the id-only overload and drops the IRuntimeFunction, so both
      /// overloads produce identical elements.
      /// </summary>
      public FlowControl VisitFunction(UnusedType context,
                                       int functionId,
                                       IRuntimeFunction function,
                                       int numArguments)
      {
        return VisitFunction(context, functionId, numArguments);
      }

      public FlowControl VisitFlowControl(UnusedType context,
                                          FlowControl flow)
      {
        // Only the false and true spans are copied from the FlowControl onto the element.
        var element = new FormulaElement {ElementType = FormulaElementType.FlowControlOp, FlowFalse = flow.FalseSpan, FlowTrue = flow.TrueSpan};
        _elements.Add(element);
        return null;
      }

      #endregion
    }

    #endregion

    #region Individual/lists/keyvaluepairs of values

    /// <summary>
    /// Compares two variants, and is reached from value slots, formula constants and, recursively,
    /// from list and array helpers.
    /// </summary>
    internal bool CompareValues(INavigableByUniformId leftNavigator,
                                INavigableByUniformId rightNavigator,
                                Variant left,
                                Variant right)
    {
      bool result;

      if (typeof(Variant) == typeof(Variant))
      {
        // Equality of the two variants is decided here by the shared RuntimeValueProxy.Proxy
        // instance's IsEqualTo.
        return RuntimeValueProxy.Proxy.IsEqualTo(left, right);
      }

      VariantTypeInfo leftValueType = left.GetValueType();
      VariantTypeInfo rightValueType = right.GetValueType();

      if (leftValueType != rightValueType)
      {
        Reason("Value types differ");
        return false;
      }

      // ReSharper disable once SwitchStatementMissingSomeCases
      switch (leftValueType)
      {
        case VariantTypeInfo.Unset:
        case VariantTypeInfo.Empty:
        case VariantTypeInfo.StickyEmpty:
        case VariantTypeInfo.Unknown:
          result = true;
          break;
        case VariantTypeInfo.Double:
          result = left.ActualValue<double>() == right.ActualValue<double>();
          break;
        case VariantTypeInfo.Int32:
          result = left.ActualValue<int>() == right.ActualValue<int>();
          break;
        case VariantTypeInfo.Decimal:
          result = left.ActualValue<decimal>() == right.ActualValue<decimal>();
          break;
        case VariantTypeInfo.ByteArray:
          result = Equals(left.ActualValue<byte[]>(), right.ActualValue<byte[]>());
          break;
        case VariantTypeInfo.String:
          result = left.ActualValue<string>() == right.ActualValue<string>();
          break;
        case VariantTypeInfo.Boolean:
          result = left.ActualValue<bool>() == right.ActualValue<bool>();
          break;
        case VariantTypeInfo.Guid:
          result = left.ActualValue<Guid>() == right.ActualValue<Guid>();
          break;
        case VariantTypeInfo.DateTime:
          result = left.ActualValue<DateTime>() == right.ActualValue<DateTime>();
          break;
        case VariantTypeInfo.Error:
          result = left.ActualValue<CalcValueError>() == right.ActualValue<CalcValueError>();
          break;
        case VariantTypeInfo.ValueList:
          result = CompareValueLists(leftNavigator, rightNavigator, left.ActualValue<IEnumerable<Variant>>(), right.ActualValue<IEnumerable<Variant>>());
          break;
        case VariantTypeInfo.Reference:
          result = CompareReferences(leftNavigator, rightNavigator, left.ActualValue<IReference>(), right.ActualValue<IReference>());
          break;
        case VariantTypeInfo.CellDataArray:
          result = CompareArrays(leftNavigator, rightNavigator, left.ActualValue<ICellDataArray>().ValueArray, right.ActualValue<ICellDataArray>().ValueArray);
          break;
        case VariantTypeInfo.ValueArray:
          result = CompareArrays(leftNavigator, rightNavigator, left.ActualValue<IValueArray>(), right.ActualValue<IValueArray>());
          break;
        case VariantTypeInfo.ValueArrayRef:
          result = CompareArrayRefs(left.ActualValue<IValueArrayRef>(), right.ActualValue<IValueArrayRef>());
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      if (!result)
      {
        Reason("Value contents differ");
      }
      return result;
    }

    private bool CompareKeyValueLists(INavigableByUniformId leftNavigator,
                                      INavigableByUniformId rightNavigator,
                                      IEnumerable<KeyValuePair<string, Variant>> leftList,
                                      IEnumerable<KeyValuePair<string, Variant>> rightList)
    {
      return System.Linq.EnumerableExtensions.SequenceEqual(leftList, rightList,
                                    (l, r) => CompareKeyValuePair(leftNavigator, rightNavigator, l, r));
    }

    private bool CompareKeyValuePair(INavigableByUniformId leftNavigator,
                                     INavigableByUniformId rightNavigator,
                                     KeyValuePair<string, Variant> left,
                                     KeyValuePair<string, Variant> right)
    {
      if (left.Key != right.Key)
      {
        return false;
      }
      else
      {
        return CompareValues(leftNavigator, rightNavigator, left.Value, right.Value);
      }
    }

    private bool CompareValueLists(INavigableByUniformId leftNavigator,
                                   INavigableByUniformId rightNavigator,
                                   IEnumerable<Variant> leftList,
                                   IEnumerable<Variant> rightList)
    {
      return System.Linq.EnumerableExtensions.SequenceEqual(leftList, rightList,
                                    (l, r) => CompareValues(leftNavigator, rightNavigator, l, r));
    }

    private static bool Equals(byte[] left,
                               byte[] right)
    {
      return (left.Length == right.Length)
             && (left.SequenceCompare(right, (l, r) => l.CompareTo(r)) == 0);
    }

    private bool CompareArrayRefs(IValueArrayRef left,
                                  IValueArrayRef right)
    {
      if (!left.Array.ContainerUniformId.IsEqualTo(right.Array.ContainerUniformId))
      {
        Reason("Array ref: referenced arrays differ");
        return false;
      }

      bool result = left.ReferencedPosition == right.ReferencedPosition;
      if (!result)
      {
        Reason("Array ref: positions differ");
      }
      return result;
    }

    private bool CompareArrays(INavigableByUniformId leftNavigator,
                               INavigableByUniformId rightNavigator,
                               IValueArray left,
                               IValueArray right)
    {
      // NOTE: I omitted Parent check.
      if ((left.Range != right.Range)
          || (left.ColumnNames != right.ColumnNames)
          || (left.IsPrimaryDataArray != right.IsPrimaryDataArray)
          || (left.Name != right.Name))
      {
        Reason("Array properties differ");
        return false;
      }

      if (left.RowAssociations != right.RowAssociations)
      {
        Reason("Array row associations differ");
        return false;
      }

      return !(left.Items.Zip(right.Items, (l, r) => CompareValues(leftNavigator, rightNavigator, l, r))
                   .Any(areEqual => !areEqual));
    }

    #endregion

    #region References

    /// <summary>
    /// The reference type and the uniform id must both match before any type-specific details are
    /// checked; a mismatch in either returns false with its own reason line.
    /// </summary>
    internal bool CompareReferences(INavigableByUniformId sourceNavigator,
                                    INavigableByUniformId destNavigator,
                                    IReference left,
                                    IReference right)
    {
      if (left.ReferenceType != right.ReferenceType)
      {
        Reason("Reference Types Differ");
        return false;
      }

      if (!left.ReferenceUniformId.IsEqualTo(right.ReferenceUniformId))
      {
        Reason("Reference UniformIds Differ");
        return false;
      }

      bool result;
      // The casts below rely on the matched ReferenceType identifying which reference interface
      // both objects implement.
      switch (left.ReferenceType)
      {
        // For simple and indirect references, a matching type and uniform id are enough for
        // equality.
        case ReferenceType.Simple:
        case ReferenceType.Indirect:
          result = true;
          break;
        // A cell reference additionally needs its row and column absoluteness flags to agree.
        case ReferenceType.MatrixCell:
          var matrixCellLeft = (IMatrixCellReference)left;
          var matrixCellRight = (IMatrixCellReference)right;
          result = (matrixCellLeft.RowIsAbsolute == matrixCellRight.RowIsAbsolute)
                   && (matrixCellLeft.ColumnIsAbsolute == matrixCellRight.ColumnIsAbsolute);
          break;
        // A range reference needs equal Range values plus agreement on all four absoluteness
        // flags, one for each row and column of both corners.
        case ReferenceType.MatrixRange:
          var matrixRangeLeft = (IMatrixRangeReference)left;
          var matrixRangeRight = (IMatrixRangeReference)right;
          result = (matrixRangeLeft.Range == matrixRangeRight.Range)
                   && (matrixRangeLeft.Row1IsAbsolute == matrixRangeRight.Row1IsAbsolute)
                   && (matrixRangeLeft.Column1IsAbsolute == matrixRangeRight.Column1IsAbsolute)
                   && (matrixRangeLeft.Row2IsAbsolute == matrixRangeRight.Row2IsAbsolute)
                   && (matrixRangeLeft.Column2IsAbsolute == matrixRangeRight.Column2IsAbsolute);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }

      // Only the type-specific details reach this branch, because type and id mismatches have
      // already returned false.
      if (!result)
      {
        Reason("Cell/Range Reference Details differ");
        return false;
      }

      return true;
    }

    #endregion
  }
}
