/*
 * Holds a serializable list of named print copies and offers lookup, delete, insert-or-replace and
 * in-place replacement over it. Lookup, delete and save match items by name, while Update finds
 * its target by reference. Save and Update store PrintCopyItem instances, and other IPrintCopyItem
 * implementations are wrapped by copy. The serialized property and the interface view expose the
 * same list, so a change made through one is seen through the other.
 */
namespace Sollavo.Runtime.Printing.Storage
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Xml.Serialization;
  using Sollavo.Core.Collections;
  using Sollavo.Core.Metadata;
  using Sollavo.Core.Values;
  using Sollavo.Runtime.Structure.Forms.Client;
  using Sollavo.Runtime.Printing.Models;
  using MetadataKey = Sollavo.Core.Metadata.MetadataKey;


  [DataContract]
  public class PrintCopyRepository : IPrintCopyRepository, IMetadataItemProvider
  {
    private Sollavo.Core.Collections.IItemProvider<Sollavo.Core.Metadata.MetadataKey, Sollavo.Core.Metadata.IMetadataValue> _metadata;
    /// <summary>
    /// The provider is created on first read, so a repository that never touches metadata never
    /// allocates one.
    /// </summary>
    public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => _metadata ?? (_metadata = new LazyItemProvider<MetadataKey, IMetadataValue, MetadataItemProviderTraits>());

    /// <summary>
    /// Returns a per form entity URI.
    /// </summary>
    /// <param name="formsetId">The id of the formset</param>
    public static string GetPerFormsetId(FormsetId formsetId)
    {
      return "PrintSessions/{0}".FormatWith(formsetId);
    }

    public PrintCopyRepository()
    {
      // Starting with an empty list lets a new repository enumerate as empty rather than null, and
      // XmlSerializer needs this parameterless constructor.
      this.PrintCopyItems = new List<PrintCopyItem>();
    }

    #region Serialized Properties

    [DataMember, XmlArrayItem(typeof(PrintCopyItem))]
    public List<PrintCopyItem> PrintCopyItems { get; set; }

    #endregion

    #region IPrintCopyRepository Members

    [XmlIgnore]
    IEnumerable<IPrintCopyItem> IPrintCopyRepository.PrintCopyItems
    {
      get { return this.PrintCopyItems; }
    }

    public IPrintCopyItem GetPrintCopy(string name)
    {
      return this.PrintCopyItems.FirstOrDefault(p => p.Name == name);
    }

    public bool Delete(IPrintCopyItem copyItem)
    {
      if (copyItem == null)
      {
        return false;
      }

      // Only the first item with a matching name is removed, and the caller's instance need not be
      // the stored one.
      var existingItem = this.PrintCopyItems.FirstOrDefault(p => p.Name == copyItem.Name);
      if (existingItem != null)
      {
        this.PrintCopyItems.Remove(existingItem);
        return true;
      }

      return false;
    }

    public IPrintCopyItem Save(IPrintCopyItem copyItem)
    {
      if (copyItem == null)
      {
        return null;
      }

      var existingItem = this.PrintCopyItems.FirstOrDefault(p => p.Name == copyItem.Name);
      // A PrintCopyItem passed in is stored as is, not copied, so later changes to that object are
      // seen in the repository.
      var newItem = copyItem as PrintCopyItem ?? new PrintCopyItem(copyItem);

      if (existingItem != null)
      {
        this.PrintCopyItems[this.PrintCopyItems.IndexOf(existingItem)] = newItem;
      }
      else
      {
        this.PrintCopyItems.Add(newItem);
      }

      return newItem;
    }

    public IPrintCopyItem Update(IPrintCopyItem oldItem, IPrintCopyItem newItem)
    {
      if (oldItem == null || newItem == null)
      {
        return null;
      }

      // Matching is by reference, so an equal but distinct item is not found and newItem is
      // appended at the end.
      var existingItem = this.PrintCopyItems.FirstOrDefault(i => i == oldItem);
      var index = this.PrintCopyItems.IndexOf(existingItem);
      // When oldItem is not in the list the index is -1 and the new item is added at the end.
      this.PrintCopyItems.Remove(existingItem);

      // Unlike Save, newItem is always copied into a fresh PrintCopyItem, even when it already is
      // one.
      var copyItem = new PrintCopyItem(newItem);
      if (index < 0)
      {
        this.PrintCopyItems.Add(copyItem);
      }
      else
      {
        this.PrintCopyItems.Insert(index, copyItem);
      }

      return copyItem;
    }


    #endregion
  }
}
