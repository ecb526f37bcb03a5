using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Taxes.Structure.Forms.Masters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IO = System.IO;

namespace Sollavo.Infrastructure.Taxes
{
    /// <summary>
    /// This class contains tax specific extension methods for the <see cref="IForm"/> interface.
    /// </summary>
    public static class IFormExtensions
    {
        /// <summary>
        /// Returns whether this form has a cell with the specified name
        /// </summary>
        public static bool HasNamedCell(this IForm form, string name)
        {
            return form.GetCellByName(name) != null;
        }

        /// <summary>
        /// Returns whether this form currently can or could be duplicated, as per the current content of the form's FormDup cell.
        /// This applies to duplicating data and to adding new forms (of the same type).
        /// </summary>
        /// <remarks>If the form's FormDup cell is empty or not set yet, we cannot validate the rule and hence indicate
        /// that we could allow duplicates</remarks>
        public static bool CanDuplicate(this IForm currentForm, bool checkForReplace = false)
        {
            // A missing, null, empty or unset FormDup counts as allowed here, unlike in the
            // detailed result.
            var reason = currentForm.CanDuplicateDetailed(checkForReplace);
            return reason == DuplicateRejectedReason.None
                   || reason == DuplicateRejectedReason.FormDupMissingOrUnset;
        }

        /// <summary>
        /// Returns whether this form currently can or could be duplicated, as per the current content of the form's FormDup cell.
        /// This applies to duplicating data and to adding new forms (of the same type).
        /// </summary>
        /// <remarks>If the form's FormDup cell is empty or not set yet, we cannot validate the rule and hence indicate
        /// that we could allow duplicates</remarks>
        /// <remarks>This is more detailed than <see cref="CanDuplicate(IForm, bool)"/>, as it specifies the reason why we can't duplicate,
        /// which might be an exception from the exception handling subsystem in some cases, in the sense that we are allowed to duplicate anyway.
        /// Treat with due care, when applying these "detailed" modes.</remarks>
        public static DuplicateRejectedReason CanDuplicateDetailed(this IForm currentForm, bool checkForReplace = false)
        {
            // The signature-form rejection applies only when duplicating. The replace check skips
            // it.
            if (!checkForReplace && currentForm.IsSignatureForm())
            {
                return DuplicateRejectedReason.SignatureForm;
            }

            ICell formDupCell = currentForm.GetCellByName("FormDup");
            if (formDupCell == null)
            {
                return DuplicateRejectedReason.FormDupMissingOrUnset;
            }
            RuntimeValue formDupValue = formDupCell.Value;
            if (formDupValue == null)
            {
                return DuplicateRejectedReason.FormDupMissingOrUnset;
            }
            if (formDupValue.IsEmpty
                || formDupValue.IsUnset)
            {
                return DuplicateRejectedReason.FormDupMissingOrUnset;
            }
            if (formDupValue.IsBool)
            {
                if (!formDupValue.AsBool)
                {
                    return DuplicateRejectedReason.NoDuplicatesAllowed;
                }
                return DuplicateRejectedReason.None;
            }
            // FormDup 0 and 1 both mean no duplicates. From 2 upward it caps the number of forms
            // sharing this MasterName, the current one included. With FormDup 3 and three such
            // forms, the result is LimitReached. A negative value always gives LimitReached, since
            // a count is never below it.
            if (formDupValue.IsDouble || formDupValue.IsInt32)
            {
                // formdup cannot have value null, we verified this as we arrive here.
                int formDupValueNumber = formDupValue.AsInt32;
                if (formDupValueNumber >= 0 && formDupValueNumber <= 1)
                {
                    return DuplicateRejectedReason.NoDuplicatesAllowed;
                }
                if (currentForm.Formset.Forms.Count(f => f.MasterName == currentForm.MasterName) >= formDupValueNumber)
                {
                    return DuplicateRejectedReason.LimitReached;
                }
                return DuplicateRejectedReason.None;
            }
            // Invalid/unknown value type for FormDup. Allow duplication.
            return DuplicateRejectedReason.None;
        }

        /// <summary>
        /// Returns whether a form currently can be replaced with which is determined by the master
        /// </summary>
        public static bool CanReplaceForm(this IForm form, IFormPropertyResolver<Sollavo.Taxes.Structure.Forms.Masters.TaxFormDescriptor> formPropertyResolver)
        {
            // A master with no replacement form cannot be replaced.
            var replacementForm = formPropertyResolver.ResolveReplacementForm(form.MasterId);
            if (replacementForm == null)
            {
                return false;
            }
            var formType = replacementForm.Mastername;
            // An existing form of the replacement type decides through its own FormDup, with the
            // signature rule skipped. If no such form exists yet, replacement is allowed, unless
            // the Mastername is empty.
            var existingReplacementForm = form.Formset.GetForm(formType + ".VTS");
            return !String.IsNullOrEmpty(formType) && (existingReplacementForm == null || existingReplacementForm.CanDuplicate(true));
        }

        /// <summary>
        /// Returns the display name of the new form, that is to replace this one
        /// </summary>
        public static string GetReplacementFormDisplayName(this IForm form, IFormPropertyResolver<Sollavo.Taxes.Structure.Forms.Masters.TaxFormDescriptor> formPropertyResolver)
        {
            string formType = formPropertyResolver.ResolveReplacementForm(form.MasterId).Name;
            // When the replacement has an empty Name, the generic title "Form" is used.
            return !String.IsNullOrEmpty(formType) ? formPropertyResolver.ResolveDisplayName(FormMasterId.Create(0, formType)) : "Form";
        }

        /// <summary>
        /// Whether or not the form is a signature form for the formset (TAXFORM.VTS)
        /// </summary>
        public static bool IsSignatureForm(this IForm currentForm)
        {
            // Exact, case-sensitive match that includes the leading "$".
            return currentForm.TableName == "$TAXFORM.VTS";
        }

        /// <summary>
        /// Whether or not the form can be configured with a new name
        /// </summary>
        public static bool CanRename(this IForm form)
        {
            return !form.IsSignatureForm();
        }

        /// <summary>
        /// Returns the current display name of the form, including an optional nickname (if applies)
        /// </summary>
        public static string GetDisplayName(this IForm currentForm, IFormPropertyResolver<Sollavo.Taxes.Structure.Forms.Masters.TaxFormDescriptor> propertyResolver)
        {
            string taxFormTitle = propertyResolver.ResolveDisplayName(currentForm.MasterId);
            string nickName = currentForm.GetNickName();
            return FormTabNameConverter.Convert(taxFormTitle, nickName);
        }

        /// <summary>
        /// Returns whether the form has a detail or not
        /// </summary>
        public static bool IsDetailBased(this IForm form)
        {
            // Either detail cell is enough.
            return (form.GetCellByName("RowInputIn") ?? form.GetCellByName("ColInputIn")) != null;
        }

        /// <summary>
        /// Returns whehter the form has a row or col type detail, or null if form doesn't have any
        /// </summary>
        public static bool? IsDetailRowBased(this IForm form)
        {
            // RowInputIn is checked first, so a form with both cells counts as row-based.
            if (form.GetCellByName("RowInputIn") != null)
            {
                return true;
            }
            if (form.GetCellByName("ColInputIn") != null)
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Gets the number of used form records in a form.
        /// </summary>
        /// <returns>Zero, if form has no detail, and no used records</returns>
        public static int TotalUsedRecordCount(this IForm form)
        {
            string cellName;
            // A form without a detail returns 0 without reading any count cell.
            switch (form.IsDetailRowBased())
            {
                case true:
                    cellName = "RowCount";
                    break;
                case false:
                    cellName = "ColCount";
                    break;
                default:
                    return 0;
            }
            ICell countCell = form.GetCellByName(cellName);
            // The count cell must hold a double, or this throws InvalidOperationException.
            if (!countCell.Value.IsDouble)
            {
                throw new InvalidOperationException($"Sollavo.Taxes.Extensibility.FormExtensions.TotalUsedRecordCount invalid content in cell {cellName}, form {form.TableName}. Expected numeric value but got {countCell.Value.AsDouble}");
            }
            // A count that cannot be read as an int becomes 0.
            return countCell.ValueAsInt().GetValueOrDefault();
        }

        /// <summary>
        /// Sets the current display record (and index record cell if found)
        /// </summary>
        /// <param name="form">Receiving form</param>
        /// <param name="newRecord">First, and usually, zero-based detail record index to display</param>
        public static void SetCurrentRecord(this IForm form, int newRecord)
        {
            // Cells missing from the form are skipped. Each cell is written only when it differs
            // from newRecord, so an unchanged record makes no assignment.
            List<string> cellNames = new List<string> { "DisplayNum", "IndexNum" };

            foreach (var name in cellNames)
            {
                ICell cell = form.GetCellByName(name);
                if (cell != null && cell.ValueAsInt() != newRecord)
                {
                    cell.Value = newRecord;
                }
            }
        }

        /// <summary>
        /// Returns whether a form's detail content actually ends at the index specified
        /// </summary>
        public static bool IsLastDetailRecord(this IForm form, int record)
        {
            // Only column-based details are evaluated here. Row-based forms throw
            // NotSupportedException, and forms without a detail throw InvalidOperationException.
            var moreCell = form.GetCellByName("TempMore");
            switch (form.IsDetailRowBased())
            {
                case false:
                    var indexRangeCell = form.GetCellByName("IndexRange");
                    // The detail length is the column distance from IndexRange to TempMore. With
                    // TempMore at column 10 and IndexRange at column 4, every record from 6 up
                    // counts as last.
                    return moreCell.Col - indexRangeCell.Col <= record;
                case true:
                    var indexStartCell = form.GetCellByName("IndexStart");
                    throw new NotSupportedException("Chop!");
                default:
                    throw new InvalidOperationException("Form doesn't have a detail");
            }
        }

        /// <summary>
        /// Gets the current nickname of the form
        /// </summary>
        public static string GetNickName(this IForm form, bool initialCheck = false)
        {
            // A set Nickname in the metadata always wins. With initialCheck true, only the
            // metadata is read: the result may be null and nothing is written. Otherwise the
            // fallbacks below run and their result is persisted, which may call Formset.Update.
            string nickName = null;
            // Retrieve any previous nickname value in form (we don't want to clean this)
            if (form.Metadata.HasValue(StandardRuntimeMetadata.Nickname) && form.Metadata[StandardRuntimeMetadata.Nickname].IsSet)
            {
                nickName = form.Metadata[StandardRuntimeMetadata.Nickname].AsString;
            }
            else if (!initialCheck)
            {
                // Check if form contains a nickname (MasterNam var not included here)
                ICell nickNameCell = form.GetCellByName("ShortActName");
                if (nickNameCell != null)
                {
                    nickName = nickNameCell.Value.AsString;
                }

                // If nickname was blank see if we're able to generate a new nickname using any trailing digits found in the table name
                if(string.IsNullOrEmpty(nickName)) 
                { 
                    // "$W2__03.VTS" becomes "$W2__03" and then nickname "03". Only exactly two
                    // trailing digits after "__" match.
                    string tableName = IO.Path.GetFileNameWithoutExtension(form.TableName);
                    Regex tableNameNickname = new Regex(@"__(?<nick>\d{2})$", RegexOptions.None, Core.Constants.RegexTimeout);
                    Group group = tableNameNickname.Match(tableName).Groups["nick"];
                    // No match gives an empty string, not null, and that empty string is what gets
                    // persisted.
                    nickName = group.Success ? group.ToString() : "";
                }

                // Set only if changed
                UpdateNickNamePersistedValues(form, nickName);
            }

            return nickName;
        }

        /// <summary>
        /// Updates the nickname of a form to the passed string
        /// </summary>
        public static void SetNickname(this IForm form, string newName)
        {
            // Retrieve current nickname  
            string currentNickName = form.GetNickName(true);

            // Only perform operations if nickname is different from current value
            if (newName != currentNickName)
            {
                // ShortActName is written only when it differs, and only if the form has that
                // cell.
                ICell nickNameCell = form.GetCellByName("ShortActName");
                if (nickNameCell != null)
                {
                    if (nickNameCell.Value.AsString != newName)
                    {
                        nickNameCell.SetValueToString(newName);
                    }
                }

                // Metadata, the NickName variable and the TabName variable are kept in step
                // through one path.
                UpdateNickNamePersistedValues(form, newName);
            }
        }

        private static void UpdateNickNamePersistedValues(IForm form, string newName)
        {
            // Collects changes so Formset.Update runs at most once, and only when something
            // changed.
            bool formNeedsUpdate = false;
            // Update runtime metadata with new name
            if (!form.Metadata.HasValue(StandardRuntimeMetadata.Nickname)
                || (form.Metadata[StandardRuntimeMetadata.Nickname].AsString != newName))
            {
                // The metadata and the NickName variable are written together, only when the
                // metadata is missing or differs.
                form.Metadata[StandardRuntimeMetadata.Nickname] = newName;
                form.VarSet.SetVariable("NickName", newName);
                formNeedsUpdate = true;
            }

            // Update tab name variable part
            if (form.VarSet.HasVariable("TabName"))
            {
                // Parse name to ensure there's only one ":" char to add.
                // Otherwise we might end up with something like "VarFormName:Nick1:Nick2" on later updates
                FormTabNameConverter.ConvertBack(form.VarSet.GetVariable("TabName").AsString, out string displayName, out string _);

                // "W-2:Old" with newName "New" becomes "W-2:New". With an empty newName it becomes
                // "W-2".
                string newTabName = FormTabNameConverter.Convert(displayName, newName);
                if (form.VarSet.GetVariable("TabName").AsString != newTabName)
                {
                    form.VarSet.SetVariable("TabName", newTabName);
                    formNeedsUpdate = true;
                }
            }
            // Update formset to persist changes (if any)
            if (formNeedsUpdate)
            {
                form.Formset.Update();
            }
        }

        /// <summary>
        /// Returns an observable for nickname changes if the form has the "ShortActName" cell
        /// </summary>
        public static IObservable<ICell> GetObservableNickname(this IForm form)
        {
            // Returns null rather than an empty observable, so callers must check for null.
            if (!form.HasNamedCell("ShortActName"))
            {
                return null;
            }
            return form.ObserveCellValue("ShortActName");
        }
    }
}
