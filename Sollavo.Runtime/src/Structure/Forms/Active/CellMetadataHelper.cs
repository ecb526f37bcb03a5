/*
 * Stores boolean and variant flags for single elements of array-valued cells, such as estimated,
 * customized, hard-coded zero, invalid and user-list data. Each flag is kept as a list of
 * '@'-separated intersection strings under an array key, and the code falls back to one per-cell
 * key when the cell has no array behind it. Public operations first call one of the
 * provider-resolving methods. These find the array through an array reference, or through a cell
 * data array plus a row and column, build the intersection with GetIntersectionString, and pick
 * where the list lives: for example the parent sheet, the cell itself, or the cell holding the
 * associated array. The list is read as a new copy, edited, and written back whole, and the key is
 * deleted once the list is empty; entries are matched on row id and column name only. Separate
 * helpers prune entries whose rows have left the array and move older per-cell or older-format
 * values into the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Gibraltar.Agent;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;


namespace Sollavo.Runtime.Structure.Forms.Active
{
	public static class CellMetadataHelper
	{
		/// <summary>
		/// Separates the fields of an intersection string; the first field of a split entry is
		/// compared as the row id and the second as the column name.
		/// </summary>
		private const char	Delimiter = '@';
		/// <summary>
		/// Array keys whose entries DeleteMetadataForTheseRows prunes when rows are deleted; array
		/// keys outside this set, such as CustomizedItemsInArray and InvalidItemsInArray, are not
		/// touched there.
		/// </summary>
		private static readonly HashSet<MetadataKey> RowTypeMetadataKeys = new()
		{
			StandardRuntimeMetadata.EstimatedItemsInArray,
			StandardRuntimeMetadata.HardCodedZeroItemsInArray,
			StandardRuntimeMetadata.UserListCanPrintInArray,
			StandardRuntimeMetadata.UserListDataInArray,
			StandardRuntimeMetadata.UserListTypeInArray,
		};

		/// <summary>
		/// Returns the strings stored in the list under arrayKey on the sheet's own metadata. The
		/// result is an empty list when the sheet, the key or the metadata is null, or when the key
		/// is absent. Nothing is pruned here.
		/// </summary>
		public static IEnumerable<string> GetDiagArrayMetadataMatches(
			this ISheet sheet,
			MetadataKey arrayKey)
		{
			List<string> list = new();
			if (sheet == null
			    || arrayKey == null
			    || sheet.Metadata == null)
			{
				return list;
			}

			if (sheet.Metadata!.HasValue(arrayKey))
			{
				IMetadataValue? variantsMeta = sheet.Metadata!.AsItemProvider().GetItem(arrayKey);

				list.AddRange(GetVariantValues(variantsMeta));
			}

			return list;
		}

		/// <summary>
		/// Reads the intersection list under arrayKey from a cell whose value is a primary cell
		/// data array. As a side effect, every entry whose row id is no longer among the array's
		/// rows is removed from the cell's metadata. The returned list also lacks those entries,
		/// because DeleteValuesAndUpdateMetadataKey edits this same list before it is returned.
		/// form and sheet are only checked for null.
		/// </summary>
		public static IEnumerable<string> GetDiagArrayMetadataMatches(
			this IForm form,
			ISheet sheet,
			ICell cell,
			MetadataKey arrayKey)
		{
			if (cell  == null
			    || form  == null
			    || sheet == null
			    || arrayKey      == null
			    || cell.Metadata == null
			    || cell.Value    == null
			    || cell.Value.ValueTypeInfo != RuntimeVariantTypeInfo.CellDataArray)
			{
				return Enumerable.Empty<string>();
			}

			ICellDataArray? cda = cell.Value.CellDataArray();
			if (cda == null || !cda.IsPrimaryDataArray)
			{
				return Enumerable.Empty<string>();
			}

			IMetadataValue? meta = cell.Metadata.GetMetadataValue(arrayKey);
			if (meta == null)
			{
				return Enumerable.Empty<string>();
			}
			IList<string> values = GetVariantValues(meta);

			IEnumerable<string>? removeList = null;
			// The orphan check is skipped for an empty list; removeList is produced and written
			// back only when at least one entry is orphaned.
			if (values.Any() && GetOrphanedValues(values, ref removeList, cda))
			{
				DeleteValuesAndUpdateMetadataKey(removeList, values, cell.Metadata.AsItemProvider(), meta);
			}

			return values;
		}

		/// <summary>
		/// Answers whether the flag is set for the table element shown by cellElement. For an
		/// array-backed cell it first moves an older true value of cellKey into the array list,
		/// then looks for an entry with the same row id and column name as the computed
		/// intersection. Otherwise it reads cellKey from the bound cell as a bool, defaulting to
		/// false.
		/// </summary>
		public static bool GetCellMetadata(
			this IHasActiveForm        sheet,
			CellElement                cellElement,
			MetadataKey           cellKey,
			MetadataKey           arrayKey)
		{
			if (!IsValid(sheet)
			    || cellElement == null
			    || cellKey == null
			    || arrayKey == null)
			{
				return false;
			}

			if (TryGetArrayMetadataProvider(sheet, cellElement, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				CleanUpOldMetadataAndCreateNew(cellElement, cellKey, arrayKey, metadata!, intersection!);
				if (!metadata.HasItem(arrayKey))
				{
					return false;
				}

				IList<string>? values = GetVariantValues(metadata.GetItem(arrayKey));
				return values != null && IsMatch(values, intersection!);
			}

			// Reached when the value is neither an array reference nor a cell data array inside a
			// table element, or when provider resolution fails for any reason.
			return cellElement.BoundCell                           != null
			       && cellElement.BoundCell.Metadata               != null
			       && cellElement.BoundCell.Metadata.GetValueOrDefault(cellKey, false).AsBool;
		}

		/// <summary>
		/// Same question for a cell addressed by 1-based row and col within its cell data array,
		/// for callers without a view element. Unlike the CellElement overload it does not migrate
		/// an older cellKey value. For a non-array cell it reads cellKey through MetadataValues and
		/// treats a missing item as false.
		/// </summary>
		public static bool GetCellMetadata(this IHasActiveForm sheet,
			ICell                      cell,
			int                        row,
			int                        col,
			MetadataKey           cellKey,
			MetadataKey           arrayKey)
		{
			if (!IsValid(sheet)
			    || cell     == null
			    || cellKey  == null
			    || arrayKey == null
			    || row      < 1
			    || col      < 1)
			{
				return false;
			}

			if (TryGetArrayMetadataProvider(sheet, cell, row, col, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				if (!metadata.HasItem(arrayKey))
				{
					return false;
				}

				IList<string>? values = GetVariantValues(metadata.GetItem(arrayKey));
				if (values == null)
				{
					return false;
				}

				return values.Any(v => IsIntersectionMatchExact(v, intersection!));
			}

			IMetadataValue? value = cell.MetadataValues.GetItem(cellKey);
			return value != null && value.Value.AsBool;
		}

		/// <summary>
		/// Moves a legacy flag into this cell's key. It acts only when the cell holds cellKey set
		/// to true; the cell's copy is deleted and the key is appended. A
		/// match is not checked, so repeated calls can add the same key more than once.
		/// </summary>
		private static void CleanUpOldMetadataAndCreateNew(			CellElementBase        cellElement,
		                                                   MetadataKey cellKey,
		                                                   MetadataKey arrayKey,
		                                                   IItemProvider<MetadataKey, IMetadataValue> metadata,
		                                                   string                                     intersection)
		{
			// BoundCell is non-null here because the CellElement provider lookup returns false for
			// a null BoundCell before this is called.
			if (!cellElement.BoundCell!.Metadata.HasValue(cellKey)
			    || !cellElement.BoundCell.Metadata.GetValue(cellKey).AsBool)
			{
				return;
			}
			cellElement.BoundCell!.Metadata.DeleteValue(cellKey);

			// A newly created item starts as an empty list so that GetVariantValues can read it.
			IMetadataValue? variantsMeta = metadata.GetOrCreateItem(arrayKey, out bool newValue);
			if (variantsMeta == null)
			{
				return;
			}

			if (newValue)
			{
				variantsMeta.Value = Variant.Create(new List<Variant>());
			}

			IList<string>? values = GetVariantValues(variantsMeta);
			if (values == null)
			{
				return;
			}

			values.Add(intersection);
			metadata.GetItem(arrayKey)!.Value = Variant.Create(values.Select(Variant.Create));
		}

		/// <summary>
		/// Sets or clears the flag for one element of an array cell at 1-based row and col. On the
		/// array path the intersection is appended when value is true and no row/column match
		/// exists, or the first match is removed when value is false. An emptied list deletes
		/// arrayKey, so an absent key means no element is flagged. For a non-array cell cellKey is
		/// written directly as the bool. A non-blank extraData becomes the seventh field of the
		/// intersection.
		/// </summary>
		public static void SetCellMetadata(
			this IHasActiveForm        sheet,
			ICell                      cell,
			int                        row,
			int                        col,
			MetadataKey           cellKey,
			MetadataKey           arrayKey,
			bool                       value,
			string?                    extraData = null)
		{
			if (!IsValid(sheet)
			    || cell     == null
			    || cellKey  == null
			    || arrayKey == null
			    || row      < 1
			    || col      < 1)
			{
				return;
			}

			if (TryGetArrayMetadataProvider(sheet, cell, row, col, extraData, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				IMetadataValue? variantsMeta = metadata.GetOrCreateItem(arrayKey, out bool newValue);
				// Setting false on a cell with no list yet creates an empty list here and deletes
				// it again below, leaving the provider as it was.
				if (newValue)
				{
					variantsMeta!.Value = Variant.Create(new List<Variant>());
				}

				IList<string>? values = GetVariantValues(variantsMeta!);
				if (values == null)
				{
					return;
				}

				bool isMatched = IsMatch(values, intersection!);
				if (value && !isMatched)
				{
					values.Add(intersection!);
				}
				else if (isMatched && !value)
				{
					RemoveIntersection(values, intersection!);
				}

				if (values.Count == 0)
				{
					metadata.Delete(arrayKey);
				}
				else
				{
					// GetVariantValues returns a new list built with ToList, so the edits above
					// reach the metadata only through this write-back of the whole list as string
					// variants.
					metadata.GetItem(arrayKey)!.Value = Variant.Create(values.Select(Variant.Create));
				}
			}
			else
			{
				cell.MetadataValues.GetOrCreateItem(cellKey, out bool _)!.Value = value;
			}
		}

		/// <summary>
		/// Sets or clears the flag for the currently selected cell. When that cell holds a cell
		/// data array, its row and column come from the active view position. The array path goes
		/// through SetArrayBoolMetadata; otherwise cellKey is set directly on the selected cell.
		/// </summary>
		public static void SetCurrentCellMetadata(
			this IHasSelectedActiveModelCell sheet,
			MetadataKey                      cellKey,
			MetadataKey                      arrayKey,
			bool                             value,
			string?                          extraData = null)
		{
			if (!IsValid(sheet)
			    || cellKey  == null
			    || arrayKey == null)
			{
				return;
			}

			if (TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				// Get or Create meta
				SetArrayBoolMetadata(metadata!, arrayKey, intersection!, value);
			}
			else
			{
				sheet.SelectedActiveModelCell!.Metadata!.SetValue(cellKey, value);
			}
		}

		/// <summary>
		/// Adds name to, or removes it from, the string list under key on any metadata provider. An
		/// entry counts as present when its row id and column name match those of name, so no
		/// second entry is added for the same row and column even if its other fields differ.
		/// Removing takes out only the first such match, and an emptied list deletes key.
		/// </summary>
		public static void SetArrayBoolMetadata(
			this IItemProvider<MetadataKey, IMetadataValue> metadataProvider,
			MetadataKey                                     key,
			string                                          name,
			bool                                            value)
		{
			// Get or Create meta
			IMetadataValue? variantsMeta = metadataProvider.GetOrCreateItem(key, out bool newValue);
			if (newValue)
			{
				variantsMeta!.Value = Variant.Create(new List<Variant>());
			}

			IList<string>? values = GetVariantValues(variantsMeta!);
			if (values == null)
			{
				return;
			}

			// If matching meta
			bool isMatch = IsMatch(values, name);
			if (value && !isMatch)
			{
				values.Add(name);
			}
			else if (isMatch && !value)
			{
				// Just remove this item
				RemoveIntersection(values, name);
			}

			// If there are no more entries
			if (values.Count == 0)
			{
				// Delete the meta
				metadataProvider.Delete(key);
			}
			else
			{
				metadataProvider.GetItem(key)!.Value = Variant.Create(values.Select(Variant.Create));
			}
		}

		/// <summary>
		/// Removes the first entry with the same row id and column name as intersection; nothing
		/// changes when no entry matches.
		/// </summary>
		private static void RemoveIntersection(ICollection<string> values, string intersection)
		{
			string? itemToRemove = GetIntersectionToRemove(values, intersection);
			if (itemToRemove != null)
			{
				values.Remove(itemToRemove);
			}
		}

		/// <summary>
		/// For an empty list this returns an empty string, which Remove then does not find, so
		/// nothing is removed.
		/// </summary>
		private static string? GetIntersectionToRemove(IEnumerable<string> values, string intersection)
		{
			return values.IsNullOrEmpty() ? string.Empty : values.FirstOrDefault(v => IsIntersectionMatchExact(v, intersection));
		}

		/// <summary>
		/// Finds entries whose row id is not in the array reached through the selected cell's inner
		/// cell via GetArrayReference. Any exception is logged as a warning and reported as false
		/// with a null removeList, so callers skip pruning.
		/// </summary>
		private static bool GetOrphanedValues(IHasSelectedActiveModelCell sheet, IEnumerable<string> values, out IEnumerable<string>? removeList)
		{
			try
			{
				removeList = null;
				if (sheet == null || values == null)
				{
					return false;
				}

				ICellDataArray? aRef = GetArrayReference(sheet);

				return GetOrphanedValues(values, ref removeList, aRef);
			}
			catch (Exception ex)
			{
				removeList = null;
				Log.Warning(ex, "Formset",
					"Error deleting orphaned metadata value on a detail or input sheet.", null);
				return false;
			}
		}

		/// <summary>
		/// Collects into removeList each value whose first field, the row id text, is not among the
		/// array's current row ids, and returns whether any exist. Row ids are compared as
		/// Guid.ToString() text, the same form GetIntersectionString interpolates. removeList is
		/// left unchanged when the array or its row associations are missing.
		/// </summary>
		private static bool GetOrphanedValues(IEnumerable<string> values, ref IEnumerable<string>? removeList, ICellDataArray? aRef)
		{
			IEnumerable<string>? guidList = GetListOfRowGuidIds(aRef);
			if (guidList == null)
			{
				return false;
			}
			removeList = values.Where(value => !guidList.Contains(value.Split(Delimiter)[0])).ToList();

			return removeList.Any();
		}

		/// <summary>
		/// Returns the row ids as text. With both arguments 0 it walks 1..NumRows inclusive;
		/// otherwise it walks startRow..startRow+numRows-1. For example, startRow 5 with numRows 3
		/// covers rows 5 to 7. A count of 1 covers only startRow. Null when there is no array or no
		/// row associations.
		/// </summary>
		private static IEnumerable<string>? GetListOfRowGuidIds(ICellDataArray? aRef, int startRow = 0, int numRows = 0)
		{
			if (aRef == null)
			{
				return null;
			}

			if (aRef.RowAssociations == null)
			{
				return null;
			}

			List<string> guidList = new();

			// The range branch runs when either argument is nonzero; numRows is then reused as the
			// inclusive end row.
			if (startRow != 0 || numRows != 0)
			{
				if (numRows == 1)
				{
					numRows = startRow;
				}
				else
				{
					numRows = startRow + numRows - 1;
				}

				for (int i = startRow; i <= numRows; i++)
				{
					RowAssociation? associatedRow = aRef.RowAssociations.AssociatedRow(i);
					guidList.Add(associatedRow.RowId.ToString());
				}
			}
			else
			{
				for (int i = 1; i <= aRef.RowAssociations.NumRows; i++)
				{
					RowAssociation? associatedRow = aRef.RowAssociations.AssociatedRow(i);
					guidList.Add(associatedRow.RowId.ToString());
				}
			}

			return guidList;
		}

		/// <summary>
		/// Removes entries from every list under a key in RowTypeMetadataKeys on the selected
		/// cell's provider, namely those whose row id belongs to rows rowNumber through
		/// rowNumber+numRowsToDelete-1. Row ids are read by position from the current array, so
		/// those rows must still be in it when this runs. Exceptions are logged as warnings and
		/// swallowed.
		/// </summary>
		public static void DeleteMetadataForTheseRows(this IHasSelectedActiveModelCell sheet, int rowNumber, int numRowsToDelete)
		{
			try
			{
				if (sheet == null)
				{
					return;
				}

				if (!TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadataProvider, out _))
				{
					return;
				}

				var metadataItems = metadataProvider.Items.Where(item => RowTypeMetadataKeys.Contains(item.Key));

				foreach (IMetadataValue metadata in metadataItems)
				{
					IMetadataValue? variantsMeta = metadataProvider.GetOrCreateItem(metadata.Key, out bool newItem);
					if (newItem)
					{
						variantsMeta!.Value = Variant.Create(new List<Variant>());
					}

					// The selected cell's own value is tried first, then the inner cell's value
					// when the selected cell wraps one.
					ICellDataArray? aRef = GetArray(sheet) ?? GetArrayReference(sheet);

					IEnumerable<string>? guidList = GetListOfRowGuidIds(aRef, rowNumber, numRowsToDelete);
					// A missing array ends the whole method, not just the current key.
					if (guidList == null) return;

					var values = GetVariantValues(variantsMeta!);
					
					// Unlike orphan pruning, the removal list here holds the entries whose row id
					// is inside the deleted range.
					IEnumerable<string>? removeList = values.Where(value => guidList.Contains(value.Split(Delimiter)[0])).ToList();

					DeleteValuesAndUpdateMetadataKey(removeList, values, metadataProvider, metadata);
				}
			}
			catch (Exception ex)
			{
				Log.Warning(ex, "Formset", "Error deleting metadata associated with a row being deleted on a detail sheet.", null);
			}
		}

		/// <summary>
		/// Resolves the array behind the selected cell's own value. A cell data array is converted
		/// through RuntimeValueProxy and kept only if it is a CellDataArray instance. Otherwise the
		/// target array of an array reference is returned, or null if there is none.
		/// </summary>
		private static ICellDataArray? GetArray(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return null;
			}

			ICell? cell = sheet.SelectedActiveModelCell;
			if (cell == null || cell.Value == null)
			{
				return null;
			}

			Variant value = cell.Value.Variant;
			if (value.IsCellDataArray())
			{
				bool conversionFlag = false;
				return RuntimeValueProxy.ConvertToCellDataArray(value, ref conversionFlag) as CellDataArray;
			}

			if (!TryGetArrayRef(value, out IValueArrayRef? arrayRef))
			{
				return null;
			}

			return arrayRef!.Array;
		}

		/// <summary>
		/// Like GetArray, but reads the value of the inner cell, so it returns null unless the
		/// selected cell implements IHasInner&lt;ICell&gt;. A converted cell data array is used
		/// only when the conversion flag stays false; otherwise the value is checked for an array
		/// reference instead.
		/// </summary>
		private static ICellDataArray? GetArrayReference(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return null;
			}

			IHasInner<ICell>? cell = sheet.SelectedActiveModelCell as IHasInner<ICell>;
			if (cell == null || cell.Inner == null || cell.Inner.Value == null)
			{
				return null;
			}

			Variant value = cell.Inner.Value.Variant;
			if (value.IsCellDataArray())
			{
				bool conversionFlag = false;
				ICellDataArray? cda = RuntimeValueProxy.ConvertToCellDataArray(value, ref conversionFlag);
				if (!conversionFlag)
				{
					return (cda as CellDataArray);
				}
			}

			if (!TryGetArrayRef(value, out IValueArrayRef? arrayRef))
			{
				return null;
			}

			return arrayRef!.Array;
		}


		/// <summary>
		/// Removes each listed string from values, then writes the remaining list back under the
		/// key of metadataItem, or deletes that key when nothing is left. values must be the list
		/// the caller read, because the write-back replaces the stored list with it.
		/// </summary>
		private static void DeleteValuesAndUpdateMetadataKey(IEnumerable<string> removeList, 
			ICollection<string> values, 
			IItemProvider<MetadataKey, IMetadataValue> metadata, 
			IMetadataValue metadataItem)
		{
			foreach (string value in removeList)
			{
				values.Remove(value);
			}

			if (values.Count == 0)
			{
				metadata.Delete(metadataItem.Key);
			}
			else
			{
				metadata.GetItem(metadataItem.Key)!.Value = Variant.Create(values.Select(Variant.Create));
			}
		}

		/// <summary>
		/// Flips the flag for the selected cell. On the array path the intersection is removed if a
		/// row/column match exists and appended otherwise; the list is written back, or deleted
		/// when empty, and entries whose rows have left the array are then pruned. On the non-array
		/// path cellKey is read with a default of false and stored inverted.
		/// </summary>
		public static void ToggleCurrentCellMetadata(
			this IHasSelectedActiveModelCell sheet,
			MetadataKey                      cellKey,
			MetadataKey                      arrayKey)
		{
			if (!IsValid(sheet)
			    || cellKey  == null
			    || arrayKey == null)
			{
				return;
			}

			if (TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				IMetadataValue? variantsMeta = metadata.GetOrCreateItem(arrayKey, out bool newValue);
				if (newValue)
				{
					variantsMeta!.Value = Variant.Create(new List<Variant>());
				}

				IList<string>? values = GetVariantValues(variantsMeta!);
				if (values == null)
				{
					return;
				}
				if (IsMatch(values, intersection!))
				{
					RemoveIntersection(values, intersection!);
				}
				else
				{
					values.Add(intersection!);
				}

				if (values.Count == 0)
				{
					metadata.Delete(arrayKey);
				}
				else
				{
					metadata.GetItem(arrayKey)!.Value = Variant.Create(values.Select(Variant.Create));
				}
				// Pruning runs after the write-back and re-reads the item by arrayKey, so it runs
				// only when the list was not deleted above.
				if (values.Count > 0 && GetOrphanedValues(sheet, values, out IEnumerable<string>? removeList))
				{
					DeleteValuesAndUpdateMetadataKey(removeList, values, metadata, metadata.GetItem(arrayKey)!);
				}
			}
			else
			{
				bool valueChange = sheet.SelectedActiveModelCell!.Metadata.GetValueOrDefault(cellKey, Variant.False).AsBool;
				sheet.SelectedActiveModelCell.Metadata.SetValue(cellKey, !valueChange);
			}
		}

		/// <summary>
		/// Returns true when the selected cell's list under arrayKey holds an entry with the same
		/// row id and column name as the current intersection. For a non-array cell it reads
		/// cellKey as a bool, defaulting to false.
		/// </summary>
		public static bool GetCurrentCellMetadata(
			this IHasSelectedActiveModelCell sheet,
			MetadataKey                      cellKey,
			MetadataKey                      arrayKey)
		{
			if (!IsValid(sheet)
			    || cellKey  == null
			    || arrayKey == null)
			{
				return false;
			}

			if (TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				if (!metadata.HasItem(arrayKey))
				{
					return false;
				}

				IList<string>? values = GetVariantValues(metadata.GetItem(arrayKey));
				if (values == null)
				{
					return false;
				}

				return IsMatch(values, intersection!);
			}

			return sheet.SelectedActiveModelCell!.Metadata.GetValueOrDefault(cellKey, false).AsBool;
		}

		/// <summary>
		/// Removes the selected cell's entry from the array list and reports whether one was
		/// removed. Matching compares the whole string, not just row id and column, and unwraps
		/// enhanced values so variant lists work too. The remaining variants are stored unchanged,
		/// so enhanced entries stay enhanced. For non-array cells it returns false and never
		/// touches cellKey.
		/// </summary>
		public static bool RemoveCurrentCellMetadata(
			this IHasSelectedActiveModelCell sheet,
			MetadataKey                      cellKey,
			MetadataKey                      arrayKey)
		{
			if (!IsValid(sheet)
			    || cellKey == null
			    || arrayKey == null)
			{
				return false;
			}

			if (!TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				return false;
			}
			if (metadata == null)
			{
				return false;
			}
			// Nothing to remove when arrayKey does not exist on the provider.
			if (!metadata.HasItem(arrayKey))
			{
				return false;
			}
			Variant value = metadata.GetItem(arrayKey)!.Value;
			if (!value.IsValueList)
			{
				return false;
			}
			List<Variant> values = value.AsValueList.ToList();
			// For an enhanced entry the comparison uses its Value, the same part that
			// GetVariantMatch and GetMatch compare.
			Variant match = values.FirstOrDefault(v => (v.IsEnhancedValue ? v.AsEnhancedValue.Value : v).AsString == intersection);
			if (match == null)
			{
				return false;
			}

			values.Remove(match);
			if (values.Any())
			{
				metadata.GetItem(arrayKey)!.Value = Variant.Create(values);
			}
			else
			{
				metadata.Delete(arrayKey);
			}

			return true;
		}

		/// <summary>
		/// Removes the flag for the cell behind cellElement. For an array-backed cell the whole
		/// list under arrayKey is deleted, which clears every row and column of that array at once,
		/// and the provider's Delete result is returned. Otherwise cellKey is deleted from the
		/// bound cell when present.
		/// </summary>
		public static bool RemoveCellMetadata(this IHasActiveForm sheet,
			CellElement                 cellElement,
			MetadataKey                 cellKey,
			MetadataKey                 arrayKey)
		{
			if (!IsValid(sheet) || cellElement == null || cellKey == null || arrayKey == null)
			{
				return false;
			}

			if (TryGetArrayMetadataProvider(sheet, cellElement, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? _))
			{
				return metadata.Delete(arrayKey);
			}

			if (cellElement.BoundCell?.Metadata != null && cellElement.BoundCell.Metadata.HasValue(cellKey))
			{
				cellElement.BoundCell.Metadata.DeleteValue(cellKey);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Splits an intersection string back into row id, column name, row number, column number,
		/// cell name, sheet name and optional extra data. It fails unless there are exactly six or
		/// seven '@'-separated parts and the row id and both numbers parse, so a field that itself
		/// contains '@' shifts the count. On failure, outputs assigned before the failing step keep
		/// their parsed values.
		/// </summary>
		public static bool TryParseIntersection(
			string  item,
			out Guid rowId,
			out string colName,
			out int rowNum,
			out int colNum,
			out string cellName,
			out string sheetName,
			out string extraData)
		{
			rowId = Guid.Empty;
			colName = string.Empty;
			rowNum = 0;
			colNum = 0;
			cellName = string.Empty;
			extraData = string.Empty;
			sheetName = string.Empty;

			string[]? parts = item.Split(Delimiter);
			if (parts.Length != 6 && parts.Length != 7)
			{
				return false;
			}

			if (!Guid.TryParse(parts[0], out rowId))
			{
				return false;
			}

			colName = parts[1];

			if (!int.TryParse(parts[2], out rowNum))
			{
				return false;
			}
			if (!int.TryParse(parts[3], out colNum))
			{
				return false;
			}

			cellName = parts[4];

			sheetName = parts[5];

			if (parts.Length == 7)
			{
				extraData = parts[6];
			}

			return true;
		}

		/// <summary>
		/// Maps the row id text of an intersection to a row through the array's
		/// RowAssociations.Lookup and returns that result. It returns -1 for a null array or a
		/// blank intersection.
		/// </summary>
		public static int TryParseRow(ICellDataArray array, string intersection)
		{
			if (array == null || intersection.IsNullOrWhiteSpace())
			{
				return -1;
			}
			var parts = intersection.Split(Delimiter);
			if (parts.IsNullOrEmpty())
			{
				return -1;
			}

			return array.RowAssociations.Lookup(parts[0]);
		}

		/// <summary>
		/// Stores an arbitrary variant for the selected cell's element. Array cells go through
		/// SetArrayVariantMetadata under arrayKey; otherwise value is set under cellKey on the
		/// selected cell.
		/// </summary>
		public static void SetCurrentCellVariantMetadata(
			this IHasSelectedActiveModelCell sheet,
			MetadataKey                      cellKey,
			MetadataKey                      arrayKey,
			Variant                          value,
			string?                          extraData = null)
		{
			if (!IsValid(sheet)
				|| cellKey == null
				|| arrayKey == null)
			{
				return;
			}

			if (TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				// Get or Create meta
				SetArrayVariantMetadata(metadata!, arrayKey, intersection!, value);
			}
			else
			{
				sheet.SelectedActiveModelCell!.Metadata!.SetValue(cellKey, value);
			}
		}

		/// <summary>
		/// Updates the list of enhanced entries under key. The first existing entry with the same
		/// row id and column name as name is removed. Then an entry pairing name with value is
		/// added unless value is null or Variant.Empty, so an empty value clears the element. An
		/// emptied list deletes key. Unlike the bool lists, these entries are enhanced values and
		/// are read back by GetMatch.
		/// </summary>
		public static void SetArrayVariantMetadata(
			this IItemProvider<MetadataKey, IMetadataValue> metadataProvider,
			MetadataKey                                     key,
			string                                          name,
			Variant                                         value)
		{
			// Get or Create meta
			IMetadataValue? variantsMeta = metadataProvider.GetOrCreateItem(key, out bool newValue);
			if (newValue)
			{
				variantsMeta!.Value = Variant.Create(new List<Variant>());
			}

			IList<Variant>? values = GetEhancedVariantValues(variantsMeta!);
			if (values == null)
			{
				return;
			}

			// If any existing matches
			Variant? match = GetVariantMatch(values, name);
			if (match != null)
			{
				// Remove it
				values.Remove(match);
			}

			// If new value is not null or empty
			if (value != null && !value.Equals(Variant.Empty))
			{
				// Add to the list
				values.Add(Variant.CreateEnhancedValue(name, value));
			}

			// If there are no more entries
			if (values.Count == 0)
			{
				// Delete the meta
				metadataProvider.Delete(key);
			}
			else
			{
				IMetadataValue? mv = metadataProvider.GetItem(key);
				Variant v = Variant.Create(values);
				mv!.Value = v;
			}
		}

		/// <summary>
		/// Finds the first enhanced entry whose Value text has the same row id and column name as
		/// intersection; plain entries are skipped, and a null list gives null.
		/// </summary>
		public static Variant GetVariantMatch(IEnumerable<Variant> values, string intersection)
		{
			return values?.FirstOrDefault(value => value.IsEnhancedValue && IsIntersectionMatchExact(value.AsEnhancedValue.Value.AsString, intersection));
		}

		/// <summary>
		/// Returns the variant stored for the selected cell. On the array path this is the
		/// ExtraData of the matching enhanced entry; otherwise it is the cellKey value. It returns
		/// null when nothing is found.
		/// </summary>
		public static Variant GetCurrentCellVariantMetadata(
			this IHasSelectedActiveModelCell sheet,
			MetadataKey                      cellKey,
			MetadataKey                      arrayKey)
		{
			if (!IsValid(sheet)
			    || cellKey  == null
			    || arrayKey == null)
			{
				return null;
			}

			IItemProvider<MetadataKey, IMetadataValue>? metadata = null;
			string? intersection = null;

			if (TryGetCurrentArrayMetadataProvider(sheet, extraData: null, out metadata, out intersection))
			{
				if (!metadata.HasItem(arrayKey))
				{
					return null;
				}

				IList<Variant>? values = GetEhancedVariantValues(metadata.GetItem(arrayKey));
				if (values == null)
				{
					return null;
				}

				return GetMatch(values, intersection!);
			}

			return sheet.SelectedActiveModelCell!.Metadata.GetValueOrDefault(cellKey, null);
		}

		/// <summary>
		/// Copies the stored value list as variants, unlike GetVariantValues, which converts each
		/// item to a string. The copy must be written back for edits to persist.
		/// </summary>
		private static IList<Variant> GetEhancedVariantValues(IMetadataValue variantsMeta)
		{
			if (variantsMeta == null)
			{
				return null;
			}

			return variantsMeta.Value.AsValueList.ToList();
		}

		/// <summary>
		/// CellElement counterpart of GetCurrentCellVariantMetadata, used by IsCustomUserList;
		/// unlike GetCellMetadata it does not migrate older values.
		/// </summary>
		private static Variant GetVariantCellMetadata(
			this IHasActiveForm sheet,
			CellElement                cellElement,
			MetadataKey           cellKey,
			MetadataKey           arrayKey)
		{
			if (!IsValid(sheet)
			    || cellElement == null
			    || cellKey == null
			    || arrayKey == null)
			{
				return null;
			}

			if (TryGetArrayMetadataProvider(sheet, cellElement, extraData: null, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				if (!metadata.HasItem(arrayKey))
				{
					return null;
				}

				IList<Variant>? values = GetEhancedVariantValues(metadata.GetItem(arrayKey));
				if (values == null)
				{
					return null;
				}

				return GetMatch(values, intersection!);
			}

			return cellElement.BoundCell?.Metadata?.GetValueOrDefault(cellKey, null);
		}

		/// <summary>
		/// Returns the ExtraData of the first enhanced entry whose Value matches intersection by
		/// row id and column name, or null if none does.
		/// </summary>
		private static Variant GetMatch(IEnumerable<Variant> values, string intersection)
		{
			if (values == null)
			{
				return null;
			}

			foreach (var v in values)
			{
				if (v.IsEnhancedValue)
				{
					if (IsIntersectionMatchExact(v.AsEnhancedValue.Value.AsString, intersection))
					{
						return v.AsEnhancedValue.ExtraData;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Resolves where element flags for a cell at 1-based row and col are stored, and builds
		/// the intersection. An array reference in the cell value takes precedence over row and
		/// col; otherwise the value must be a cell data array. The provider is the parent sheet's
		/// metadata when the row id was derived, the cell's own when the array is primary, or else
		/// the associated array's cell on the active form. Any exception yields false.
		/// </summary>
		private static bool TryGetArrayMetadataProvider(this IHasActiveForm sheet,
			ICell                                                           cell,
			int                                                             row,
			int                                                             col,
			string?                                                         extraData,
			out IItemProvider<MetadataKey, IMetadataValue>?                 metadata,
			out string?                                                     intersection)
		{
			metadata     = null;
			intersection = null;
			try
			{
				if (sheet == null || cell == null || cell.Value == null)
				{
					return false;
				}

				string? cellName = cell.UniformId!.Segment.Value.ToString();

				// Is it an ArrayRef?
				if (!TryGetArrayRef(cell.Value.Variant, cellName, cell.Parent!.Name!, out ICellDataArray? array, out RowAssociation? association, out intersection, out bool useSheetMeta, extraData))
				{
					// Is it a CellDataArray?
					if (!cell.Value.Variant.IsCellDataArray())
					{
						return false;
					}

					int                   c = col;
					int                   r = row;
					array = cell.Value.Variant.AsObject as ICellDataArray;
					if (array == null)
					{
						return false;
					}

					string?               columnName = array.ColumnNames[c - 1];

					association = array.RowAssociations.AssociatedRow(r);
					Guid                  rowId      = association.RowId;
					intersection = GetIntersectionString(rowId, columnName, row, col, cell.UniformId!.Segment.Value.ToString(), cell.Parent!.Name, extraData, out useSheetMeta);
				}

				if (intersection == null)
				{
					return false;
				}

				// useSheetMeta is the wasAssoError result of GetIntersectionString: true only when
				// the row's Guid was empty and one was derived from the cell and element
				// positions.
				if (useSheetMeta) // use sheet metadata
				{
					metadata = cell.Parent.MetadataValues;
					return metadata is not null;
				}

				// Is it a PDA?
				if (array.IsPrimaryDataArray)
				{
					metadata = cell.MetadataValues;
					return metadata != null;
				}

				// Is it a VDA (actually a single VDA slot)
				if (association.AssociatedArray == null)
				{
					return false;
				}

				ICell? pda = sheet.ActiveForm!.GetCellByName(association.AssociatedArray.Name);
				if (pda != null)
				{
					metadata = pda.Metadata.AsItemProvider();
					return metadata != null;
				}

				// Is it linked to a PDA on another form/sheet?
				if (association.AssociatedArray.IsCellDataArray && association.AssociatedArray.IsPrimaryDataArray)
				{
					// Remove the estimated value from the cell as it only applies to the VDA.
					if (cell.MetadataValues.HasItem(StandardRuntimeMetadata.Estimated))
					{
						cell.MetadataValues.Delete(StandardRuntimeMetadata.Estimated);
					}

					// The target form and its cell are looked up only to confirm they exist; the
					// provider returned below is the metadata of this cell's parent.
					IUniformId? tgtFormId = association.AssociatedArray.ContainerUniformId;
					if (tgtFormId == null)
					{
						return false;
					}

					IForm? tgtForm = sheet.ActiveForm!.Formset.GetForm(tgtFormId.GetFormKey());
					if (tgtForm == null)
					{
						return false;
					}

					pda = tgtForm.GetCellByName(association.AssociatedArray.Name);
					if (pda == null)
					{
						return false;
					}

					if (cell.Parent == null)
					{
						return false;
					}

					IMetadata? md = cell.Parent.AsMetadata();
					if (md == null)
					{
						return false;
					}
					metadata = md.AsItemProvider();
					return metadata != null;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// CellElement version of the lookup: row and column come from the bound element's matrix
		/// table position, and the sheet name comes from cellElement.Sheet. With a derived row id,
		/// the metadata comes from the inner cell's parent sheet when the cell wraps one, else from
		/// the cell's own parent. For a non-primary array, it fails when the active form has no
		/// cell for the associated array.
		/// </summary>
		private static bool TryGetArrayMetadataProvider(this IHasActiveForm sheet,
			CellElement                                                    cellElement,
			string?                                                        extraData,
			out IItemProvider<MetadataKey, IMetadataValue>?                metadata,
			out string?                                                    intersection)
		{
			metadata     = null;
			intersection = null;
			try
			{
				if (sheet        == null
				    || cellElement           == null
				    || cellElement.BoundCell == null
				    || cellElement.BoundCell.Value == null)
				{
					return false;
				}

				var cell = cellElement.BoundCell;
				var cellName = cell.UniformId!.Segment.Value.ToString();

				// Is it an ArrayRef?
				ICellDataArray? array;
				RowAssociation? association;

				bool useSheetMeta;
				if (!TryGetArrayRef(cell.Value.Variant, cellName, cellElement.Sheet.Name, out array, out association, out intersection, out useSheetMeta, extraData))
				{
					// Is it a CellDataArray?
					if (!cell.Value.Variant.IsCellDataArray() || !(cellElement.BoundElement is ITableElement))
					{
						return false;
					}
					// The explicit cast throws for a table element that is not an
					// IMatrixTableElement, which the catch turns into false.
					var pos = ((IMatrixTableElement)(cellElement.BoundElement as ITableElement))!.Pos;
					int                   c = pos.Column;
					int                   r = pos.Row;
					array = cellElement.BoundCell.Value.Variant.AsObject as ICellDataArray;
					if (array == null)
					{
						return false;
					}

					string?               columnName = array.ColumnNames[c - 1];

					association = array.RowAssociations.AssociatedRow(r);
					Guid                  rowId      = association.RowId;
					intersection = GetIntersectionString(rowId, columnName, r, c, cellName, cellElement.Sheet.Name, extraData, out useSheetMeta);
				}

				if (intersection == null)
				{
					return false;
				}

				if (useSheetMeta) // use sheet metadata
				{
					if (cell is not IHasInner<ICell> wrapper)
					{
						metadata = cell.Parent!.MetadataValues;
						return metadata is not null;
					}
					metadata = ((IHasInner<ICell>)cell).Inner!.Parent.MetadataValues;
					return metadata is not null;
				}

				// Is it a PDA?
				if (array.IsPrimaryDataArray)
				{
					metadata = cell.Metadata.AsItemProvider();
					return metadata != null;
				}

				// Is it a VDA (actually a single VDA slot)
				return association.AssociatedArray != null && ValidatePrimaryDataArrayMetadata(sheet.ActiveForm!.GetCellByName(association.AssociatedArray.Name), ref metadata);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Resolves the provider and intersection for the selected cell. For a cell data array the
		/// column is the presentation column minus the view column's index plus one, and the row is
		/// the record number, which must lie in 1..NumRows. For example, presentation column 7 with
		/// ColPos.Index 5 gives c = 3. For a non-primary array the associated array's cell is
		/// looked up on the form that owns the sheet, which may differ from the active form.
		/// </summary>
		private static bool TryGetCurrentArrayMetadataProvider(this IHasSelectedActiveModelCell sheet, string? extraData, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection)
		{
			metadata     = null;
			intersection = null;
			
			try
			{
				if (sheet == null)
				{
					return false;
				}

				ICell cell = sheet.SelectedActiveModelCell!;
				if (cell is null)
				{
					return false;
				}

				string? cellName = cell.UniformId!.Segment.Value.ToString();

				// Is it an ArrayRef?
				if (!TryGetArrayRef(cell.Value.Variant, cellName, cell.Parent!.Name!, out ICellDataArray? array, out RowAssociation? association, out intersection, out bool useSheetMeta, extraData))
				{
					// Is it a CellDataArray?

					if (!cell.Value.Variant.IsCellDataArray())
					{
						return false;
					}

					ViewPosId             viewPosId  = sheet.ActiveViewPosition!;
					int                   c          = viewPosId.PresentationModelPosition!.Column - viewPosId.ColPos.Index + 1;
					int                   r          = viewPosId.RecordNum;
					array = cell.Value.Variant.AsObject as ICellDataArray;
					if (array == null)
					{
						return false;
					}

					string?               columnName = array.ColumnNames[c - 1];
					if (r < 1 || r > array.RowAssociations!.NumRows)
					{
						return false;
					}

					association = array.RowAssociations.AssociatedRow(r);
					Guid                  rowId      = association.RowId;
					intersection = GetIntersectionString(rowId, columnName, r, c, cellName, cell.Parent!.Name, extraData, out useSheetMeta);
				}

				if (intersection == null)
				{
					return false;
				}

				if (useSheetMeta) // use sheet metadata
				{
					metadata = cell.Parent!.MetadataValues;
					return metadata is not null;
				}

				// Is it a PDA?
				if (array.IsPrimaryDataArray)
				{
					metadata = cell.MetadataValues;
					return metadata is not null;
				}

				// Is it a VDA?
				if (association.AssociatedArray == null)
				{
					return false;
				}

				IForm form = sheet.ActiveForm!;
				form = GetFormThatMatchesSheet(sheet, form);

				return ValidatePrimaryDataArrayMetadata(form.GetCellByName(association.AssociatedArray.Name), ref metadata);
			} catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the formset's form whose FormKey name matches the FormKey in the sheet's parent
		/// uniform id. It returns form itself when that segment is not a FormKey, when the names
		/// already match, or when no form has that name.
		/// </summary>
		private static IForm GetFormThatMatchesSheet(IHasSelectedActiveModelCell sheet, IForm? form)
		{
			object uniId = sheet.UniformId.Parent.Segment.Value;
			if (uniId is not FormKey)
			{
				return form;
			}
			FormKey key = (FormKey)uniId;
			if (key.Name == sheet.ActiveForm!.FormKey.Name)
			{
				return form;
			}

			IForm newForm = sheet.ActiveForm.Formset.Forms.FirstOrDefault(f => f.FormKey.Name == key.Name);
			return newForm ?? form;
		}

		/// <summary>
		/// Variant without a sheet, for callers holding only a CellElement; the active form comes
		/// from cellElement.Sheet. Unlike the extension overload, a derived row id on a cell that
		/// does not wrap an inner cell yields false rather than its parent's metadata.
		/// </summary>
		public static bool TryGetArrayMetadataProvider(CellElement cellElement, string extraData, out IItemProvider<MetadataKey, IMetadataValue> metadataProvider, out string intersection)
		{
			metadataProvider = null;
			intersection = null;
			try
			{
				if (cellElement == null || cellElement.BoundCell == null || cellElement.BoundCell.Value == null)
				{
					return false;
				}

				ICell cell = cellElement.BoundCell;
				string cellName = cell.UniformId!.Segment.Value.ToString();

				// Is it an ArrayRef?
				ICellDataArray? array;
				RowAssociation? association;

				bool useSheetMeta;
				if (!TryGetArrayRef(cell.Value.Variant, cellName, cellElement.Sheet.Name, out array, out association, out intersection, out useSheetMeta, extraData))
				{
					// Is it a CellDataArray?
					if (!cell.Value.Variant.IsCellDataArray() || !(cellElement.BoundElement is ITableElement))
					{
						return false;
					}
					var pos = ((IMatrixTableElement)(cellElement.BoundElement as ITableElement))!.Pos;
					int                   c = pos.Column;
					int                   r = pos.Row;
					array = cellElement.BoundCell.Value.Variant.AsObject as ICellDataArray;
					if (array == null)
					{
						return false;
					}

					string?               columnName = array.ColumnNames[c - 1];

					association = array.RowAssociations.AssociatedRow(r);
					Guid                  rowId      = association.RowId;
					intersection = GetIntersectionString(rowId, columnName, r, c, cellName, cellElement.Sheet.Name, extraData, out useSheetMeta);
				}

				if (intersection == null)
				{
					return false;
				}

				if (useSheetMeta) // use sheet metadata
				{
					if (cell is not IHasInner<ICell> wrapper)
					{
						return false;
					}
					metadataProvider = wrapper.Inner!.Parent.MetadataValues;
					return metadataProvider is not null;
				}

				// Is it a PDA?
				if (array.IsPrimaryDataArray)
				{
					metadataProvider = cell.Metadata.AsItemProvider();
					return metadataProvider != null;
				}

				// Is it a VDA (actually a single VDA slot)
				if (association.AssociatedArray == null)
				{
					return false;
				}
				return ValidatePrimaryDataArrayMetadata(cellElement.Sheet.ActiveForm!.GetCellByName(association.AssociatedArray.Name), ref metadataProvider);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Re-resolves a provider for a cell from an older intersection format when the value is a
		/// plain cell data array; an array reference is handled as elsewhere and ignores
		/// oldIntersection. oldIntersection must have at most three '@' parts: the first a row id
		/// in 32-digit Guid "N" form, the second a column number. Parse errors throw into the catch
		/// and give false, and so does an unknown row or a zero column.
		/// </summary>
		public static bool TryGetArrayMetadataProvider(IForm form,
			ICell                                        cellElement,
			string?                                      extraData,
			string?                                      oldIntersection,
			out IItemProvider<MetadataKey, IMetadataValue>?		   metadataProvider,
			out string?                                    intersection)
		{
			metadataProvider = null;
			intersection = null;
			try
			{
				if (cellElement == null)
				{
					return false;
				}

				string? cellName = cellElement.UniformId!.Segment.Value.ToString();

				// Is it an ArrayRef?
				ICellDataArray? array;
				RowAssociation? association;

				bool useSheetMeta;
				if (!TryGetArrayRef(cellElement.Value.Variant, cellName, cellElement.Sheet.Name, out array, out association, out intersection, out useSheetMeta, extraData))
				{
					// Is it a CellDataArray?
					if (!cellElement.Value.Variant.IsCellDataArray())
					{
						return false;
					}

					int colNum = 0, rowNum = 0;
					array = cellElement.Value.Variant.AsObject as ICellDataArray;
					if (array == null || oldIntersection == null)
					{
						return false;
					}

					string[] items = oldIntersection.Split(Delimiter);
					
					if (items.Length <= 3)
					{
						for (int r = 1; r <= array.NumRows; r++)
						{
							// Row ids are compared here in "N" form, without hyphens, unlike the
							// hyphenated form written into new intersections.
							if (array.RowAssociations.AssociatedRow(r).RowId.ToString("N") == items[0])
							{
								rowNum = r;
								break;
							}
						}
						colNum = int.Parse(items[1]);
					}

					if (colNum == 0 || rowNum == 0)
					{
						return false;
					}

					association = array.RowAssociations.AssociatedRow(rowNum);
					Guid rowId = association.RowId;
					string? columnName = array.ColumnNames[colNum - 1];
					intersection = GetIntersectionString(rowId, columnName, rowNum, colNum, cellName, cellElement.Sheet.Name, extraData, out useSheetMeta);
				}

				if (intersection == null)
				{
					return false;
				}

				if (useSheetMeta) // use sheet metadata
				{
					if (cellElement is not IHasInner<ICell> wrapper)
					{
						return false;
					}

					metadataProvider = wrapper.Inner!.Parent.MetadataValues;
					return metadataProvider is not null;
				}

				// Is it a PDA?
				if (array.IsPrimaryDataArray)
				{
					metadataProvider = cellElement.Metadata.AsItemProvider();
					return metadataProvider != null;
				}

				// Is it a VDA (actually a single VDA slot)
				if (association.AssociatedArray == null)
				{
					return false;
				}
				
				return ValidatePrimaryDataArrayMetadata(form.GetCellByName(association.AssociatedArray.Name), ref metadataProvider);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the metadata of the given array cell as the provider; it returns false for a null
		/// cell.
		/// </summary>
		private static bool ValidatePrimaryDataArrayMetadata(IHasMetadata primaryDataArray, ref IItemProvider<MetadataKey, IMetadataValue> metadataProvider)
		{
			if (primaryDataArray == null)
			{
				return false;
			}

			metadataProvider = primaryDataArray.Metadata.AsItemProvider();
			return metadataProvider != null;
		}

		/// <summary>
		/// Builds the intersection for a value holding an array reference, from the referenced
		/// 1-based position in the target array. It returns true once a reference is found, even
		/// when no intersection could be built; callers check the intersection for null next.
		/// wasAssoError drives the callers' choice of sheet metadata.
		/// </summary>
		private static bool TryGetArrayRef(this Variant element,
			string cellName,
			string sheetName,
			out ICellDataArray array,
			out RowAssociation association,
			out string intersection,
			out bool wasAssoError,
			string extraData = null)
		{
			array = null;
			association = null;
			intersection = null;
			wasAssoError = false;

			if (!TryGetArrayRef(element, out IValueArrayRef? arrayRef))
			{
				return false;
			}

			// Build the intersection string
			array = arrayRef.Array;
			association = array.RowAssociations.AssociatedRow(arrayRef.ReferencedPosition.Row);
			Guid rowId = association.RowId;
			string? colName = array.ColumnNames[arrayRef.ReferencedPosition.Column - 1];
			intersection = GetIntersectionString(rowId, colName, arrayRef.ReferencedPosition.Row, arrayRef.ReferencedPosition.Column, cellName, sheetName, extraData, out wasAssoError);

			return true;
		}

		/// <summary>
		/// Looks for an array reference inside an enhanced value, in this order: the Value itself,
		/// then the ExtraData itself, then either of them as a nested enhanced value searched
		/// recursively, and finally the first item of an ExtraData list that yields one.
		/// Non-enhanced values never match.
		/// </summary>
		public static bool TryGetArrayRef(this Variant element, out IValueArrayRef arrayRef)
		{
			arrayRef = null;

			if (!element.IsEnhancedValue)
			{
				return false;
			}

			EnhancedValue value = element.AsEnhancedValue;

			// Is it a plain ArrayRef?
			if (value.Value.IsArrayRef())
			{
				arrayRef = value.Value.AsObject as IValueArrayRef;
				return true;
			}

			// Is it an ArrayRef in the Extra Data?
			if (value.ExtraData.IsArrayRef())
			{
				arrayRef = value.ExtraData.AsObject as IValueArrayRef;
				return true;
			}

			// Is it a wrapped ArrayRef (ie a primary data array)?
			if (TryGetArrayRef(value.Value, out IValueArrayRef? innerRef)
			    || TryGetArrayRef(value.ExtraData, out innerRef))
			{
				arrayRef = innerRef;
				return true;
			}

			// Is it a list of values, first of which is an ArrayRef?
			if (value.ExtraData.IsValueList
			    && value.ExtraData.AsValueList!.Any(item => TryGetArrayRef(item, out innerRef)))
			{
				arrayRef = innerRef;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads the stored list as strings, one per item, and returns null only when variantsMeta
		/// is null. The result is a new list, so callers must write it back after editing.
		/// </summary>
		private static IList<string> GetVariantValues(IMetadataValue variantsMeta)
		{
			if (variantsMeta == null)
			{
				return null;
			}

			return variantsMeta!.Value.AsValueList.Select(x => x.AsString).ToList();
		}

		/// <summary>
		/// True when some entry has the same row id and column name as intersection, whatever its
		/// other fields: "g@Total@3@2@A@S1" matches "g@Total@9@4@B@S2".
		/// </summary>
		private static bool IsMatch(IEnumerable<string> values, string intersection)
		{
			return values != null && values.Any(v => IsIntersectionMatchExact(v, intersection));
		}

		/// <summary>
		/// Checks whether the list under key in metaData holds an entry for the row id and column
		/// name of intersection; a value that is not a list counts as absent.
		/// </summary>
		public static bool DoesIntersectionExist(IMetadata metaData, MetadataKey key, string intersection)
		{
			if (metaData == null || !metaData.HasValue(key))
			{
				return false;
			}

			var value = metaData.GetValue(key);
			return value.IsValueList && IsMatch(value.AsValueList.Select(v => v.AsString), intersection);
		}

		/// <summary>
		/// Compares only the first two '@' fields; each string needs at least one '@', or indexing
		/// the second field throws.
		/// </summary>
		private static bool IsIntersectionMatchExact(string value1, string value2)
		{
			string[] value1Parts = value1.Split(Delimiter);
			string[] value2Parts = value2.Split(Delimiter);

			return value1Parts[0] == value2Parts[0]
			       && value1Parts[1] == value2Parts[1];
		}

		public static string GetIntersectionString(Guid rowId, string colName, int rowNum, int colNum, string cellName, string sheetName, string supplementalData, out bool wasAssoError)
		{
			wasAssoError = false;
			if (string.IsNullOrWhiteSpace(colName)
			    || colNum < 1
			    || rowNum < 1
			    || string.IsNullOrWhiteSpace(cellName))
			{
				return null;
			}
			// With an empty row id, a 32-digit Guid is assembled from the cell position parsed
			// from cellName and the element position, each pair joined by a 0 and zeros filling
			// the middle; wasAssoError is then set. Cell row 12, column 3, element row 4, column 2
			// gives a fill of 32-2-1-2-1-1 = 25, so the text is 1203, then 25 zeros, then 402.
			if (rowId == Guid.Empty)
			{
				MatrixPos pos = MatrixPos.Parse(cellName);
				StringBuilder rowGuidHack = new();
				int fillLength;
				fillLength = 32 - pos.Row.ToString(System.Globalization.CultureInfo.InvariantCulture).Length - pos.Column.ToString(System.Globalization.CultureInfo.InvariantCulture).Length - 2 - rowNum.ToString(System.Globalization.CultureInfo.InvariantCulture).Length - colNum.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
				rowGuidHack.Append(pos.Row);
				rowGuidHack.Append('0');
				rowGuidHack.Append(pos.Column);
				for (int i = 0; i < fillLength; i++)
				{
					rowGuidHack.Append('0');
				}
				rowGuidHack.Append(rowNum);
				rowGuidHack.Append('0');
				rowGuidHack.Append(colNum);
				rowId = new Guid(rowGuidHack.ToString());
				wasAssoError = true;
			}
			if (!string.IsNullOrWhiteSpace(supplementalData))
			{
				return $"{rowId}{Delimiter}{colName}{Delimiter}{rowNum}{Delimiter}{colNum}{Delimiter}{cellName}{Delimiter}{sheetName}{Delimiter}{supplementalData}";
			}

			return $"{rowId}{Delimiter}{colName}{Delimiter}{rowNum}{Delimiter}{colNum}{Delimiter}{cellName}{Delimiter}{sheetName}";
		}

		/// <summary>
		/// An IHasActiveForm is usable only when it has an active form; the selected-cell overload
		/// also needs a selected cell.
		/// </summary>
		private static bool IsValid(IHasActiveForm sheet)
		{
			return sheet != null && sheet.ActiveForm != null;
		}

		private static bool IsValid(IHasSelectedActiveModelCell sheet)
		{
			return IsValid((IHasActiveForm)sheet) && sheet.SelectedActiveModelCell != null;
		}

		/// <summary>
		/// The Estimated wrappers map the generic methods onto the Estimated cell key and the
		/// EstimatedItemsInArray array key.
		/// </summary>
		public static void SetCurrentCellIsEstimated(this IHasSelectedActiveModelCell sheet, bool value, string? extraData = null)
		{
			if (sheet == null)
			{
				return;
			}
			sheet.SetCurrentCellMetadata(StandardRuntimeMetadata.Estimated, StandardRuntimeMetadata.EstimatedItemsInArray, value, extraData);
		}

		public static bool CurrentCellIsEstimated(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCurrentCellMetadata(StandardRuntimeMetadata.Estimated, StandardRuntimeMetadata.EstimatedItemsInArray);
		}

		public static void ToggleCurrentCellIsEstimated(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return;
			}
			sheet.ToggleCurrentCellMetadata(StandardRuntimeMetadata.Estimated, StandardRuntimeMetadata.EstimatedItemsInArray);
		}

		public static bool IsEstimated(this IHasActiveForm sheet, CellElement cellElement)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCellMetadata(cellElement, StandardRuntimeMetadata.Estimated, StandardRuntimeMetadata.EstimatedItemsInArray);
		}

		public static bool IsEstimated(this IHasActiveForm sheet, ICell cell, int row, int col)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return false;
			}

			return sheet.GetCellMetadata(cell, row, col, StandardRuntimeMetadata.Estimated, StandardRuntimeMetadata.EstimatedItemsInArray);
		}

		public static void SetEstimated(
			this IHasActiveForm sheet,
			ICell                      cell,
			int                        row,
			int                        col,
			bool                       value,
			string?                    extraData = null)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return;
			}

			sheet.SetCellMetadata(
				cell: cell,
				row: row,
				col: col,
				cellKey: StandardRuntimeMetadata.Estimated,
				arrayKey: StandardRuntimeMetadata.EstimatedItemsInArray,
				value: value,
				extraData: extraData
			);
		}

		/// <summary>
		/// The customized wrappers use the IsCustomized cell key and the CustomizedItemsInArray
		/// array key.
		/// </summary>
		public static void SetCurrentCellIsCustomized(this IHasSelectedActiveModelCell sheet, bool value, string? extraData = null)
		{
			if(sheet == null)
			{
				return;
			}
			sheet.SetCurrentCellMetadata(StandardRuntimeMetadata.IsCustomized, StandardRuntimeMetadata.CustomizedItemsInArray, value, extraData);
		}

		public static bool CurrentCellIsCustomized(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCurrentCellMetadata(StandardRuntimeMetadata.IsCustomized, StandardRuntimeMetadata.CustomizedItemsInArray);
		}

		public static void ToggleCurrentCellIsCustomized(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return;
			}
			sheet.ToggleCurrentCellMetadata(StandardRuntimeMetadata.IsCustomized, StandardRuntimeMetadata.CustomizedItemsInArray);
		}

		public static bool IsCustomized(this IHasActiveForm sheet, CellElement cellElement)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCellMetadata(cellElement, StandardRuntimeMetadata.IsCustomized, StandardRuntimeMetadata.CustomizedItemsInArray);
		}

		public static bool IsCustomized(this IHasActiveForm sheet, ICell cell, int row, int col)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return false;
			}

			return sheet.GetCellMetadata(cell, row, col, StandardRuntimeMetadata.IsCustomized, StandardRuntimeMetadata.CustomizedItemsInArray);
		}

		public static void SetCustomized(
			this IHasActiveForm sheet,
			ICell                      cell,
			int                        row,
			int                        col,
			bool                       value,
			string?                    extraData = null)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return;
			}

			sheet.SetCellMetadata(
				cell: cell,
				row: row,
				col: col,
				cellKey: StandardRuntimeMetadata.IsCustomized,
				arrayKey: StandardRuntimeMetadata.CustomizedItemsInArray,
				value: value,
				extraData: extraData
			);
		}

		/// <summary>
		/// The hard-coded zero wrappers use the IsHardCodedZero cell key and the
		/// HardCodedZeroItemsInArray array key.
		/// </summary>
		public static bool IsHardCodedZero(this IHasActiveForm sheet, CellElement cellElement)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCellMetadata(cellElement, StandardRuntimeMetadata.IsHardCodedZero, StandardRuntimeMetadata.HardCodedZeroItemsInArray);
		}

		public static bool IsHardCodedZero(this IHasActiveForm sheet, ICell cell, int row, int col)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return false;
			}

			return sheet.GetCellMetadata(cell, row, col, StandardRuntimeMetadata.IsHardCodedZero, StandardRuntimeMetadata.HardCodedZeroItemsInArray);
		}

		/// <summary>
		/// Sets the flag to true on every call without reading the current state, so it never
		/// clears the flag.
		/// </summary>
		public static void ToggleCurrentCellIsHardCodedZero(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return;
			}
			sheet.SetCurrentCellMetadata(StandardRuntimeMetadata.IsHardCodedZero, StandardRuntimeMetadata.HardCodedZeroItemsInArray, true);
		}

		/// <summary>
		/// The invalid wrappers use the IsInvalid cell key and the InvalidItemsInArray array key.
		/// </summary>
		public static void SetCurrentCellIsInvalid(this IHasSelectedActiveModelCell sheet, bool value, string? extraData = null)
		{
			if (sheet == null)
			{
				return;
			}

			sheet.SetCurrentCellMetadata(StandardRuntimeMetadata.IsInvalid, StandardRuntimeMetadata.InvalidItemsInArray, value, extraData);
		}

		public static bool CurrentCellIsInvalid(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCurrentCellMetadata(StandardRuntimeMetadata.IsInvalid, StandardRuntimeMetadata.InvalidItemsInArray);
		}

		public static bool IsInvalid(this IHasActiveForm sheet, CellElement cellElement)
		{
			if (sheet == null)
			{
				return false;
			}

			return sheet.GetCellMetadata(cellElement, StandardRuntimeMetadata.IsInvalid, StandardRuntimeMetadata.InvalidItemsInArray);
		}

		public static bool IsInvalid(this IHasActiveForm sheet, ICell cell, int row, int col)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return false;
			}

			return sheet.GetCellMetadata(cell, row, col, StandardRuntimeMetadata.IsInvalid, StandardRuntimeMetadata.InvalidItemsInArray);
		}

		public static void SetIsInvalid(
			this IHasActiveForm sheet,
			ICell                      cell,
			int                        row,
			int                        col,
			bool                       value,
			string?                    extraData = null)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return;
			}

			sheet.SetCellMetadata(
				cell: cell,
				row: row,
				col: col,
				cellKey: StandardRuntimeMetadata.IsInvalid,
				arrayKey: StandardRuntimeMetadata.InvalidItemsInArray,
				value: value,
				extraData: extraData
			);
		}

		/// <summary>
		/// True when any variant is stored for this element under the user-list keys, whatever its
		/// value.
		/// </summary>
		public static bool IsCustomUserList(this IHasActiveForm sheet, CellElement cellElement)
		{
			if (sheet == null)
			{
				return false;
			}

			Variant value = sheet.GetVariantCellMetadata(                            
									cellElement,                         
									StandardRuntimeMetadata.UserListData, 
									StandardRuntimeMetadata.UserListDataInArray);
			return value != null;
		}

		public static bool IsCurrentCellUserList(this IHasSelectedActiveModelCell sheet)
		{
			if (sheet == null)
			{
				return false;
			}

			Variant value = sheet.GetCurrentCellVariantMetadata(
				StandardRuntimeMetadata.UserListData,
				StandardRuntimeMetadata.UserListDataInArray);
			return value != null;
		}

		/// <summary>
		/// Reads the user-list keys through the bool path: true when the array list holds this
		/// element's row and column, or when UserListData on a plain cell reads as true.
		/// </summary>
		public static bool IsCurrentCellUserList(this IHasActiveForm sheet, ICell cell, int row, int col)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return false;
			}

			return sheet.GetCellMetadata(cell, row, col, StandardRuntimeMetadata.UserListData, StandardRuntimeMetadata.UserListDataInArray);
		}

		/// <summary>
		/// True when the selected cell's value carries an array reference anywhere TryGetArrayRef
		/// looks.
		/// </summary>
		public static bool IsCurrentCellArrayRef(this IHasSelectedActiveModelCell sheet)
		{
			if (!IsValid(sheet) || sheet.SelectedActiveModelCell!.Value == null)
			{
				return false;
			}
			return TryGetArrayRef(sheet.SelectedActiveModelCell!.Value.Variant, out IValueArrayRef? _);
		}

		public static void SetIsUserList(this IHasActiveForm sheet, ICell cell, int row, int col, bool value, string? extraData = null)
		{
			if (sheet == null || cell == null || row < 1 || col < 1)
			{
				return;
			}

			sheet.SetCellMetadata(
				cell: cell,
				row: row,
				col: col,
				cellKey: StandardRuntimeMetadata.UserListData,
				arrayKey: StandardRuntimeMetadata.UserListDataInArray,
				value: value,
				extraData: extraData
			);
		}

		public static void SetCurrentCellIsUserList(this IHasSelectedActiveModelCell sheet, bool value, string? extraData = null)
		{
			if (sheet == null)
			{
				return;
			}

			sheet.SetCurrentCellMetadata(
				cellKey: StandardRuntimeMetadata.UserListData,
				arrayKey: StandardRuntimeMetadata.UserListDataInArray,
				value: value,
				extraData: extraData
			);
		}

		public static bool IsCellArrayRef(this IHasActiveForm sheet, CellElement cellElement)
		{
			if (sheet == null || cellElement == null || cellElement.BoundCell == null || cellElement.BoundCell.Value == null)
			{
				return false;
			}

			return TryGetArrayRef(cellElement.BoundCell.Value.Variant, out IValueArrayRef? _);
		}

		/// <summary>
		/// Removes the user-list data, print and type flags for the element. For an array cell,
		/// each call deletes the whole list under its array key. Exceptions are ignored.
		/// </summary>
		public static void RemoveUserListFromCell(this IHasActiveForm sheet, CellElement cellElement)
		{
			try
			{
				sheet.RemoveCellMetadata(cellElement, StandardRuntimeMetadata.UserListData, StandardRuntimeMetadata.UserListDataInArray);
				sheet.RemoveCellMetadata(cellElement, StandardRuntimeMetadata.UserListCanPrint, StandardRuntimeMetadata.UserListCanPrintInArray);
				sheet.RemoveCellMetadata(cellElement, StandardRuntimeMetadata.UserListType, StandardRuntimeMetadata.UserListTypeInArray);
			}
			catch
			{
				// Do nothing. This doesn't break anything.
			}
		}

		/// <summary>
		/// Moves a cell into the array-list scheme. It deletes arrayKey from the cell when present,
		/// otherwise cellKey, then appends intersection to the list under arrayKey on the given
		/// provider, creating the list as needed. No duplicate check is made.
		/// </summary>
		public static void CleanUpOldMetadataAndCreateNew(ICell cell, IItemProvider<MetadataKey, IMetadataValue> metadata, string intersection, MetadataKey cellKey, MetadataKey arrayKey)
		{
			cell.Metadata.DeleteValue(cell.Metadata.HasValue(arrayKey) ? arrayKey : cellKey);

			IMetadataValue? variantsMeta = metadata.GetOrCreateItem(arrayKey, out bool newValue);
			if (variantsMeta == null)
			{
				return;
			}

			if (newValue)
			{
				variantsMeta.Value = Variant.Create(new List<Variant>());
			}

			IList<string>? values = GetVariantValues(variantsMeta);
			if (values == null)
			{
				return;
			}

			values.Add(intersection);
			metadata.GetItem(arrayKey)!.Value = Variant.Create(values.Select(Variant.Create));
		}

		/// <summary>
		/// Rebuilds an element's invalid flag in the current format from oldIntersection and
		/// returns the new intersection, or null when no provider could be resolved.
		/// </summary>
		public static string UpdateCellMetadataToNewMetadataType(IForm form, ICell cell, string oldIntersection = null)
		{
			if (TryGetArrayMetadataProvider(form, cell, null, oldIntersection, out IItemProvider<MetadataKey, IMetadataValue>? metadata, out string? intersection))
			{
				CleanUpOldMetadataAndCreateNew(cell, metadata, intersection, StandardRuntimeMetadata.IsInvalid, StandardRuntimeMetadata.InvalidItemsInArray);
				return intersection;
			}

			return null;
		}

		/// <summary>
		/// Returns the text of the cell's InvalidItemsInArray value with every square bracket
		/// removed.
		/// </summary>
		public static string GetIntersection(ICell cell, MetadataKey invalidItemsInArray)
		{
			return cell.Metadata.GetValue(StandardRuntimeMetadata.InvalidItemsInArray).ToString().Replace("[", "").Replace("]", "");
		}
	}
}
