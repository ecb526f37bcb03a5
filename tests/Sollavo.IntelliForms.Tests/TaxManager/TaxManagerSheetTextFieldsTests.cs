extern alias Runtime;

using System;
using Sollavo.Core.Metadata;
using Runtime::Sollavo.Runtime.Presentation;
using Runtime::Sollavo.Runtime.Structure.Forms.Common;
using Runtime::Sollavo.Runtime.Structure.Forms.Data.Standard;
using Runtime::Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Xunit;

namespace Sollavo.IntelliForms.Tests.TaxManager
{
    /// <summary>
    /// Issue 40, point 3: 011's IfSheetViewModel.StoreCustomUserItems writes one sheet's text items
    /// under its name into the form's metadata (here the metadata a Form wraps, as in
    /// TaxManagerSheetTests); emptying one sheet must keep the other sheets' items.
    /// </summary>
    public class TaxManagerSheetTextFieldsTests
    {
        public TaxManagerSheetTextFieldsTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        [Fact]
        public void EmptyingOneSheetsTextFieldsKeepsTheOtherSheetsAndTheLastRemovesTheValue()
        {
            var formData = new FormsetDataFactory().Create("sheet").Forms.GetOrCreateItem(FormKey.Create("F1040", 1), out _);
            IMetadata metadata = new MetadataAdapter(formData.MetadataValues);
            metadata.SetCustomUserData("Page1", new[] { CustomUserElementFactory.Create(CellPresentationType.String) });
            metadata.SetCustomUserData("Page2", new[] { CustomUserElementFactory.Create(CellPresentationType.String) });

            metadata.SetCustomUserData("Page2", Array.Empty<ICustomUserElement>());
            Assert.Single(metadata.GetCustomUserData("Page1"));
            Assert.Null(metadata.GetCustomUserData("Page2"));

            metadata.SetCustomUserData("Page1", Array.Empty<ICustomUserElement>());
            Assert.False(metadata.HasCustomUserData());
        }
    }
}
