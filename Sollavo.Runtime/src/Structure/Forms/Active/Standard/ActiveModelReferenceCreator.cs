/*
 * Builds calculation references from uniform ids, optionally rewriting each id first against a
 * context id so that operator and parameter segments point to the actual formset, form or sheet of
 * that context. ActiveModelReferenceCreator applies ActiveModelReferenceMapper.Map when mapping is
 * on, which is the default, and then wraps the result as a cell, range, indirect or simple
 * reference. Map rebuilds an id from its root: operator and parameter segments become the matching
 * ancestor of the context, a formset segment starts a new root, and any other segment is appended
 * to its mapped parent. MapCurrent works the other way, turning segments that match the context
 * into current-formset, current-form or current-sheet ids.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
  public class ActiveModelReferenceCreator : IReferenceCreator
	{
		private readonly bool _mapToActiveModel;

		public ActiveModelReferenceCreator()
			: this(true)
		{
		}

		public ActiveModelReferenceCreator(bool mapToActiveModel)
		{
			_mapToActiveModel = mapToActiveModel;
		}

		public IMatrixCellReference CreateMatrixCellReference(IUniformId context, IUniformId cell, bool rowAbs, bool colAbs)
		{
			if (_mapToActiveModel)
			{
				// If the mapped id is not a MatrixCellRef, the cast passes null to CellReference.
				return new CellReference(MapToActiveModel(cell, context) as MatrixCellRef, rowAbs, colAbs);
			}
			return new CellReference(cell as MatrixCellRef, rowAbs, colAbs);
		}

		public IMatrixRangeReference CreateRangeReference(IUniformId context, IUniformId owner, MatrixRange range, bool row1Abs, bool col1Abs, bool row2Abs,
																											bool col2Abs)
		{
			// Only the owner sheet is mapped; the range and its four absolute flags are kept as
			// given.
			if (_mapToActiveModel)
			{
				owner = MapToActiveModel(owner, context);
			}
			return new RangeReference(owner as SheetRef)
			{
				Position = new CellRangeWithAbsoluteInformation(range, row1Abs, col1Abs, row2Abs, col2Abs)
			};
		}

		public IReference CreateIndirectReference(IUniformId context, IUniformId structuralElement)
		{
			if (_mapToActiveModel)
			{
				structuralElement = MapToActiveModel(structuralElement, context);
			}

			// Returns the mapped id itself when it implements IReference, otherwise null.
			return structuralElement as IReference;
		}

		public IReference CreateSimpleReference(IUniformId context, IUniformId structuralElement)
		{
			if (_mapToActiveModel)
			{
				structuralElement = MapToActiveModel(structuralElement, context);
			}
			return new SimpleReference(ReferenceType.Simple, structuralElement);
		}

		private static IUniformId MapToActiveModel(IUniformId id, IUniformId context)
		{
			return ActiveModelReferenceMapper.Map(id, context);
		}
	}

  public static class ActiveModelReferenceMapper
  {
    /// <summary>
    /// Throws InvalidOperationException when the context lacks the ancestor that an operator or
    /// parameter segment needs. Example: a cell id under a sheet operator goes through the default
    /// case, its parent maps to the context's sheet, and the cell segment is appended to that
    /// sheet.
    /// </summary>
    public static IUniformId Map(IUniformId id, IUniformId context)
    {
      switch (id.Segment.Axis.AxisId)
      {
        case FormsetUniformIdAxis.FormsetOperatorAxisId:
				case FormsetUniformIdAxis.FormsetParameterAxisId:
          {						
						var formset = context.GetParentId(FormsetUniformIdAxis.Formset);
            if (formset == null)
            {
              throw new InvalidOperationException("Need formset in context");
            }
            return formset;
          }
        case FormsetUniformIdAxis.FormOperatorAxisId:
				case FormsetUniformIdAxis.FormParameterAxisId:
          {
            var form = context.GetParentId(FormsetUniformIdAxis.FormInstance);
            if (form == null)
            {
              throw new InvalidOperationException("Need form in context");
            }
            return form;            
          }
        case FormsetUniformIdAxis.SheetOperatorAxisId:
          {
            
            var sheet = context.GetParentId(FormsetUniformIdAxis.Sheet);            
            if (sheet == null)
            {
              throw new InvalidOperationException("Need sheet in context");
            }
            return sheet;
          }
        case FormsetUniformIdAxis.FormsetAxisId:
					// A formset segment becomes a new root with no parent, which ends the
					// recursion.
					return new UniformId(null, id.Segment);
				default:
          {
            var mappedParent = Map(id.Parent, context);
            return mappedParent.CreateChildId(id.Segment);
          }
      }
    }

    /// <summary>
    /// Walks up to the root and rebuilds the id: a sheet or form equal to the context's own becomes
    /// the current-sheet or current-form id, operators and parameters become the matching current
    /// id, and other segments are appended to their rewritten parent. Unlike Map, it never throws
    /// for a missing context ancestor.
    /// </summary>
    public static IUniformId MapCurrent(IUniformId id, IUniformId context)
    {
      switch (id.Segment.Axis.AxisId)
      {
        case FormsetUniformIdAxis.FormOperatorAxisId:
          return FormsetUniformId.CurrentForm;
        case FormsetUniformIdAxis.FormsetOperatorAxisId:
          return FormsetUniformId.CurrentFormset;
        case FormsetUniformIdAxis.SheetOperatorAxisId:
          return FormsetUniformId.CurrentSheet;
        case FormsetUniformIdAxis.SheetAxisId:
          {
            var sheet = context.GetParentId(FormsetUniformIdAxis.Sheet);
            if (sheet != null && sheet.IsEqualTo(id))
            {
              return FormsetUniformId.CurrentSheet;
            }
            return MapCurrent(id.Parent, context).CreateChildId(id.Segment);
          }
        case FormsetUniformIdAxis.FormAxisId:
          {
            var form = context.GetParentId(FormsetUniformIdAxis.FormInstance);
            if (form != null && form.IsEqualTo(id))
            {
              return FormsetUniformId.CurrentForm;
            }
            return MapCurrent(id.Parent, context).CreateChildId(id.Segment);
          }
        case FormsetUniformIdAxis.FormsetParameterAxisId:
          return FormsetUniformId.CurrentFormset;
        case FormsetUniformIdAxis.FormParameterAxisId:
          return FormsetUniformId.CurrentForm;
        case FormsetUniformIdAxis.FormsetAxisId:
          return new UniformId(null, id.Segment);
        default:
          return MapCurrent(id.Parent, context).CreateChildId(id.Segment);
      }
    }
  }
}
