/*
 * Writes form data as an XML delta document through the XmlTextWriter passed to the constructor.
 * Visit(IFormsetData) opens an mxReturn element and writes one mxBook per form. With WriteRetOnly
 * set, each book gets only an empty dlBookDelta; otherwise Visit(IFormData) writes the whole book.
 * For each form, the writer first scans all cells, sheets and array cells for comments and tags,
 * and stores the result in fields that the cell and array writers read afterwards. Inside each
 * dlData block, array-valued cells are written as dlArray elements before the scalar cells are
 * written as dlCell elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
	public class LegacyBrasarenDeltaWriterVisitor
    {
        /// <summary>
        /// The visitor opens and closes elements only. It never calls WriteEndDocument and never
        /// flushes or closes the writer, so the caller has to do that.
        /// </summary>
        private readonly XmlTextWriter _writer;
	    /// <summary>
	    /// These are the 1-based positions of the override and estimated tags in _tags, set by
	    /// CheckIfFormHasTags, and 0 when the tag is absent. For example, _tags [ESTIMATED,
	    /// CELL_STATE_OVERRIDE] gives 2 for override and 1 for estimated.
	    /// </summary>
	    private int _overrideTagIdx;
	    private int _estimatedTagIdx;
	    /// <summary>
	    /// When true, a cell that is not overridden and has a calculated value is written with that
	    /// value and cv="T" instead of its stored value.
	    /// </summary>
	    public bool SaveCalculatedValues = false;
		/// <summary>
		/// When true, each dlCell also gets a nested mxData element holding the cell's metadata.
		/// </summary>
		public bool SaveCellMetadata = false;
		private bool _wroteStartDocument = false;
		/// <summary>
		/// When true, books are written as mxBook shells holding an empty dlBookDelta, with no cell
		/// data.
		/// </summary>
		public bool WriteRetOnly = false;
	    private bool FormHasComments { get; set; }

	    /// <summary>
	    /// Reflects whatever the last CheckIfFormHasTags call collected, so it is only meaningful
	    /// for the form currently being written.
	    /// </summary>
	    private bool FormHasTags { get { return !_tags.IsNullOrEmpty(); } }
		private readonly List<string> _tags = new List<string>();

        public LegacyBrasarenDeltaWriterVisitor(XmlTextWriter writer)
        {
            _writer = writer;
		}

	    /// <summary>
	    /// Both public entry points call this, so either one can start a document. The flag keeps
	    /// the formset-to-form nesting from writing a second declaration.
	    /// </summary>
	    private void CheckWriteStartDocument()
	    {
		    //conditionally write the start document(must appear exactly once at the beginning of the document.
			if (!_wroteStartDocument)
			{
				_writer.WriteStartDocument();
				_wroteStartDocument = true;
			}
		}

        public void Visit(IFormsetData formset)
		{
			CheckWriteStartDocument();
			if (WriteRetOnly)
			{
				//output return element
				_writer.WriteStartElement("mxReturn");
				// The name attribute has to be written straight after the start tag, because
				// attributes cannot follow child elements.
				WriteReturnName(formset);
				foreach (var form in formset.Forms.Items)
				{
					WriteBookStartElement(form);
					//write empty data element
					_writer.WriteStartElement("dlBookDelta");
					// ChangeExtension replaces any existing extension or appends one, so "ABC" and
					// "ABC.X" both become "ABC.VTD".
					_writer.WriteAttributeString("file", Path.ChangeExtension(form.Id.TableName, ".VTD"));
					_writer.WriteEndElement(); //end dlBookDelta
					_writer.WriteEndElement(); //end mxBook
				}
				_writer.WriteEndElement(); //end mxReturn element
			}
			else
			{
				//output return element
				_writer.WriteStartElement("mxReturn");
				WriteReturnName(formset);
				foreach (var form in formset.Forms.Items)
					Visit(form);
				_writer.WriteEndElement(); //end mxReturn element
			}
		}

		/// <summary>
		/// Writes the name attribute only when the formset has Name metadata; otherwise mxReturn
		/// gets no name.
		/// </summary>
		private void WriteReturnName(IFormsetData formset)
		{
			var nameMetaitem = formset.MetadataValues.GetItem(StandardMetadataTypes.Name);
			if (nameMetaitem != null)
				_writer.WriteAttributeString("name", nameMetaitem.Value.AsString);
		}

		/// <summary>
		/// Leaves mxBook open so the caller can add children; every caller closes it with its own
		/// WriteEndElement.
		/// </summary>
		private void WriteBookStartElement(IFormData form)
		{
			_writer.WriteStartElement("mxBook");
			_writer.WriteAttributeString("book", form.Id.TableName);
			_writer.WriteAttributeString("master", form.MasterId.Name + ".VTS");
			_writer.WriteAttributeString("year", form.MasterId.Year.ToString());
			// Books with master HIDDENWB or ACTIVITY are marked viewable="0", and every other book
			// "1".
			var viewable = (form.MasterId.Name == "HIDDENWB" || form.MasterId.Name == "ACTIVITY") ? "0" : "1";
			_writer.WriteAttributeString("viewable", viewable);
			_writer.WriteAttributeString("saved", "1");
		}

		public void Visit(IFormData form)
		{
			CheckWriteStartDocument();
			WriteBookStartElement(form);
			// Variables and form metadata go in an mxData element inside mxBook, ahead of
			// dlBookDelta.
			VisitFormVarsets(form);
			//write the data element
			_writer.WriteStartElement("dlBookDelta");
			//write comment types
			CheckIfFormHasComments(form);
			// One comment type is declared, USER with idx 1. This matches the type="1" that
			// VisitComment writes on every dlComment.
			if (FormHasComments)
			{
				_writer.WriteStartElement("dlCommentTypes");
				_writer.WriteStartElement("dlCommentType");
				_writer.WriteAttributeString("idx", 1.ToString());
				_writer.WriteAttributeString("name", "USER");
				_writer.WriteEndElement();	//end dlCommentType
				_writer.WriteEndElement();	//end dlCommentTypes
			}

			//write tag types
			CheckIfFormHasTags(form);
			if (FormHasTags)
			{
				_writer.WriteStartElement("dlTagTypes");
				// Numbering starts at 1 so each idx agrees with the IndexOf + 1 values stored for
				// the override and estimated tags.
				var tagIdx = 1;
				foreach (var tag in _tags)
				{
					_writer.WriteStartElement("dlTagType");
					_writer.WriteAttributeString("idx", (tagIdx++).ToString());
					_writer.WriteAttributeString("name", tag);
					_writer.WriteEndElement(); //end dlTagType
				}
				_writer.WriteEndElement(); //end dlTagTypes

			}
				
			//write cell data
			if (0 < form.Cells.Count)
			{
				// The first loop writes dlArray elements for array-valued cells. The second writes
				// dlCell elements and returns early for any cell whose calculated or stored value
				// is an array, so no cell is written as both.
				_writer.WriteStartElement("dlData");
				foreach (var cell in form.Cells.Items)
					VisitArrays(cell);
				foreach (var cell in form.Cells.Items)
					Visit(cell);
				_writer.WriteEndElement();
			}
			//write sheets data
			if (0 < form.Sheets.Count)
			{
				_writer.WriteStartElement("dlSheets");
				foreach (var sheet in form.Sheets.Items)
					Visit(sheet);
				_writer.WriteEndElement();
			}
			// Closes dlBookDelta here and mxBook next; mxBook was opened by WriteBookStartElement.
			_writer.WriteEndElement(); //end dlBookDelta element
			_writer.WriteEndElement(); //end form element
		}

		/// <summary>
		/// Unlike a form, a sheet always gets a dlData element, even when it has no cells.
		/// </summary>
		public void Visit(ISheetData sheet)
		{
			//output sheet element
			_writer.WriteStartElement("dlSheet");

			_writer.WriteAttributeString("name", sheet.Name);
			//output data element containing sheet cells
			_writer.WriteStartElement("dlData");
			foreach (var cell in sheet.Cells.Items)
				VisitArrays(cell);
			foreach (var cell in sheet.Cells.Items)
				Visit(cell);
			_writer.WriteEndElement(); //end data element
			_writer.WriteEndElement(); //end sheet element
		}

		/// <summary>
		/// Each of the three array kinds is read through ActualValue&lt;ICellDataArray&gt; and
		/// written by Visit(cell, array).
		/// </summary>
		public void VisitArrays(INamedCellData cell)
		{
			var rawValue = cell.CalculatedValue;
			if (rawValue.IsArrayRef() || rawValue.IsValueArray() || rawValue.IsCellDataArray())
			{
				var array = rawValue.ActualValue<ICellDataArray>();
				Visit(cell, array);
			}
		}

		/// <summary>
		/// A cell is skipped when it holds an array, when its stored value is of an ignored kind,
		/// when it has nothing to record (not overridden, not estimated, no calculated or entered
		/// value and no comment), or when its id starts with "FormVar.".
		/// </summary>
		public void Visit(INamedCellData cell)
		{
			if (IsArrayValue(cell.CalculatedValue) || IsArrayValue(cell.Value))
				return;

			if (IsValueToIgnore(cell.Value))
				return;
			if (!cell.IsOverridden() && !cell.IsEstimated() && cell.CalculatedValue.IsUnset && cell.EnteredValue.IsUnset && cell.MetadataValues.GetItem(StandardRuntimeMetadata.UserComment) == null)
				return;
			if (cell.Id.StartsWith("FormVar."))
				return;

			//output cell element
			_writer.WriteStartElement("dlCell");
			_writer.WriteAttributeString("name", cell.Id);
			// The stored value is used by default and is replaced by the calculated value only
			// under SaveCalculatedValues.
			var value = cell.Value;
			if (SaveCalculatedValues && !cell.CalculatedValue.IsUnset && !cell.IsOverridden())
			{
				value = cell.CalculatedValue;
				_writer.WriteAttributeString("cv", "T");
			}

			if (cell.IsOverridden() || cell.IsEstimated())
			{
				var tags = "";
				if (cell.IsOverridden())
				{
					// An overridden cell gets an empty fmla attribute and always writes its stored
					// value.
					_writer.WriteAttributeString("fmla", "");
					value = cell.Value;
					// The tags attribute lists the indices separated by commas. With override at 1
					// and estimated at 2, a cell that is both gets "1,2", and an estimated-only
					// cell gets "2".
					tags += _overrideTagIdx;
				}

				if (cell.IsEstimated())
					tags += (tags.IsEmpty() ? "" : ",") + _estimatedTagIdx;

				_writer.WriteAttributeString("tags", tags);
			}
			
			// Every dlCell carries val, even when the chosen value is unset.
			_writer.WriteAttributeString("val", RuntimeValueProxy.Proxy.AsMxPrefixedString(value));
			VisitComment(cell.MetadataValues);
			VisitMetadata(cell);

			_writer.WriteEndElement();
		}

		/// <summary>
		/// Writes at most one dlComment, holding the USER comment text as element content.
		/// </summary>
		private void VisitComment(IItemProvider<MetadataKey, IMetadataValue> metadataValues)
		{
			var commentValue = metadataValues.GetItem(StandardRuntimeMetadata.UserComment);
			if (commentValue != null)
			{
				_writer.WriteStartElement("dlComment");
				_writer.WriteAttributeString("type", 1.ToString());
				_writer.WriteString(commentValue.Value.AsString);
				_writer.WriteEndElement(); //end of comment element
			}
		}


		/// <summary>
		/// Skips mxData entirely when the form has neither variables nor metadata.
		/// </summary>
		public void VisitFormVarsets(IFormData form)
		{
			if (form.VarSet.Names.Count() < 1 && form.MetadataValues.Count < 1)
				return;//nothing to write
			_writer.WriteStartElement("mxData");
			Visit(form.VarSet);
			Visit(form.MetadataValues);
			_writer.WriteEndElement();
		}

		/// <summary>
		/// Each variable becomes an mxValue carrying its name and prefixed Variant value. Unlike
		/// metadata, no value kind is filtered out.
		/// </summary>
		public void Visit(IVariableSet varSet)
		{
			foreach (var name in varSet.Names)
			{
				var value = varSet.GetVariable(name);
				//write varset as mxValue element
				_writer.WriteStartElement("mxValue");
				_writer.WriteAttributeString("name", name);
				_writer.WriteAttributeString("val", RuntimeValueProxy.Proxy.AsMxPrefixedString(value.Variant));
				_writer.WriteEndElement(); //end mxValue element
			}
		}

		public void VisitMetadata(INamedCellData namedCellData)
		{
			if (SaveCellMetadata && namedCellData.MetadataValues.Items.Any())
			{
				//write cell metadata as mxData element (similar to form metadata above)
				_writer.WriteStartElement("mxData");
				Visit(namedCellData.MetadataValues);
				_writer.WriteEndElement(); //end mxData element
			}
		}

		/// <summary>
		/// Each metadata entry becomes an mxValue named after its key. Entries of the kinds
		/// IsValueToIgnore matches are dropped.
		/// </summary>
		public void Visit(IItemProvider<MetadataKey, IMetadataValue> metadataProvider)
		{
			//write the metadata keyvalues
			foreach (var keyValueEntry in metadataProvider.Items)
			{
				//skip values the BRASAREN writer can't handle
				if (IsValueToIgnore(keyValueEntry.Value))
					continue;
				//write metadata as mxValue element
				_writer.WriteStartElement("mxValue");
				//write the metadata key as name
				_writer.WriteAttributeString("name", keyValueEntry.Key.Name);
				//write metadata value as val
				_writer.WriteAttributeString("val", RuntimeValueProxy.Proxy.AsMxPrefixedString(keyValueEntry.Value));
				_writer.WriteEndElement(); //end mxValue element
			}
		}

		private static bool IsArrayValue(Variant value)
		{
			var result = false;
			if (value.IsArrayRef() || value.IsValueArray() || value.IsCellDataArray())
				result = true;
			return result;
		}

	    /// <summary>
	    /// Matches errors, app-defined values, enhanced values, value lists and byte arrays;
	    /// callers drop all of these from the output.
	    /// </summary>
	    private static bool IsValueToIgnore(Variant value)
	    {
		    var result = false;
			if (value.IsError() || value.IsAppDefinedValue || value.IsEnhancedValue || value.IsValueList || value.IsByteArray)
			    result = true;
		    return result;
	    }

	    /// <summary>
	    /// Writes a sparse dlArray. Cells that are null, empty, arrays or of an ignored kind are
	    /// skipped. A row with no written cells produces no dlRec, and the next dlRec carries rec
	    /// with its row number. Example: if row 2 of 3 is empty, rows 1 and 3 are written and row 3
	    /// gets rec="3". Within a row, the first dlCol written after a skipped column carries col.
	    /// Example: if column 1 is empty and columns 2 and 3 are set, column 2 gets col="2" and
	    /// column 3 gets no col attribute.
	    /// </summary>
	    public void Visit(INamedCellData cell, ICellDataArray array)
		{
			_writer.WriteStartElement("dlArray");
			_writer.WriteAttributeString("name", cell.Id);
			// Primary data arrays are written as type "data", all others as "derived".
			var type = (array.IsPrimaryDataArray) ? "data" : "derived";
			_writer.WriteAttributeString("type", type);
			_writer.WriteAttributeString("rows", array.NumRows.ToString());
			_writer.WriteAttributeString("cols", array.NumCols.ToString());
			//write the array column definitions
			foreach (var columnName in array.ColumnNames)
			{
				_writer.WriteStartElement("dlColDef");
				_writer.WriteAttributeString("name", columnName);
				_writer.WriteEndElement(); //end dlColDef element
			}
			// Carries across rows. It is set after a row that wrote nothing and cleared after a
			// row that wrote data.
			var needRecAttrib = false;
			//write the array data
			for (var rowIdx = 1; rowIdx <= array.NumRows; rowIdx++)
			{
				var lineNoRec = true; //first write <dlRec> with no rec attrib
				// Reset for each row, so a gap at the end of one row does not put col on the first
				// cell of the next row.
				var writeEmptyColIdAttrib = false;
				for (var colIdx = 1; colIdx <= array.NumCols; colIdx++)
				{
					var arrayCell = array.GetItem(new MatrixPos(rowIdx, colIdx));
					if (arrayCell == null || arrayCell.Value.IsEmpty || IsArrayValue(arrayCell.Value) || IsValueToIgnore(arrayCell.Value))
					{
						writeEmptyColIdAttrib = true;
						continue; //the array might've been a sparse array with empty cells, don't write them
					}

					if (lineNoRec)
					{
						_writer.WriteStartElement("dlRec");
						if (needRecAttrib)
						{
							_writer.WriteAttributeString("rec", rowIdx.ToString());
						}
						lineNoRec = false;
					}
					//write the array cell element
					_writer.WriteStartElement("dlCol");
					
					if (writeEmptyColIdAttrib)
					{
						_writer.WriteAttributeString("col", colIdx.ToString());
						writeEmptyColIdAttrib = false;
					}
					var recValKeyname = "val";
					// An overridden array cell stores its value under ovr instead of val. Tags are
					// built the same way as for scalar cells.
					if (arrayCell.IsOverridden() || arrayCell.IsEstimated())
					{
						var tags = "";
						if (arrayCell.IsOverridden())
						{
							recValKeyname = "ovr";
							tags += _overrideTagIdx;
						}

						if (arrayCell.IsEstimated())
							tags += (tags.IsEmpty() ? "" : ",") + _estimatedTagIdx;

						_writer.WriteAttributeString("tags", tags);
					}

					// An unset value still writes a dlCol, with its col, tags and comment but no
					// value attribute.
					if (!arrayCell.Value.IsUnset)
					{
						//write the column's value
						_writer.WriteAttributeString(recValKeyname, RuntimeValueProxy.Proxy.AsMxPrefixedString(arrayCell.Value));
					}

					VisitComment(arrayCell.MetadataValues);

					_writer.WriteEndElement(); //end dlCol element
				}

				if (lineNoRec)
				{
					needRecAttrib = true; //if this line had no data, then we must write the rec attribute in the next <dlRec>
				}
				else //write the ending if we wrote data
				{
					needRecAttrib = false;
					_writer.WriteEndElement(); //end dlRec element
				}
				
			}
			_writer.WriteEndElement(); //end dlArray element
		}


		/// <summary>
		/// Resets the flag and then stops at the first comment it finds in form cells, their array
		/// cells, sheet cells or their array cells.
		/// </summary>
		public void CheckIfFormHasComments(IFormData form)
		{
			FormHasComments = false;
			if (0 < form.Cells.Count)
			{
				foreach (var cell in form.Cells.Items)
				{
					var commentValue = cell.MetadataValues.GetItem(StandardRuntimeMetadata.UserComment);
					if (commentValue != null || ArrayHasComments(cell))
					{
						FormHasComments = true;
						return;
					}
				}
			}
			if (0 < form.Sheets.Count)
			{
				foreach (var sheet in form.Sheets.Items)
				{
					foreach (var cell in sheet.Cells.Items)
					{
						var commentValue = cell.MetadataValues.GetItem(StandardRuntimeMetadata.UserComment);
						if (commentValue != null || ArrayHasComments(cell))
						{
							FormHasComments = true;
							return;
						}
					}
				}
			}
		}


		/// <summary>
		/// Collects the tags in first-seen order without duplicates, so the idx each tag gets
		/// depends on which kind appears first. If an estimated cell comes before any overridden
		/// one, ESTIMATED is 1 and CELL_STATE_OVERRIDE is 2.
		/// </summary>
		public void CheckIfFormHasTags(IFormData form)
		{
			_tags.Clear();
			if (0 < form.Cells.Count)
			{
				foreach (var cell in form.Cells.Items)
				{
					if (cell.IsOverridden())
						AddTag("CELL_STATE_OVERRIDE");
					if (cell.IsEstimated())
						AddTag("ESTIMATED");
					AddArrayTags(cell);

				}
			}
			if (0 < form.Sheets.Count)
			{
				foreach (var sheet in form.Sheets.Items)
				{
					foreach (var cell in sheet.Cells.Items)
					{
						if (cell.IsOverridden())
							AddTag("CELL_STATE_OVERRIDE");
						if (cell.IsEstimated())
							AddTag("ESTIMATED");
						AddArrayTags(cell);
					}
				}
			}

			// IndexOf returns -1 for an absent tag, so the stored index becomes 0.
			_overrideTagIdx = _tags.IndexOf("CELL_STATE_OVERRIDE") + 1;
			_estimatedTagIdx = _tags.IndexOf("ESTIMATED") + 1;

		}

		/// <summary>
		/// The cells held by an array value, row by row; none for a cell that holds no array.
		/// </summary>
		private static IEnumerable<ICellData> ArrayCells(INamedCellData cell)
		{
			// Only the calculated value is checked. Cells are yielded lazily, and positions with
			// no cell are skipped.
			if (!IsArrayValue(cell.CalculatedValue))
				yield break;
			var array = cell.CalculatedValue.ActualValue<ICellDataArray>();
			for (var rowIdx = 1; rowIdx <= array.NumRows; rowIdx++)
			{
				for (var colIdx = 1; colIdx <= array.NumCols; colIdx++)
				{
					var arrayCell = array.GetItem(new MatrixPos(rowIdx, colIdx));
					if (arrayCell != null)
						yield return arrayCell;
				}
			}
		}

		private static bool ArrayHasComments(INamedCellData cell)
		{
			// Any stops at the first array cell that has a comment.
			return ArrayCells(cell).Any(arrayCell => arrayCell.MetadataValues.GetItem(StandardRuntimeMetadata.UserComment) != null);
		}

		private void AddArrayTags(INamedCellData cell)
		{
			foreach (var arrayCell in ArrayCells(cell))
			{
				if (arrayCell.IsOverridden())
					AddTag("CELL_STATE_OVERRIDE");
				if (arrayCell.IsEstimated())
					AddTag("ESTIMATED");
			}
		}

		/// <summary>
		/// The Contains check keeps one entry per tag, which keeps the idx numbering in dlTagTypes
		/// stable.
		/// </summary>
		private void AddTag(string tag)
		{
			if (! _tags.Contains(tag))
				_tags.Add(tag);
		}

	}
}
