using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data
{
   /// <summary>
   /// Copies saved form, sheet, cell and metadata values onto live objects. Table cells are
   /// collected first and applied only after every plain cell, primary tables before derived ones.
   /// </summary>
   public class FormsetDataApplier
   {
      /// <summary> Applies data into a formset. </summary>
      /// <param name="destFormset"></param>
      /// <param name="formsetData"></param>
      /// <param name="flags"></param>
      public static void ApplyFormsetData(IFormset destFormset, IFormsetData formsetData, DataApplyFlags flags = DataApplyFlags.None)
      {
         ApplyFormsetData(destFormset, formsetData, DefaultActivityMap.Default, flags);
      }

      /// <summary> Applies data into a formset. </summary>
      /// <param name="destFormset"></param>
      /// <param name="formsetData"></param>
      /// <param name="map"></param>
      /// <param name="flags"></param>
      public static void ApplyFormsetData(IFormset destFormset, IFormsetData formsetData, IActivityMap map, DataApplyFlags flags = DataApplyFlags.None)
      {
         // Keyed by destination cell, so Add throws if the same cell is reached twice in one pass,
         // for example by duplicate cell ids in the data.
         var primaryArrays = new Dictionary<ICell, Tuple<FormKey, INamedCellData>>();
         var derivedArrays = new Dictionary<ICell, Tuple<FormKey, INamedCellData>>();

         foreach (IFormData formData in formsetData.Forms.Items)
         {
            // Forms missing from the destination are skipped unless AddForms is set; with it, a
            // new form is created from the saved master id.
            var destForm = destFormset.GetForm(map.MapForm(formData.Id));
            if (destForm == null && flags.HasFlag(DataApplyFlags.AddForms))
            {
               destForm = destFormset.AddForm(formData.MasterId);
            }
            if (destForm != null)
            {
               ApplyNonArrayFormData(destForm, formData, primaryArrays, derivedArrays, map, flags);
            }
         }
         // Tables wait until every form's plain cells are in, so derived tables can be rebuilt
         // from complete inputs.
         ApplyArrayData(destFormset, primaryArrays, derivedArrays, map, flags);

         // Formset metadata always uses None, whatever flags the caller passed.
         ApplyMetadataValues(destFormset.Metadata, formsetData, DataApplyFlags.None);
      }

      /// <summary> Applies data into a form with full array application. </summary>
      /// <param name="destForm"></param>
      /// <param name="formData"></param>
      public static void ApplyFormData(IForm destForm, IFormData formData, DataApplyFlags flags = DataApplyFlags.None)
      {
         ApplyFormData(destForm, formData, DefaultActivityMap.Default, flags);
      }

      /// <summary> Applies data into a form with full array application. </summary>
      /// <param name="destForm"></param>
      /// <param name="formData"></param>
      /// <param name="map"></param>
      /// <param name="flags"></param>
      public static void ApplyFormData(IForm destForm, IFormData formData, IActivityMap map, DataApplyFlags flags = DataApplyFlags.None)
      {
         var primaryArrays = new Dictionary<ICell, Tuple<FormKey, INamedCellData>>();
         var derivedArrays = new Dictionary<ICell, Tuple<FormKey, INamedCellData>>();
         ApplyNonArrayFormData(destForm, formData, primaryArrays, derivedArrays, map, flags);
         ApplyArrayData(destForm.Formset, primaryArrays, derivedArrays, map, flags);

         ApplyMetadataValues(((IHasMetadata)destForm).Metadata, formData, DataApplyFlags.None);
      }

      /// <summary> Applies data into a form, but applies arrays in two phases. </summary>
      /// <param name="destForm"></param>
      /// <param name="formData"></param>
      private static void ApplyNonArrayFormData(IForm destForm, IFormData formData,
         IDictionary<ICell, Tuple<FormKey, INamedCellData>> primaryArrays, IDictionary<ICell, Tuple<FormKey, INamedCellData>> derivedArrays, 
         IActivityMap map, DataApplyFlags flags = DataApplyFlags.None)
      {
         foreach (ISheetData sheetData in formData.Sheets.Items)
         {
            // A sheet named in the data but absent from the form is created, so sheet data is
            // never dropped.
            ApplyNonArraySheetData(destForm.GetSheet(sheetData.Id) ?? destForm.CreateSheet(sheetData.Id), sheetData, formData.Id, primaryArrays, derivedArrays, flags);
         }

         foreach (var cellData in formData.Cells.Items)
         {
            var destCell = destForm.GetCellByName(cellData.Id);
            if (destCell != null)
            {
               // Tables are only queued here; their values are written in ApplyArrayData after all
               // non-table cells.
               if (destCell.CalculatedValue.IsTable)
               {
                  // Primary and derived tables go to separate queues because derived ones must be
                  // written after a recalculation.
                  if (destCell.CalculatedValue.AsVariant.ActualValue<ICellDataArray>().IsPrimaryDataArray)
                  {
                     primaryArrays.Add(destCell, Tuple.Create(formData.Id, (INamedCellData) cellData));
                  }
                  else
                  {
                     derivedArrays.Add(destCell, Tuple.Create(formData.Id, (INamedCellData)cellData));
                  }
               }
               else
               {
                  // Form-level cells get the activity map's property map, so row remapping can
                  // apply here too.
                  ApplyCellData(destCell, cellData, map.GetPropertyMapForArray(formData.Id, cellData.Id), flags);
               }
            }
         }

         ApplyMetadataValues(((IHasMetadata)destForm).Metadata, formData, flags);
      }

      /// <summary> Applies data into a sheet with full array application. </summary>
      /// <param name="destSheet"></param>
      /// <param name="sheetData"></param>
      public static void ApplySheetData(ISheet destSheet, ISheetData sheetData, DataApplyFlags flags = DataApplyFlags.None)
      {
         var primaryArrays = new Dictionary<ICell, Tuple<FormKey, INamedCellData>>();
         var derivedArrays = new Dictionary<ICell, Tuple<FormKey, INamedCellData>>();
         // No owning form key is known for a lone sheet, so FormKey.Null is recorded with each
         // queued table.
         ApplyNonArraySheetData(destSheet, sheetData, FormKey.Null, primaryArrays, derivedArrays, flags);
         ApplyArrayData(destSheet.Formset, primaryArrays, derivedArrays, DefaultActivityMap.Default, flags);

         ApplyMetadataValues(destSheet.Metadata, sheetData, DataApplyFlags.None);
      }

      /// <summary> Applies data into a sheet, but applies arrays in two phases - very similar to the code for a subform. </summary>
      /// <param name="destSheet"></param>
      /// <param name="sheetData"></param>
      private static void ApplyNonArraySheetData(ISheet destSheet, ISheetData sheetData, FormKey formKey,
         IDictionary<ICell, Tuple<FormKey, INamedCellData>> primaryArrays, IDictionary<ICell, Tuple<FormKey, INamedCellData>> derivedArrays, 
         DataApplyFlags flags = DataApplyFlags.None)
      {
         foreach (var cellData in sheetData.Cells.Items)
         {
            var destCell = destSheet.GetCellByLocalName(cellData.Id);
            if (destCell != null)
            {
               if (destCell.CalculatedValue.IsTable)
               {
                  if (destCell.CalculatedValue.AsVariant.ActualValue<ICellDataArray>().IsPrimaryDataArray)
                  {
                     primaryArrays.Add(destCell, Tuple.Create(formKey, (INamedCellData)cellData));
                  }
                  else
                  {
                     derivedArrays.Add(destCell, Tuple.Create(formKey, (INamedCellData)cellData));
                  }
               }
               else
               {
                  // Sheet cells use the default property map, unlike form-level cells.
                  ApplyCellData(destCell, cellData, flags);
               }
            }
         }

         ApplyMetadataValues(destSheet.Metadata, sheetData, flags);
      }

      /// <summary> Two-phased array application. </summary>
      /// <param name="formset"></param>
      /// <param name="primaryArrays"></param>
      /// <param name="derivedArrays"></param>
      private static void ApplyArrayData(IFormset formset, IDictionary<ICell, Tuple<FormKey, INamedCellData>> primaryArrays,
         IDictionary<ICell, Tuple<FormKey, INamedCellData>> derivedArrays, IActivityMap map, DataApplyFlags flags = DataApplyFlags.None)
      {
         // Primary tables go in first; when there are no derived tables the update is skipped and
         // the method ends.
         ApplyArrayData(primaryArrays, map, flags);
         if (!derivedArrays.Any())
         {
            return;
         }

         if (formset != null)
         {
            // Recalculates the formset so derived tables reflect the new primary data before their
            // saved values are written. A null formset skips the update, but derived data is still
            // applied.
            formset.Update();
         }

         ApplyArrayData(derivedArrays, map, flags);
      }

      /// <summary> Applies a set of arrays. </summary>
      /// <param name="arrays"></param>
      private static void ApplyArrayData(IEnumerable<KeyValuePair<ICell, Tuple<FormKey, INamedCellData>>> arrays, IActivityMap map, DataApplyFlags flags = DataApplyFlags.None)
      { 
         foreach (var kvp in arrays)
         {
            var tuple = kvp.Value;
            // Entries with no cell data are skipped quietly.
            if (tuple != null && tuple.Item2 != null)
            {
               ApplyCellData(kvp.Key, tuple.Item2, map.GetPropertyMapForArray(tuple.Item1, tuple.Item2.Id), flags);
            }
         }
      }

      /// <summary> Applies data to a cell. </summary>
      /// <param name="destCell"></param>
      /// <param name="cellData"></param>
      public static void ApplyCellData(ICell destCell, ICellData cellData, DataApplyFlags flags = DataApplyFlags.None)
      {
         ApplyCellData(destCell, cellData, DefaultPropertyMap.Default, flags);
      }

      /// <summary> Applies data to a cell. </summary>
      /// <param name="destCell"></param>
      /// <param name="cellData"></param>
      public static void ApplyCellData(ICell destCell, ICellData cellData, IPropertyMap map, DataApplyFlags flags = DataApplyFlags.None)
      {
         // Metadata is copied first, so the user-link check below sees the source metadata.
         ApplyMetadataValues(destCell.Metadata, cellData);

         if (cellData.AsMetadata().HasValue(StandardRuntimeMetadata.UserLink))
         {
            // A user link becomes a formula of "=" plus the link text. The saved calculated value
            // is set as well, and table and plain-value handling are skipped.
            destCell.Formula = "=" + cellData.AsMetadata().GetMetadataValue(StandardRuntimeMetadata.UserLink).Value.AsString;
            destCell.CalculatedValue = RuntimeValue.Create(cellData.CalculatedValue);
            return;
         }

         if (destCell.CalculatedValue.IsTable)
         {
            // An unset source leaves the destination table as it is.
            if (cellData.CalculatedValue.IsUnset)
            {
               return;
            }

            var source = cellData.CalculatedValue.ActualValue<ICellDataArray>();
            if (source.IsDerivedArray())
            {
               // Derived source arrays are never copied; the recalculation rebuilds them.
               return;
            }

            var destArray = destCell.CalculatedValue.AsVariant.ActualValue<ICellDataArray>();

            // now add any rows we don't have to the destination array
            var largestMappedRow = map.GetLargestMappedRow();
            int rowsToAdd;
            int firstRowIndex;
            // With no mapped rows, rows are written from row one, or just past the last filled row
            // when appending. Example: 3 destination rows, 2 filled, 4 source rows, appending:
            // offset 2, so 4 - (3 - 2) = 3 rows are added.
            if (largestMappedRow == 0)
            {
               firstRowIndex = (flags & DataApplyFlags.AppendArrayData) != 0 ? FindLastRowWithData(destArray) : 0;
               rowsToAdd = source.NumRows - (destArray.NumRows - firstRowIndex);
            }
            else
            {
               firstRowIndex = 0;
               // With a row map, the table grows to the largest mapped row, and map[rowIx] places
               // each source row.
               rowsToAdd = largestMappedRow - destArray.NumRows;
            }
            if (rowsToAdd > 0)
            {
               var valueArray = destArray.ValueArray;
               if (destArray.IsDerivedArray())
               {
                  // A derived destination gets its rows through the array its last row is linked
                  // to; with no rows it is linked to none and takes no rows of its own.
                  valueArray = destArray.NumRows > 0 ? destArray.RowAssociations.AssociatedRow(destArray.NumRows).AssociatedArray : null;
               }
               // Rows are inserted after the current last row; the index is one-based.
               valueArray?.InsertRows(destArray.NumRows + 1, rowsToAdd);
            }

            // copy data from the incoming data array to the destination array; rely on column names for mapping
            for (var colIx = 1; colIx <= source.NumCols; colIx++)
            {
               // Source columns with no name map by position; named ones map by name, and a name
               // not found gives a value not above zero, which skips the column.
               var mappedColIx = string.IsNullOrEmpty(source.ColumnNames[colIx - 1]) ? colIx : destArray.FindColumn(source.ColumnNames[colIx - 1]);
               if (mappedColIx > 0)
               {
                  for (var rowIx = 1; rowIx <= source.NumRows; rowIx++)
                  {
                     var destData = destArray.GetItem(MatrixPos.Create(firstRowIndex + map[rowIx], mappedColIx));
                     var sourceData = source.GetItem(MatrixPos.Create(rowIx, colIx));
                     // Cells missing on either side are skipped instead of failing.
                     if (destData != null && sourceData != null)
                     {
                        destData.Value = Variant.CreateFromObject(sourceData.Value.AsObject);
                     }
                  }
               }
            }

            // Renumbers the auto-number column after rows were added or filled.
            FixupAutoNumberCols(destArray);
            destCell.CalculatedValue = RuntimeValue.Create(destArray);
         }
         else
         {
            // Unset or empty saved values never clear an existing value; equal values are not
            // written again.
            if (cellData.Value.IsSet && !cellData.Value.IsEmpty && !cellData.Value.Equals(destCell.Value.AsVariant))
            {
               destCell.Value = RuntimeValue.Create(cellData.Value);
            }
         }
      }

      private static void FixupAutoNumberCols(ICellDataArray destArray)
      {
         // When the array is not a DataArrayBase, the array linked to the last row is used
         // instead; an empty table is left untouched.
         var array = destArray.ValueArray as DataArrayBase;
         if (array == null && destArray.NumRows > 0)
         {
            array = destArray.RowAssociations.AssociatedRow(destArray.NumRows).AssociatedArray as DataArrayBase;
         }
         if (array != null)
         {
            array.UpdateAutoNumberCol();
         }
      }
      
      /// <summary>
      /// Returns the one-based index of the last row holding a value in any column except
      /// arrUniqueID, or 0 when none does. Empty strings count as no data.
      /// </summary>
      public static int FindLastRowWithData(ICellDataArray array)
      {
         var lastRowWithData = array.NumRows;
         for (; lastRowWithData > 0 ; lastRowWithData--)
         {
            for (var colIx = 1; colIx <= array.NumCols; colIx++)
            {
               if (!array.ColumnNames[colIx - 1].EqualsIgnoreCase("arrUniqueID"))
               {
                  var data = array.GetItem(MatrixPos.Create(lastRowWithData, colIx));
                  if (data != null && !data.Value.IsEmpty && !data.Value.IsUnset && (!data.Value.IsString || !string.IsNullOrEmpty(data.Value.AsString)))
                  {
                     return lastRowWithData;
                  }
               }
            }
         }
         return lastRowWithData;
      }

      /// <summary> Applies metadata values <paramref name="metadataProvider"/> to <paramref name="destMetadata"/>. </summary>
      /// <param name="destMetadata"></param>
      /// <param name="metadataProvider"></param>
      public static void ApplyMetadataValues(IMetadata destMetadata, IMetadataItemProvider metadataProvider, DataApplyFlags flags = DataApplyFlags.None)
      {
         // we have to use the key values from the source metadata object
         // since they are copied when reading data - readonly keys won't match otherwise

         foreach (var sourceMetadataValue in metadataProvider.MetadataValues.Items)
         {
            // attempt to copy the metadata value; if the existing metadata has the same key then copy the value over
            var destMetadataValue = destMetadata.GetMetadataValue(sourceMetadataValue.Key);
            // The value is rebuilt from its object form, so source and destination do not share a
            // Variant.
            var value = Variant.CreateFromObject(sourceMetadataValue.Value.AsObject);
            if (destMetadataValue != null)
            {
               // key matches, so the key is likely writable already - so don't copy the key! use the props on the target key.
               destMetadataValue.Value = value;
            }
            else
            {
               // key does not match, so copy the values
               destMetadata.Add(sourceMetadataValue.Key, value);
            }
         }
      }
   }
}
