/*
 * Builds cell, range, indirect and simple references, first rewriting the target id into the
 * static model's relative form unless mapping is switched off. The shared Creator instance always
 * maps. MapToStaticModel replaces operator, formset and patch reference levels, and the context's
 * own sheet or form, with current-sheet, current-form or current-formset markers. Other levels are
 * kept as segments re-appended onto their mapped parent.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
   public class StaticModelReferenceCreator : IReferenceCreator
   {
      public static readonly IReferenceCreator Creator = new StaticModelReferenceCreator (false);
      private readonly bool _skipMappingToStaticModel;

      private StaticModelReferenceCreator (bool skipMappingToStaticModel) { _skipMappingToStaticModel = skipMappingToStaticModel; }

      public IMatrixCellReference CreateMatrixCellReference (IUniformId context,
        IUniformId cell,
        bool rowAbs,
        bool colAbs) {
         if (!_skipMappingToStaticModel) { cell = MapToStaticModel (cell, context); }
         return new MatrixCellReference (cell, rowAbs, colAbs);
      }

      public IMatrixRangeReference CreateRangeReference (IUniformId context,
        IUniformId owner,
        MatrixRange range,
        bool row1Abs,
        bool col1Abs,
        bool row2Abs,
        bool col2Abs) {
         if (!_skipMappingToStaticModel) { owner = MapToStaticModel (owner, context); }
         return new InternalMatrixRangeReference (owner, range, row1Abs, col1Abs, row2Abs, col2Abs);
      }

      public IReference CreateIndirectReference (IUniformId context, IUniformId structuralElement) {
         if (!_skipMappingToStaticModel) { structuralElement = MapToStaticModel (structuralElement, context); }
         return new SimpleReference (ReferenceType.Indirect, structuralElement);
      }

      public IReference CreateSimpleReference (IUniformId context, IUniformId structuralElement) {
         if (!_skipMappingToStaticModel) { structuralElement = MapToStaticModel (structuralElement, context); }
         return new SimpleReference (ReferenceType.Simple, structuralElement);
      }

      /// <summary>
      /// Example: a cell on sheet S of form F, mapped in a context on the same sheet, falls to the
      /// default case. S matches the context's sheet and becomes CurrentSheet, then the cell
      /// segment is appended back onto it. A cell on another sheet S2 of F ends up as S2 and the
      /// cell under CurrentForm.
      /// </summary>
      public static IUniformId MapToStaticModel (IUniformId id, IUniformId context) {
         switch (id.Segment.Axis.AxisId) {
            case FormsetUniformIdAxis.FormOperatorAxisId:
               return FormsetUniformId.CurrentForm;
            case FormsetUniformIdAxis.FormsetOperatorAxisId:
               return FormsetUniformId.CurrentFormset;
            case FormsetUniformIdAxis.SheetOperatorAxisId:
               return FormsetUniformId.CurrentSheet;
            case FormsetUniformIdAxis.SheetAxisId:
               var pSheet = context.GetParentId (FormsetUniformIdAxis.Sheet);
               if ((pSheet != null) && pSheet.IsEqualTo (id)) {
                  return FormsetUniformId.CurrentSheet;
               }
               // A sheet other than the context's own stays as a named segment under its mapped
               // parent.
               return MapToStaticModel (id.Parent, context).CreateChildId (id.Segment);
            case FormsetUniformIdAxis.FormAxisId:
               var pForm = context.GetParentId (FormsetUniformIdAxis.FormInstance);
               if ((pForm != null) && pForm.IsEqualTo (id)) {
                  return FormsetUniformId.CurrentForm;
               }
               return MapToStaticModel (id.Parent, context).CreateChildId (id.Segment);
            case FormsetUniformIdAxis.FormsetAxisId:
               return FormsetUniformId.CurrentFormset;
            case FormsetUniformIdAxis.PatchReferenceAxisId:
               // A patch reference level maps to the current form, dropping anything above it.
               return FormsetUniformId.CurrentForm;
            default:
               return MapToStaticModel (id.Parent, context).CreateChildId (id.Segment);
         }
      }
   }
}
