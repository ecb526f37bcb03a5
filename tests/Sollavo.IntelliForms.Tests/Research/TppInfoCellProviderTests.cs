extern alias Runtime;
using System.Collections.Generic;
using ELDETEC.Integrations.ResearchAndLearning.Windows;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Research
{
    /// <summary>
    /// 032's cell-based TPP info: the year and product from the cells of the cell's form, the
    /// form name, line and publication id from the cell's research link.
    /// </summary>
    public class TppInfoCellProviderTests
    {
        public TppInfoCellProviderTests()
        {
            // As the program starts: 026's value services are set up by its module initializer.
            Runtime::ModuleInitializer.Initialize();
        }

        private static IMetadata Metadata(string researchLink)
        {
            var metadata = new MetadataAdapter(ItemProvider.Create<MetadataKey, IMetadataValue>(key => new MetadataValue(key)));
            if (researchLink != null)
            {
                metadata.SetValue(StandardRuntimeMetadata.ResearchLink, Variant.Create(researchLink));
            }
            return metadata;
        }

        private static ICell Cell(string text) => Fake<ICell>.With(("get_Value", a => (RuntimeValue)text));

        private static ICell LineCell(IDictionary<string, string> formCells, string researchLink)
        {
            var form = Fake<IForm>.With(("GetCellByName", a => formCells.TryGetValue((string)a[0], out var v) ? Cell(v) : null));
            var sheet = Fake<ISheet>.With(("get_Form", a => form));
            return Fake<ICell>.With(("get_Sheet", a => sheet), ("get_Metadata", a => Metadata(researchLink)));
        }

        [Fact]
        public void ALineWithYearProductAndAFullResearchLinkIsValid()
        {
            var form = new Dictionary<string, string> { ["Year"] = "2023", ["Product"] = "1040" };

            var tpp = new TppInfoCellProvider(LineCell(form, "1040 | 12a |4503"));

            Assert.True(tpp.IsValid);
            Assert.Equal(new[] { "2023", "1040", "1040", "12a", "4503" }, new[] { tpp.Year, tpp.ProductId, tpp.FormName, tpp.LineNumber, tpp.PubId });

            // A link without its publication id, a year that is no number, a form without the
            // product cell, a cell without a link: each leaves the line without research.
            Assert.False(new TppInfoCellProvider(LineCell(form, "1040|12a")).IsValid);
            Assert.False(new TppInfoCellProvider(LineCell(new Dictionary<string, string> { ["Year"] = "TY23", ["Product"] = "1040" }, "1040|12a|4503")).IsValid);
            var noProduct = new TppInfoCellProvider(LineCell(new Dictionary<string, string> { ["Year"] = "2023" }, "1040|12a|4503"));
            Assert.Equal("", noProduct.ProductId);
            Assert.False(noProduct.IsValid);
            var noLink = new TppInfoCellProvider(LineCell(form, null));
            Assert.Equal("", noLink.FormName);
            Assert.False(noLink.IsValid);
        }
    }
}
