/*
 * Extension methods that let any active formset element parse and evaluate reference strings and
 * formulas, and find the sheet or cell a reference points at. Strings go through
 * Parser.ParseReference or Parser.Parse, using the formset's parsing host with the element as
 * context. Values come from the formset's ReferenceResolver, or from a stand-alone formula bound
 * to the element's uniform id. Sheet and cell lookup switch on the reference type. Indirect
 * references are followed recursively through the element their id resolves to. Matrix cell and
 * range references are split into a form key and a sheet name, which are then looked up through
 * the formset's form and sheet providers.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active
{
    public static class IActiveFormsetElementExtensions
    {
        /// <summary>
        /// Passes forcePortable straight to the parser; result should only be used when the call
        /// returns true.
        /// </summary>
        public static bool ParseReference(this IActiveFormsetElement element, string reference, bool forcePortable, out IReference result)
        {
            return Parser.ParseReference(element.Formset.ParsingHost, element, reference, forcePortable, out result);
        }

        /// <summary>
        /// Parse and resolve failures both collapse into the same invalid-reference error value, so
        /// a caller cannot tell a malformed string from one that names nothing resolvable.
        /// </summary>
        private static Variant ResolveReferenceToValue(this IActiveFormsetElement element, string reference)
        {
            var formset = element.Formset;
            IReference refObj;

            // Parsing here is never forced portable, unlike the public ParseReference, which
            // leaves that choice to the caller.
            if (!Parser.ParseReference(formset.ParsingHost, element, reference, false, out refObj))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }
            
            Variant valVariant;
            if (!formset.ReferenceResolver.TryResolveToValue(refObj, out valVariant))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }
            return valVariant;
        }

        /// <summary>
        /// The error value from a failed parse or resolve is converted like any other Variant, so
        /// callers get an error RuntimeValue rather than an exception.
        /// </summary>
        public static RuntimeValue ResolveReferenceToRuntimeValue(this IActiveFormsetElement element, string reference)
        {
            var res = ResolveReferenceToValue(element, reference);
            return RuntimeValue.FromVariant(res);
        }

        /// <summary>
        /// Each call creates a new stand-alone formula tied to this element's uniform id and fills
        /// it through its builder, so nothing is cached and repeated evaluation parses the text
        /// again.
        /// </summary>
        public static IStandAloneFormula ParseStandAloneFormula(this IActiveFormsetElement element, string formula)
        {
            var res =  element.Formset.CreateStandAloneFormula(element.UniformId);
            Parser.Parse(element.Formset.ParsingHost, element, res.GetFormulaBuilder(), formula);
            return res;
        }

        public static Variant EvaluateFormula(this IActiveFormsetElement element, string formula)
        {
            var parsedForm = element.ParseStandAloneFormula(formula);
            // The same element serves as both the parsing context and the evaluation context.
            return parsedForm.Evaluate(element);
        }

        public static RuntimeValue EvaluateFormulaAsRuntimeValue(this IActiveFormsetElement element, string formula)
        {
            return RuntimeValue.FromVariant(element.ParseStandAloneFormula(formula).Evaluate(element));
        }

        /// <summary>
        /// Reports true only when a sheet was found; on every false path the out sheet is null.
        /// </summary>
        public static bool TryResolveSheet(this IActiveFormsetElement element, IReference reference, out ISheet sheet)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                    throw new NotImplementedException("Do we hit this2?");
                case ReferenceType.Indirect:
                    {
                        // The uniform id is resolved to an element, and if that element carries an
                        // indirect reference the lookup recurses on it, so chains of indirections
                        // are followed until a matrix reference or a dead end.
                        var idElement = element.ResolveId(reference.ReferenceUniformId);
                        if (idElement is IHasIndirectReference indRefElement)
                        {
                            var newRef = indRefElement.IndirectReference;
                            if (newRef == null)
                            {
                                // An indirect element with no target ends the lookup with false
                                // instead of recursing.
                                sheet = null;
                                return false;
                            }
                            return element.TryResolveSheet(newRef, out sheet);
                        }
                        if (idElement is IReference)
                        {
                            throw new NotImplementedException("Do we hit this3?");
                        }
                        if (idElement != null)
                        {
                            throw new NotImplementedException("Do we hit this?");
                        }
                        // Reached when the id resolves to no element at all.
                        sheet = null;
                        return false;
                    }
                case ReferenceType.MatrixCell:
                    {
                        var formset = element.Formset;
                        var matrixCellRef = (IMatrixCellReference)reference;
                        // Both the form key and the sheet name are read from the reference's
                        // uniform id, not from the element doing the lookup.
                        var formKey = ActiveModelUniformIdExtensions.GetFormKey(matrixCellRef.ReferenceUniformId);
                        var sheetName = ActiveModelUniformIdExtensions.GetSheetName(matrixCellRef.ReferenceUniformId);
                        // The formset must implement IFormProvider; otherwise the cast throws
                        // InvalidCastException.
                        var form = ((IFormProvider)formset).Forms.GetItem(formKey);
                        if (form != null)
                        {
                            sheet = ((ISheetProvider)form).Sheets.GetItem(sheetName);
                            return sheet != null;
                        }
                        // A missing form falls through to the shared false result at the end of
                        // the method.
                        break;
                    }
                case ReferenceType.MatrixRange:
                    {
                        var formset = element.Formset;
                        // Only the form and sheet of a range matter here; the range's extent is
                        // ignored.
                        var matrixCellRef = (IMatrixRangeReference)reference;
                        var formKey = ActiveModelUniformIdExtensions.GetFormKey(matrixCellRef.ReferenceUniformId);
                        var sheetName = ActiveModelUniformIdExtensions.GetSheetName(matrixCellRef.ReferenceUniformId);
                        var form = ((IFormProvider)formset).Forms.GetItem(formKey);
                        if (form != null)
                        {
                            sheet = ((ISheetProvider)form).Sheets.GetItem(sheetName);
                            return sheet != null;
                        }
                        break;
                    }
            }


            // Shared result for missing forms and for reference types the switch does not list.
            sheet = null;
            return false;
        }

        /// <summary>
        /// Parse failure returns false with a null cell; otherwise the parsed reference goes to the
        /// IReference overload.
        /// </summary>
        public static bool TryResolveToCell(this IActiveFormsetElement element, string referenceString, out ICell cell)
        {
            if (Parser.ParseReference(element.Formset.ParsingHost, element, referenceString, false, out var reference))
            {
                return element.TryResolveToCell(reference, out cell);
            }

            cell = null;
            return false;
        }

        /// <summary>
        /// Like TryResolveSheet, but goes on to pick a single cell; every false path leaves cell
        /// null.
        /// </summary>
        public static bool TryResolveToCell(this IActiveFormsetElement element, IReference reference, out ICell cell)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                    throw new NotImplementedException("Do we hit this2?");
                case ReferenceType.Indirect:
                    {
                        // Indirect references are followed exactly as in TryResolveSheet,
                        // recursing on the target reference.
                        var idElement = element.ResolveId(reference.ReferenceUniformId);
                        if (idElement is IHasIndirectReference indRefElement)
                        {
                            var newRef = indRefElement.IndirectReference;
                            if (newRef == null)
                            {
                                cell = null;
                                return false;
                            }
                            return element.TryResolveToCell(newRef, out cell);
                        }
                        else if (idElement is IReference)
                        {
                            throw new NotImplementedException("Do we hit this3?");
                        }
                        else if (idElement != null)
                        {
                            throw new NotImplementedException("Do we hit this?");
                        }
                        cell = null;
                        return false;
                    }
                case ReferenceType.MatrixCell:
                    {
                        var matrixCellRef = (IMatrixCellReference)reference;
                        var formKey = ActiveModelUniformIdExtensions.GetFormKey(matrixCellRef.ReferenceUniformId);
                        // If the element is itself the form named by the key, it is used directly
                        // and the formset is not searched; the range branch below always searches
                        // the formset.
                        var form = element is IForm frm && frm.Id == formKey ? frm : ((IFormProvider)element.Formset).Forms.GetItem(formKey);
                        if (form != null)
                        {
                            var sheetName = ActiveModelUniformIdExtensions.GetSheetName(matrixCellRef.ReferenceUniformId);
                            var sheet = ((ISheetProvider)form).Sheets.GetItem(sheetName);
                            if (sheet != null)
                            {
                                // A position with no stored cell in SpreadsheetCells gives null
                                // and so false, even though the form and sheet exist.
                                cell = sheet.SpreadsheetCells.GetItem(matrixCellRef.Position);
                                return cell != null;
                            }
                        }
                        break;
                    }
                case ReferenceType.MatrixRange:
                    {
                        var formset = element.Formset;
                        var matrixCellRef = (IMatrixRangeReference)reference;
                        var formKey = ActiveModelUniformIdExtensions.GetFormKey(matrixCellRef.ReferenceUniformId);
                        var sheetName = ActiveModelUniformIdExtensions.GetSheetName(matrixCellRef.ReferenceUniformId);
                        var form = ((IFormProvider)formset).Forms.GetItem(formKey);
                        if (form != null)
                        {
                            var sheet = ((ISheetProvider)form).Sheets.GetItem(sheetName);
                            if (sheet != null)
                            {
                                // Only a range covering one cell resolves, through Cell1; a range
                                // of several cells gives false even when its sheet exists.
                                if (matrixCellRef.Range.IsSingleCell)
                                {
                                    cell = sheet.SpreadsheetCells.GetItem(matrixCellRef.Range.Cell1);
                                }
                                else
                                {
                                    cell = null;
                                }
                                return cell != null;
                            }
                        }
                        break;
                    }
            }

            cell = null;
            return false;
        }
    }
}
