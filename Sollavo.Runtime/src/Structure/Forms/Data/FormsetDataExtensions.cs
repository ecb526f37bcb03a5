/*
 * Extension methods that move formset data to and from the packed binary variant format and render
 * a formset as XML. They also manage the formset's modified flag around reads and around temporary
 * copies. ReadFromStream and WriteToStream wrap FormsetDataReader and FormsetDataWriter around
 * packed variant readers and writers, and FormsetDataSerializer calls both. ToXml builds its
 * output from private helpers for metadata and cells, used at formset, form and sheet level.
 * ShouldSaveEdEx decides its answer from one cell of one form.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	public static class FormsetDataExtensions
	{
		/// <summary>
		/// saveCalcs is passed to both the variant writer and the formset writer, and the formset
		/// itself is handed to the variant writer. FormsetDataSerializer calls this with the
		/// default of false.
		/// </summary>
		public static void WriteToStream(this IFormsetData formset, Stream stream, bool saveCalcs = false)
		{
			var writer = new Data.Serialization.FormsetDataWriter(new PackedBinaryVariantWriter(stream, saveCalcs, formset), saveCalcs);
			writer.Write(formset);
		}

		/// <summary>
		/// Returns true only when the form keyed "1040EDEX", 1 exists, has a cell named
		/// LandingPadExExGo, and that cell's string value equals "EducationExpenseOpt" by ordinal,
		/// case-sensitive comparison.
		/// </summary>
		public static bool ShouldSaveEdEx(this IFormsetData formset)
		{
			var form1040EdExKey = new FormKey("1040EDEX", 1);
			var hasEdExForm = formset.Forms.GetItem(form1040EdExKey);
			if (hasEdExForm == null)
				return false;
			var landingPadCell = hasEdExForm.Cells.GetItem("LandingPadExExGo");
			if (landingPadCell == null)
				return false;
			return landingPadCell.Value.AsString.Equals("EducationExpenseOpt");
		}

		public static void ReadFromStream(this IFormsetData formset, Stream stream)
		{
			ReadFromStream(formset, stream, ArrayCreator.Default);
		}

		public static void ReadFromStream(this IFormsetData formset, Stream stream, IArrayCreator arrayCreator)
		{
			IVariantReader reader = new PackedBinaryVariantReader(stream, arrayCreator, null);
			var formsetDataReader = new Data.Serialization.FormsetDataReader(reader);
			formsetDataReader.Read(formset);
			// Clearing the flag after the read means that loading data does not itself count as a
			// modification.
			formset.ClearModified();
		}

		/// <summary>
		/// Ensures that the formset's Modified property is not changed during the lifetime of the returned object.
		/// If the formset was in modified state before, nothing happens.
		/// 
		/// Use case: a detached copy of the formset that's used locally and discarded after use, no modifications
		/// should be propagated back.
		/// </summary>
		/// <param name="reason">Description of why the scope is being created and why it's ok to not propagate the modified flag.</param>
		public static IDisposable CreateNonModificationScope(this IFormsetData formsetData, string reason)
		{
			if (formsetData == null)
			{
				throw new ArgumentNullException("formsetData", "formset is null.");
			}
			if (string.IsNullOrEmpty(reason))
			{
				throw new ArgumentException("reason is null or empty.", "reason");
			}
			// Example: the formset is clean when the scope opens, edits inside the scope set
			// Modified, and disposing calls ClearModified so it reads clean again. A formset that
			// is already modified gets an empty disposable and keeps its flag.
			return formsetData.Modified
				? System.Reactive.Disposables.Disposable.Empty
				: System.Reactive.Disposables.Disposable.Create(() => formsetData.ClearModified());
		}

		/// <summary>
		/// Emits one metadata element per entry, with the key as an attribute and the value as
		/// content. The result is typed as object so it can be passed as content to the XElement
		/// constructors.
		/// </summary>
		static object ToXml(this Sollavo.Core.Collections.IItemProvider<MetadataKey, IMetadataValue> metadataValues)
		{
			return metadataValues.Items.Select(m => new XElement("metadata",
				new XAttribute("key", m.Key),
				m.Value
				));
		}

		static object ToXml<T, K>(this Sollavo.Core.Collections.IItemProvider<string, INamedCellData<T, K>> cells)
			where T : IHasModifiedFlag, INavigable<K>
			where K : IEquatable<K>, IComparable<K>
		{
			// Cells whose value equals Variant.Empty are left out; every other value, including
			// Unset, is written.
			return cells.Items.Where(c => c.Value != Variant.Empty)
				.Select(c => new XElement("cell",
					new XAttribute("id", c.Id),
					c.Value,
					ToXml(c.MetadataValues)));
		}

		/// <summary>
		/// Attachments contribute only their ids and metadata, never their bytes. Forms nest their
		/// sheets, and each level lists its metadata and then its cells.
		/// </summary>
		public static XElement ToXml(this IFormsetData formsetData)
		{
			return new XElement("formsetData",
				new XAttribute("uniformId", formsetData.UniformId),
				new XElement("metadataValues",
					ToXml(formsetData.MetadataValues)),
				new XElement("attachments",
					formsetData.Attachments.Items.Select(a => new XElement("attachment",
						new XAttribute("id", a.Id),
						ToXml(a.Metadata.AsItemProvider())))),
				new XElement("cells", ToXml(formsetData.Cells)),
				new XElement("Forms", formsetData.Forms.Items.Select(f => new XElement("form",
					new XAttribute("name", f.Id),
					ToXml(f.MetadataValues),
					ToXml(f.Cells),
					f.Sheets.Items.Select(s => new XElement(
						"sheet",
						new XAttribute("name", s.Name),
						ToXml(s.MetadataValues),
						ToXml(s.Cells))))))
				);
		}
	}
}
