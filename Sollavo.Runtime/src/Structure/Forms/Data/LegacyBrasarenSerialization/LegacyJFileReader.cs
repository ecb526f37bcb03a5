namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Sollavo.Core;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using Sollavo.Runtime.Calculation.Values.Tables;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Core.Matrix;

    /// <summary>
    /// A class that reads and converts JFiles (BRASAREN files) into formset data.
    /// </summary>
    public class LegacyJFileReader : MelrilixConvertInterop
    {
        /// <summary>
        /// Converts JFile into a Standard XML BrasarenFile.
        /// </summary>
        /// <param name="source">JFile to convert.</param>
        /// <param name="map">Map file that contains the conversion definitions.</param>
        /// <param name="dest">Destination BrasarenFile</param>
        public void ToLegacyBrasarenReturn(FileInfo source, FileInfo map, FileInfo dest)
        {
            // Conversion goes through a native library that only loads into a 32-bit process, so a
            // 64-bit host fails here before any handle is allocated.
            if (ProcessEx.Is64BitProcess())
            {
                throw new System.BadImageFormatException("The Host Application must run in a 32-bit process space to access LegacyJFileReader functionality");
            }
            // The integer arguments select the input and output formats for each step; the handle
            // returned by one step is the input of the next.
            int sourceData = LoadFile(source.FullName, null, 1, 1);
            int destData = ConvertData(sourceData, map.FullName, 1, 4);
            SaveFile(destData, dest.FullName, 4, 4);

            // Both handles are released only on the success path; an exception from ConvertData or
            // SaveFile leaves them allocated.
            ReleaseData(sourceData);
            ReleaseData(destData);
        }

        /// <summary>
        /// Converts JFile into a Standard XML BrasarenFile.
        /// </summary>
        /// <param name="source">JFile to convert.</param>
        /// <param name="map">Map file that contains the conversion definitions.</param>
        /// <param name="dest">Destination BrasarenFile</param>
        public void ToLegacyBrasarenReturn(FileInfo source, FileInfo map, Stream dest)
        {
            if (ProcessEx.Is64BitProcess())
            {
                throw new System.BadImageFormatException("The Host Application must run in a 32-bit process space to access LegacyJFileReader functionality");
            }
            int sourceData = LoadFile(source.FullName, null, 1, 1);
            int destData = ConvertData(sourceData, map.FullName, 1, 4);
            SaveStream(destData, new StreamAdapter(dest), 4, 4);

            ReleaseData(sourceData);
            ReleaseData(destData);
        }

        /// <summary>
        /// Converts a JFile into Standard XML BrasarenFile (unsupported method)
        /// </summary>
        /// <remarks>
        /// This method will throw an InvalidOperationException if called. 
        /// </remarks>
        public void ToLegacyBrasarenReturn(Stream source, FileInfo map, Stream dest)
        {
            // Stream input is rejected outright; callers must pass the source as a file on disk.
            throw new System.InvalidOperationException("MELRILIXConvert operations not supported properly");
        }

        /// <summary>
        /// Converts JFile into formset data.
        /// </summary>
        /// <param name="source">JFile to convert.</param>
        /// <param name="map">Map file that contains the conversion definitions.</param>
        public IFormsetData ConvertJFile(FileInfo source, FileInfo map)
        {
            using (MemoryStream intermediateStream = new MemoryStream())
            {
                // The converted file is written into memory and read back from the same stream, so
                // no temporary file is created.
                ToLegacyBrasarenReturn(source, map, intermediateStream);
                return ToSparseFormsetData(intermediateStream, false);
            }
        }

        /// <summary>
        /// Merges the specified JFile into the host formset using the map file.
        /// </summary>
        /// <param name="formset">The host formset to merge the JFile into.</param>
        /// <param name="source">The JFile to merge into the formset.</param>
        /// <param name="mapJFile">The legacy Map file to use during the JFile conversion.</param>
        /// <param name="mapActivities">The map containing the JFile activities converted to their legacy bitmasks.</param>
        public void MergeJFile(IFormset formset, FileInfo source, FileInfo mapJFile, IActivityMap mapActivities)
        {
            // Conversion and merge are two separate steps, so already converted data can also be
            // merged directly through the other overload.
            IFormsetData sparseData = ConvertJFile(source, mapJFile);
            MergeJFile(formset, sparseData, mapActivities);
        }

        /// <summary>
        /// Merges the formset data into the host formset
        /// </summary>
        /// <param name="formset">The host formset to merge the JFile into.</param>
        /// <param name="data">The formset data to merge into the formset.</param>
        /// <param name="mapActivities">The legacy Map file to use during overridden calculations.</param>
        public void MergeJFile(IFormset formset, IFormsetData data, IActivityMap mapActivities)
        {
            // Both rollover passes are keyed by these forms; data for any other form skips
            // remapping and is only applied at the end.
            FormKey f1040Key = FormKey.Create("1040_E1", 1); // Form1040/E1/Base, filing status 1    
            FormKey f8825Key = FormKey.Create("8825", 1); // Form8825

            // Populate any forms needed prior to applying the data (and their generated relationships).
            IActivityMap activityMap = this.AddMissingForms(formset, data, mapActivities);

            // -- Handle Form 1040_E1 Rollovers

            // Remap the array identifiers from incoming formset dataset, so that we can properly update references
            Dictionary<int, int> idMap = this.RemapPropertyIds(data, formset, f1040Key, activityMap);
            // A null map means the form, its property table or its id column is absent on one
            // side, and every rollover step for that form is skipped.
            if (idMap != null)
            {
                // Old arrays must be renamed and their ids translated before joining, because
                // JoinRolloverArrays looks up the new "Rollover" names.
                TransitionToRolloverArray(data, f1040Key, "arrOtherIncomeData", idMap);
                TransitionToRolloverArray(data, f1040Key, "arrDBVehicleInfo", idMap);
                TransitionToRolloverArray(data, f1040Key, "arrDBTravelExp", idMap);
                TransitionToRolloverArray(data, f1040Key, "arrDBMealEnterExp", idMap);
                TransitionToRolloverArray(data, f1040Key, "arrDBOtherExp", idMap);

                // Only the ids that incoming properties now carry are passed on, so existing
                // rollover rows tied to those properties can be appended.
                List<int> newIds = idMap.Values.ToList();
                // Merge the Rollover arrays
                JoinRolloverArrays(data, formset, f1040Key, "arrOtherIncomeDataRollover", activityMap, newIds);
                JoinRolloverArrays(data, formset, f1040Key, "arrDBVehicleInfoRollover", activityMap, newIds);
                JoinRolloverArrays(data, formset, f1040Key, "arrDBTravelExpRollover", activityMap, newIds);
                JoinRolloverArrays(data, formset, f1040Key, "arrDBMealEnterExpRollover", activityMap, newIds);
                JoinRolloverArrays(data, formset, f1040Key, "arrDBOtherExpRollover", activityMap, newIds);

                // Recreate the ExpenseCalculationSettings user entry form input arrays
                JoinUserEntryArray(data, formset, f1040Key, activityMap, 
                    "arrAVROtherIncomePayerName", 
                    "arrAVROtherIncomePayments",
                    "arrAVRTravelText", 
                    "arrAVRTravelAmount", 
                    "arrAVRTravelAmountIndirect",
                    "arrAVRMealEnterText", 
                    "arrAVRMealEnterAmount", 
                    "arrAVRMealEnterAmountIndirect",
                    "arrAVROtherExpText", 
                    "arrAVROtherExpAmnt", 
                    "arrAVROtherExpAmntIndirect");
            }


            // -- Handle Form 8825 Rollovers

            // Remap the array identifiers from incoming formset dataset, so that we can properly update references
            idMap = this.RemapPropertyIds(data, formset, f8825Key, activityMap);
            if (idMap != null)
            {
                // For 8825 the travel and other expense arrays take new names that differ from the
                // default "Rollover" suffix, while meals keep it.
                TransitionToRolloverArray(data, f8825Key, "arrDBTravelExp", "arrAutoExpRollover", idMap);
                TransitionToRolloverArray(data, f8825Key, "arrMealExp", idMap);
                TransitionToRolloverArray(data, f8825Key, "arrDBOtherExp", "arrOtherExpRollover", idMap);

                List<int> newIds = idMap.Values.ToList();
                // Merge the Rollover arrays
                JoinRolloverArrays(data, formset, f8825Key, "arrAutoExpRollover", activityMap, newIds);
                JoinRolloverArrays(data, formset, f8825Key, "arrMealExpRollover", activityMap, newIds);
                JoinRolloverArrays(data, formset, f8825Key, "arrOtherExpRollover", activityMap, newIds);

                // Recreate the ExpenseCalculationSettings user entry form input arrays
                JoinUserEntryArray(data, formset, f8825Key, activityMap,
                    "arrAVRTravelText",
                    "arrAVRTravelAmount",
                    "arrAVRMealEnterText",
                    "arrAVRMealEnterAmount",
                    "arrAVROthExpText",
                    "arrAVROthExpAmnt");
            }


            // Finally, overlay the sparse data onto the formset.
            FormsetDataApplier.ApplyFormsetData(formset, data, activityMap, DataApplyFlags.None);

            // Recalculation runs once after all the data is applied, instead of after each array.
            formset.Update(false);
        }

        /// <summary>
        /// Merges the specified JFile into the host formset using the default map.
        /// </summary>
        /// <param name="formset">The host formset to merge the JFile into.</param>
        /// <param name="source">The JFile to merge into the formset.</param>
        /// <param name="mapJFile">The legacy Map file to use during the JFile conversion.</param>
        public void MergeJFile(IFormset formset, FileInfo source, FileInfo mapJFile)
        {
            // The default activity map is used when the caller supplies none.
            MergeJFile(formset, source, mapJFile, DefaultActivityMap.Default);
        }

        /// <summary>
        /// Adds any forms that are missing from the formset.
        /// </summary>
        private IActivityMap AddMissingForms(IFormset formset, IFormsetData sparseData, IActivityMap map)
        {
            // Records each sparse form id with the key it ends up under in the formset, so the
            // returned map sends its data to the right form.
            List<KeyValuePair<FormKey, FormKey>> mappedKeys = new List<KeyValuePair<FormKey, FormKey>>();
            // Forms are added inside one batch so their generated relationships are built together
            // rather than form by form.
            using (formset.BatchUpdate())
            {
                foreach (IFormData form in sparseData.Forms.Items)
                {
                    FormKey mappedKey = map.MapForm(form.Id);

                    // If the ActivityMap returns no form, we want to revert back to the key used in the sparse dataset.
                    FormMasterId masterId = null;
                    // With no mapping, a form is created from the sparse data's own master name;
                    // with a mapping, a form is added only if the mapped key is not already
                    // present.
                    if (mappedKey == FormKey.Null)
                    {
                        // Add the inbound form key
                        masterId = FormMasterId.Create(2023, form.MasterId.Name);
                    } 
                    else
                    {
                        // Ensure the formset contains the mapped form, and if not, add the mapped form
                        if (formset.FindForm(
                            f => mappedKey == f.FormKey
                            ) == null)
                        {
                            // The master id is always created with the fixed year 2023, whatever
                            // year the source data carries.
                            masterId = FormMasterId.Create(2023, mappedKey.Name);
                        }
                    }

                    // Append the form if we've changed the master ID
                    if (masterId != null)
                    {
                        IForm addedForm = formset.AddForm(masterId);
                        // If AddForm returns null, the sparse form is mapped to FormKey.Null
                        // instead of being dropped from the list.
                        mappedKeys.Add(KeyValuePair.Create(form.Id, addedForm != null ? addedForm.FormKey : FormKey.Null));
                    }
                    else
                    {
                        mappedKeys.Add(KeyValuePair.Create(form.Id, mappedKey));
                    }
                }
            }
            // The caller continues with the returned map, not the one passed in.
            return CasActivityMap.RemapForms(map, mappedKeys);
        }

        /// <summary>
        /// Once a Form has been inserted into the Formset that has a ProperyTable, that Form will have additional 
        /// relationships that automatically insert additional columns into existing rows, specifically setting the 
        /// 'UniqueID' or 'RelatedUniqueID' column. This function will make a best effort to remap the automatically 
        /// generated identifiers with the identifiers from the sparse dataset, so that the data can be applied 
        /// successfully.
        /// </summary>
        /// <param name="data">The data to remap (the sparse data to apply to the formset).</param>
        /// <param name="formset">The host formset that will utilize the sparse data.</param>
        /// <param name="formKey">The Form identifier that is affected.</param>
        /// <param name="activityMap">The map that is to be updated to remember what has been changed.</param>
        public Dictionary<int, int> RemapPropertyIds(IFormsetData data, IFormset formset, FormKey formKey, IActivityMap activityMap)
        {
            // Get the Form from the sparse data - exit if the Form doesn't have a PropertyTable
            IFormData formData = data.Forms.GetItem(formKey);
            if (formData == null)
            {
                return null;
            }

            INamedCellData<IFormData, FormKey> arrDBProp = formData.Cells.GetItem("arrDBProp");
            if (arrDBProp == null)
            {
                return null;
            }

            // The sparse column is "arrUniqueId" and the formset column is "arrUniqueID"; the case
            // differs between the two lookups.
            ICellDataArray propertyField = arrDBProp.CalculatedValue.ActualValue<ICellDataArray>();

            int idColumn = propertyField.FindColumn("arrUniqueId");

            // Get the Form from the destination formset - exit if the Form doesn't have a PropertyTable
            IForm formInSet = formset.FindForm(f => f.FormKey == formKey);
            if (formInSet == null)
            {
                return null;
            }

            ICell cell = formInSet.GetCellByName("arrDBProp");
            if (cell == null)
            {
                return null;
            }

            ITable table = cell.Value.AsTable;
            int idColumnSet = table.FindColumn( "arrUniqueID");
            // A column index of 0 means the column was not found, since columns are numbered from
            // 1.
            if (idColumnSet == 0)
            {
                return null;
            }

            var arrayMap = activityMap.GetPropertyMapForArray(formKey, "arrDBProp");
            // Update each row that is in the sparse dataset + create mappings for rows that do not exist 
            var existingIds = table.SelectColumn(idColumnSet).Select(r => r.AsInt32);
            // New ids continue past the highest existing one, e.g. existing ids 3, 7 and 9 give
            // 10, 11 and so on, so an appended property never reuses an id.
            int startNewId = existingIds.Any() ? existingIds.Max() + 1 : 1;
            // Appended rows are placed after the existing rows: with 3 rows in the table, the
            // first new one maps to row 4.
            int startOrdinal = existingIds.Count() + 1;

            Dictionary<int, int> idMap = new Dictionary<int, int>();
            for (int rowIdx = 1; rowIdx <= propertyField.NumRows; rowIdx++)
            {
                int propertyRow = arrayMap[rowIdx];
                int newId;
                // A mapped row outside 1..NumRows means the property has no match in the formset
                // and is appended as a new row.
                if ((propertyRow < 1) || (propertyRow > table.NumRows))
                {
                    // Duplicate for Appends...
                    activityMap.RegisterArrayMapping(formKey, "arrDBProp", rowIdx, (startOrdinal++));
                    newId = startNewId++;
                    // Register id as new
                }
                else
                {
                    // A matched property takes over the id already stored in the formset row, so
                    // rollover rows keyed to it stay linked.
                    newId = table.GetElement(propertyRow, idColumnSet).Value.AsInt32;
                }

                ICellData idItem = propertyField.GetItem(new MatrixPos(rowIdx, idColumn));
                // The key is the old sparse id, read before it is overwritten on the next line;
                // two rows with the same old id keep only the last mapping.
                idMap[idItem.Value.AsInt32] = newId;
                idItem.Value = (Variant)newId;
            }

            return idMap;
        }

        /// <summary>
        /// Utilized to convert the traditional rollover Array into the new schema.
        /// </summary>
        public void TransitionToRolloverArray(IFormsetData data, FormKey formKey, string array, Dictionary<int, int> idMap)
        {
            TransitionToRolloverArray(data, formKey, array, array + "Rollover", idMap);
        }

        public void TransitionToRolloverArray(IFormsetData data, FormKey formKey, string array, string newArray, Dictionary<int, int> idMap)
        {
            IFormData form = data.Forms.GetItem(formKey);
            // Throws if the form is missing from the sparse data; only a missing array is
            // tolerated.
            INamedCellData<IFormData, FormKey> cell = form.Cells.GetItem(array);
            if (cell == null)
            {
                return;
            }

            var arrRolloverFromPrioryear = cell.CalculatedValue.ActualValue<ICellDataArray>();

            ArrayCreator creator = new ArrayCreator();
            ICellDataArray transitionArray = creator.CreateDataArray(arrRolloverFromPrioryear.NumRows, arrRolloverFromPrioryear.NumCols);

            for (int j = 1; j <= arrRolloverFromPrioryear.NumCols; j++)
            {
                string sourceCol = arrRolloverFromPrioryear.ColumnNames.ElementAtOrDefault(j - 1);
                bool isId = false;
                // The old array's unique id referred to the property, so it becomes the related
                // id, and its own row key becomes the unique id.
                if (string.Equals(sourceCol, "arrUniqueID", StringComparison.OrdinalIgnoreCase))
                {
                    // Schema change - just change the name.
                    isId = true;
                    sourceCol = "arrRelatedUniqueID";
                }
                else if (string.Equals(sourceCol, "arrUniqueKey", StringComparison.OrdinalIgnoreCase))
                {
                    // Schema change - just change the name.
                    sourceCol = "arrUniqueID";
                }

                transitionArray.SetColumnName(j, sourceCol);
                for (int i = 1; i <= arrRolloverFromPrioryear.NumRows; i++)
                {
                    ICellData destItem = transitionArray.GetItem(MatrixPos.Create(i, j));
                    ICellData sourceItem = arrRolloverFromPrioryear.GetItem(MatrixPos.Create(i, j));
                    // Related ids go through idMap, so every property id in the old array must
                    // have been remapped first, otherwise the lookup throws.
                    destItem.Value = isId ? (Variant)idMap[sourceItem.Value.AsInt32] : sourceItem.Value;
                }
            }

            bool created;
            (form.Cells.GetOrCreateItem(newArray, out created)).CalculatedValue = RuntimeValueProxy.Proxy.CreateValue(transitionArray);
            // The old array is deleted so only the new schema gets applied to the formset.
            form.Cells.Delete(array);
        }

        /// <summary>
        /// Utilized to combined one of the Matrix Calculator Inputs with one of Line-by-Line's Matrix arrays.
        /// </summary>
        public void JoinRolloverArrays(IFormsetData data, IFormset formset, FormKey formKey, string array, IActivityMap map, IEnumerable<int> newIds)
        {
            IForm formRef = formset.FindForm(f => f.FormKey == formKey);
            if (formRef == null)
            {
                return;
            }

            ICell cell = formRef.GetCellByName(array);
            if (cell == null)
            {
                return;
            }

            ITable arrRollover = cell.Value.AsTable;
            int rUniqueId = arrRollover.FindColumn("arrUniqueID");
            int rRelatedUniqueId = arrRollover.FindColumn("arrRelatedUniqueID");

            // Unlike the formset side, a missing form in the sparse data is not checked here and
            // throws.
            INamedCellData<IFormData, FormKey> cellSource = data.Forms.GetItem(formKey).Cells.GetItem(array);
            if (cellSource == null)
            {
                return;
            }

            ICellDataArray cdmArray = cellSource.CalculatedValue.ActualValue<ICellDataArray>();
            int cUniqueId = cdmArray.FindColumn("arrUniqueID");

            // Find the high-watermark for the previous generation, so we can start enumerating them from there.
            IEnumerable<Sollavo.Runtime.Calculation.Values.RuntimeValue> uniqueIdColumn = arrRollover.SelectColumn(rUniqueId);
            // Incoming rows get ids above the formset's current maximum, e.g. a maximum of 5
            // numbers them 6, 7 and so on.
            int newId = uniqueIdColumn.Any() ? uniqueIdColumn.Select(r => r.AsInt32).Max() + 1 : 1;

            // Place the incoming rows after the existing rows and assign each a new UniqueId
            for (int i = 1; i <= cdmArray.NumRows; i++)
            {
                // Incoming row i is mapped after the existing rows, e.g. with 4 existing rows row
                // 1 goes to row 5.
                map.RegisterArrayMapping(formKey, array, i, arrRollover.NumRows + i);

                if (cUniqueId != 0)
                {
                    cdmArray.GetItem(i, cUniqueId).Value = (Variant)newId++;
                }
            }

            // -- Now handle the appends...
            HashSet<int> incomingSet = new HashSet<int>(newIds);
            // Existing rows tied to imported properties are appended after the incoming rows and
            // keep their own ids, mapped back to their original rows.
            int insertIndex = cdmArray.NumRows + 1;
            for (int i = 1; i <= arrRollover.NumRows; i++)
            {
                if (incomingSet.Contains(arrRollover.GetElement(i, rRelatedUniqueId).Value.AsInt32))
                {
                    cdmArray.InsertRows(insertIndex, 1);
                    // As in the loop above, the id is written only when the column exists.
                    if (cUniqueId != 0)
                    {
                        cdmArray.GetItem(insertIndex, cUniqueId).Value = 
                            (Variant)arrRollover.GetElement(i, rUniqueId).Value.AsInt32;
                    }
                    map.RegisterArrayMapping(formKey, array, insertIndex++, i);
                }
            }
        }

        // Utility function for joining the user entry arrays
        private ICellDataArray GetArray(IFormsetData data, FormKey formKey, string array)
        {
            return GetArray(data.Forms.GetItem(formKey), array);
        }
        private ICellDataArray GetArray(IFormData form, string array)
        {
            return form.Cells.GetItem(array).CalculatedValue.ActualValue<ICellDataArray>();
        }
        private ITable GetArray(IFormset formset, FormKey formKey, string array)
        {
            // Throws if the form is missing from the formset; only a missing cell returns null.
            ICell cell = formset.FindForm(f => f.FormKey == formKey).GetCellByName(array);
            if (cell != null)
            {
                return cell.Value.AsTable;
            }
            return null;
        }

        /// <summary>
        /// Utilized to join a user entry array (in the sparse data) with an existing table of data in the formset.
        /// </summary>
        /// <remarks>
        /// Typically follows the TransitionToRolloverArray function to join in the user entries from the sparse data.
        /// </remarks>
        public void JoinUserEntryArray(IFormsetData data, IFormset formset, FormKey formKey, IActivityMap activityMap, params string[] arrayGroup)
        {
            IFormData form = data.Forms.GetItem(formKey);
            ICellDataArray dbProp = GetArray(form, "arrDBProp");
            var arrayMap = activityMap.GetPropertyMapForArray(formKey, "arrDBProp");
            foreach (string arrayName in arrayGroup)
            {
                // Find the array to merge into
                ITable arrTarget = GetArray(formset, formKey, arrayName);

                // Exit if the intended analysis isn't in the formset
                if (arrTarget == null)
                {
                    continue;
                }

                ArrayCreator creator = new ArrayCreator();
                // The new array starts with no rows and is sized to the target's columns; rows are
                // only added, never filled, so each one serves as a placeholder for its mapping.
                ICellDataArray tableUserEntry = creator.CreateDataArray(0, arrTarget.NumCols);

                int outputRow = 1;
                for (int row = 1; row <= dbProp.NumRows; row++)
                {
                    // Determine if the property exists in the source data...
                    int mapRow = arrayMap[row];
                    // Unlike RemapPropertyIds, only the upper bound is checked, so a mapped row of
                    // zero or less also gets a placeholder row.
                    if (mapRow <= arrTarget.NumRows)
                    {
                        // Grow the table by one...
                        tableUserEntry.InsertRows(outputRow, 1);

                        
                        // Remap the output rows to their matching property in the new dataset.
                        activityMap.RegisterArrayMapping(formKey, arrayName, outputRow++, mapRow);

                    }
                }

                // The sparse array is replaced only when at least one row was mapped, so existing
                // user entries are left alone otherwise.
                if (tableUserEntry.NumRows > 0)
                {
                    bool created;
                    (form.Cells.GetOrCreateItem(arrayName, out created)).CalculatedValue = RuntimeValueProxy.Proxy.CreateValue(tableUserEntry);
                }
            }
        }
    }
}
