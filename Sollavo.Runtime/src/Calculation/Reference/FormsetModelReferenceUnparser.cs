/*
 * Turns indirect, matrix cell and matrix range references back into formula text, adding only as
 * much sheet and form qualification as the context needs. Each kind first builds the text after
 * the sheet: the segment value, a cell position, or two positions joined by a colon.
 * UnparseSheetLevelReference then picks the prefix. Nothing is added when the reference is on the
 * context's own sheet and form, only the sheet is added when the reference is in the context form,
 * and the form's table name plus the sheet is added otherwise. ReferenceUnparser passes every
 * non-simple reference to its registered extender.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
	public class FormsetModelReferenceUnparser : IReferenceUnparserExtender
	{
		public string Name
		{
			// The full type name is what ReferenceUnparser writes to its log on registration.
			get { return GetType().FullName; }
		}

		public string UnparseReference(INavigableByUniformId context, IReference reference, IUnparseContextAdjuster contextAdjuster)
		{
			switch (reference.ReferenceType)
			{
				case ReferenceType.Indirect:
					return UnparseIndirectRef(context, reference, contextAdjuster);
				case ReferenceType.MatrixCell:
					return UnparseCellRef(context, reference, contextAdjuster);
				case ReferenceType.MatrixRange:
					return UnparseRangeRef(context, reference, contextAdjuster);
				default:
					// Simple references never reach this method through ReferenceUnparser, which
					// formats them itself.
					throw new ArgumentOutOfRangeException();
			}
		}

		private static string UnparseIndirectRef(INavigableByUniformId context, IReference reference, IUnparseContextAdjuster contextAdjuster)
		{
			string name = reference.ReferenceUniformId.Segment.GetValue<string>();
			return UnparseSheetLevelReference(context, reference, contextAdjuster, name);
		}

		private static string UnparseCellRef(INavigableByUniformId context, IReference reference, IUnparseContextAdjuster contextAdjuster)
		{
			IMatrixCellReference matrixRef = (IMatrixCellReference)reference;
			// The absolute flags are passed through, so the text keeps each axis in its stored
			// absolute or relative form.
			string cellRef = matrixRef.Position.ToString(matrixRef.RowIsAbsolute, matrixRef.ColumnIsAbsolute);
			return UnparseSheetLevelReference(context, matrixRef, contextAdjuster, cellRef);
		}

		private static string UnparseRangeRef(INavigableByUniformId context, IReference reference, IUnparseContextAdjuster contextAdjuster)
		{
			IMatrixRangeReference matrixRef = (IMatrixRangeReference)reference;
			// Each corner uses its own pair of flags, so the two ends of a range can differ in
			// absolute form.
			string rangeRef = matrixRef.Range.Cell1.ToString(matrixRef.Row1IsAbsolute, matrixRef.Column1IsAbsolute) + ":" +
			matrixRef.Range.Cell2.ToString(matrixRef.Row2IsAbsolute, matrixRef.Column2IsAbsolute);
			return UnparseSheetLevelReference(context, matrixRef, contextAdjuster, rangeRef);
		}

		private static string UnparseSheetLevelReference(INavigableByUniformId context, IReference reference, 	IUnparseContextAdjuster contextAdjuster, string postSheetReferenceString)
		{
            // Either parent id may be null, and each case is handled separately below.
            IUniformId sheet = reference.ReferenceUniformId.GetParentId(FormsetUniformIdAxis.Sheet);
			IUniformId form = reference.ReferenceUniformId.GetParentId(FormsetUniformIdAxis.FormInstance);
			if (context != null)
			{
                INavigableByUniformId contextSheetNav = context.GetParentNavigator(FormsetUniformIdAxis.Sheet);
                var contextFormNav = context.GetParentNavigator(FormsetUniformIdAxis.FormInstance);
				// A reference with no form counts as being in the context form; otherwise the two
				// form keys must compare equal.
				bool inContextForm = form == null || (contextFormNav != null && contextFormNav.UniformId.Segment.GetValue<FormKey>() == form.Segment.GetValue<FormKey>());
				// Sheets are matched by their segment string, and the reference must also belong to
				// the context form.
				if (contextSheetNav != null && sheet != null &&
					contextSheetNav.UniformId.Segment.GetValue<string>() == sheet.Segment.GetValue<string>() &&
					inContextForm)
				{
					// The adjuster may rewrite the text relative to the context. If the adjustment
					// fails, the text built above is kept.
					if (contextAdjuster != null)
					{
						var adjustResult = contextAdjuster.Adjust(context, reference);
						if (adjustResult.IsSuccess)
						{
							postSheetReferenceString = adjustResult.Value;
						}
						
					}
					return postSheetReferenceString;
				}
				if (inContextForm)
				{
					// Same form but another sheet: only the sheet name is prefixed, with no table
					// name.
					return sheet == null ? postSheetReferenceString : MatrixReferenceParser.BuildRef(null, sheet.Segment.GetValue<string>(), postSheetReferenceString);
				}
			}

			// Reached with no context, or when the reference is in another form, so the form's
			// table name is always prefixed, with an empty sheet part when there is no sheet.
			return sheet == null
				? MatrixReferenceParser.BuildRef(form.Segment.GetValue<FormKey>().TableName, string.Empty, postSheetReferenceString)
				: MatrixReferenceParser.BuildRef(form.Segment.GetValue<FormKey>().TableName, sheet.Segment.GetValue<string>(), postSheetReferenceString);
		}
	}
}
