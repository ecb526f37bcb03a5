/*
 * Deep-copies a formset into a destination host by walking formset, forms, sheets and cells, and
 * recreating each level in the destination under the source's name or id. For each cell, the value
 * slot is copied first, and then the formula is rebuilt through a visitor into the destination's
 * formula builder. DuplicateValue copies values by type: it recurses into lists and arrays and
 * re-targets references through the destination's reference creator. Arrays are located by their
 * container id, so an array already present in the destination is reused instead of being created
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using static Sollavo.Runtime.Calculation.Values.RuntimeValueProxy;

namespace Sollavo.Runtime.Structure.Forms.Active
{
  public partial class ActiveFormsetDuplicator
  {
    public IFormset DuplicateFormset(IFormset source, IFormsetHost destination)
    {
      // The copy is fetched from the destination under the source's name, so it keeps that name,
      // and the forms are then filled into it.
      IFormset newFormset = destination.Formsets.GetItem(source.Name, true);

      DuplicateFormsetContents(source, newFormset);

      return newFormset;
    }

    private void DuplicateFormsetContents(IFormset source, IFormset dest)
    {
      foreach(IForm sourceForm in source.Forms)
      {
        DuplicateForm(sourceForm, dest);
      }
    }

    private IForm DuplicateForm(IForm source, IFormset dest)
    {
      IForm newForm = ((IFormProvider)dest).Forms.GetItem(source.Id, true);

      // The destination formset's reference creator, not the source's, is passed down to every
      // cell so that copied references are built for the destination.
      DuplicateFormContents(dest.ReferenceCreator, source, newForm);

      return newForm;
    }

    private void DuplicateFormContents(IReferenceCreator destRefCreator, IForm source, IForm dest)
    {
      foreach(ISheet sourceSheet in source.Sheets)
        DuplicateSheet(destRefCreator, sourceSheet, dest);
    }

    private ISheet DuplicateSheet(IReferenceCreator destRefCreator, ISheet source, IForm dest)
    {
      var newSheet = ((ISheetProvider)dest).Sheets.GetItem(source.Name, true);

      DuplicateSheetContents(destRefCreator, source, newSheet);

      return newSheet;
    }

    private void DuplicateSheetContents(IReferenceCreator destRefCreator, ISheet source, ISheet dest)
    {
      // CopyFrom copies the sheet's cells as an area, and the callback then fills each newly made
      // destination cell with the source cell's values and formula.
      dest.SpreadsheetCells.CopyFrom(source.SpreadsheetCells, areaCopy: true, onlyCellCopyFunc: (pos, newlyMadeDestCell, sourceCell) => MakeOnlyCellCopyFunc(destRefCreator, pos, newlyMadeDestCell, sourceCell));
    }

    private ICell MakeOnlyCellCopyFunc(IReferenceCreator destRefCreator, MatrixPos position, ICell newlyMadeDestCell, ICell source)
    {
      DuplicateCellContents(destRefCreator, source, newlyMadeDestCell);

      // The cell's contents have already been written into newlyMadeDestCell, and the callback
      // itself hands back null.
      return null;
    }

    private void DuplicateCellContents(IReferenceCreator destRefCreator, ICell source, ICell dest)
    {
      // Each cell acts as both navigator and value slot; values are copied before the formula, and
      // the formula step runs only when the source cell has a formula slot.
      DuplicateValueSlot(source, dest, destRefCreator, source, dest);
      if(source.FormulaSlot != null)
        DuplicateFormulaSlot(source, dest, destRefCreator, source.FormulaSlot, dest.FormulaSlot);
    }

    private void DuplicateValueSlot(INavigableByUniformId sourceNavigator, INavigableByUniformId destNavigator, IReferenceCreator destRefCreator, IValueSlot source, IValueSlot dest)
    {
      // The calculated value and the entered value are duplicated separately, with the entered
      // value going into dest.Value.
      dest.CalculatedValue = DuplicateValue(sourceNavigator, destNavigator, destRefCreator, source.CalculatedValue);
      dest.Value = DuplicateValue(sourceNavigator, destNavigator, destRefCreator, source.EnteredValue);
    }

    private static void DuplicateFormulaSlot(INavigableByUniformId sourceNavigator, INavigableByUniformId destNavigator, IReferenceCreator destRefCreator, IActiveFormulaSlot source, IActiveFormulaSlot dest)
    {
      IFormula sourceFormula = source.Formula;

      // A source slot with no formula clears any formula the destination cell holds.
      if(sourceFormula == null)
      {
        dest.DeleteFormula();
        return;
      }

      IFormulaBuilder builder = dest.GetFormulaBuilder();

      // The visitor replays the source formula into the builder using both navigators; Finish is
      // called only after the whole formula has been visited.
      sourceFormula.Accept(UnusedType.Default, new DuplicateFormulaVisitor(sourceNavigator, destNavigator, destRefCreator, builder));

      builder.Finish();
    }

    internal Variant DuplicateValue(INavigableByUniformId sourceNavigator, INavigableByUniformId destNavigator, IReferenceCreator destRefCreator, Variant source)
    {
      // Scalars are rebuilt from their actual value, and Unset, Empty and StickyEmpty map to their
      // shared instances. Lists, arrays and references are recursed into or re-created for the
      // destination, and any other type throws ArgumentOutOfRangeException.
      switch(source.GetValueType())
      {
        case VariantTypeInfo.Unset:
          return Variant.Unset;
        case VariantTypeInfo.Double:
          return Proxy.CreateValue(source.ActualValue<double>());
        case VariantTypeInfo.Int32:
          return Proxy.CreateValue(source.ActualValue<int>());
        case VariantTypeInfo.String:
          return Proxy.CreateValue(source.ActualValue<string>());
        case VariantTypeInfo.Boolean:
          return Proxy.CreateValue(source.ActualValue<bool>());
        case VariantTypeInfo.Guid:
          return Proxy.CreateValue(source.ActualValue<Guid>());
        case VariantTypeInfo.DateTime:
          return Proxy.CreateValue(source.ActualValue<DateTime>());
        case VariantTypeInfo.Error:
          return Proxy.CreateValue(source.ActualValue<CalcValueError>());
        case VariantTypeInfo.Decimal:
          return Proxy.CreateValue(source.ActualValue<decimal>());
        case VariantTypeInfo.ByteArray:
          return Proxy.CreateValue(source.ActualValue<byte[]>());
        case VariantTypeInfo.ValueList:
          return DuplicateValueList(sourceNavigator, destNavigator, destRefCreator, source.ActualValue<IEnumerable<Variant>>());
        case VariantTypeInfo.Empty:
          return Variant.Empty;
        case VariantTypeInfo.StickyEmpty:
          return Variant.StickyEmpty;
        case VariantTypeInfo.Reference:
          // References are rebuilt by the destination reference creator relative to the
          // destination navigator's id, not copied from the source.
          return Proxy.CreateValue(destRefCreator.DuplicateReference(destNavigator.UniformId, source.ActualValue<IReference>()));
        case VariantTypeInfo.CellDataArray:
          return Proxy.CreateValue(DuplicateArray(sourceNavigator, destNavigator, destRefCreator, (IValueArrayBase)source.ActualValue<ICellDataArray>()));
        case VariantTypeInfo.ValueArray:
          return Proxy.CreateValue(DuplicateArray(sourceNavigator, destNavigator, destRefCreator, source.ActualValue<IValueArray>()));
        case VariantTypeInfo.ValueArrayRef:
          return DuplicateArrayRef(sourceNavigator, destNavigator, destRefCreator, source.ActualValue<IValueArrayRef>());
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private Variant DuplicateValueList(INavigableByUniformId sourceNavigator, INavigableByUniformId destNavigator, IReferenceCreator destRefCreator, IEnumerable<Variant> values)
    {
      // Each element goes back through DuplicateValue, so lists nested inside lists or arrays are
      // copied as well.
      return Proxy.CreateValueFromList(values.Select(v => DuplicateValue(sourceNavigator, destNavigator, destRefCreator, v)));
    }

    private IValueArray DuplicateArray(INavigableByUniformId sourceNavigator, INavigableByUniformId destNavigator, IReferenceCreator destRefCreator, IValueArray source)
    {
      // If the array's container id already resolves in the destination, that array is returned as
      // is, so an array reached from several values is created only once.
      var existing = destNavigator.ResolveId(source.ContainerUniformId);
      if(existing != null)
        return (IValueArray)existing;

      IUniformId parentId = source.ContainerUniformId.Parent;

      // The container's parent must exist and must resolve in the destination to an
      // IArrayContainer, which then creates the new array under the same last segment as the
      // source container id.
      if(parentId == null)
        throw new InvalidOperationException($"Attempt to duplicate an array that is not contained");

      var host = destNavigator.ResolveId(parentId) as IArrayContainer;

      if(host == null)
        throw new InvalidCastException($"Array host does not implement IArrayContainer!");

      var newlyMadeArray = host.CreateArray(source.ContainerUniformId.Segment);

      DuplicateArrayContents(sourceNavigator, destNavigator, destRefCreator, newlyMadeArray, source);

      return newlyMadeArray;
    }

    private void DuplicateArrayContents(INavigableByUniformId sourceNavigator, INavigableByUniformId destNavigator, IReferenceCreator destRefCreator, IValueArray dest, IValueArray source)
    {
      // Dimensions and column names are set before any item is copied, and then every position in
      // the source range is duplicated into the same position.
      dest.Initialize(source.NumRows, source.ColumnNames);
      foreach(MatrixPos pos in source.Range.Cells)
      {
        var value = DuplicateValue(sourceNavigator, destNavigator, destRefCreator, source.GetItem(pos));
        dest.SetItem(pos, value);
      }
    }
  }
}
