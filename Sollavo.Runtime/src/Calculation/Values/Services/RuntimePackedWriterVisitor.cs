/*
 * Writes runtime values into the packed binary layout that RuntimeBinaryReaderExtensions reads,
 * and each Visit returns the count it accumulates from the writer calls. An error packs into one
 * tag byte. A cell data array is written either as a data array (all values plus row ids) or as a
 * calculated array (optional calculated values plus run-length encoded overrides). An array
 * reference writes the value it points at. An indirect reference to a global name is resolved
 * through the optional formset data and written as that cell's value. Any other reference becomes
 * zero when array calculations are saved, and otherwise throws.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Extensions;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Core.IO;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimePackedWriterVisitor : PackedWriterVisitor,
        IRuntimeValueVisitor<System.IO.BinaryWriter, int>
    {
        /// <summary>
        /// _saveArrayCalcs applies to every calculated array. _saveNextArrayCalcs applies only to
        /// the next calculated array and is cleared once it has been used.
        /// </summary>
        private bool _saveArrayCalcs, _saveNextArrayCalcs;
        private readonly IFormsetData _formsetData;

        public RuntimePackedWriterVisitor(bool saveArrayCalcs = false, IFormsetData formsetData = null)
        {
            _saveArrayCalcs = saveArrayCalcs;
            _formsetData = formsetData;
        }

        /// <summary>
        /// Call this right before visiting the array. A primary data array is written without
        /// reading the flag, so the flag then stays set for the next calculated array.
        /// </summary>
        public void SaveNextArrayCalcs()
        {
            _saveNextArrayCalcs = true;
        }

        public int Visit(System.IO.BinaryWriter writer, CalcValueError value)
        {
            // The error code is ORed into 224 (0b11100000), so codes 0 to 15 fill the low four
            // bits that the reader masks out. For example, code 3 becomes tag 227.
            return writer.WritePackedValueType((PackedValueType) (byte) ((int) value | 224));
        }

        public virtual int Visit(System.IO.BinaryWriter writer, IReference value)
        {
            try
            {
                // The global name comes from the reference's own segment, and the FormKey from its
                // FormInstance parent. The cell found there is written recursively as a plain
                // value. Any exception during this lookup is swallowed and falls through to the
                // fallback below.
                if (value.ReferenceType == ReferenceType.Indirect &&
                    value.ReferenceUniformId.Segment.Axis == FormsetUniformIdAxis.GlobalName)
                {
                    var globalName = value.ReferenceUniformId.Segment.GetValue<string>();
                    var formKey = value.ReferenceUniformId
                        .GetParentId(FormsetUniformIdAxis.FormInstance)
                        .Segment.GetValue<FormKey>();
                    if (_formsetData != null)
                        return _formsetData.Forms.GetItem(formKey).Cells.GetItem(globalName)
                            .Value.Accept(writer, this);
                }
            }
            catch (Exception)
            {
            }

            // Writes zero in place of the reference only when array calculations are being saved.
            if (_saveArrayCalcs)
                return Variant.ZeroDouble.Accept(writer, this);
            throw new NotImplementedException();
        }

        public int Visit(System.IO.BinaryWriter writer, IValueArray value)
        {
            throw new NotImplementedException();
        }

        public int Visit(System.IO.BinaryWriter writer, ICellDataArray value)
        {
            if (value.IsPrimaryDataArray)
            {
                // The data-array form is used only for primary arrays where the array itself or
                // its Inner is a DataArrayBase. Every other array takes the calculated form.
                var isDataArray = (value is DataArrayBase) ||
                                  (value.Inner is DataArrayBase);
                if (isDataArray)
                    return WriteDataArray(writer, value);
            }

            var includeCalcs = _saveArrayCalcs || _saveNextArrayCalcs;
            _saveNextArrayCalcs = false;
            return WriteCalculatedArray(writer, value, includeCalcs, true);
        }

        private int WriteCalculatedArray(System.IO.BinaryWriter writer, ICellDataArray value,
            bool includeCalcs, bool includeOverrides)
        {
            var hasOverrides = value.HasOverrides;
            // The override section is written only when the array has at all; the flag bits match
            // those the reader tests.
            includeOverrides = includeOverrides && hasOverrides;
            var includes = (uint) ((includeCalcs ? 0b00000001 : 0) | (includeOverrides ? 0b00000010 : 0));
            var len = writer.WritePackedValueType(PackedValueType.Runtime_CalculatedArray);
            // Rows are written first, then columns, which the reader reads as width and then
            // height.
            len += writer.Write7BitEncodedUInt((uint) value.NumRows);
            len += writer.Write7BitEncodedUInt((uint) value.NumCols);
            len += writer.Write7BitEncodedUInt(includes);
            for (var i = 0; i < value.NumCols; i++)
                len += writer.WriteStringOrNull(value.ColumnNames[i]);

            if (includeCalcs)
            {
                foreach (var sub in value.Items)
                {
#pragma warning disable CS0618 // Type or member is obsolete for Forms Version 3 Backward-compatibility
                    // Each cell's boolean flag counts as one byte. Without overrides in the array,
                    // the flag is false and no cell is asked whether it is overridden.
                    len += 1;
                    writer.Write(hasOverrides && sub.IsOverridden());
                    len += sub.Value.Accept(writer, this);
#pragma warning restore CS0618
                }
            }

            if (includeOverrides)
            {
                // The first pass collects run lengths, alternating between cells that are not
                // overridden (counted in numTrue) and overridden cells (counted in numFalse, with
                // inT true while inside such a run). Runs always start with a non-overridden run,
                // which may be 0. For example, plain, plain, overridden, plain gives 2, 1, 1.
                var arrayos = new List<int>();
                var numTrue = 0;
                var numFalse = 0;
                var inT = false;
                foreach (var val in value.Items)
                {
                    if (inT)
                    {
                        if (val.IsOverridden())
                        {
                            numFalse++;
                            continue;
                        }

                        inT = false;
                        arrayos.Add(numFalse);
                        numFalse = 0;
                        numTrue = 1;
                        continue;
                    }

                    if (val.IsOverridden())
                    {
                        inT = true;
                        arrayos.Add(numTrue);
                        numFalse = 1;
                        numTrue = 0;
                        continue;
                    }

                    numTrue++;
                }

                // The run still open when the loop ends is appended as the last count.
                if (inT)
                    arrayos.Add(numFalse);
                else
                    arrayos.Add(numTrue);

                // The second pass writes the first count up front and each later count at the
                // first cell of its run, interleaving the entered values of overridden cells. This
                // is the same order in which ReadCalculatedArray consumes them.
                var isTrue = true;
                numTrue = arrayos[0];
                arrayos.RemoveAt(0);
                len += writer.Write7BitEncodedUInt((uint) numTrue);
                foreach (var val in value.Items)
                {
                    if (isTrue)
                    {
                        if (numTrue == 0)
                        {
                            isTrue = false;
                            numFalse = arrayos[0];
                            arrayos.RemoveAt(0);
                            len += writer.Write7BitEncodedUInt((uint) numFalse);
                        }
                    }
                    else if (numFalse == 0)
                    {
                        isTrue = true;
                        numTrue = arrayos[0];
                        arrayos.RemoveAt(0);
                        len += writer.Write7BitEncodedUInt((uint) numTrue);
                    }

                    if (isTrue)
                    {
                        numTrue--;
                        continue;
                    }

                    numFalse--;
                    // Overridden cells store EnteredValue, not Value.
                    len += val.EnteredValue.Accept(writer, this);
                }
            }

            return len;
        }

        private int WriteDataArray(System.IO.BinaryWriter writer, ICellDataArray value)
        {
            var len = writer.WritePackedValueType(PackedValueType.Runtime_DataArray);
            len += writer.Write7BitEncodedUInt((uint) value.NumRows);
            len += writer.Write7BitEncodedUInt((uint) value.NumCols);

            for (var i = 0; i < value.NumCols; i++)
                len += writer.WriteStringOrNull(value.ColumnNames[i]);

            foreach (var val in value.Items)
                len += val.Value.Accept(writer, this);

#pragma warning disable CS0618 // Type or member is obsolete for Forms Version 3 Backward-compatibility
            var dataArrayBase = value as DataArrayBase;
            if (dataArrayBase == null)
                dataArrayBase = value.Inner as DataArrayBase;
#pragma warning restore CS0618
            // Row ids are written for rows 1 to NumRows in order, which is the order ReadDataArray
            // applies them with SetRowId.
            if (dataArrayBase != null)
            {
                for (var i = 1; i <= value.NumRows; i++)
                {
                    var rowId = dataArrayBase.GetRowId(i);
                    writer.Write(rowId.AsGuid);
                }
            }

            return len;
        }

        public int Visit(System.IO.BinaryWriter writer, IValueArrayRef value)
        {
            // The value at the referenced position is written, so the reader gets a plain value
            // back and not a reference.
            return value.Array.GetItem(value.ReferencedPosition).Value.Accept(writer, this);
        }

        public int Visit(System.IO.BinaryWriter writer, RuntimeLambda value)
        {
            throw new NotImplementedException();
        }
    }
}
