/*
 * Compiles the formula syntax trees of one form master into bytes and saves them, then loads them
 * back. FormOptimizationInfo keeps one SheetOptimizationInfo per sheet name. Writing first runs
 * each cell's AST through the parser with a byte builder that shares a
 * FormulaSerializationWriteContext. It then emits a content stream (id, statistics, per-sheet
 * matrix maximums, sheet data) and a support stream (the value and reference tables held by the
 * write context). Reading loads the support stream into a FormulaSerializationReadContext before
 * the content stream, mirroring the write layout field by field. FormulaWritingFormsParsingHost
 * gives the parser a host whose reference factories all return null, because only the bytes are
 * kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Extensions;
using Sollavo.Core.IO;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// Root node of the navigation tree for one form master's stored formulas. Its Id comes from
    /// SetFormMasterId or from the id stored in a content stream, and its sheets are reached by
    /// name through GetSheetInfo or GetChild.
    /// </summary>
    public class FormOptimizationInfo : NavigableBase<FormMasterId>
    {
        /// <summary>
        /// These five statistics are written to and read from the content header in this exact
        /// order: FormulaCount, ReferenceCount, DistinctReferenceCount, FunctionCount,
        /// DistinctFunctionCount. Any change must be made on both the write side and the read side.
        /// </summary>
        public int DistinctFunctionCount;
        public int DistinctReferenceCount;
        public int FormulaCount;
        public int FunctionCount;
        public int ReferenceCount;
        private static readonly ILog Log = LogFactory.Create(LogTypes.Formula);
        private readonly FormulaSerializationReadContext _readContext = new FormulaSerializationReadContext();
        /// <summary>
        /// Keys ignore case, so "Sheet1" and "SHEET1" resolve to one entry, which keeps the
        /// spelling it was first created with.
        /// </summary>
        private readonly Dictionary<string, SheetOptimizationInfo> _sheets = new Dictionary<string, SheetOptimizationInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly FormulaSerializationWriteContext _writeContext = new FormulaSerializationWriteContext();
        /// <summary>
        /// Besides identifying the node, this value names both storage files in GetFormulaFileName,
        /// so it must be set before any file-based read or write.
        /// </summary>
        private FormMasterId _id;

        private void GatherStatisticsAndReferences()
        {
            var contextInfo = new AstContextInfo();
            foreach (var sheet in SheetAst)
            {
                sheet.References = new List<AstReference>();
                contextInfo.SheetName = sheet.SheetName;
                foreach (var cell in sheet.CellAstInfo)
                {
                    contextInfo.FormulaCount++;
                    WalkNodesStd(cell.FormulaAst, contextInfo, sheet);
                }
            }
            FormulaCount = contextInfo.FormulaCount;
            ReferenceCount = SheetAst.Sum(s => s.References.Count);
            FunctionCount = contextInfo.Functions.Count;
            foreach (var sheet in SheetAst)
            {
                sheet.References = sheet.References.Distinct().ToList();
            }
            DistinctReferenceCount = SheetAst.Sum(s => s.References.Count);
            DistinctFunctionCount = contextInfo.Functions.Distinct().Count();
            Log.Info(string.Format("Name:{5} - FormulaCount:{0};ReferenceCount:{1};DistinctReferenceCount:{2};FunctionCount:{3};DistinctFunctionCount:{4}", FormulaCount, ReferenceCount, DistinctReferenceCount, FunctionCount, DistinctFunctionCount, Id.ToString(StorageFormMasterIdFormatter.Default)));
        }

        private void WalkNodesStd(IAstNode astTree, AstContextInfo info, SheetOptimizationInfo sheetOptimizationInfo)
        {
            switch (astTree.NodeType)
            {
                case AstNodeType.Reference:
                    sheetOptimizationInfo.References.Add(astTree.ReferenceValue);
                    info.References.Add(astTree.ReferenceValue);
                    break;
                case AstNodeType.Function:
                    info.Functions.Add(astTree.FunctionName);
                    foreach (var child in astTree.Children)
                    {
                        WalkNodesStd(child, info, sheetOptimizationInfo);
                    }
                    break;
                case AstNodeType.Constant:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public FormulaSerializationReadContext ReadContext
        {
            get { return _readContext; }
        }

        /// <summary>
        /// Enumerates the live dictionary values, so adding a sheet through GetSheetInfo while
        /// iterating this sequence makes the dictionary enumerator throw.
        /// </summary>
        public IEnumerable<SheetOptimizationInfo> SheetAst
        {
            get { return _sheets.Values; }
        }

        /// <summary>
        /// Becomes true as soon as any sheet entry exists, including one created only by a GetChild
        /// or GetSheetInfo lookup.
        /// </summary>
        public bool HasData
        {
            get { return _sheets.Count > 0; }
        }

        /// <summary>
        /// Returns the existing entry for the name or creates, stores and returns a new one, so it
        /// never returns null for an unknown name.
        /// </summary>
        public SheetOptimizationInfo GetSheetInfo(string sheetName)
        {
            return _sheets.GetOrAdd(sheetName, () =>
                {
                    return new SheetOptimizationInfo(this) { SheetName = sheetName };
                });
        }

        /// <summary>
        /// Drops all sheets and both serialization tables. The statistic fields and Id keep their
        /// current values.
        /// </summary>
        public void Clear()
        {
            _sheets.Clear();
            _readContext.Clear();
            _writeContext.Clear();
        }

        private enum FileKind
        {
            Formula,
            Support
        }

        /// <summary>
        /// Builds root/v{version}/{id}.fc for formulas and .fs for support. For example, version 3
        /// puts both files in a "v3" folder under root, named after Id in storage format.
        /// </summary>
        private string GetFormulaFileName(DirectoryInfo root, int version, FileKind kind)
        {
            return Path.Combine(Path.Combine(root.FullName, $"v{version}"), $"{Id.ToString(StorageFormMasterIdFormatter.Default)}.{(kind == FileKind.Formula ? "fc" : "fs")}");
        }

        /// <summary>
        /// Recompiles every cell to bytes, then writes the content file and the support file under
        /// the versioned folder. Both files are needed by ReadFormulas, which returns false if
        /// either is missing.
        /// </summary>
        public void WriteFormulas(DirectoryInfo root, int version)
        {
            //Calculate Ast
            using (var s = Log.CreateScope("Formula.Optimization"))
            {
                // Starting from empty tables means the support file below holds only what this
                // run's cells add, and the indices in the new bytes refer to that file.
                _writeContext.Clear();
                foreach (var sheet in SheetAst)
                {
                    // The write context carries the sheet being compiled while that sheet's cells
                    // are parsed.
                    _writeContext.CurrentSheetName = sheet.SheetName;
                    foreach (var cell in sheet.CellAstInfo)
                    {
                        //Calculate Ast bytecode
                        using (var writeStream = new BinaryWriter(new MemoryStream()))
                        {
                            // The host creates no reference objects, so parsing here only drives
                            // the builder, which writes into the shared write context and this
                            // cell's memory stream.
                            var host = new FormulaWritingFormsParsingHost();
                            var builder = new BinaryWriterFormulaBuilder(_writeContext, writeStream);
                            Parser.Parse(host, sheet, builder, cell.FormulaAst, true);
                            // The compiled bytes are kept on the cell.
                            cell.FormulaBytes = writeStream.BaseStream.GetBytes();
                        }
                    }
                }
            }
            var formulasFileName = GetFormulaFileName(root, version, FileKind.Formula);
            var directoryName = Path.GetDirectoryName(formulasFileName);
            // Creates the v{version} folder on first write. FileMode.Create below then replaces
            // any existing file of the same name.
            if (!DirectoryEx.SafeExists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            using (Log.CreateScope("Formula.Write.Content"))
            {
                using (var writer = new BinaryWriter(new FileStream(formulasFileName, FileMode.Create)))
                {
                    // Content header is the id string followed by the five statistics.
                    // ReadFormulas reads the same fields in the same order.
                    writer.Write(Id.ToString(StorageFormMasterIdFormatter.Default));
                    writer.Write(FormulaCount);
                    writer.Write(ReferenceCount);
                    writer.Write(DistinctReferenceCount);
                    writer.Write(FunctionCount);
                    writer.Write(DistinctFunctionCount);
                    var formulaSheets = SheetAst.ToArray();
                    // The sheet count is written before the sheets so the reader knows how many
                    // sheet records follow. ToArray fixes that count to the sheets actually
                    // written.
                    writer.Write(formulaSheets.Length);
                    foreach (var sheet in formulaSheets)
                    {
                        writer.Write(sheet.SheetName);
                        // Maximums are recomputed right before their count is written, so the
                        // count and the positions that follow always agree.
                        sheet.CalculateMatrixMaximums();
                        writer.Write(sheet.SheetMatrixMaximums.Count);
                        foreach (var maximum in sheet.SheetMatrixMaximums)
                        {
                            writer.Write(maximum);
                        }
                        // Sheet data follows its maximums. The reader calls sheet.Read only after
                        // it has consumed all the maximum positions.
                        sheet.Write(writer);
                    }
                }
            }
            using (Log.CreateScope("Formula.Write.Support"))
            {
                formulasFileName = GetFormulaFileName(root, version, FileKind.Support);
                using (var supportWriter = new BinaryWriter(new FileStream(formulasFileName, FileMode.Create)))
                {
                    // Values come before references. Both read paths call ReadValues then
                    // ReadReferences in the same order.
                    _writeContext.WriteValues(supportWriter);
                    _writeContext.WriteReferences(supportWriter);
                }
            }
        }

        /// <summary>
        /// Loads one form master's formulas from the versioned folder. It returns false without
        /// reading when either file is absent.
        /// </summary>
        public bool ReadFormulas(DirectoryInfo root, int version, FormMasterId id)
        {
            _readContext.Clear();
            // Id must be set first because both file names are built from it.
            SetFormMasterId(id);
            var formulasSupportFileName = GetFormulaFileName(root, version, FileKind.Support);
            var formulasFileName = GetFormulaFileName(root, version, FileKind.Formula);
            // On the false path the read context is already cleared and Id already set, but no
            // sheet is touched.
            if (!File.Exists(formulasSupportFileName) || !File.Exists(formulasFileName))
            {
                return false;
            }
            
            // The support file is read before the content file, filling the value and reference
            // tables.
            using (Log.CreateScope("Formula.Read.Support"))
            {
                using (var supportReader = new BinaryReader(new FileStream(formulasSupportFileName, FileMode.Open)))
                {
                    _readContext.ReadValues(supportReader);
                    _readContext.ReadReferences(supportReader);
                }
            }
            using (Log.CreateScope("Formula.Read.Content"))
            {
                using (var reader = new BinaryReader(new FileStream(formulasFileName, FileMode.Open)))
                {
                    // The id stored in the file replaces the one passed in. A file found under id
                    // A that stores id B leaves Id equal to B.
                    var realid = FormMasterId.Parse(reader.ReadString(), StorageFormMasterIdParser.Default);
                    SetFormMasterId(realid);
                    FormulaCount = reader.ReadInt32();
                    ReferenceCount = reader.ReadInt32();
                    DistinctReferenceCount = reader.ReadInt32();
                    FunctionCount = reader.ReadInt32();
                    DistinctFunctionCount = reader.ReadInt32();
                    var sheets = reader.ReadInt32();
                    for (var i = 0; i < sheets; i++)
                    {
                        var sheetName = reader.ReadString();
                        // Creates the sheet entry or reuses one with the same name ignoring case.
                        var sheet = GetSheetInfo(sheetName);
                        // Mirrors the writer: a count followed by that many matrix positions, then
                        // the sheet's own data.
                        var mmcount = reader.ReadInt32();
                        for (var j = 0; j < mmcount; j++)
                        {
                            var maxPos = reader.ReadMatrixPos();
                            sheet.SheetMatrixMaximums.Add(maxPos);
                        }
                        sheet.Read(reader);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Null marks this node as the top of its navigation tree.
        /// </summary>
        public override INavigableByUniformId ParentNavigator
        {
            get { return null; }
        }

        public override FormMasterId Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Only the Sheet axis is navigable. Metadata and every other axis throw.
        /// </summary>
        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            var axis = (FormsetDomainAxes)segment.Axis.AxisId;
            switch (axis)
            {
                case FormsetDomainAxes.Sheet:
                    // The segment value is the sheet name, and an unknown name yields a new empty
                    // sheet entry rather than null.
                    var sheetName = segment.GetValue<string>();
                    return GetSheetInfo(sheetName);
                case FormsetDomainAxes.Metadata:
                    throw new NotImplementedException("Metadata Axis not implemented on Form");
                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid segment axis");
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.FormMaster;
        }

        public void SetFormMasterId(FormMasterId id)
        {
            _id = id;
        }

        /// <summary>
        /// Reads the same two-part layout as the file overload from caller-supplied streams,
        /// support first. Disposing each BinaryReader also closes the stream it wraps. Unlike the
        /// file overload, it does not clear the read context first, so entries at matching indices
        /// are overwritten and others are kept.
        /// </summary>
        public bool ReadFormulas(FormMasterId id, Stream contentStream, Stream supportStream)
        {
            using (Log.CreateScope("Formula.Read.Support"))
            {
                using (var supportReader = new BinaryReader(supportStream))
                {
                    _readContext.ReadValues(supportReader);
                    _readContext.ReadReferences(supportReader);
                }
            }
            using (Log.CreateScope("Formula.Read.Content"))
            {
                using (var reader = new BinaryReader(contentStream))
                {
                    var realid = FormMasterId.Parse(reader.ReadString(), StorageFormMasterIdParser.Default);
                    SetFormMasterId(realid);
                    FormulaCount = reader.ReadInt32();
                    ReferenceCount = reader.ReadInt32();
                    DistinctReferenceCount = reader.ReadInt32();
                    FunctionCount = reader.ReadInt32();
                    DistinctFunctionCount = reader.ReadInt32();
                    var sheets = reader.ReadInt32();
                    for (var i = 0; i < sheets; i++)
                    {
                        var sheetName = reader.ReadString();
                        var sheet = GetSheetInfo(sheetName);
                        var mmcount = reader.ReadInt32();
                        for (var j = 0; j < mmcount; j++)
                        {
                            var maxPos = reader.ReadMatrixPos();
                            sheet.SheetMatrixMaximums.Add(maxPos);
                        }
                        sheet.Read(reader);
                    }
                }
            }
            // There is no false path here: a missing or malformed stream surfaces as an exception
            // from the readers.
            return true;
        }

        /// <summary>
        /// Same compile-and-serialize sequence as the file overload, but into new memory streams
        /// handed back to the caller. Both streams stay open and are positioned at their end, so
        /// the caller must rewind them before reading.
        /// </summary>
        public void WriteFormulas(out MemoryStream contentStream, out MemoryStream supportStream)
        {
            //Calculate Ast
            using (var s = Log.CreateScope("Formula.Optimization"))
            {
                _writeContext.Clear();
                foreach (var sheet in SheetAst)
                {
                    _writeContext.CurrentSheetName = sheet.SheetName;
                    foreach (var cell in sheet.CellAstInfo)
                    {
                        //Calculate Ast bytecode
                        using (var writeStream = new BinaryWriter(new MemoryStream()))
                        {
                            var host = new FormulaWritingFormsParsingHost();
                            var builder = new BinaryWriterFormulaBuilder(_writeContext, writeStream);
                            Parser.Parse(host, sheet, builder, cell.FormulaAst, true);
                            cell.FormulaBytes = writeStream.BaseStream.GetBytes();
                        }
                    }
                }
            }
            using (Log.CreateScope("Formula.Write.Content"))
            {
                contentStream = new MemoryStream();
                // The writer is not disposed, which keeps contentStream open for the caller. Flush
                // pushes any buffered bytes into it.
                var writer = new BinaryWriter(contentStream);
                writer.Write(Id.ToString(StorageFormMasterIdFormatter.Default));
                writer.Write(FormulaCount);
                writer.Write(ReferenceCount);
                writer.Write(DistinctReferenceCount);
                writer.Write(FunctionCount);
                writer.Write(DistinctFunctionCount);
                var formulaSheets = SheetAst.ToArray();
                writer.Write(formulaSheets.Length);
                foreach (var sheet in formulaSheets)
                {
                    writer.Write(sheet.SheetName);
                    sheet.CalculateMatrixMaximums();
                    writer.Write(sheet.SheetMatrixMaximums.Count);
                    foreach (var maximum in sheet.SheetMatrixMaximums)
                    {
                        writer.Write(maximum);
                    }
                    sheet.Write(writer);
                }
                writer.Flush();
            }
            using (Log.CreateScope("Formula.Write.Support"))
            {
                // The support stream uses the same layout as the .fs file: the value table, then
                // the per-context reference tables.
                supportStream = new MemoryStream();
                var supportWriter = new BinaryWriter(supportStream);
                _writeContext.WriteValues(supportWriter);
                _writeContext.WriteReferences(supportWriter);
                supportWriter.Flush();
            }
        }
    }

    /// <summary>
    /// Read-side lookup tables filled from a support stream. Formula bytes can then resolve the
    /// value and reference indices assigned during writing.
    /// </summary>
    public class FormulaSerializationReadContext
    {
        /// <summary>
        /// Outer key is the host-context string written with each reference table. Inner key is the
        /// position of a reference within that table.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, AstReference>> _referenceReadCaches = new Dictionary<string, Dictionary<int, AstReference>>();
        private readonly Dictionary<int, Variant> _valueReadCache = new Dictionary<int, Variant>();
        /// <summary>
        /// Returns null for an index never read, rather than throwing.
        /// </summary>
        public Variant GetValue(int index)
        {
            Variant variant = null;
            _valueReadCache.TryGetValue(index, out variant);
            return variant;
        }

        /// <summary>
        /// Returns null when either the host context or the index is unknown.
        /// </summary>
        public AstReference GetAstReference(string hostContext, int index)
        {
            Dictionary<int, AstReference> dic = null;
            if (!_referenceReadCaches.TryGetValue(hostContext, out dic))
            {
                return null;
            }

            AstReference r;
            if (dic.TryGetValue(index, out r))
            {
                return r;
            }
            return null;
        }

        /// <summary>
        /// Numbers values by their position in the stream: the first variant read becomes index 0,
        /// the next index 1, and so on.
        /// </summary>
        public void ReadValues(BinaryReader reader)
        {
            var readerWriter = new PackedBinaryVariantReader(reader);

            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                _valueReadCache[i] = readerWriter.ReadVariant();
            }
        }

        /// <summary>
        /// Layout: a context count, then for each context its key, its reference count and its
        /// references.
        /// </summary>
        public void ReadReferences(BinaryReader reader)
        {
            var readerWriter = new BinaryAstReferenceReaderWriter();
            
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var hostContext = reader.ReadString();
                // A context key already present reuses its table, and positions read again
                // overwrite earlier entries.
                var dic = _referenceReadCaches.GetOrAdd(hostContext, () => new Dictionary<int, AstReference>());
                var ccount = reader.ReadInt32();
                for (var j = 0; j < ccount; j++)
                {
                    var r = readerWriter.Read(reader);
                    // Each reference records its own position, matching its key in the table.
                    r.CachingIndex = j;
                    dic[j] = r;
                }
            }
        }

        /// <summary>
        /// Empties each inner table before dropping the outer map.
        /// </summary>
        public void Clear()
        {
            _valueReadCache.Clear();
            _referenceReadCaches.Values.ForEach(iab =>
                {
                    iab.Clear();
                });
            _referenceReadCaches.Clear();
        }
    }

    /// <summary>
    /// Write-side tables that collect values and references while formulas are compiled, then
    /// serialize them for the read context.
    /// </summary>
    public class FormulaSerializationWriteContext
    {
        /// <summary>
        /// One indexed table per host-context string. Its written order defines the positions that
        /// ReadReferences assigns.
        /// </summary>
        private readonly Dictionary<string, IndexedArrayBuilder<AstReference>> _referenceWriteCaches = new Dictionary<string, IndexedArrayBuilder<AstReference>>();
        /// <summary>
        /// Values are compared with VariantEqualityComparer.Default.
        /// </summary>
        private readonly IndexedArrayBuilder<Variant> _valueWriteCache = new IndexedArrayBuilder<Variant>(VariantEqualityComparer.Default);
        public string CurrentSheetName { get; set; }

        /// <summary>
        /// Total across all host contexts. For example, tables holding 3 and 5 references give 8.
        /// </summary>
        public int ReferenceCount
        {
            get
            {
                return _referenceWriteCaches.Values.Sum(iab => iab.Count);
            }
        }

        public int ValueCount
        {
            get
            {
                return _valueWriteCache.Count;
            }
        }

        /// <summary>
        /// The returned index is resolved on read by position in OrderedItems, because ReadValues
        /// numbers items 0, 1, 2 in written order. Both must agree.
        /// </summary>
        public int AddValue(Variant value)
        {
            return _valueWriteCache.Add(value);
        }

        public void Clear()
        {
            // Resets the current sheet to an empty string along with the tables.
            CurrentSheetName = string.Empty;
            _valueWriteCache.Clear();
            _referenceWriteCaches.Values.ForEach(iab =>
            {
                iab.Clear();
            });
            _referenceWriteCaches.Clear();
        }

        /// <summary>
        /// Creates the context's table on first use. As with values, the returned index must equal
        /// the reference's position in that table's OrderedItems.
        /// </summary>
        public int AddReference(string hostContext, AstReference reference)
        {
            return _referenceWriteCaches.GetOrAdd(hostContext, () => new IndexedArrayBuilder<AstReference>(AstReferenceEqualityComparer.Default)).Add(reference);
        }

        /// <summary>
        /// Writes the count followed by each variant in OrderedItems order, the order ReadValues
        /// uses to number them.
        /// </summary>
        public void WriteValues(BinaryWriter writer)
        {
            var readerWriter = new PackedBinaryVariantWriter(writer);

            writer.Write(_valueWriteCache.Count);
            foreach (var x in _valueWriteCache.OrderedItems)
            {
                readerWriter.WriteVariant(x);
            }
        }

        /// <summary>
        /// Dictionary order does not matter here because each table is written with its key, and
        /// the reader rebuilds by key.
        /// </summary>
        public void WriteReferences(BinaryWriter writer)
        {
            var readerWriter = new BinaryAstReferenceReaderWriter();

            writer.Write(_referenceWriteCaches.Count);
            foreach (var p in _referenceWriteCaches)
            {
                writer.Write(p.Key);
                var ic = p.Value;
                writer.Write(ic.Count);
                foreach (var x in ic.OrderedItems)
                {
                    readerWriter.Write(writer, x);
                }
            }
        }
    }

    /// <summary>
    /// Parsing host for bytecode generation: it and its reference creator return no reference
    /// objects.
    /// </summary>
    public class FormulaWritingFormsParsingHost : FormsParsingHost
    {
        public FormulaWritingFormsParsingHost() : base(NullReferenceCreator.Default)
        {
        }

        /// <summary>
        /// Returns null so parsing for serialization builds no live references.
        /// </summary>
        public override IReference CreateReference(INavigableByUniformId context, AstReference astReference, bool forcePortable)
        {
            return null;
        }

        /// <summary>
        /// Reference creator whose every factory method returns null. A single shared instance is
        /// used through Default.
        /// </summary>
        private class NullReferenceCreator : IReferenceCreator
        {
            public static readonly IReferenceCreator Default = new NullReferenceCreator();


            public IMatrixCellReference CreateMatrixCellReference(IUniformId context, IUniformId cell, bool rowAbs, bool colAbs)
            {
                return null;
            }
            public IReference CreateIndirectReference(IUniformId context, IUniformId structuralElement)
            {
                return null;
            }

            public IReference CreateSimpleReference(IUniformId context, IUniformId structuralElement)
            {
                return null;
            }
            public IMatrixRangeReference CreateRangeReference(IUniformId context, IUniformId sheet, MatrixRange range, bool row1Abs, bool col1Abs, bool row2Abs, bool col2Abs)
            {
                return null;
            }
        }

    }
}
