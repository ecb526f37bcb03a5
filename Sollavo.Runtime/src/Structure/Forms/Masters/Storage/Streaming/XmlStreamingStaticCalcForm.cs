/*
 * Builds a read-only form master from XML streams supplied by a stream provider. The constructor
 * loads a global string table and metadata list (both indexed by element position), the form root,
 * the global named references and the sheet list, then tries to load cached formula ASTs. Sheets
 * and named references are exposed through delegate-backed item providers that build new objects
 * on each request, and each sheet created this way registers its own Clear as a teardown. Clear
 * runs every registered teardown. SaveAst writes collected ASTs to a temp-directory cache unless
 * they were already read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.Static.Standard;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    public class XmlStreamingStaticCalcForm : NavigableBase<FormMasterId>, IXmlStreamingStaticCalcForm
    {
        /// <summary>
        /// Passed to both the cache write in SaveAst and the cache read in ReadFormulas, so both
        /// sides use the same value.
        /// </summary>
        private const int AstVersion = 5;

        private readonly AstParsingHost _parsingHost = new AstParsingHost();

        private readonly XElement _root;
        /// <summary>
        /// Set only by ReadFormulas from the result of a successful read; when true, SaveAst writes
        /// nothing.
        /// </summary>
        private bool _astDataRead;

        private Func<int, MetadataValue> _metadataLookup;
        private Func<int, string> _stringLookup;
        private BasicRefCountedWatcher<IUniformId, System.UnusedType> _watcher;

        /// <summary>
        /// Caches one metadata provider per index string, so the form and any sheets with the same
        /// "mvi" value share one provider instance.
        /// </summary>
        private readonly Dictionary<string, IItemProvider<MetadataKey, IMetadataValue>> _providers =
            new Dictionary<string, IItemProvider<MetadataKey, IMetadataValue>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Run in order by Clear: the constructor's reset action first, then the Clear of each
        /// sheet in the order the sheets were created.
        /// </summary>
        private readonly List<Action> _teardowns = new List<Action>();

        private readonly FormOptimizationInfo _formOptimizationInfo = new FormOptimizationInfo();

        private static readonly ILog Log = LogFactory.Create(LogTypes.Runtime);

        public XmlStreamingStaticCalcForm(IStaticCalcStreamProvider streamProvider)
        {
            _parsingHost.SetHost(new FormsParsingHost(StaticModelReferenceCreator.Creator));

            // The n-th "s" element gets key n, counting from 0; for example, the third "s" element
            // is stored under 2.
            var stringTable = new Dictionary<int, string>();
            int itemId = 0;
            using (var sr = new CharacterSafeXmlTextReader(streamProvider.GetGlobalStringTableStream()))
            {
                var root = XDocument.Load(sr, LoadOptions.PreserveWhitespace).Root;
                foreach (XElement e in root.Elements("s"))
                {
                    stringTable.Add(itemId++, e.Value);
                }
            }

            // The counter restarts, so metadata indices also count from 0, separately from the
            // string indices.
            itemId = 0;
            var meta = new Dictionary<int, MetadataValue>();

            using (var sr = new CharacterSafeXmlTextReader(streamProvider.GetGlobalMetadataStream()))
            {
                var root = XDocument.Load(sr, LoadOptions.PreserveWhitespace).Root;
                foreach (var element in root.Elements("v"))
                {
                    // The key comes from the "n" attribute and the value from the element text
                    // through the prefix-string parser.
                    var metadataValue = new MetadataValue(MetadataKeyRegistry.Parse(element.GetAttributeAsString("n")));
                    metadataValue.Value = Variant.ParsePrefixString(element.Value);
                    meta.Add(itemId++, metadataValue);
                }
            }

            // Unknown indices give null rather than throwing; for example, a reference with no
            // "ni" attribute asks for -1 and gets a null name.
            _stringLookup = stringIndex =>
                                {
                                    string retVal;
                                    return stringTable.TryGetValue(stringIndex, out retVal) ? retVal : null;
                                };
            _metadataLookup = metadataIndex =>
                                  {
                                      MetadataValue retVal;
                                      return meta.TryGetValue(metadataIndex, out retVal) ? retVal : null;
                                  };
            _watcher = new BasicRefCountedWatcher<IUniformId, System.UnusedType>();
            // Observers of ModelUpdated receive every id passed to Notify, including ids the
            // sheets forward.
            ModelUpdated = _watcher.GetObservable(default(System.UnusedType));

            using (var sr = new CharacterSafeXmlTextReader(streamProvider.GetFormStream()))
            {
                _root = XDocument.Load(sr, LoadOptions.PreserveWhitespace).Root;
            }

            // Order matters: these calls read _root, which was loaded just above. CreateRef relies
            // on _stringLookup, which was set earlier, and InitSheets reads Id, which fixes the
            // cached Id from the root attributes.
            InitPresentationNames();
            InitRefs(streamProvider);
            InitSheets(streamProvider);

            string mvi = _root.GetAttributeAsString("mvi");
            MetadataValues = CreateMetadataProvider(mvi);
            // After Clear the lookups are null, so Convert, CreateRef and metadata provider
            // creation must not be called afterwards.
            _teardowns.Add(
                () =>
                    {
                        stringTable.Clear();
                        meta.Clear();
                        _providers.Clear();
                        _stringLookup = null;
                        _metadataLookup = null;
                        _watcher = null;
                        ModelUpdated = null;
                        PresentationNames = null;
                        NamedReferences = null;
                    });
            // Runs last because it reads Id and needs the optimization info reset before any sheet
            // asks for it.
            ReadFormulas(streamProvider);
        }

        internal AstParsingHost ParsingHost { get { return _parsingHost; } }

        public bool HasAstInfo
        {
            get { return _formOptimizationInfo.HasData; }
        }

        public void Clear()
        {
            // The list is emptied after running, so a second Clear does nothing.
            _teardowns.ForEach(x => x.Invoke());
            _teardowns.Clear();
        }

        /// <summary>
        /// Lets the form act as the string converter for its sheets; an unknown index returns null.
        /// </summary>
        public string Convert(int input)
        {
            return _stringLookup(input);
        }

        public string FormKeyName
        {
            get { return _root.GetAttributeAsString("fk"); }
            set { throw new NotImplementedException("Can't set FormKeyName on {0}".FormatWith(GetType().Name)); }
        }

        public string FormKeyOriginalTableName
        {
            get { return _root.GetAttributeAsString("fkotn"); }
            set { throw new NotImplementedException("Can't set FormKeyOriginalTableName on {0}".FormatWith(GetType().Name)); }
        }

        public IItemProvider<string, IStaticCalcSheet> Sheets { get; private set; }
        public IItemProvider<string, IStaticCalcNamedReference> NamedReferences { get; private set; }
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; private set; }
        public IStaticCalcSheetPresentationNames PresentationNames { get; private set; }
        public IObservable<IUniformId> ModelUpdated { get; private set; }

        /// <summary>
        /// Absent "UseASTs" means enabled. A value that bool.TryParse rejects (for example "yes")
        /// returns early, as does "false". When enabled, the info is tagged with the current Id and
        /// written under the temp cache root for AstVersion.
        /// </summary>
        public void SaveAst()
        {
            if (_astDataRead)
            {
                return;
            }

            var isEnabled = true;
            if ((ConfigurationManager.AppSettings.AllKeys.Contains("UseASTs")) && (!bool.TryParse(ConfigurationManager.AppSettings["UseASTs"], out isEnabled)))
            {
                return;
            }

            if (!isEnabled)
            {
                return;
            }

            _formOptimizationInfo.SetFormMasterId(Id);
            _formOptimizationInfo.WriteFormulas(new DirectoryInfo(FormulaCacheRoot), AstVersion);
        }

        /// <summary>
        /// Pushes the id to every subscriber of ModelUpdated through the shared watcher.
        /// </summary>
        public void Notify(IUniformId id)
        {
            _watcher.OnNext(id);
        }

        public override INavigableByUniformId ParentNavigator
        {
            get { return null; }
        }

        /// <summary>
        /// Routes a child segment by axis: Sheet goes to Sheets and GlobalName goes to
        /// NamedReferences. Metadata and any other axis throw.
        /// </summary>
        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            switch ((FormsetDomainAxes)segment.Axis.AxisId)
            {
                case FormsetDomainAxes.Sheet:
                    return Sheets.GetChild(segment);
                case FormsetDomainAxes.GlobalName:
                    return NamedReferences.GetChild(segment);
                case FormsetDomainAxes.Metadata:
                    throw new NotImplementedException("Metadata Axis not implemented on Form");

                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid segment axis");
            }
        }

        private FormMasterId _id;
        public override FormMasterId Id
        {
            get
            {
                // Built once from the root attributes, with 0 for a missing year, period or
                // version. A value set through SetFormMasterId replaces it.
                return _id ?? (_id = new FormMasterId
                {
                    Name = _root.GetAttributeAsString("name"),
                    Year = _root.GetAttributeAsInt("year", 0),
                    Period = _root.GetAttributeAsInt("period", 0),
                    Version = _root.GetAttributeAsInt("version", 0)
                });
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.FormMaster;
        }

        /// <summary>
        /// Replaces the cached id for all later Id reads, such as the ones in SaveAst and GetChild
        /// routing; the sheet setup already done at construction is not redone.
        /// </summary>
        public void SetFormMasterId(FormMasterId id)
        {
            _id = id;
        }

        private void InitSheets(IStaticCalcStreamProvider streamProvider)
        {
            // Evaluated once at construction; it decides the flag that every sheet created later
            // receives.
            var bIsHiddenWb = (Id.Name == "HIDDENWB");
            var sheetsElement = _root.Element("sheets");
            // A sheet's position in this list is the index passed to GetSheetStream, so document
            // order of the "sheet" elements matters.
            List<string> sheetNames = (sheetsElement == null) ? Enumerable.Empty<string>().ToList() : sheetsElement.Elements("sheet").Select(x => x.GetAttributeAsString("n")).ToList();

            var sheetsProvider = new DelegateItemProvider<string, IStaticCalcSheet>();
            sheetsProvider.CountDelegate = () => sheetNames.Count;
            sheetsProvider.GetItemDelegate =
                (sheetName) =>
                    {
                        // List.IndexOf matches names exactly and case-sensitively.
                        int index = sheetNames.IndexOf(sheetName);
                        var stream = streamProvider.GetSheetStream(index);
                        // Each request reads a new stream and builds a new sheet, so repeated
                        // requests give separate instances, each adding its own teardown.
                        var sheet = new XmlStreamingStaticCalcSheet(this, stream, this, bIsHiddenWb);
                        _teardowns.Add(sheet.Clear);
                        return sheet;
                    };
            sheetsProvider.GetOrCreateItemDelegate = sheetsProvider.GetItemDelegate;
            // Enumerating Items builds every sheet, one stream read per sheet, in list order.
            sheetsProvider.ItemsDelegate = () => sheetNames.Select(x => sheetsProvider.GetItemDelegate(x));
            sheetsProvider.SortedItemsDelegate = sheetsProvider.ItemsDelegate;
            Sheets = sheetsProvider;
        }

        private void InitPresentationNames()
        {
            // Filled from the same "sheet" elements, in the same order as the Sheets list.
            PresentationNames = new StaticCalcSheetPresentationNames();
            var sheetsElement = _root.Element("sheets");
            if (sheetsElement != null)
            {
                foreach (var sheetElement in sheetsElement.Elements("sheet"))
                {
                    PresentationNames.Add(sheetElement.GetAttributeAsString("n"));
                }
            }
        }

        private void InitRefs(IStaticCalcStreamProvider streamProvider)
        {
            XElement refsRoot;
            using (var sr = new CharacterSafeXmlTextReader(streamProvider.GetGlobalNamedRefsStream()))
            {
                refsRoot = XDocument.Load(sr, LoadOptions.PreserveWhitespace).Root; // Don't try caching with local var. Need to read the SINGLE root from the stream.
            }

            var namedReferenceProvider = new DelegateItemProvider<string, IStaticCalcNamedReference>();
            // The count comes from the "rcount" attribute (0 when absent), not from counting the
            // "r" elements.
            namedReferenceProvider.CountDelegate = () => refsRoot.GetAttributeAsInt("rcount", 0);
            // Each enumeration builds new reference objects through CreateRef.
            namedReferenceProvider.ItemsDelegate = () => refsRoot.Elements("r").Select(CreateRef);
            namedReferenceProvider.SortedItemsDelegate = namedReferenceProvider.ItemsDelegate;
            NamedReferences = namedReferenceProvider;
        }

        private IStaticCalcNamedReference CreateRef(XElement refElement)
        {
            return CreateRef<XmlStreamingStaticCalcForm, FormMasterId>(this, refElement);
        }

        /// <summary>
        /// Shared by the form and its sheets, with context as the owner of the reference. A missing
        /// "s" attribute (-1) makes the context itself the target; otherwise the target is the
        /// named sheet under the current form. Type "s" gives a simple reference, "i" an indirect
        /// one, "c" a cell reference built from the "r" text, and "r" a range reference. Any other
        /// type throws.
        /// </summary>
        public IStaticCalcNamedReference CreateRef<TContext, TKey>(TContext context, XElement refElement)
            where TContext : INavigable<TKey>, IUniformId, INotifyModelUpdated
            where TKey : IComparable<TKey>, IEquatable<TKey>
        {
            if (refElement == null)
            {
                return null;
            }

            int nameIndex = refElement.GetAttributeAsInt("ni", -1);
            string name = _stringLookup(nameIndex);
            // With no "t" attribute, type "c" applies, so "r" is parsed as a single matrix
            // position.
            string type = refElement.GetAttributeAsString("t", null) ?? "c";
            string refersTo = refElement.GetAttributeAsString("r");
            int sheetIndex = refElement.GetAttributeAsInt("s", -1);

            IUniformId id;
            if (sheetIndex == -1)
            {
                id = context;
            }
            else
            {
                var sheetName = _stringLookup(sheetIndex);
                id = FormsetUniformId.CurrentForm.CreateChildId(FormsetUniformIdAxis.Sheet, sheetName);
            }

            var creator = StaticModelReferenceCreator.Creator;
            IReference reference = null;
            switch (type)
            {
                case "s":
                    reference = creator.CreateSimpleReference(context, id);
                    break;
                case "i":
                    reference = creator.CreateIndirectReference(context, id);
                    break;
                case "c":
                    var idCell = id.CreateChildId(FormsetUniformIdAxis.MatrixCell, MatrixPos.Parse(refersTo));
                    reference = creator.CreateMatrixCellReference(context, idCell, false, false);
                    break;
                case "r":
                    reference = creator.CreateRangeReference(context, id, MatrixRange.Parse(refersTo), false, false, false, false);
                    break;
                default:
                    throw new ArgumentException("Invalid ref type '{0}'".FormatWith(type));
            }

            return new StaticCalcNamedReference<TContext, TKey>(context, name) { Reference = reference };
        }

        public IItemProvider<MetadataKey, IMetadataValue> CreateMetadataProvider(string colonSeparatedIndices)
        {
            // Null, empty or whitespace-only input returns the shared empty provider without
            // touching the cache.
            var provider = string.IsNullOrWhiteSpace(colonSeparatedIndices) ? string.Empty : colonSeparatedIndices;
            if (string.IsNullOrEmpty(provider))
            {
                return EmptyItemProvider<MetadataKey, IMetadataValue>.Default;
            }

            if (!_providers.TryGetValue(provider, out var retVal))
            {
                // Indices are split on ';' with empty entries dropped, so "3;7;" gives 3 and 7.
                // int.Parse throws on any non-integer entry.
                var metaIndices = provider.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
                retVal = CreateMetadataProvider(metaIndices);
                _providers.Add(provider, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Builds a fixed dictionary from the looked-up values, skipping any value whose key is
        /// null. Two indices with the same key make Dictionary.Add throw.
        /// </summary>
        private IItemProvider<MetadataKey, IMetadataValue> CreateMetadataProvider(IEnumerable<int> metaIndices)
        {
            var data = new Dictionary<MetadataKey, IMetadataValue>();
            foreach (var metaIndex in metaIndices)
            {
                var mv = _metadataLookup(metaIndex);
                if (mv.Key != null)
                {
                    data.Add(mv.Key, mv);
                }
            }
            return new ReadOnlyDictionaryItemProvider<MetadataKey, IMetadataValue>((key) => new MetadataValue(key), null, null, data);
        }

        private string FormulaCacheRoot
        {
            get
            {
                // Resolves to the user temp directory plus "sollavo" and then "ast".
                return Path.Combine(Path.Combine(Path.GetTempPath(), "sollavo"), "ast");
            }
        }

        private void ReadFormulas(IStaticCalcStreamProvider streamProvider)
        {
            //not thread safe !
            _formOptimizationInfo.Clear();
            // Provider streams take priority. Only when either stream is missing does the temp
            // cache get read, under the same "UseASTs" rule as SaveAst. Any exception resets the
            // info and logs a warning instead of failing construction, leaving _astDataRead false.
            try
            {
                var contentStream = streamProvider.GetFormulaContentStream();
                var supportStream = streamProvider.GetFormulaSupportStream();
                if ((contentStream != null) && (supportStream != null))
                {
                    _astDataRead = _formOptimizationInfo.ReadFormulas(Id, contentStream, supportStream);
                }
                else
                {
                    var isEnabled = true;
                    if ((ConfigurationManager.AppSettings.AllKeys.Contains("UseASTs")) && (!bool.TryParse(ConfigurationManager.AppSettings["UseASTs"], out isEnabled)))
                    {
                        return;
                    }

                    if (isEnabled)
                    {
                        var root = new DirectoryInfo(FormulaCacheRoot);
                        _astDataRead = _formOptimizationInfo.ReadFormulas(root, AstVersion, Id);
                    }
                }
            }
            catch (Exception e)
            {
                _formOptimizationInfo.Clear();
                Gibraltar.Agent.Log.Warning(e, nameof(Masters), "Could not read formula optimization", "Failed to read formula optimization from {0}".FormatWith(Id));
            }
        }

        public void AddAstForCell(string sheetName, IStaticCalcCell cell, IAstNode formulaAst)
        {
            // The cell's position is taken from the last segment of its uniform id, and the AST is
            // stored under that position in the named sheet's info for a later SaveAst.
            var cellId = cell.UniformId.Segment.GetValue<MatrixPos>();
            _formOptimizationInfo.GetSheetInfo(sheetName).AddCellInfo(cellId, formulaAst);
        }

        public SheetOptimizationInfo GetOptimizationInfoForSheet(string name)
        {
            // Returns null when no optimization data is loaded.
            return HasAstInfo ? _formOptimizationInfo.GetSheetInfo(name) : null;
        }
    }
}
