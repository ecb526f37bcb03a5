/*
 * Converts ATXml input into complete formset data and stores it. Through the native conversion
 * calls on the base class, it first turns the ATXml into the legacy Brasaren return format and
 * reads that as sparse formset data. It then copies the header fields from the source's CLIENT
 * element into the formset metadata. Next it builds a full formset from the master forms and
 * overlays the sparse data with ATXmlFormsetDataApplier. The source is read twice, once by the
 * converter and once by WriteClientMetadata, so stream input must be seekable. Every entry point
 * that converts refuses to run in a 64-bit process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
	public class LegacyAtxmlReader : MelrilixConvertInterop
	{
        public class ATXmlFormsetDataApplier
        {
            /// <summary>
            /// Chooses the order in which a form's named cells are applied. The default is the
            /// provider's own order, and _specializedOrdering overrides it for certain form names.
            /// </summary>
            private delegate IEnumerable<INamedCellData<IFormData, FormKey>> OrderedCellProvider(IItemProvider<String, INamedCellData<IFormData, FormKey>> itemProvider);
            
            /// <summary>
            /// Maps a sparse form key to the destination form key. A key that is not in the map is
            /// used unchanged, so an empty map means identity. It must be set before
            /// ApplyFormsetData, because the lookup dereferences it.
            /// </summary>
            public Dictionary<FormKey, FormKey> Map { get; set; }
            
            /// <summary>
            /// Stores destFormset in _formset for later array-row updates. It then applies each
            /// sparse form in turn, and finally the formset-level metadata.
            /// </summary>
            public void ApplyFormsetData (IFormset destFormset, IFormsetData formsetData, DataApplyFlags flags = DataApplyFlags.None)
            {
                _formset = destFormset;
                
                foreach (IFormData item in formsetData.Forms.Items)
                {
                    OrderedCellProvider cellProvider;
                    // Cell ordering is looked up by the sparse form's own name, not by the mapped
                    // key.
                    if (!_specializedOrdering.TryGetValue(item.Id.Name, out cellProvider))
                    {
                        cellProvider = p => p.Items;
                    }
                    
                    // If the form is not found and AddForms is not set, that form's data is
                    // skipped silently.
                    IForm destForm = destFormset.GetForm(Map.ContainsKey(item.Id) ? Map[item.Id] : item.Id);
                    if (destForm != null)
                    {
                        ApplyFormData(destForm, item, cellProvider, flags);
                    }
                    else if ((flags & DataApplyFlags.AddForms) != 0)	//	Create a form.
                    {
                        // A new form is created from the sparse form's master id. If creation
                        // returns null, that form's data is dropped.
                        IForm newForm = destFormset.AddForm(item.MasterId);
                        if (newForm != null)
                        {
                            ApplyFormData(newForm, item, cellProvider, flags);
                        }
                    }
                }
                
                //	Apply the metadata form the formset data.
                ApplyMetadataValues(destFormset.Metadata, formsetData);
            }
            
            /// <summary>
            /// Used for forms named 1099GWKT, so that arrDetail is applied before the other cells.
            /// </summary>
            private static IEnumerable<INamedCellData<IFormData, FormKey>> GetCellsIn1099GOrder(IItemProvider<String, INamedCellData<IFormData, FormKey>> cells)
            {
                return ProcessFirst(cells, "arrDetail");
            }
            
            /// <summary>
            /// Used for forms named _990PF, so that arrGrantsPaid is applied before the other
            /// cells.
            /// </summary>
            private static IEnumerable<INamedCellData<IFormData, FormKey>> GetCellsIn990PfOrder(IItemProvider<String, INamedCellData<IFormData, FormKey>> cells)
            {
                return ProcessFirst(cells, "arrGrantsPaid");
            }

            /// <summary>
            /// Lazy iterator. It yields the named cell first, if present, and then every other cell
            /// in provider order. If the named cell is absent, the result is the plain provider
            /// order.
            /// </summary>
            private static IEnumerable<INamedCellData<IFormData, FormKey>> ProcessFirst(IItemProvider<String, INamedCellData<IFormData, FormKey>> cells, String firstCell)
            {
                if (cells.HasItem(firstCell))
                {
                    yield return cells.GetItem(firstCell);
                }
                
                // The named cell is excluded here so that it is not yielded twice.
                foreach (INamedCellData<IFormData, FormKey> cell in cells.Items.Where(c => c.Id != firstCell))
                {
                    yield return cell;
                }
            }

            /// <summary>
            /// Applies sheets before the form's own cells, then the form metadata. The cell order
            /// comes from cellProvider.
            /// </summary>
            private void ApplyFormData(IForm destForm, IFormData formData, OrderedCellProvider cellProvider, DataApplyFlags flags = DataApplyFlags.None)
            {
                foreach (ISheetData sheetData in formData.Sheets.Items)
                {
                    // Missing sheets are created. Missing forms or cells, by contrast, are
                    // skipped.
                    ISheet destSheet = destForm.GetSheet(sheetData.Id) ?? destForm.CreateSheet(sheetData.Id);
                    ApplySheetData(destSheet, sheetData, flags);
                }
                
                //	Apply the form's cell data
                foreach (INamedCellData<IFormData, FormKey> cellData in cellProvider(formData.Cells))
                {
                    // Form-level cells are matched by name. A name with no matching cell is
                    // ignored.
                    ICell destCell = destForm.GetCellByName(cellData.Id);
                    if (destCell != null)
                    {
                        ApplyCellData(destCell, cellData, flags);
                    }
                }
                
                //	Apply the form metadata.
                ApplyMetadataValues(destForm.Metadata, formData);
            }
            
            /// <summary>
            /// Sheet cells are matched by their local name within the sheet, and then the sheet
            /// metadata is copied.
            /// </summary>
            private void ApplySheetData(ISheet destSheet, ISheetData sheetData, DataApplyFlags flags = DataApplyFlags.None)
            {
                //	Apply the sheet's cell data
                foreach (INamedCellData<ISheetData, String> cellData in sheetData.Cells.Items)
                {
                    ICell destCell = destSheet.GetCellByLocalName(cellData.Id);
                    if (destCell != null)
                    {
                        ApplyCellData(destCell, cellData, flags);
                    }
                }
                
                //	Apply the sheet metadata.
                ApplyMetadataValues(destSheet.Metadata, sheetData);
            }
            
            /// <summary>
            /// Copies one cell's metadata and value. There are three cases. With a UserLink, the
            /// cell becomes a formula plus a cached value. With a table destination, rows are
            /// merged into the array. Otherwise a plain value is copied, but only when the source
            /// holds one.
            /// </summary>
            private void ApplyCellData (ICell destCell, ICellData cellData, DataApplyFlags flags = DataApplyFlags.None)
            {
                // Metadata is applied first, so it lands even when the value branches below return
                // early.
                ApplyMetadataValues(destCell.Metadata, cellData);

                if (cellData.AsMetadata().HasValue(StandardRuntimeMetadata.UserLink))
                {
                    // The link text becomes the formula body, prefixed with "=". The source's
                    // calculated value is kept as the current result.
                    destCell.Formula = "=" + cellData.AsMetadata().GetMetadataValue(StandardRuntimeMetadata.UserLink).Value.AsString;
                    destCell.CalculatedValue = RuntimeValue.Create(cellData.CalculatedValue);
                }
                else
                {
                    // The branch is chosen by the destination's type. The source value is then
                    // read as an array without a separate table check.
                    if (destCell.CalculatedValue.IsTable)
                    {
                        // An unset source leaves the destination array untouched.
                        if (cellData.CalculatedValue.IsUnset)
                        {
                            return;
                        }
                        
                        //	Appending array data when the source array is a derived array is invalid.
                        ICellDataArray sourceArray = cellData.CalculatedValue.ActualValue<ICellDataArray>();
                        // When the source is a derived array, nothing is copied into the
                        // destination.
                        if (sourceArray.IsDerivedArray())
                        {
                            return;
                        }
                        
                        ICellDataArray destArray = destCell.CalculatedValue.AsVariant.ActualValue<ICellDataArray>();
                        // Without AppendArrayData, lastData is 0 and the source rows overwrite
                        // from row 1. With the flag, they start after the last row that holds
                        // data.
                        Int32 lastData = ((flags & DataApplyFlags.AppendArrayData) != 0) ? FindLastRowWithData(destArray) : 0;
                        
                        // Counts how many source rows do not fit in the rows that follow lastData.
                        // Example: 10 destination rows, last data in row 7, 5 source rows gives 5
                        // - (10 - 7) = 2 rows to insert. Without append: 10 destination rows and
                        // 12 source rows also gives 2.
                        Int32 rowDelta = sourceArray.NumRows - (destArray.NumRows - lastData);
                        if (rowDelta > 0)	//	Do we need to insert any rows into the destination array?
                        {
                            //	We are going to insert rows after the last row in the array. If we are inserting into an derived array, we need to insert into the base array in order to make room.
                            
                            //	Otherwise, we can insert rows after the last one in the destination array.
                            IValueArray valueArray = destArray.ValueArray;
                            // For a derived destination, rows are inserted into the array that
                            // backs its last row.
                            if (destArray.IsDerivedArray())
                            {
                                IEnumerable<String> typeNames = Enumerable.Range(1, destArray.NumRows).Select(i => destArray.RowAssociations.AssociatedRow(i).AssociatedArray.Name).ToList();
                                valueArray = destArray.RowAssociations.AssociatedRow(destArray.NumRows).AssociatedArray;
                            }
                            
                            // New rows go after the current last row, so existing rows keep their
                            // indexes.
                            valueArray.InsertRows(destArray.NumRows + 1, rowDelta);
                            
                            //	Update the formset since we have potentially changed the number of rows in an array associated with other arrays in the formset. We have to update everything so that we won't be referencing stale data when we look up things later.
                            _formset.Update(false);
                        }

                        //	Copy row data from each source row/array to the destination rows.
                        for (Int32 destCol = 1; destCol <= sourceArray.NumCols; destCol++)
                        {
                            // Despite its name, sourceCol holds the destination column index. An
                            // unnamed source column maps by position; a named one is looked up in
                            // the destination by name. A result of 0 or less skips the column.
                            Int32 sourceCol = String.IsNullOrEmpty(sourceArray.ColumnNames[destCol - 1]) ? destCol : destArray.FindColumn(sourceArray.ColumnNames[destCol - 1]);
                            if (sourceCol > 0)
                            {
                                for (Int32 row = 1; row <= sourceArray.NumRows; row++)
                                {
                                    // Destination rows are offset by lastData. For example, with
                                    // lastData 7, source row 1 lands in destination row 8.
                                    var destElement = destArray.GetItem(MatrixPos.Create(lastData + row, sourceCol));
                                    var sourceElement = sourceArray.GetItem(MatrixPos.Create(row, destCol));
                                    
                                    if (destElement != null && sourceElement != null)
                                    {
                                        // The value is rebuilt from its object form rather than
                                        // sharing the source's Variant.
                                        destElement.Value = Variant.CreateFromObject(sourceElement.Value.AsObject);
                                    }
                                }
                            }
                        }

                        // The modified array is reassigned so that the cell holds it as its
                        // calculated value.
                        destCell.CalculatedValue = RuntimeValue.Create(destArray);
                    }
                    else if (cellData.Value.IsSet && !cellData.Value.IsEmpty)
                    {
                        // Unset or empty source values do not clear an existing destination value.
                        destCell.Value = RuntimeValue.Create(cellData.Value);
                    }
                }
            }
            
            /// <summary>
            /// Scans rows from the bottom up and returns the 1-based index of the last row with a
            /// meaningful value in any column. It returns 0 when no row qualifies or the array has
            /// no rows.
            /// </summary>
            private Int32 FindLastRowWithData(ICellDataArray array)
            {
                var lastRow = array.NumRows;
                for (; lastRow > 0; lastRow--)
                {
                    for (var col = 1; col <= array.NumCols; col++)
                    {
                        // The arrUniqueID column is ignored, case-insensitively, so a row holding
                        // only an id counts as empty.
                        if (!array.ColumnNames[col-1].EqualsIgnoreCase("arrUniqueID"))
                        {
                            var cell = array.GetItem(MatrixPos.Create(lastRow, col));
                            // A cell counts as data only when it exists, is neither empty nor
                            // unset, and is not an empty string.
                            if (cell != null && !cell.Value.IsEmpty && !cell.Value.IsUnset && (!cell.Value.IsString || !String.IsNullOrEmpty(cell.Value.AsString)))
                            {
                                return lastRow;
                            }
                        }
                    }
                }
                
                // Reached only when the loop runs out, at which point lastRow is 0.
                return lastRow;
            }
            
            /// <summary>
            /// Each source metadata value overwrites the destination's value for the same key. Keys
            /// the destination lacks are added.
            /// </summary>
            private void ApplyMetadataValues(IMetadata destMetadata, IMetadataItemProvider metadataProvider, DataApplyFlags flags = DataApplyFlags.None)
            {
                foreach (IMetadataValue item in metadataProvider.MetadataValues.Items)
                {
                    IMetadataValue destMetadataValue = destMetadata.GetMetadataValue(item.Key);
                    Variant value = Variant.CreateFromObject(item.Value.AsObject);
                    if (destMetadataValue != null)
                    {
                        destMetadataValue.Value = value;
                    }
                    else
                    {
                        destMetadata.Add(item.Key, value);
                    }
                }
            }

		    /// <summary>
		    /// Holds the formset set by the latest ApplyFormsetData call. ApplyCellData calls
		    /// Update on it after inserting array rows, so it must be set before any cell is
		    /// applied.
		    /// </summary>
		    IFormset _formset;
            
            /// <summary>
            /// Keyed by the sparse form's name. Names not listed here use the provider's default
            /// cell order.
            /// </summary>
            private static readonly Dictionary<String, OrderedCellProvider> _specializedOrdering = new Dictionary<String, OrderedCellProvider>{
                {"1099GWKT", GetCellsIn1099GOrder},
                {"_990PF", GetCellsIn990PfOrder},
            };
        }

		/// <summary>
		/// Shared by both the "address" and "street" entries, so the two element names write the
		/// same metadata key.
		/// </summary>
		private static readonly MetadataKey Address = new MetadataKey { Name = "ReturnHeader.Address", IntrinsicType = typeof(String), PersistValue = true };
		/// <summary>
		/// Maps child element names of the CLIENT element to metadata keys. Lookup is
		/// case-sensitive. Unlisted elements are ignored. When both address and street are present,
		/// the later one in the document wins.
		/// </summary>
		private static readonly Dictionary<String, MetadataKey> _clientXlate = new Dictionary<String, MetadataKey> { 

			{ "name", StandardMetadataTypes.Name },
			{ "address", Address },
			{ "street", Address },
			{ "city", new MetadataKey { Name = "ReturnHeader.City", IntrinsicType = typeof (String), PersistValue = true } },
			{ "state", new MetadataKey { Name = "ReturnHeader.State", IntrinsicType = typeof (String), PersistValue = true } },
			{ "zip", new MetadataKey { Name = "ReturnHeader.Zip", IntrinsicType = typeof (String), PersistValue = true } },
			{ "telephone", new MetadataKey { Name = "ReturnHeader.Telephone", IntrinsicType = typeof (String), PersistValue = true } },
			{ "clientnum", new MetadataKey { Name = "ReturnHeader.ClientNumber", IntrinsicType = typeof (String), PersistValue = true } },
			{ "ssnein", new MetadataKey { Name = "ReturnHeader.SsnOrEin", IntrinsicType = typeof (String), PersistValue = true } },
			{ "completed", FormsetMetadata.Complete }

		};

		/// <summary>
		/// Runs the native conversion pipeline: load the ATXml as Brasaren data, convert it to the
		/// return format, and save it to dest. The integer handles from load and convert are
		/// released only after the save.
		/// </summary>
		public void ToLegacyBrasarenReturn(FileInfo source, FileInfo dest)
		{
            // Checked before any native call is made.
            if (ProcessEx.Is64BitProcess())
                throw new BadImageFormatException("The Host Application must run in a 32-bit process space to access LegacyAtxmlReader functionality");

			Int32 src = LoadFile(source.FullName, null, SourceFmt.SRCFMT_BRASAREN_FALSE, InternalFmt.INTLIBFMT_BRASAREN);
			Int32 dst = ConvertDataEx(src, null, InternalFmt.INTLIBFMT_BRASAREN, ConvFlags.INTLIBFMT_BRASAREN_RETURN);
			SaveFile(dst, dest.FullName, InternalFmt.INTLIBFMT_BRASAREN_RETURN, ConvFlags.INTLIBFMT_BRASAREN_RETURN);
			ReleaseData(src);
			ReleaseData(dst);
		}

		/// <summary>
		/// Stream version of the same pipeline. StreamAdapter wraps each stream for the native
		/// calls, and the source is read from its current position.
		/// </summary>
		public void ToLegacyBrasarenReturn(Stream source, Stream dest)
		{
            if (ProcessEx.Is64BitProcess())
                throw new BadImageFormatException("The Host Application must run in a 32-bit process space to access LegacyAtxmlReader functionality");

            Int32 src = LoadStream(new StreamAdapter(source), 0, SourceFmt.SRCFMT_BRASAREN_FALSE, InternalFmt.INTLIBFMT_BRASAREN);
			Int32 dst = ConvertDataEx(src, null, InternalFmt.INTLIBFMT_BRASAREN, ConvFlags.INTLIBFMT_BRASAREN_RETURN);
			SaveStream(dst, new StreamAdapter(dest), InternalFmt.INTLIBFMT_BRASAREN_RETURN, ConvFlags.INTLIBFMT_BRASAREN_RETURN);
			ReleaseData(src);
			ReleaseData(dst);
		}        
        
        /// <summary>
        /// Builds a formset from the masters and copies the sparse data into it. When no repository
        /// is passed, one is loaded from context.MastersPath. The call throws if that path is empty
        /// or holds no master descriptors.
        /// </summary>
        public IFormsetData ToCompleteFormsetData (IFormsetData sparseData, LegacyAtxmlConversionContext context, IFormMasterRepository masterRepo = null)
        {
            if (masterRepo == null)
            {
                if (String.IsNullOrEmpty(context.MastersPath))
                {
                    throw new InvalidOperationException("The MasterPath is required to import ATXml data.");
                }
                
                masterRepo = new FileBasedFormMasterRepository(context.MastersPath);

                if (masterRepo.Descriptors.Any() == false)
                {
                    throw new InvalidOperationException($"No masters forms were found at path: {context.MastersPath}");
                }
            }

            // Forms missing from the sparse data are added before any data is copied. The returned
            // map redirects sparse form keys to the forms in this formset.
            IFormset completeFormset = new AppFormsetFactory(masterRepo).Create();

            //	Compute the ATXml mapping and add any missing form before we copy data. This will make sure that any missing
            //	forms are added to our complete formset instance.
            Dictionary<FormKey, FormKey> map = AddMissingForms(completeFormset, sparseData, context.TaxYear);
            
            //	Create our client data to client data translator and copy the sparse to the complete.
            ATXmlFormsetDataApplier applier = new ATXmlFormsetDataApplier { Map = map };
            // AddForms is off here, so a sparse form that still has no match after AddMissingForms
            // is skipped.
            applier.ApplyFormsetData(completeFormset, sparseData, DataApplyFlags.None);

            // The result is the formset's persistable data, not the sparse input.
            return ((IHasPersistableFormsetData)completeFormset).GetPeristableData().Data;
        }
        
        /// <summary>
        /// Opens the file read-only and disposes the stream once conversion has finished.
        /// </summary>
        public IFormsetData ToFormsetData (FileInfo source, LegacyAtxmlConversionContext context, IFormMasterRepository masterRepo = null)
        {
            using (var stream = new FileStream(source.FullName, FileMode.Open, FileAccess.Read))
            {
                return ToFormsetData(stream, context, masterRepo);
            }
        }
        
		private void SafeAdd (IMetadata data, MetadataKey key, Variant value)
		{
		}

		/// <summary>
		/// Rewinds the source and reads up to the first CLIENT element. Its child elements are
		/// translated through _clientXlate into metadata on data. Reading stops after that element,
		/// so any later CLIENT elements are ignored.
		/// </summary>
		public void WriteClientMetadata (Stream source, IFormsetData data)
		{
			IMetadata destMetadata = data.AsMetadata();
            
			// The stream must be seekable, because the converter has already read it to the end.
			source.Seek(0, SeekOrigin.Begin);
			using (XmlReader reader = XmlReader.Create(source))
			{
				Boolean isCompleted = false;
				while (!isCompleted && reader.Read())
				{
					if (reader.LocalName == "CLIENT" && reader.NodeType == XmlNodeType.Element)
					{
						// ReadFrom loads the whole CLIENT subtree and moves the reader past it.
						XElement client = (XElement)XNode.ReadFrom(reader);

						isCompleted = true;

						foreach (XElement node in client.Elements())
						{
							MetadataKey key;
							if (_clientXlate.TryGetValue(node.Name.LocalName, out key))
							{
								if (key == FormsetMetadata.Complete)
								{			 
									//	Atxml has both Completed and Completed Time values in a single 
									//	boolean. When it is set to true, it contains the value of completed
									//	datetime. Translate the single atxml value into our two.
									
									Boolean completed = false;
                                    // Boolean.TryParse accepts only true or false, ignoring case.
                                    // Any other text leaves both Complete and CompletedDate
                                    // unchanged.
                                    if (Boolean.TryParse(node.Value, out completed))
                                    {
                                        destMetadata[key] = completed;
                                        if (completed)
                                        {
                                            // The completion date is the local time of this
                                            // import, not a value from the file.
                                            destMetadata[FormsetMetadata.CompletedDate] = DateTime.Now;
                                        }
                                    }
								}
                                else
								{
									// All other mapped fields are stored as the element's raw
									// text.
									destMetadata[key] = node.Value;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The order matters. First convert into an in-memory return, then read it as sparse data,
		/// then add the client header from the original source, and finally expand against the
		/// masters.
		/// </summary>
		public IFormsetData ToFormsetData (Stream source, LegacyAtxmlConversionContext context, IFormMasterRepository masterRepo = null)
		{
			using (MemoryStream dest = new MemoryStream())
			{
				ToLegacyBrasarenReturn(source, dest);
				
				//	Read the converted atxml as client sparsedata as our first step.
				IFormsetData sparseData = ToSparseFormsetData(dest);			

				//	Handle client specific things that we know about.
				WriteClientMetadata(source, sparseData);

				//	Convert the sparse client data to a complete client form data instance based on our masters.
				return ToCompleteFormsetData(sparseData, context, masterRepo);
			}
		}
		
		/// <summary>
		/// Converts the file with the default master repository. The result is saved under the
		/// formset id built from context.ID.
		/// </summary>
		public void StoreAtxml (FileInfo source, IStoredFormsetRepository repository, LegacyAtxmlConversionContext context)
		{
			var completedFormsetData = ToFormsetData(source, context);
			repository.Save(new PersistableFormsetData(new FormsetId(context.ID),completedFormsetData));
		}
		
		/// <summary>
		/// Stream version. It has the same seekability need as ToFormsetData.
		/// </summary>
		public void StoreAtxml (Stream source, IStoredFormsetRepository repository, LegacyAtxmlConversionContext context)
		{
			var completedFormsetData = ToFormsetData(source, context);
			repository.Save(new PersistableFormsetData(new FormsetId(context.ID),completedFormsetData));
		}
	}

}
