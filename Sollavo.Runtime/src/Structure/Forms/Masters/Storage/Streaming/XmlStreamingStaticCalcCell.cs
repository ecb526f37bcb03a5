/*
 * Represents one cell of a streamed XML sheet and reads its value, formula and binding lazily from
 * the element it was built from. The "t" attribute, which defaults to "f", decides how StaticValue
 * converts the element text, and only formula-typed cells keep their text as UnparsedFormula.
 * FormulaAst first asks the owning sheet for an existing AST and registers any AST it parses with
 * the form. GetFormula instead reads precompiled bytes from the sheet's per-cell info. The parent
 * must be an XmlStreamingStaticCalcSheet whose own parent is an XmlStreamingStaticCalcForm,
 * because several members cast to those types.
 */
namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Calculation.Ast;
    using Calculation.Formulas;
    using Calculation.Parser;
    using Calculation.Reference;
    using Core;
    using Core.Collections;
    using Core.Matrix;
    using Core.Metadata;
    using Core.Values;
    using Static;
    using UniformIds;
    using UniformIds.Implementation;
    using Common;

    public class XmlStreamingStaticCalcCell : NavigableChildBase<IStaticCalcSheet, string, MatrixPos>, IStaticCalcCell
    {
        private readonly IConverter<int, string> _stringLookup;
        private readonly XElement _xCell;
        private IUniformId _dataBindingName;
        private MatrixPos _id = MatrixPos.InvalidCell;
        private IAstNode _formulaAst;
        private readonly string _typeString;
        private readonly string _unparsedFormula;
        private Variant _override;

        public XmlStreamingStaticCalcCell(IXmlStreamingStaticCalcSheet parent, MatrixPos id, XElement element, IConverter<int, string> stringLookup,
            bool isValidationSheet = false)
            : base(parent)
        {
            _xCell = element;
            _id = id;
            _stringLookup = stringLookup;
            _typeString = _xCell.GetAttributeAsString("t", "f");
            // On a validation sheet, formula-typed cells in column 4 become plain strings. Their
            // unquoted text is stored as an override value and the type becomes "s", so no formula
            // text is kept.
            if ("f" == _typeString & isValidationSheet && 4 == id.Column)
            {
                StaticValue = StripQuote(_xCell.Value);
                _typeString = "s";
            }

            _unparsedFormula = "f" == _typeString ? _xCell.Value : null;

            // When "rsi" is present, the metadata key becomes "mvi;rsi". For example, mvi "3" and
            // rsi "7" give "3;7"; with no mvi the key starts with the separator.
            string mvi = _xCell.GetAttributeAsString("mvi");
            string rsi = _xCell.GetAttributeAsString("rsi");
            if (!rsi.IsNullOrEmpty())
            {
                var sb = new StringBuilder(mvi);
                sb.Append(";").Append(rsi);
                mvi = sb.ToString();
            }

            MetadataValues = parent.StreamingParent.CreateMetadataProvider(mvi);
        }

        private string StripQuote(string value)
        {
            // Removes at most one leading and one trailing double quote, then collapses doubled
            // quotes. For "a""b" wrapped in quotes, the length is 6, start is 1 and the substring
            // length is 6-1-1 = 4, giving a""b and then a"b.
            var start = value[0] == '\"' ? 1 : 0;
            var end = value.Length - start - (value[value.Length - 1] == '\"' ? 1 : 0);
            return value.Substring(start, end).Replace("\"\"", "\"");
        }

        internal string TypeString => _typeString;

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; private set; }

        public IUniformId DataBindingName
        {
            get
            {
                if (_dataBindingName == null)
                {
                    // "ni" is an index into the string lookup. At -1 there is no binding, so the
                    // result stays null and is computed again on each read.
                    var attNi = _xCell.GetAttributeAsInt("ni", -1);
                    if (attNi >= 0)
                    {
                        var localName = _stringLookup.Convert(attNi);
                        var isLocalName = _xCell.GetAttributeAsBool("ln", false);
                        // Assigning through the property rather than the field also notifies the
                        // sheet when the name is first resolved. If "ln" is true the name is local
                        // under the current sheet; otherwise it is global under the current form.
                        DataBindingName = isLocalName ? FormsetUniformId.CurrentSheet.CreateChildId(FormsetUniformIdAxis.LocalName, localName) : FormsetUniformId.CurrentForm.CreateChildId(FormsetUniformIdAxis.GlobalName, localName);
                    }
                }

                return _dataBindingName;
            }

            set
            {
                // Setting null makes the next read rebuild the name from the element.
                _dataBindingName = value;
                OnChangedNotify();
            }
        }

        public Variant StaticValue
        {
            get
            {
                // An override, set through the setter or for validation-sheet text, takes priority
                // over the element content.
                if (!ReferenceEquals(_override, null)) return _override;
                var background = _xCell.Value;

                switch (_typeString)
                {
                    case "s":
                        int intStrIndex;
                        // String cells holding an integer are indexes into the string lookup: "12"
                        // returns lookup entry 12, while "abc" returns "abc" itself.
                        return Variant.Create(int.TryParse(background, out intStrIndex) ? _stringLookup.Convert(intStrIndex) : background);
                    case "i":
                        // int.Parse and bool.Parse throw a FormatException when the text does not
                        // match the type.
                        return Variant.Create(int.Parse(background));
                    case "d":
                        // Invariant culture makes "1.5" read as 1.5 whatever the current culture
                        // is.
                        return Variant.Create(Convert.ToDouble(background, CultureInfo.InvariantCulture));
                    case "b":
                        return Variant.Create(bool.Parse(background));
                    default:
                        // Formula ("f"), null ("n") and any other type have no static value.
                        return Variant.Empty;
                }
            }

            set { _override = value; }
        }

        public IAstNode FormulaAst
        {
            get
            {
                if (!HasFormula)
                {
                    return null;
                }

                if (_formulaAst == null)
                {
                    var sheet = (XmlStreamingStaticCalcSheet)Parent;
                    // An AST for this sheet and position may already exist, so it is looked up
                    // before parsing.
                    _formulaAst = sheet.GetAstForCell(sheet.Name, Id);
                    if (_formulaAst == null)
                    {
                        var form = (XmlStreamingStaticCalcForm)sheet.Parent;
                        var parsingHost = form.ParsingHost;
                        _formulaAst = parsingHost.Parse(UnparsedFormula);
                        // A newly parsed AST is cached in this object and also registered with the
                        // form under the sheet name.
                        form.AddAstForCell(sheet.Name, this, _formulaAst);
                    }
                }

                return _formulaAst;
            }
        }

        public string UnparsedFormula
        {
            get { return _unparsedFormula; }
            set { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Whitespace-only formula text counts as no formula.
        /// </summary>
        public bool HasFormula => !string.IsNullOrWhiteSpace(UnparsedFormula);

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            throw new System.NotSupportedException();
        }

        public override MatrixPos Id
        {
            get
            {
                // A cell built with InvalidCell as its position parses the "r" attribute on first
                // access and keeps the result.
                if (_id == MatrixPos.InvalidCell)
                {
                    _id = MatrixPos.Parse(_xCell.GetAttributeAsString("r"));
                }

                return _id;
            }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.MatrixCell;
        }

        private void OnChangedNotify()
        {
            ((XmlStreamingStaticCalcSheet)Parent).Notify(UniformId);
        }

        public IFormula GetFormula(IFormulaBuilder builder, IConverter<AstReference, IReference> referenceLookup)
        {
            var sheet = (XmlStreamingStaticCalcSheet) Parent;
            var sheetName = sheet.Name;
            // This path uses the precompiled formula bytes, not UnparsedFormula or FormulaAst.
            // With no info or no bytes, the result is null.
            var info = sheet.GetInfoForCell(sheetName, Id);
            if (info == null || info.FormulaBytes == null)
            {
                return null;
            }

            var reader = new BinaryReaderFormulaReader();
            using (var binaryReader = new BinaryReader(new MemoryStream(info.FormulaBytes)))
            {
                // The using block disposes the BinaryReader and its memory stream once ReadFormula
                // returns or throws.
                return reader.ReadFormula(binaryReader, sheet.GetReadContext(sheetName), sheetName, builder, referenceLookup);
            }
        }
    }
}
