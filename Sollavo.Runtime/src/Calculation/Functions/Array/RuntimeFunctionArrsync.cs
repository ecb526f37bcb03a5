/*
 * Builds or updates a key-only data array. Its first column, named InternalUseOnly, holds the key
 * values read from one column of a source array, and its remaining columns are named by the
 * key-name arguments. When the previous evaluation left a data array behind, its rows are
 * reordered, inserted and optionally trimmed to match the source keys, and its columns are
 * reordered, inserted and trimmed to match the names, so existing cell contents follow their keys.
 * Otherwise a fresh array is filled from the source. Either way the result is flagged as an
 * ARRSYNC array.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Extensions;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(506)]
	public class RuntimeFunctionArrsync : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Takes a name, a source array and a source column, then at least one more argument,
			// up to 30 in all.
			if (arguments.NumArguments < 4 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function ARRSYNC");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			string name = ValueResolver.ResolveText(context, arguments.PopArg());
			IValueArray sourceArray = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
			int sourceColumn = ResolveColumnVisitor.Resolve(context, sourceArray, arguments.PopArg());
			if (name == null || sourceArray == null || sourceColumn == 0)
			{
				// With no resolvable source but an existing cell data array, and a parent formset
				// with no active view model info provider, the previous result is returned
				// unchanged instead of an error.
				if (sourceArray == null && context.PriorFormulaValue.IsCellDataArray())
				{
					// AND it's not being had from a viewmodel
					IFormset parentFormset = context.GetParentFormset();
					if (parentFormset != null && parentFormset.ActiveViewModelInfoProvider == null)
					{
						return RuntimeValueProxy.Create(context.PriorFormulaValue.ActualValue<ICellDataArray>());
					}
				}

				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var keyColumnNames = new List<string>();
			// Every argument but the last is a list of key column names with empty entries
			// dropped; the last is handled below because it may instead be the delete flag.
			while (arguments.NumArguments > 1)
			{
				IList<string> names = ResolveTextList.ResolveExcludeEmpty(context, arguments.PopArg());
				if (names == null)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				keyColumnNames.AddRange(names);
			}

			bool deleteExcessRows = false;
			if (arguments.HasArgsRemaining)
			{
				// The remaining argument is read as a boolean first; only when it is not one is it
				// popped as another list of names.
				bool? deleteFlag = ValueResolver.ResolveBool(context, arguments.Arg0);
				if (deleteFlag.HasValue)
				{
					deleteExcessRows = deleteFlag.Value;
				}
				else
				{
					IList<string> trailingNames = ResolveTextList.ResolveExcludeEmpty(context, arguments.PopArg());
					if (trailingNames == null)
					{
						return RuntimeValueProxy.RuntimeErrorInvalidValue;
					}

					keyColumnNames.AddRange(trailingNames);
				}
			}

			// The key column always sits at column 1, so the named columns start at column 2.
			keyColumnNames.Insert(0, "InternalUseOnly");
			int numberOfColumns = keyColumnNames.Count;
			//Check if dateinput array is already present in context.PriorFormulaValue
			DataArray dataInputArray = null;
			if (context.PriorFormulaValue.IsCellDataArray())
			{
				CellDataArray cda = context.PriorFormulaValue.ActualValue<ICellDataArray>() as CellDataArray;
				dataInputArray = cda?.Inner as DataArray;
			}

			if (dataInputArray != null)
			{
				// When the formset variable FakeSystemInfo is true, the existing array keeps its
				// old name.
				bool isFakeSystemInfo = false;
				IFormset parentFormset = context.GetParentFormset();
				if (parentFormset != null && parentFormset.VarSet.GetVariable("FakeSystemInfo").AsBool)
					isFakeSystemInfo = true;
				if (!isFakeSystemInfo)
					dataInputArray.Name = name;
				//For existing values, sync rows with new values
				for (int i = 0; i < sourceArray.NumRows; i++)
				{
					//Find matching row in dataInputArray
					bool previousSync = false;
					Variant keyColumnValueToBeMatched = sourceArray.GetItem(i + 1, sourceColumn);
					int dataInputArrayIndex = i + 1;
					int indexInDataArrayOfExistingRow = 0;
					// Rows before i + 1 are already placed, so the search starts there and
					// compares column 1 using FuzzyNumericValueComparison. Example: existing keys
					// B, A, C and source keys A, B: A is found at row 2 and swapped to row 1,
					// giving A, B, C; B is then already at row 2.
					for (int row = i; row < dataInputArray.NumRows; row++)
					{
						Variant dataInputArrayRowValue = ((IValueArray)dataInputArray).GetItem(row + 1, 1);
						if (FuzzyNumericValueComparison.Compare(context, keyColumnValueToBeMatched, dataInputArrayRowValue) == 0)
						{
							indexInDataArrayOfExistingRow =  row + 1;
							previousSync = true;
							break;
						}
					}
					if (previousSync)
					{
						if (dataInputArrayIndex != indexInDataArrayOfExistingRow)
						{
							//Need to swap previous row
							dataInputArray.SwapRows(dataInputArrayIndex, indexInDataArrayOfExistingRow);
						}
					}
					else
					{
						//Take and insert new row in the dataInputArray
						dataInputArray.InsertRows(dataInputArrayIndex, 1);
						// A key not found gets a new row at position i + 1; only its column 1 is
						// set, to the resolved key.
						Variant resolvedValue =
							ResolveValueVisitor.Resolve(context, keyColumnValueToBeMatched, false);
						dataInputArray.SetItem(dataInputArrayIndex, 1, resolvedValue);
					}
				}

				// After the loop the first rows, one per source row, match the source keys in
				// order, so any rows after them are unmatched; with the delete flag they are
				// removed, and the example above ends as A, B.
				if (deleteExcessRows && dataInputArray.NumRows > sourceArray.NumRows)
				{
					int deleteRows = dataInputArray.NumRows - sourceArray.NumRows;
					dataInputArray.DeleteRows(sourceArray.NumRows + 1, deleteRows);
				}
				//Key columns may have been changed. Sync column names
				for (int i = 1; i <= numberOfColumns; i++)
				{
					// Walks the wanted names in order: FindColumn returning 0 means the name is
					// absent, so a column is inserted at i; otherwise the existing column is
					// swapped into position i.
					string newColumnName = keyColumnNames[i - 1];
					int existingColumnIndex = dataInputArray.FindColumn(newColumnName);
					if (existingColumnIndex == 0)
					{
						//New column. Insert
						dataInputArray.InsertColumn(i, newColumnName);
					}
					else if (existingColumnIndex != i)
					{
						//Column exists but at different column index. Reorder
						dataInputArray.SwapColumns(i, existingColumnIndex);
					}
				}

				// Columns left past the wanted count carry names not in the list and are deleted.
				if (dataInputArray.NumCols > numberOfColumns)
				{
					int numColumsToBeDeleted = dataInputArray.NumCols - numberOfColumns;
					dataInputArray.DeleteColumns(numberOfColumns + 1, numColumsToBeDeleted);
				}
			}

			DataArray valueInputArray = dataInputArray;
			if (valueInputArray == null)
			{
				// New array: one row per source row, column 1 filled with the resolved keys, and
				// every column named from the list.
				valueInputArray = new DataArray(sourceArray.NumRows, numberOfColumns, name, true)
					{ContainerUniformId = context.FunctionContext.UniformId};
				for (int i = 1; i <= sourceArray.NumRows; i++)
				{
					Variant keychainValue = sourceArray.GetItem(i, sourceColumn);
					Variant resolvedValue = ResolveValueVisitor.Resolve(context, keychainValue, false);
					valueInputArray.SetItem(i, 1, resolvedValue);
				}

				for (int i = 0; i < numberOfColumns; i++)
				{
					valueInputArray.SetColumnName(i + 1, keyColumnNames[i]);
				}
			}

			// Set on both paths before the array is returned as a cell data array.
			valueInputArray.IsArrSync = true;
			return RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)valueInputArray);
		}
	}
}
