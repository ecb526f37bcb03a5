using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Sollavo.Core.Collections;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Records;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// Writes the parts of a stored form master zip that StoredFormMasterReader, CompressedFormMaster
    /// and the XmlStreamingStaticCalc* classes read back. Each call replaces only its own entries and
    /// keeps the others, and the file is replaced whole through AtomicFileStream.
    /// </summary>
    public class StoredFormMasterWriter
    {
        private const string HashesEntry = "Sollavo.Hashes";
        private const string FullPresentationEntry = "Default.Presentation";
        private const string PresentationFolder = "pres/";
        private const string PresentationRootEntry = "pres/root.pres";
        private const string SheetPresentationEntry = "pres/sheets/s{0}.pres";
        private const string JsonPresentationEntry = "Default.Presentation.json";
        private const string FormEntry = "calcs/form.xml";
        private const string NamedRefsEntry = "calcs/global/namedrefs.xml";
        private const string StringTableEntry = "calcs/global/strings.xml";
        private const string MetadataEntry = "calcs/global/metadata.xml";
        private const string SheetsFolder = "calcs/sheets/";
        private const string SheetEntry = "calcs/sheets/sheet.{0}.xml";
        private const string FormulaContentEntry = "calcs/v5/content";
        private const string FormulaSupportEntry = "calcs/v5/support";

        private readonly bool _json;

        /// <summary>
        /// With jsonPresentation set, a presentation write also stores the record as JSON beside the
        /// binary entries the reader loads.
        /// </summary>
        public StoredFormMasterWriter(bool jsonPresentation)
        {
            _json = jsonPresentation;
        }

        #region Static calcs

        /// <summary>
        /// Writes calcs/form.xml, the global string, metadata and named reference tables and one
        /// calcs/sheets/sheet.N.xml per sheet, N being the sheet's place in the form's sheet list.
        /// </summary>
        public void Write(IStaticCalcForm data, string path)
        {
            var strings = new StringTable();
            var metadata = new MetadataTable();

            List<string> sheetNames = GetSheetNames(data);

            FormMasterId id = data.Id;
            var form = new XElement("form", new XAttribute("name", id.Name ?? string.Empty), new XAttribute("year", id.Year));
            if (id.Period.HasValue)
            {
                form.Add(new XAttribute("period", id.Period.Value));
            }
            if (id.Version.HasValue)
            {
                form.Add(new XAttribute("version", id.Version.Value));
            }
            form.Append("fk", data.FormKeyName);
            form.Append("fkotn", data.FormKeyOriginalTableName);
            form.Append("mvi", metadata.GetIndices(data.MetadataValues));
            form.Add(new XElement("sheets", sheetNames.Select(n => new XElement("sheet", new XAttribute("n", n)))));

            XElement namedRefs = CreateRefs("refs", data.NamedReferences, strings);

            var sheets = new List<byte[]>();
            foreach (string sheetName in sheetNames)
            {
                sheets.Add(ToBytes(CreateSheet(data.Sheets.GetItem(sheetName), strings, metadata)));
            }

            // The tables are written last: sheets and references add to them while they are built.
            UpdateArchive(path, entries =>
            {
                foreach (string name in entries.Keys.Where(k => k.StartsWith(SheetsFolder, StringComparison.Ordinal)).ToList())
                {
                    entries.Remove(name);
                }

                entries[FormEntry] = ToBytes(form);
                entries[NamedRefsEntry] = ToBytes(namedRefs);
                entries[StringTableEntry] = ToBytes(strings.ToXml());
                entries[MetadataEntry] = ToBytes(metadata.ToXml());
                for (int i = 0; i < sheets.Count; i++)
                {
                    entries[string.Format(SheetEntry, i)] = sheets[i];
                }
            });
        }

        /// <summary>
        /// The reader takes its sheet list, and the presentation names, from the one list in
        /// form.xml: presentation order first, then any sheet the names leave out.
        /// </summary>
        private static List<string> GetSheetNames(IStaticCalcForm data)
        {
            var names = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in data.PresentationNames.Names)
            {
                if (name != null && data.Sheets.GetItem(name) != null && seen.Add(name))
                {
                    names.Add(data.Sheets.GetItem(name).Name);
                }
            }

            foreach (IStaticCalcSheet sheet in data.Sheets.Items)
            {
                if (seen.Add(sheet.Name))
                {
                    names.Add(sheet.Name);
                }
            }

            return names;
        }

        private static XElement CreateSheet(IStaticCalcSheet sheet, StringTable strings, MetadataTable metadata)
        {
            var root = new XElement("sheet", new XAttribute("ni", strings.IndexOf(sheet.Name)));
            IMatrix<IStaticCalcCell> cells = sheet.SpreadsheetCells;
            if (cells.NumRows > 0 && cells.NumCols > 0)
            {
                root.Add(new XAttribute("s", cells.Range.ToString(false, false, false, false)));
            }
            root.Append("mvi", metadata.GetIndices(sheet.MetadataValues));

            root.Add(CreateRefs("snr", sheet.NamedReferences, strings));

            var cellsElement = new XElement("cells");
            var emptyCells = new List<string>();
            var nullCells = new List<string>();
            foreach (IItemWithMatrixPos<IStaticCalcCell> item in cells.ItemsWithPosition(MissingItemHandling.Skip))
            {
                IStaticCalcCell cell = item.Item;
                if (cell == null)
                {
                    continue;
                }

                string position = item.Position.ToString(false, false);
                string mvi = metadata.GetIndices(cell.MetadataValues);
                IUniformId binding = cell.DataBindingName;
                Variant value = cell.StaticValue;
                bool plain = !cell.HasFormula && string.IsNullOrEmpty(mvi) && binding == null;

                // Cells that hold nothing but an empty text or no value at all go into the two
                // position lists rather than getting an element each.
                if (plain && IsNoValue(value))
                {
                    nullCells.Add(position);
                    continue;
                }
                if (plain && value.IsString && value.AsString.Length == 0)
                {
                    emptyCells.Add(position);
                    continue;
                }

                var c = new XElement("c", new XAttribute("r", position));
                c.Append("mvi", mvi);
                if (binding != null)
                {
                    c.Add(new XAttribute("ni", strings.IndexOf(binding.Segment.GetValue<string>())));
                    if (binding.Segment.Axis == FormsetUniformIdAxis.LocalName)
                    {
                        c.Add(new XAttribute("ln", true));
                    }
                }

                // A formula cell has no "t" attribute; the reader takes a missing type as "f".
                if (cell.HasFormula)
                {
                    c.Add(cell.UnparsedFormula);
                }
                else if (IsNoValue(value))
                {
                    c.Add(new XAttribute("t", "n"));
                }
                else if (value.IsInt32)
                {
                    c.Add(new XAttribute("t", "i"), value.AsInt32.ToString(CultureInfo.InvariantCulture));
                }
                else if (value.IsDouble)
                {
                    c.Add(new XAttribute("t", "d"), value.AsDouble.ToString("R", CultureInfo.InvariantCulture));
                }
                else if (value.IsBool)
                {
                    c.Add(new XAttribute("t", "b"), value.AsBool.ToString());
                }
                else
                {
                    // Text, and any other type, which the reader knows only as text, goes into the
                    // string table and is stored by its index.
                    c.Add(new XAttribute("t", "s"), strings.IndexOf(value.AsString).ToString(CultureInfo.InvariantCulture));
                }

                cellsElement.Add(c);
            }

            root.Add(cellsElement);
            if (emptyCells.Count > 0)
            {
                root.Add(new XElement("emptycells", string.Join(";", emptyCells)));
            }
            if (nullCells.Count > 0)
            {
                root.Add(new XElement("nullcells", string.Join(";", nullCells)));
            }

            return root;
        }

        private static bool IsNoValue(Variant value)
        {
            return ReferenceEquals(value, null) || value.IsEmpty || value.IsUnset;
        }

        /// <summary>
        /// The reader turns each "r" element back into a reference through
        /// StaticModelReferenceCreator: "s" simple, "i" indirect, "c" a cell, "r" a range, owned by
        /// the sheet named by "s" or, with -1, by the form or sheet that holds the name.
        /// </summary>
        private static XElement CreateRefs(string elementName, IItemProvider<string, IStaticCalcNamedReference> references, StringTable strings)
        {
            var root = new XElement(elementName);
            int count = 0;
            foreach (IStaticCalcNamedReference namedReference in references.Items)
            {
                IReference reference = namedReference.Reference;
                if (reference == null)
                {
                    continue;
                }

                var r = new XElement("r", new XAttribute("ni", strings.IndexOf(namedReference.Id)));
                IUniformId owner = reference.ReferenceUniformId;
                switch (reference.ReferenceType)
                {
                    case ReferenceType.Simple:
                        r.Add(new XAttribute("t", "s"));
                        break;
                    case ReferenceType.Indirect:
                        r.Add(new XAttribute("t", "i"));
                        break;
                    case ReferenceType.MatrixCell:
                        r.Add(new XAttribute("t", "c"), new XAttribute("r", ((IMatrixCellReference)reference).Position.ToString(false, false)));
                        owner = owner.Parent;
                        break;
                    case ReferenceType.MatrixRange:
                        r.Add(new XAttribute("t", "r"), new XAttribute("r", ((IMatrixRangeReference)reference).Range.ToString(false, false, false, false)));
                        break;
                }

                int sheetIndex = owner != null && owner.Segment.Axis == FormsetUniformIdAxis.Sheet
                    ? strings.IndexOf(owner.Segment.GetValue<string>())
                    : -1;
                r.Add(new XAttribute("s", sheetIndex));

                root.Add(r);
                count++;
            }

            root.Add(new XAttribute("rcount", count));
            return root;
        }

        /// <summary>
        /// Strings are addressed by their zero-based position in calcs/global/strings.xml; each
        /// distinct string is stored once.
        /// </summary>
        private class StringTable
        {
            private readonly Dictionary<string, int> _indices = new Dictionary<string, int>(StringComparer.Ordinal);
            private readonly List<string> _strings = new List<string>();

            public int IndexOf(string value)
            {
                value = value ?? string.Empty;
                int index;
                if (!_indices.TryGetValue(value, out index))
                {
                    index = _strings.Count;
                    _strings.Add(value);
                    _indices.Add(value, index);
                }
                return index;
            }

            public XElement ToXml()
            {
                return new XElement("strings", _strings.Select(s => new XElement("s", s)));
            }
        }

        /// <summary>
        /// Metadata values are addressed by their zero-based position in calcs/global/metadata.xml;
        /// an element lists its values as ';'-separated indices in its "mvi" attribute.
        /// </summary>
        private class MetadataTable
        {
            private readonly Dictionary<Tuple<string, string>, int> _indices = new Dictionary<Tuple<string, string>, int>();
            private readonly List<Tuple<string, string>> _values = new List<Tuple<string, string>>();

            public string GetIndices(IItemProvider<MetadataKey, IMetadataValue> values)
            {
                if (values == null)
                {
                    return null;
                }

                var indices = new List<int>();
                foreach (IMetadataValue value in values.Items)
                {
                    if (value == null || value.Key == null || ReferenceEquals(value.Value, null))
                    {
                        continue;
                    }

                    var entry = Tuple.Create(value.Key.Name, value.Value.AsPrefixedString);
                    int index;
                    if (!_indices.TryGetValue(entry, out index))
                    {
                        index = _values.Count;
                        _values.Add(entry);
                        _indices.Add(entry, index);
                    }
                    indices.Add(index);
                }

                return string.Join(";", indices);
            }

            public XElement ToXml()
            {
                return new XElement("metadata", _values.Select(v => new XElement("v", new XAttribute("n", v.Item1), v.Item2)));
            }
        }

        #endregion

        #region Presentation

        /// <summary>
        /// Writes pres/root.pres, the form record with every sheet simplified, and one
        /// pres/sheets/s{name}.pres per sheet with its layout, which the reader loads on demand.
        /// Any earlier presentation entries are dropped.
        /// </summary>
        public void Write(IFormPresentation data, string path)
        {
            FormPresentationRecord record = new FormPresentationRecordConverter().Convert(data);

            var sheets = new List<KeyValuePair<string, byte[]>>();
            foreach (SheetPresentationRecord sheet in record.Sheets ?? new SheetPresentationRecord[0])
            {
                using (var stream = new MemoryStream())
                {
                    Record.Write(new BinaryWriter(stream), sheet);
                    sheets.Add(new KeyValuePair<string, byte[]>(string.Format(SheetPresentationEntry, sheet.Name), stream.ToArray()));
                }
            }

            string json = _json ? JsonConvert.SerializeObject(record, Newtonsoft.Json.Formatting.Indented) : null;

            // The serializer pushes Simplify onto the sheets only while it writes them.
            record.Simplify = true;
            byte[] root = record.GetBytes();

            UpdateArchive(path, entries =>
            {
                foreach (string name in entries.Keys.Where(IsPresentationEntry).ToList())
                {
                    entries.Remove(name);
                }

                entries[PresentationRootEntry] = root;
                foreach (KeyValuePair<string, byte[]> sheet in sheets)
                {
                    entries[sheet.Key] = sheet.Value;
                }

                if (json != null)
                {
                    entries[JsonPresentationEntry] = new UTF8Encoding(false).GetBytes(json);
                }
            });
        }

        private static bool IsPresentationEntry(string name)
        {
            return name == FullPresentationEntry || name == JsonPresentationEntry || name.StartsWith(PresentationFolder, StringComparison.Ordinal);
        }

        #endregion

        #region Formula content

        /// <summary>
        /// Stores the two streams whole as calcs/v5/content and calcs/v5/support.
        /// </summary>
        public void Write(MemoryStream contentStream, MemoryStream supportStream, string path)
        {
            byte[] content = contentStream.ToArray();
            byte[] support = supportStream.ToArray();
            UpdateArchive(path, entries =>
            {
                entries[FormulaContentEntry] = content;
                entries[FormulaSupportEntry] = support;
            });
        }

        #endregion

        #region Hashes

        /// <summary>
        /// Stores Sollavo.Hashes: one element per entry, named by its namespace URI, holding the
        /// Base64 SHA1 of the entry's contents, as GetValidationFailures compares them.
        /// </summary>
        public void GenerateHashes(string path)
        {
            var hashes = new XElement("hashes");
            using (Stream stream = AtomicFileStream.OpenRead(path, null, true, FileMode.Open))
            using (var zip = new ZipFile(stream))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (entry.IsDirectory || entry.Name == HashesEntry)
                    {
                        continue;
                    }

                    hashes.Add(new XElement(XName.Get("hash", entry.Name), zip.GenerateHash(entry)));
                }
            }

            byte[] data = ToBytes(hashes);
            UpdateArchive(path, entries => entries[HashesEntry] = data);
        }

        #endregion

        #region Archive

        private static byte[] ToBytes(XElement root)
        {
            // No indenting: the reader keeps whitespace, and the cell lists are split as written.
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                CheckCharacters = false,
                Indent = false,
                NewLineHandling = NewLineHandling.Entitize
            };

            using (var stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    new XDocument(root).Save(writer);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads every entry of the file (none when it does not exist yet), lets the caller change
        /// them, and writes the whole archive again, keeping the entries' order.
        /// </summary>
        private static void UpdateArchive(string path, Action<OrderedDictionary<string, byte[]>> update)
        {
            var entries = new OrderedDictionary<string, byte[]>(StringComparer.Ordinal);
            if (File.Exists(path) && new FileInfo(path).Length > 0)
            {
                using (Stream stream = AtomicFileStream.OpenRead(path, null, true, FileMode.Open))
                using (var zip = new ZipFile(stream))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        if (entry.IsDirectory)
                        {
                            continue;
                        }

                        using (Stream input = zip.GetInputStream(entry))
                        using (var data = new MemoryStream())
                        {
                            input.CopyTo(data);
                            entries[entry.Name] = data.ToArray();
                        }
                    }
                }
            }

            update(entries);

            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            using (AtomicFileStream file = AtomicFileStream.OpenWrite(path))
            {
                using (var zip = new ZipOutputStream(file) { IsStreamOwner = false })
                {
                    foreach (KeyValuePair<string, byte[]> entry in entries)
                    {
                        var zipEntry = new ZipEntry(entry.Key) { Size = entry.Value.Length, DateTime = DateTime.Now, IsUnicodeText = true };
                        zip.PutNextEntry(zipEntry);
                        zip.Write(entry.Value, 0, entry.Value.Length);
                        zip.CloseEntry();
                    }
                    zip.Finish();
                }
                file.Complete();
            }
        }

        #endregion
    }
}
