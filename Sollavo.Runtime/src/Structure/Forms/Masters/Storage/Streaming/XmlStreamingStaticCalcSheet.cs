/*
 * Parses one sheet's XML stream into a root element and resolves its name through the parent's
 * string lookup. It exposes cells, sheet-local named references and metadata. Named references are
 * rebuilt on each enumeration through the parent's shared CreateRef, with this sheet as context.
 * Formula-optimization info is fetched from the parent form on first need and then cached. Clear
 * releases cells and references, and the parent form registers it as a teardown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.Static.Standard;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    public class XmlStreamingStaticCalcSheet : NavigableChildBase<IStaticCalcForm, FormMasterId, string>, IXmlStreamingStaticCalcSheet
    {
        private IConverter<int, string> _stringLookup;
        private readonly string _name;
        private SheetOptimizationInfo _sheetOptimizationInfo;

        private readonly List<Action> _teardowns = new List<Action>();

        /// <summary>
        /// The flag reaches the cells as true only for a sheet named "Hidden Validation", compared
        /// ignoring case.
        /// </summary>
        public XmlStreamingStaticCalcSheet(IXmlStreamingStaticCalcForm parent, Stream stream, IConverter<int, string> stringLookup, bool useHack = false)
            : base(parent)
        {
            StreamingParent = parent;
            _stringLookup = stringLookup;
            string mvi;
            using (var xmlReader = new CharacterSafeXmlTextReader(stream))
            {
                Root = XDocument.Load(xmlReader, LoadOptions.PreserveWhitespace).Root;
            }

            // A missing "ni" attribute asks for index -1; with the form as converter, that gives a
            // null name.
            _name = _stringLookup.Convert(Root.GetAttributeAsInt("ni", -1));
            SpreadsheetCells = new XmlStreamingMatrixCells(this, stringLookup, (useHack) && (string.Equals(Name, "Hidden Validation", StringComparison.InvariantCultureIgnoreCase)));
            InitRefs();

            mvi = Root.GetAttributeAsString("mvi");
            // Goes through the parent's cache, so sheets with equal "mvi" strings share a
            // provider.
            MetadataValues = StreamingParent.CreateMetadataProvider(mvi);
            // After Clear every member is null, so the sheet must not be used again.
            _teardowns.Add(
                () =>
                    {
                        SpreadsheetCells.Clear();
                        SpreadsheetCells = null;
                        MetadataValues = null;
                        NamedReferences = null;
                        Root = null;
                        StreamingParent = null;
                        _stringLookup = null;
                    });
        }

        private void InitRefs()
        {
            // If the sheet has no "snr" element, it has no references.
            XElement refsRoot = Root.Element("snr");
            var namedReferenceProvider = new DelegateItemProvider<string, IStaticCalcNamedReference>();
            // The count comes from "rcount", and a sheet without an "snr" element reports zero
            // references.
            namedReferenceProvider.CountDelegate = () => refsRoot == null ? 0 : refsRoot.GetAttributeAsInt("rcount", 0);
            namedReferenceProvider.ItemsDelegate = () => refsRoot == null ? Enumerable.Empty<IStaticCalcNamedReference>() : refsRoot.Elements("r").Select(CreateRef);
            namedReferenceProvider.SortedItemsDelegate = namedReferenceProvider.ItemsDelegate;
            NamedReferences = namedReferenceProvider;
        }

        private IStaticCalcNamedReference CreateRef(XElement refElement)
        {
            return StreamingParent.CreateRef<XmlStreamingStaticCalcSheet, string>(this, refElement);
        }

        public string Name
        {
            get { return _name; }
        }

        public IXmlStreamingStaticCalcForm StreamingParent { get; private set; }
        public XElement Root { get; private set; }
        public IMatrix<IStaticCalcCell> SpreadsheetCells { get; private set; }
        public IItemProvider<string, IStaticCalcNamedReference> NamedReferences { get; private set; }
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; private set; }

        public IEnumerable<MatrixPos> MatrixMaximums
        {
            // Empty when the parent has no AST data; otherwise the sheet's maximums come from the
            // parent's info for this sheet name.
            get { return StreamingParent.HasAstInfo ? StreamingParent.GetOptimizationInfoForSheet(Name).SheetMatrixMaximums : Enumerable.Empty<MatrixPos>(); }
        }

        public void Notify(IUniformId id)
        {
            StreamingParent.Notify(id);
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // Cell segments carry a matrix position that is looked up in the cells, and LocalName
            // segments go to the sheet's references.
            switch ((FormsetDomainAxes)segment.Axis.AxisId)
            {
                case FormsetDomainAxes.Cell:
                    return SpreadsheetCells.GetItem(segment.GetValue<MatrixPos>());
                case FormsetDomainAxes.LocalName:
                    return NamedReferences.GetChild(segment);
                case FormsetDomainAxes.Metadata:
                    throw new NotImplementedException("Metadata Axis not implemented on sheet");

                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid segment axis");
            }
        }

        /// <summary>
        /// The sheet's uniform-id key is its resolved name.
        /// </summary>
        public override string Id
        {
            get { return Name; }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.Sheet;
        }

        public void Clear()
        {
            _teardowns.ForEach(x => x.Invoke());
            _teardowns.Clear();
        }

        public IAstNode GetAstForCell(string name, MatrixPos id)
        {
            return GetInfoForCell(name, id)?.FormulaAst;
        }

        public FormulaSerializationReadContext GetReadContext(string name)
        {
            // Returns the read context shared through the parent form's optimization info, or null
            // when nothing is loaded.
            return !EnsureOptimizationLoaded(name) ? null : _sheetOptimizationInfo.Parent.ReadContext;
        }

        public CellOptimizationInfo GetInfoForCell(string name, MatrixPos id)
        {
            if (!EnsureOptimizationLoaded(name))
            {
                return null;
            }

            return _sheetOptimizationInfo.GetCellInfo(id);
        }

        /// <summary>
        /// The first non-null result is cached and returned on later calls whatever name they pass,
        /// while a null result is retried next time. Parent must be the concrete streaming form, or
        /// the cast throws.
        /// </summary>
        private bool EnsureOptimizationLoaded(string name)
        {
            if (_sheetOptimizationInfo != null)
            {
                return true;
            }

            var form = (XmlStreamingStaticCalcForm)Parent;

            if (form.HasAstInfo)
            {
                _sheetOptimizationInfo = form.GetOptimizationInfoForSheet(name);
            }

            return _sheetOptimizationInfo != null;
        }
    }
}
