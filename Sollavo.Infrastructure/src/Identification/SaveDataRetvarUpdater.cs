/*
 * Records the machine's address history in the formset's SaveData variable as a four-column array
 * of timestamp, address, device id and port, newest row first. UpdateMachineInfo reads the
 * variable, or starts a new empty array when it is missing or not a cell data array. It adds a row
 * only when the change counts as significant, then writes the array back.
 */
using System.ComponentModel.Composition;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Infrastructure.Identification
{
	/// <summary>
	/// Manages adding a record to the 'SaveData' retvar if there is a machine info change.
	/// </summary>
	[Export(typeof(ISaveDataRetvarUpdater))]
	public class SaveDataRetvarUpdater : ISaveDataRetvarUpdater
	{
		#region Sub Data Header locations
		/// <summary>
		/// Row 1 holds the most recent entry, since WriteData inserts each new row at position 1.
		/// </summary>
		private static readonly MatrixPos _timeStampPos = new MatrixPos(1, 1);
		private static readonly MatrixPos _addressPos = new MatrixPos(1, 2);
		private static readonly MatrixPos _idPos = new MatrixPos(1, 3);
		private static readonly MatrixPos _portPos = new MatrixPos(1, 4);
		#endregion

		public void UpdateMachineInfo(IFormset formset, MachineInfo info)
		{
			var saveData = formset.VarSet.HasVariable("SaveData")
				? formset.VarSet.GetVariable("SaveData") : RuntimeValue.Unset;

			var array = saveData.Variant.IsCellDataArray()
				? saveData.CellDataArray() : CreateArray();

			WriteData(array, info);
			// The variable is set even when no row was added, so a missing or non-array SaveData
			// is replaced by the array.
			formset.VarSet.SetVariable("SaveData", RuntimeValue.Create(array));
		}

		public bool IsSignificantChange(IFormset formset, MachineInfo info)
		{
			if (!formset.VarSet.HasVariable("SaveData"))
			{
				return true;
			}

			var saveData = formset.VarSet.GetVariable("SaveData");

			if (!saveData.Variant.IsCellDataArray())
			{
				return true;
			}

			return IsSignificantChange(saveData.CellDataArray().ValueArray, info);
		}

		#region Private Stuff
		private ICellDataArray CreateArray()
		{
			var array = new DataArray(0, 4, "SaveData", true);
			array.SetColumnName(_timeStampPos.Column, "IPTimeStamp");
			array.SetColumnName(_addressPos.Column, "IPAddress");
			array.SetColumnName(_idPos.Column, "DeviceID");
			array.SetColumnName(_portPos.Column, "IPPort");
			return array;
		}


		private void WriteData(ICellDataArray dest, MachineInfo info)
		{
			var array = dest.ValueArray;
			if (!IsSignificantChange(array, info))
			{
				return;
			}

			array.InsertRows(1, 1);
			// The timestamp is stored as an OLE Automation date of the UTC time.
			array.SetItem(_timeStampPos, info.IpTimeStamp.UtcDateTime.ToOADate());
			array.SetItem(_addressPos, info.IpAddress.ToString());
			array.SetItem(_idPos, info.DeviceId);
			array.SetItem(_portPos, info.Port);
		}

		private bool IsSignificantChange(IValueArray array, MachineInfo info)
		{
			return array.NumRows <= 0
				   || array.GetItem(_addressPos).AsString != info.IpAddress.ToString()
				   || array.GetItem(_idPos).AsString != info.DeviceId;
		}
		#endregion
	}
}
