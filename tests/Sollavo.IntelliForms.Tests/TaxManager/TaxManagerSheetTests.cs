extern alias Runtime;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Core.Metadata;
using Runtime::Sollavo.Runtime.Presentation;
using Runtime::Sollavo.Runtime.Structure.Forms;
using Runtime::Sollavo.Runtime.Structure.Forms.Client;
using Runtime::Sollavo.Runtime.Structure.Forms.Common;
using Runtime::Sollavo.Runtime.Structure.Forms.Data.Standard;
using Runtime::Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Xunit;

namespace Sollavo.IntelliForms.Tests.TaxManager
{
    /// <summary>
    /// A sheet's text items (023's Insert Text Field) are kept in its
    /// form's metadata, which 011's IfSheetViewModel.CustomUserItems reaches by casting the form to
    /// IHasMetadata. No Form can be built here (its formset's CalculationContext loads
    /// PresentationFramework, see FormulaInterceptorTests), so the items go through the metadata
    /// that a Form wraps: its form data's values in a MetadataAdapter. Emptying
    /// one sheet's items keeps the other sheets' items.
    /// </summary>
    public class TaxManagerSheetTests
    {
        public TaxManagerSheetTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        [Fact]
        public void ASheetsTextItemIsStoredInItsFormsMetadataAndReadBackStillNotifies()
        {
            Assert.True(typeof(IHasMetadata).IsAssignableFrom(typeof(Form)));
            var formData = new FormsetDataFactory().Create("sheet").Forms.GetOrCreateItem(FormKey.Create("F1040", 1), out _);
            IMetadata metadata = new MetadataAdapter(formData.MetadataValues);

            // As InsertTextFieldPlugin makes an item and IfSheetViewModel listens to it and stores it.
            var item = CustomUserElementFactory.Create(CellPresentationType.String);
            item.CanBeResized = true;
            ((INotifyPropertyChanged)item).PropertyChanged += (s, e) => { };
            metadata.SetCustomUserData("Page1", new[] { item });

            var read = Assert.Single(metadata.GetCustomUserData("Page1"));
            Assert.True(read.CanBeResized);
            var changed = new List<string>();
            ((INotifyPropertyChanged)read).PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            read.X = 40;
            Assert.Equal(new[] { "X" }, changed);
            Assert.True(read.IsModified);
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

        /// <summary>
        /// Removing the last text field deletes the form's custom user data, and a listener of
        /// the form's metadata hears it as a Delete of that key, as MetadataBase announces it.
        /// </summary>
        [Fact]
        public void RemovingTheLastTextFieldIsHeardAsADeleteOfTheCustomUserData()
        {
            var formData = new FormsetDataFactory().Create("sheet").Forms.GetOrCreateItem(FormKey.Create("F1040", 1), out _);
            IMetadata metadata = new MetadataAdapter(formData.MetadataValues);
            metadata.SetCustomUserData("Page1", new[] { CustomUserElementFactory.Create(CellPresentationType.String) });
            var heard = new List<MetadataChangedEventArgs>();
            metadata.MetadataChanged += (s, e) => heard.Add(e);

            metadata.SetCustomUserData("Page1", Array.Empty<ICustomUserElement>());

            var change = Assert.Single(heard);
            Assert.Equal(MetadataChangeKind.Delete, change.EventKind);
            Assert.Equal(StandardRuntimeMetadata.CustomUserData, change.Key);
        }
    }
}
