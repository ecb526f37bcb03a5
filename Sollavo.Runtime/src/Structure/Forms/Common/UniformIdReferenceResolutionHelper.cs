using System;
using System.IO;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public static class UniformIdReferenceResolutionHelper
    {
        /// <summary>
        /// Group 1 is the lazy leading name, group 2 an optional two-digit instance suffix after a
        /// double underscore, group 3 an optional extension; the dot before "vts" is unescaped, so
        /// any character matches there. Example: "ABC__02.vts" gives name "ABC" and instance "02".
        /// </summary>
        private static readonly Regex _tableNameRegex = new Regex(@"^(.*?)(?:__(\d\d))?(.vts)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase, Constants.RegexTimeout);

        private const string DefaultSheetName = "Sheet1";

        #region Cause to extract reference

        /// <summary>
        /// Splits a table name into a form key. Without a two-digit suffix the instance defaults to
        /// 1, so "ABC.vts" and "ABC__01.vts" give the same instance.
        /// </summary>
        public static FormKey TableNameToFormKey(string tableName)
        {
            Match match = _tableNameRegex.Match(tableName);

            string instCode = match.Groups[1].Value;
            string instanceString = match.Groups[2].Value;

            int instance = 1;

            if (instanceString.Length > 0)
            {
                // The regex admits exactly two digits here, so parsing cannot overflow and yields
                // 0 to 99.
                instance = Int32.Parse(instanceString);
            }

            // The template is cut from the file name separately from the regex groups; a suffix
            // that is not two digits, as in "ABC__x", stays in the instance code but is removed
            // from the template.
            var template = Path.GetFileNameWithoutExtension(tableName);
            // remove any dupe name suffix
            var dupeNameSuffix = template.LastIndexOf("__");
            // A double underscore at position 0 or 1 is kept, so a name like "__A" is not cut down
            // to an empty or one-character template.
            if (dupeNameSuffix > 1)
            {
                template = template.Remove(dupeNameSuffix);
            }

            return new FormKey(instCode, template, instance);
        }

        /// <summary>
        /// Creates a uniform id pointing to a specific cell mentioned in <paramref name="reference"/>.
        /// </summary>
        /// <param name="context">Context of source reference disclosure.</param>
        /// <param name="reference">String form of cell reference, like _AB&lt;CD..&gt; /&gt;.sheet:DL19.</param>
        /// <returns>The resolved uniform id representing the sheet and/or form where the refence points.</returns>
        public static IUniformId CreateReferenceToCell(INavigableByUniformId context, string reference)
        {
            // Extracting and parsing
            string refFormOrSheetName,
                   refFormName, extractedRef;
            MatrixReferenceParser.ParseRef(reference, out refFormOrSheetName, out refFormName, out extractedRef);

            MatrixRange matrixRange;
            bool absoluteX, absoluteY, absoluteX1, absoluteY1;

            bool validPosRef = MatrixReferenceParser.StringToRef(extractedRef, out matrixRange, out absoluteX, 
                                                                 out absoluteY, out absoluteX1, out absoluteY1, allowSingleCellRef: true);

            // Only single-cell ranges produce an id; ranges, unparsable references and other
            // targets all yield null.
            if (validPosRef && matrixRange.IsSingleCell)
            {
                var sheetId = ResolveToSheet(context, refFormOrSheetName, refFormName);
                var cellPos = matrixRange.Cell1;
                return sheetId?.CreateChildId(FormsetUniformIdAxis.MatrixCell, cellPos);
            }

            return null;
        }

        /// <summary>
        /// Builds an id for a name: an explicit sheet gives a local name, an explicit form instance
        /// a global name. Without either, a local name existing on the enclosing sheet wins over a
        /// global name on the enclosing form.
        /// </summary>
        public static IUniformId CreateNameId(INavigableByUniformId context, IUniformId sheetOrForm, string name)
        {
            if (sheetOrForm?.Segment.Axis == FormsetUniformIdAxis.Sheet)
                return sheetOrForm.CreateChildId(FormsetUniformIdAxis.LocalName, name);
            if (sheetOrForm?.Segment.Axis == FormsetUniformIdAxis.FormInstance)
                return sheetOrForm.CreateChildId(FormsetUniformIdAxis.GlobalName, name);
            // try to find a local name
            var sheetNavigator = context.GetParentNavigator(FormsetUniformIdAxis.Sheet);
            var localName = sheetNavigator?.GetChild(FormsetUniformIdAxis.LocalName, name);
            if (localName != null)
                return localName.UniformId;
            // fallback to global name in form
            var formNavigator = context.GetParentFormNavigator();
            if (formNavigator != null)
                return formNavigator.UniformId.CreateChildId(FormsetUniformIdAxis.GlobalName, name);
            // Null when neither an explicit target nor an enclosing form is found.
            return null;
        }

        /// <summary>
        /// Resolves and creates the uniform id to the sheet according to relative referencing principles.
        /// </summary>
        /// <param name="context">The navigator at the reference referral.</param>
        /// <param name="formOrSheetName">The indicated sheet or form name in relative referencing.</param>
        /// <param name="formName">The indicated form name in double parameter relative referencing or <c>null</c>, 
        /// if single parameter relative referencing is used.</param>
        /// <returns>The uniform id of resolved sheet, or of resolved form in single form relative referencing.</returns>
        public static IUniformId ResolveRelativeSheetAndForm(INavigableByUniformId context, string formOrSheetName, string formName)
        {
            // With one parameter the name is first tried as a sheet of the current form, then as a
            // form of the current formset.
            if (String.IsNullOrEmpty(formName))
            {
                if (String.IsNullOrEmpty(formOrSheetName))
                    return null; // cannot tell anything

                // attempt to find the local sheet corresponding to the sheet name provided in formOrSheetName
                var formNavigator = context.GetParentFormNavigator();
                // GetParentFormNavigator returns null outside a form; no sheet is then found and the
                // name is taken as a form.
                var sheetNavigator = formNavigator?.GetChild(FormsetUniformIdAxis.Sheet, formOrSheetName);
                if (sheetNavigator != null)
                {
                    // attempt to find a sheet in the current form with the same name
                    return FormsetUniformId.CurrentForm.CreateChildId(sheetNavigator.UniformId.Segment);
                }

                // single parameter case refers to a form of the current formset
                return FormsetUniformId.CurrentFormset
                    .CreateChildId(FormsetUniformIdAxis.FormInstance, TableNameToFormKey(formOrSheetName));
            }

            // no sheet given: refer to the form only
            if (String.IsNullOrEmpty(formOrSheetName))
                return FormsetUniformId.CurrentFormset
                    .CreateChildId(FormsetUniformIdAxis.FormInstance, TableNameToFormKey(formName));

            // attempt to find the formInstance in the Formset, and the sheet in the form instance
            return FormsetUniformId.CurrentFormset
                .CreateChildId(FormsetUniformIdAxis.FormInstance, TableNameToFormKey(formName))
                .CreateChildId(FormsetUniformIdAxis.Sheet, formOrSheetName);
        }

        #endregion

        #region Cause to reference resolution (compilation time)

        /// <summary>
        /// Returns the navigator to the closest parent sheet navigator.
        /// </summary>
        /// <param name="navigator">The starting navigator</param>
        /// <returns>The navigator at closes parent sheet uniform id.</returns>
        public static INavigableByUniformId GetParentSheetNavigator(this INavigableByUniformId navigator)
        {
            for (; navigator != null; navigator = navigator.ParentNavigator)
            {
                // Axis ids are compared by number, so these constants must stay in step with the
                // axis definitions.
                if (navigator.UniformId.Segment.Axis.AxisId == FormsetUniformIdAxis.SheetAxisId)
                {
                    return navigator;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the navigator to the closest parent form navigator.
        /// </summary>
        /// <param name="navigator">The starting navigator</param>
        /// <returns>The navigator at closes parent form uniform id.</returns>
        public static INavigableByUniformId GetParentFormNavigator(this INavigableByUniformId navigator)
        {
            for (; navigator != null; navigator = navigator.ParentNavigator)
            {
                switch (navigator.UniformId.Segment.Axis.AxisId)
                {
                    // Either of two axes counts as a form here; a walk that checked only one would
                    // skip the other kind of form.
                    case FormsetUniformIdAxis.FormAxisId:
                    case (int)FormsetDomainAxes.Master:
                        return navigator;
                    default:
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the navigator to the closest parent form set navigator.
        /// </summary>
        /// <param name="navigator">The starting navigator</param>
        /// <returns>The navigator at closes parent form set uniform id.</returns>
        public static INavigableByUniformId GetParentFormsetNavigator(this INavigableByUniformId navigator)
        {
            for (; navigator != null; navigator = navigator.ParentNavigator)
            {
                if (navigator.UniformId.Segment.Axis.AxisId == FormsetUniformIdAxis.FormsetAxisId)
                {
                    return navigator;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the identifier to the closest formset or relative formset parent identifier.
        /// </summary>
        /// <param name="id">The starting uniform id.</param>
        /// <returns>The navigator at closes parent form uniform id.</returns>
        public static IUniformId GetParentFormsetIdOrRelative(this IUniformId id)
        {
            for (; id != null; id = id.Parent)
            {
                switch (id.Segment.Axis.AxisId)
                {
                    // Both an absolute formset and a relative formset segment stop the walk.
                    case FormsetUniformIdAxis.FormsetAxisId:
                    case FormsetUniformIdAxis.FormsetOperatorAxisId:
                        return id;
                    default:
                        break;
                }
            }

            // When no formset ancestor exists, a current-formset id with no parent is returned
            // instead of null.
            return new UniformId(null, FormsetUniformIdAxis.CurrentFormset, null);
        }

        /// <summary>
        /// Resolves and creates the uniform id to the sheet according to relative referencing principles.
        /// </summary>
        /// <param name="context">The navigator at the reference referral.</param>
        /// <param name="formOrSheet">First parameter: the indicated form or sheet name in relative referencing.</param>
        /// <param name="form">Second parameter: the indicated form name in two parameter relative referencing.</param>
        /// <returns>The uniform id of resolved sheet.</returns>
        public static IUniformId ResolveRelativeSheet(INavigableByUniformId context, string formOrSheet, string form)
        {
            // Unlike ResolveRelativeSheetAndForm, an unknown single name resolves to the default
            // sheet of a form of that name, so the result is always a sheet id.
            if (String.IsNullOrEmpty(form))
            {
                // single parameter case: we can say some things about the sheet

                // attempt to find same named sheet in the current form
                if (String.IsNullOrEmpty(formOrSheet)) // default sheet in current form
                    return FormsetUniformId.CurrentSheet;
                var formNavigator = context.GetParentFormNavigator();
                var sheetNavigator = formNavigator.GetChild(FormsetUniformIdAxis.Sheet, formOrSheet);
                if (sheetNavigator != null)
                {
                    // attempt to find a sheet in the current form with the same name
                    return FormsetUniformId.CurrentForm.CreateChildId(sheetNavigator.UniformId.Segment);
                }
                // cannot find: attempt to find the indicated form of the current formset
                return FormsetUniformId.CurrentFormset
                    .CreateChildId(FormsetUniformIdAxis.FormInstance, TableNameToFormKey(formOrSheet))
                    .CreateChildId(FormsetUniformIdAxis.Sheet, DefaultSheetName);
            }

            // two parameter case: we cannot say anything about the sheet
            return FormsetUniformId.CurrentFormset
                .CreateChildId(FormsetUniformIdAxis.FormInstance, TableNameToFormKey(form))
                .CreateChildId(FormsetUniformIdAxis.Sheet, formOrSheet);
        }

        /// <summary>
        /// Resolves the sheet holding a cell. With no names, the enclosing sheet is used, or null
        /// outside a sheet. With only a sheet name that is not found, the current form's default
        /// sheet is used, not another form.
        /// </summary>
        public static IUniformId ResolveToSheet(INavigableByUniformId context, string formOrSheet, string form)
        {
            // cell reference resolution!
            if (String.IsNullOrEmpty(form))
            {
                if (String.IsNullOrEmpty(formOrSheet))
                {
                    var parentSheetNavigator = context.GetParentSheetNavigator();
                    if (parentSheetNavigator == null) return null;
                    return parentSheetNavigator.UniformId;
                }
                else
                {
                    // attempt to find the sheet with the specified name in the current form
                    var formNavigator = context.GetParentFormNavigator();
                    var sheetInOwnerForm = formNavigator.GetChild(FormsetUniformIdAxis.Sheet, formOrSheet);
                    if (sheetInOwnerForm != null) return sheetInOwnerForm.UniformId;
                    return formNavigator.UniformId.CreateChildId(FormsetUniformIdAxis.Sheet, DefaultSheetName);
                }
            }
            else
            {
                // referenced another form
                FormKey formKey = TableNameToFormKey(form);

                var formsetNavigator = context.GetParentFormsetNavigator();
                // When the form is already loaded in the formset, a navigable form is asked for
                // the existing sheet first; otherwise an id is built from the names alone.
                var referencedForm = formsetNavigator.GetChild(FormsetUniformIdAxis.FormInstance, formKey);
                if (referencedForm != null)
                {
                    var navigator = referencedForm as INavigableByUniformId;
                    if (navigator != null)
                        return navigator.GetChild(FormsetUniformIdAxis.Sheet, formOrSheet)?.UniformId ?? 
                            navigator.UniformId.CreateChildId(FormsetUniformIdAxis.Sheet, formOrSheet);
                    else
                        return referencedForm.UniformId.CreateChildId(FormsetUniformIdAxis.Sheet, formOrSheet);
                }
                else
                {
                    // The form is not loaded, so the id is built from the form key even though
                    // nothing exists yet to navigate to.
                    return formsetNavigator.UniformId
                        .CreateChildId(FormsetUniformIdAxis.FormInstance, formKey)
                        .CreateChildId(FormsetUniformIdAxis.Sheet, formOrSheet);
                }
            }
        }

        /// <summary>
        /// Differs from ResolveToSheet: an unknown single name is taken as a form whose default
        /// sheet is meant, and an empty sheet name with a form name falls back to the default
        /// sheet.
        /// </summary>
        public static IUniformId ResolveToSheet2(INavigableByUniformId context, string formOrSheet, string form)
        {
            if (String.IsNullOrEmpty(form))
            {
                if (String.IsNullOrEmpty(formOrSheet))
                {
                    return context.GetParentNavigator(FormsetUniformIdAxis.Sheet).UniformId;
                }
                else
                {
                    var formNavigator = context.GetParentFormNavigator();
                    var sheetInOwnerForm = formNavigator.GetChild(FormsetUniformIdAxis.Sheet, formOrSheet);
                    if (sheetInOwnerForm != null) return sheetInOwnerForm.UniformId;
                    return context.GetParentNavigator(FormsetUniformIdAxis.Formset).UniformId
                        .CreateChildId(FormsetUniformIdAxis.FormInstance, TableNameToFormKey(formOrSheet))
                        .CreateChildId(FormsetUniformIdAxis.Sheet, DefaultSheetName);
                }
            }
            else
            {
                var formsetNavigator = context.GetParentNavigator(FormsetUniformIdAxis.Formset);
                var formKey = TableNameToFormKey(form);
                var referencedFormUniformId = formsetNavigator.UniformId
                    .CreateChildId(FormsetUniformIdAxis.FormInstance, formKey);
                if (referencedFormUniformId != null)
                {
                    return referencedFormUniformId.CreateChildId(FormsetUniformIdAxis.Sheet,
                        String.IsNullOrEmpty(formOrSheet) ? DefaultSheetName : formOrSheet);
                }
            }

            return null;
        }

        #endregion

        #region Actives

        public static IMatrixCellReference GetMatrixCellReference(IReference reference)
        {
            // A reference typed as a matrix cell that does not implement the interface still
            // yields null through the cast.
            if (reference.ReferenceType != ReferenceType.MatrixCell) return null;
            return reference as IMatrixCellReference;
        }

        /// <summary>
        /// Follows one level of indirection only; each missing step yields null rather than
        /// throwing.
        /// </summary>
        public static IMatrixCellReference GetIndrectMatrixCellReference(IReference reference)
        {
            if (reference == null) return null;
            if (reference.ReferenceType != ReferenceType.Indirect) return null;
            var indirectReference = reference as IHasIndirectReference;
            if (indirectReference == null) return null;
            if (indirectReference.IndirectReference == null) return null;
            if (indirectReference.IndirectReference.ReferenceType != ReferenceType.MatrixCell) return null;
            return indirectReference.IndirectReference as IMatrixCellReference;
        }

        #endregion
    }
}
