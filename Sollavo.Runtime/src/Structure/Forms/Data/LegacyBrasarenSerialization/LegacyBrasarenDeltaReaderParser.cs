namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Sollavo.Core;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using Sollavo.Runtime.Calculation.Values.Services;
    using Sollavo.Runtime.Structure.Forms.Client;
    using Sollavo.Runtime.Structure.Forms.Common;
    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Runtime.Structure.Forms.Data.Standard;

    /// <summary>
    /// BRASAREN xml structure parser for the Delta Data format.
    /// </summary>
    /// <remarks>
    /// This class includes as much as possible format data in the physical serialization (for round-trip preservation),
    /// but only to the extent that it can serialize into the IFormsetData domain entity/metadata system.
    /// What it cannot preserve in round trips is buried into Metadata, which cannot be directly round-tripped.
    /// </remarks>
    public class LegacyBrasarenDeltaReaderParser
    {
        /// <summary>
        /// Parse state shared across elements: the reader is a forward-only stream, so each start
        /// element records context that later elements and end elements depend on. mxBook sets the
        /// form, dlSheet the sheet, dlCell or dlArray the cell, and end elements clear them again.
        /// </summary>
        private string _tableName;
        private string _masterName;
        private string _customMaster;
        private string _productionYear;
        private string _cellName;
        private string _cellRef;
        private string _data;
        private IFormsetData _formset;
        private IFormData _form;
        private Data.ISheetData _sheet;
        private INamedCellData _cell;

        private readonly IArrayCreator _arrayCreator;
        private ICellDataArray _array;
        private int _arrCol;
        private int _arrRow;
        /// <summary>
        /// Chosen per dlArray by its type attribute; "range" and "detail" leave the previous
        /// array's value in place.
        /// </summary>
        private bool _isDerivedArray;
        /// <summary>
        /// True between dlList start and end; column definitions inside a list are ignored so they
        /// do not move _arrCol or rename columns.
        /// </summary>
        private bool _bList;

        private readonly XmlTextReader _reader;

        /// <summary>
        /// Optional Formset Data object to be used to create the Formset from the parsed XML.
        /// </summary>
        public IFormsetData Formset
        {
            get => _formset;
            set => _formset = value;
        }

        /// <summary>
        /// When true, arrays typed "generic" load their values into CalculatedValue rather than
        /// Value.
        /// </summary>
        public bool TreatGenericArraysAsDerived { get; set; }

        /// <summary>
        /// Gets the parsed Form object.
        /// </summary>
        public IFormData Form
        {
            get => _form;
        }

        /// <summary>
        /// List of Comment types, integer->string
        /// </summary>
        private readonly IDictionary<int, string> _commentTypes = new Dictionary<int, string>();

        /// <summary>
        /// List of Tag types, integer->string
        /// </summary>
        private readonly IDictionary<int, string> _tagTypes = new Dictionary<int, string>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reader">Passive XmlTextReader to be shared.</param>
        public LegacyBrasarenDeltaReaderParser(XmlTextReader reader)
        {
            _reader = reader;
            // A default formset is always created, so Formset only needs setting to merge into an
            // existing one; setting it to null makes the next mxBook throw.
            _formset = new FormsetData("MyFormset");
            _arrayCreator = new ArrayCreator();
        }

        /// <summary>
        /// Parse in the data into a Formdata object.
        /// </summary>
        public void Parse()
        {
            // Single pass dispatch: text is captured into _data so the matching end element
            // (dlComment) can consume it; start and end handlers reset _data so text never leaks
            // between elements.
            while (_reader.Read())
            {
                if (_reader.NodeType == XmlNodeType.Element)
                {
                    this.ProcessStartElement();
                }
                else if (_reader.NodeType == XmlNodeType.EndElement)
                {
                    this.ProcessEndElement();
                }
                else if (_reader.NodeType == XmlNodeType.Text)
                {
                    _data = _reader.Value;
                }
            }
        }

        /// <summary>
        /// Get an attribute value.
        /// </summary>
        /// <param name="att">The attribute name.</param>
        /// <returns>The attribute value.</returns>
        private string GetAttribute(string att)
        {
            return _reader.GetAttribute(att);
        }

        /// <summary>
        /// Attempt to get an attribute and if it is set, carry out a delegated action.
        /// </summary>
        /// <param name="att">The attribute to get.</param>
        /// <param name="action">The action to perform if it is set to something.</param>
        private void GetAttributeWithAction(string att, Action<string> action)
        {
            var val = _reader.GetAttribute(att);
            // Null and empty attributes both count as absent here.
            if (!val.IsEmpty())
            {
                action(val);
            }
        }

        /// <summary>
        /// Test if a string is non-null and non-empty.
        /// </summary>
        /// <param name="str">The string to check.</param>
        /// <returns>True if the string is non-null and non-empty.</returns>
        private static bool NotEmpty(string str)
        {
            return (str != null) && !str.IsEmpty();
        }

        /// <summary>
        /// Read a string brasaren boolean to a bool.
        /// </summary>
        /// <param name="s">The boolean as a string.</param>
        /// <returns>The boolean value.</returns>
        private static bool AsBoolean(string s)
        {
            // Only an exact uppercase "T" is true; "t", "true" and null are all false.
            return s != null && s == "T";
        }

        /// <summary>
        /// Check to see if the indexed tag is a given tag.
        /// </summary>
        /// <param name="tagIndexes">Tag indexes as a comma separated list.</param>
        /// <param name="tag">The tag to test for.</param>
        /// <returns>True iff one of the tags is the given tag.</returns>
        private bool IsTag(string tagIndexes, string tag)
        {
            // Tag attributes are comma separated integer indexes into the dlTagTypes table, e.g.
            // "3,7". A non-numeric part makes int.Parse throw; an unknown index is ignored.
            if (!_tagTypes.IsNullOrEmpty() && !tagIndexes.IsNullOrEmpty())
            {
                var parts = tagIndexes.Split(',');
                foreach (string part in parts)
                {
                    int tagIndex = int.Parse(part);
                    if (_tagTypes.ContainsKey(tagIndex) && (_tagTypes[tagIndex] == tag))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Process the beginning of a XML element.
        /// </summary>
        private void ProcessStartElement()
        {
            // Text belongs only to the innermost element, so it is cleared on every element start.
            _data = "";

            if (_reader.Name == "dlCell")
            {
                _cellName = GetAttribute("name");
                _cellRef = GetAttribute("ref");
                // Cleared first so a nameless dlCell cannot leave a previous cell in place to
                // receive comments.
                _cell = null;

                if (!NotEmpty(_cellName))
                {
                    return;
                }

                // Cells go to the current sheet when inside dlSheet, otherwise to the form; a
                // dlCell before any mxBook throws because _form is null.
                _cell = _sheet != null
                    ? _sheet.Cells.GetOrCreateItem(_cellName, out var _)
                    : _form.Cells.GetOrCreateItem(_cellName, out var _);
                bool cellValueOnly = false;
                string cellValueAttribute = GetAttribute("cv");
                if (cellValueAttribute != null)
                {
                    cellValueOnly = AsBoolean(cellValueAttribute);
                }

                string cellAction = GetAttribute("op");
                bool isDeleted = false;

                // A deleted cell is still created above, so its name exists, but no tags or value
                // are applied.
                if (cellAction is not null && cellAction == "del")
                {
                    isDeleted = true;
                }

                if (!isDeleted)
                {
                    bool isStateOverride = false;
                    string tagsAttribute = GetAttribute("tags");
                    if (tagsAttribute is not null)
                    {
                        if (IsTag(tagsAttribute, "CELL_STATE_OVERRIDE"))
                        {
                            isStateOverride = true;
                            // A state override stores an empty calculated value and forces any val
                            // into Value even when cv="T".
                            _cell.CalculatedValue = RuntimeValueProxy.Proxy.CreateValue(string.Empty);
                        }

                        if (IsTag(tagsAttribute, "ESTIMATED"))
                        {
                            _cell.SetEstimated(true);
                        }
                    }

                    string attributeBody = GetAttribute("val");
                    if (attributeBody is not null && !attributeBody.IsEmpty())
                    {
                        // Check if we want to set the calculated value or value slot
                        if (cellValueOnly && (!isStateOverride))
                        {
                            // Set the calculated value only.
                            _cell.CalculatedValue = RuntimeValueProxy.Proxy.CreateFromMxPrefixedString(attributeBody);
                        }
                        else
                        {
                            // Set the value as normal.
                            _cell.Value = RuntimeValueProxy.Proxy.CreateFromMxPrefixedString(attributeBody);
                        }
                    }
                }
            }
            else if (_reader.Name == "dlArray")
            {
                this.ProcessArrayStart();
            }
            else if (_reader.Name == "dlCol" && (_array != null))
            {
                this.ProcessArrayColumnStart();
            }
            else if (_reader.Name == "dlColDef" && (_array != null))
            {
                this.ProcessArrayColumnDefStart();
            }
            else if (_reader.Name == "dlRec" && (_array != null))
            {
                this.ProcessArrayRowStart();
            }
            else if (_reader.Name == "mxValue")
            {
                string valueName = GetAttribute("name");
                string valueBody = GetAttribute("val");
                // Both name and val must be present; a name that parses as a metadata key is
                // stored as metadata, otherwise it becomes a form variable. Outside a form the
                // element is ignored.
                if (!valueName.IsNullOrEmpty() && !valueBody.IsNullOrEmpty())
                {
                    IMetadataItemProvider metadataItemProvider = null;
                    IVariableSet variableSet = null;

                    if (_form != null)
                    {
                        metadataItemProvider = _form;
                        variableSet = _form;
                    }

                    MetadataKey metadataKey = null;
                    if (metadataItemProvider != null)
                    {
                        metadataKey = MetadataKeyRegistry.Parse(valueName);
                        if (metadataKey != null)
                        {
                            var metadataValue = metadataItemProvider.MetadataValues.GetOrCreateItem(metadataKey, out bool _);
                            if (metadataValue != null)
                            {
                                metadataValue.Value = RuntimeValueProxy.Proxy.CreateFromMxPrefixedString(valueBody);
                            }
                        }
                    }

                    if (metadataKey == null && variableSet != null)
                    {
                        variableSet.SetVariable(valueName, RuntimeValue.FromVariant(RuntimeValueProxy.Proxy.CreateFromMxPrefixedString(valueBody)));
                    }
                }
            }
            else if (_reader.Name == "mxData")
            {
                // skip ordinary data
            }
            else if (_reader.Name == "dlSheet")
            {
                _cell = null;
                // Requires an enclosing mxBook; _form is null otherwise.
                _sheet = _form.Sheets.GetOrCreateItem(GetAttribute("name"), out bool _);
            }
            else if (_reader.Name == "mxBook")
            {
                _tableName = GetAttribute("book");
                _masterName = GetAttribute("master");
                // Revision books are rejected outright rather than parsed as deltas.
                if (GetAttribute("type").EqualsIgnoreCase("rev"))
                {
                    throw new Exception("Revisions are not supported");
                }

                _customMaster = GetAttribute("custom");
                _productionYear = GetAttribute("year");
                // Checked after the attributes are read, because a null Formset set by the caller
                // would fail below.
                if (_formset == null)
                {
                    throw new Exception("Formset must be initialized.");
                }

                // The MasterName does not create a proper form key, since it omits the year element and leaves the ".VTS" suffix.
                // So create the proper master name while doing some nasty patching hacks.
                var masterName = _masterName.Replace(".VTS", "");

                bool result;
                // The generic "$TAXFORM.VTS" table maps to the master name with instance 1, e.g.
                // master "ABC.VTS" gives key "ABC" with 1; other tables derive the key from the
                // table name.
                _form = _formset.Forms.GetOrCreateItem(
                    _tableName == "$TAXFORM.VTS"
                    ? FormKey.Create(masterName, 1)
                    : UniformIdReferenceResolutionHelper.TableNameToFormKey(_tableName),
                    out result);

                // A missing year attribute defaults to 1; a non-numeric year throws.
                _form.MasterId = FormMasterId.Create(
                    _productionYear == null ? 1 : int.Parse(_productionYear),
                    masterName,
                    null, null);
            }
            else if (_reader.Name == "dlBookDelta")
            {
                // nothing to do
            }
            else if (_reader.Name == "dlList")
            {
                _bList = true;
            }
            else if (_reader.Name == "dlCommentTypes")
            {
                _commentTypes.Clear();
            }
            else if (_reader.Name == "dlCommentType")
            {
                string sIdx = GetAttribute("idx");
                string sName = GetAttribute("name");
                if ((sIdx != null) && (sName != null))
                {
                    // Add throws on a duplicate idx within one type list; the list is cleared on
                    // each dlCommentTypes start.
                    _commentTypes.Add(int.Parse(sIdx), sName);
                }
            }
            else if (_reader.Name == "dlTagTypes")
            {
                _tagTypes.Clear();
            }
            else if (_reader.Name == "dlTagType")
            {
                string sIdx = GetAttribute("idx");
                string sName = GetAttribute("name");
                if ((sIdx != null) && (sName != null))
                {
                    _tagTypes.Add(int.Parse(sIdx), sName);
                }
            }
        }

        /// <summary>
        /// Process the beginning of an array record.
        /// </summary>
        private void ProcessArrayRowStart()
        {
            // increment the row counter
            _arrRow++;
            _arrCol = 0;

            string sRelIndex = GetAttribute("rec");
            if (NotEmpty(sRelIndex))
            {
                // An explicit rec attribute overrides the counter, so sparse rows such as 1, 5
                // land at those positions and later rows continue counting from there.
                _arrRow = int.Parse(sRelIndex);
            }
        }

        /// <summary>
        /// Process the beginning of an array column definition.
        /// </summary>
        private void ProcessArrayColumnDefStart()
        {
            if (!_bList)
            {
                _arrCol++;

                string sRelIndex = GetAttribute("col");
                if (NotEmpty(sRelIndex))
                {
                    _arrCol = int.Parse(sRelIndex);
                }

                // Column names beyond the declared column count are dropped silently.
                if (_arrCol <= _array.NumCols)
                {
                    // set the column name
                    string columnName = GetAttribute("name");
                    if (NotEmpty(columnName))
                    {
                        _array.SetColumnName(_arrCol, columnName);
                    }
                }
            }
        }

        /// <summary>
        /// Process the beginning of the array column.
        /// </summary>
        private void ProcessArrayColumnStart()
        {
            var array = _array;
            int row = _arrRow;

            if (GetAttribute("sub") is not null)
            {
                // Detail sub-records cannot be represented, so the whole parse fails.
                throw new Exception("Invalid attribute off since detail arrays are not supported in NextGen.");
            }

            string colExplicit = GetAttribute("col");
            if ((colExplicit is not null) && !colExplicit.IsEmpty())
            {
                // An explicit col sets the position, and columns without one continue from it,
                // e.g. col="4" followed by an unnumbered column gives 5.
                _arrCol = int.Parse(colExplicit);
            }
            else
            {
                _arrCol += 1;
            }

            int col = _arrCol;

            string attributeBody = GetAttribute("val");
            string valueOverride = GetAttribute("ovr");

            var tagsAttribute = GetAttribute("tags");

            if (NotEmpty(attributeBody) || NotEmpty(valueOverride) || NotEmpty(tagsAttribute))
            {
                // The item is created before the bounds check, so values outside the declared size
                // create an item but set nothing on it.
                var cellData = _array.GetOrCreateItem(MatrixPos.Create(row, col), out _);
                if (row <= array.NumRows && col <= array.NumCols)
                {
                    if (NotEmpty(attributeBody))
                    {
                        var variant = RuntimeValueProxy.Proxy.CreateFromMxPrefixedString(attributeBody);
                        // Derived arrays keep file values as calculated values; ovr is always a
                        // user value and is applied after, so both can coexist.
                        if (_isDerivedArray)
                        {
                            cellData.CalculatedValue = variant;
                        }
                        else
                        {
                            cellData.Value = variant;
                        }
                    }

                    if (NotEmpty(valueOverride))
                    {
                        var variant = RuntimeValueProxy.Proxy.CreateFromMxPrefixedString(valueOverride);
                        cellData.Value = variant;
                    }

                    tagsAttribute = GetAttribute("tags");
                    if (tagsAttribute is not null && IsTag(tagsAttribute, "ESTIMATED"))
                    {
                        cellData.SetEstimated(true);
                    }
                }
            }
        }

        /// <summary>
        /// Process the beginning of an array.
        /// </summary>
        private void ProcessArrayStart()
        {
            string type = GetAttribute("type");
            switch (type)
            {
                case "range":
                case "detail":
                    //skip
                    break;

                case "data":
                    _isDerivedArray = false;
                    break;

                case "derived":
                    _isDerivedArray = true;
                    break;

                case "generic":
                    // When BRASAREN Arrays are serialized from Mx, they are written with Type="generic" rather than "derived",
                    // so TreatGenericArraysAsDerived decides whether they are treated as derived.
                    _isDerivedArray = TreatGenericArraysAsDerived;
                    break;

                case null:
                    _isDerivedArray = false;
                    break;

                default:
                    break;
            }

            // A nameless array leaves _array from a previous array untouched, so its columns write
            // into that array.
            string name = GetAttribute("name");
            if (NotEmpty(name))
            {
                _cellName = name;
            }
            else
            {
                return;
            }

            int nRows = 0;
            var srelrow = GetAttribute("rows");
            if (NotEmpty(srelrow))
            {
                nRows = int.Parse(srelrow);
            }

            int nCols = 0;
            var srelcol = GetAttribute("cols");
            if (NotEmpty(srelcol))
            {
                nCols = int.Parse(srelcol);
            }

            // handle the subsize attribute
            int nSubSize = 1;
            var subsize = GetAttribute("subsize");
            if (NotEmpty(subsize))
            {
                nSubSize = int.Parse(subsize);
            }

            _arrRow = 0;
            _arrCol = 0;

            // create the array
            int actualNumRows = nRows * nSubSize;
            _array = _isDerivedArray ? _arrayCreator.CreateCellDataArray(actualNumRows, nCols) : _arrayCreator.CreateDataArray(actualNumRows, nCols);
        }

        /// <summary>
        /// Process the end of an XML element.
        /// </summary>
        public void ProcessEndElement()
        {
            if (_reader.Name == "mxBook")
            {
                // Clearing all context at book end keeps cells from one book from attaching to the
                // next.
                _tableName = "";
                _masterName = "";
                _productionYear = "";
                _form = null;
                _sheet = null;
                _cell = null;
                _array = null;
            }
            else if (_reader.Name == "dlCell")
            {
                _cell = null;
            }
            else if (_reader.Name == "dlComment")
            {
                // A comment attaches to the open cell if there is one, otherwise to the array
                // position last visited (_arrRow, _arrCol), so it must follow its dlCol.
                if (_cell != null)
                {
                    var metadataValue = _cell.MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.UserComment, out bool _);
                    if (metadataValue != null)
                    {
                        metadataValue.Value = (Variant)_data;
                    }
                }
                else if (_array != null)
                {
                    var metadataValue = _array.GetOrCreateItem(MatrixPos.Create(_arrRow, _arrCol), out bool _).MetadataValues.GetOrCreateItem(StandardRuntimeMetadata.UserComment, out _);
                    if (metadataValue != null)
                    {
                        metadataValue.Value = (Variant)_data;
                    }
                }
            }
            else if (_reader.Name == "dlList")
            {
                _bList = false;
            }
            else if (_reader.Name == "dlArray")
            {
                if (_array != null)
                {
                    // The array is only published as a cell's calculated value when dlArray
                    // closes, after all rows are read; the cell goes to the sheet or the form, the
                    // same way as dlCell.
                    _cell = _sheet != null
                        ? _sheet.Cells.GetOrCreateItem(_cellName, out _)
                        : _form.Cells.GetOrCreateItem(_cellName, out _);
                    _cell.CalculatedValue = RuntimeValueProxy.Proxy.CreateValue(_array);
                    _cell = null;
                }
                
                _array = null;
            }
            else if (_reader.Name == "dlSheet")
            {
                _sheet = null;
                _cell = null;
                _array = null;
            }

            // Always runs, so text never carries into the next element.
            _data = "";
        }
    }
} /* namespace */
