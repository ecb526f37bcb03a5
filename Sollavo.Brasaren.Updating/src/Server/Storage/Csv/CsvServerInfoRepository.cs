/*
 * Reads server-info records from CSV text into read-only stored-item descriptors, giving each one
 * an ID built from its year, server and server type. The list is parsed on the first access to
 * Descriptors and then cached, and GetDescriptorById searches that cached list. Items and
 * UpdateDescriptor throw NotSupportedException. The added and deleted streams never emit here;
 * they only complete on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Collections;
using Sollavo.Core.Extensions;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;
using Sollavo.Core.Serialization;

namespace Sollavo.Brasaren.Updating.Server.Storage.Csv
{
    public class CsvServerInfoRepository : IStoredItemRepository<BasicStoredItem>, IContainerObservableChanges<Variant>, IDisposable
    {
        /// <summary>
        /// Read on the first Descriptors access. Dispose leaves it open.
        /// </summary>
        private readonly TextReader _textReader;
        /// <summary>
        /// Null until the first Descriptors access, then the cached list of parsed records.
        /// </summary>
        private IEnumerable<IStoredItemDescriptor> _descriptors;
        private readonly Subject<Variant> _itemsAdded = new Subject<Variant>();
        private readonly Subject<Variant> _itemsDeleted = new Subject<Variant>();

        public CsvServerInfoRepository(TextReader textReader)
        {
            this._textReader = textReader;
        }

        public IQueryable<IStoredItemDescriptor> Descriptors
        {
            get
            {
                if (this._descriptors == null)
                {
                    // Passes the "ServerInfo." prefix shared by the ServerInfoMetadata key names.
                    var metadataContainers = CsvMetadataReader.ReadMetadata(this._textReader, "ServerInfo.");
                    var descriptors = new List<IStoredItemDescriptor>();
                    foreach (IMetadata metadata in metadataContainers)
                    {
                        // A record missing year, server or server type is skipped instead of
                        // failing the whole read.
                        Variant variant = metadata.GetValue(ServerInfoMetadata.Year);
                        if (ReferenceEquals(variant, null))
                        {
                            continue;
                        }

                        Variant year = variant;
                        variant = metadata.GetValue(ServerInfoMetadata.Server);
                        if (ReferenceEquals(variant, null))
                        {
                            continue;
                        }

                        Variant serverName = variant;
                        variant = metadata.GetValue(ServerInfoMetadata.ServerType);
                        if (ReferenceEquals(variant, null))
                        {
                            continue;
                        }

                        string serverType = variant.AsString;
                        // Position of the first ':' in the server name, or -1 when there is none.
                        var hyphenLocation = serverName.AsString.IndexOf(":");
                        // The ID string is the year, then a leading part of the server name only
                        // when that name contains ':', then the server type. LegacyGuidHelper
                        // turns this string into a Guid.
                        var id = LegacyGuidHelper.ToGuid($"{year.AsString}{(hyphenLocation == -1 ? "" : $"{serverName.AsString.Substring(0, hyphenLocation - 1)}")}{serverType}");
                        descriptors.Add(new StoredItemDescriptor(id, metadata));                        
                    }

                    // Cached only after the whole list is built, so if parsing throws,
                    // _descriptors stays null and the next access tries again.
                    this._descriptors = descriptors;
                }

                return this._descriptors.AsQueryable();
            }
        }

        /// <summary>
        /// Only descriptors can be read from this repository, not items.
        /// </summary>
        public IItemProvider<Variant, IStoredItem<BasicStoredItem>> Items =>
            throw new NotSupportedException();

        public void UpdateDescriptor(IStoredItemDescriptor descriptor)
        {
            throw new NotSupportedException();
        }

        public IStoredItemDescriptor GetDescriptorById(Variant id)
        {
            // Linear search through Descriptors, which triggers the CSV read on first use; returns
            // null when no ID matches.
            return this.Descriptors.FirstOrDefault(d => d.Id.Equals(id));
        }

        public void Dispose()
        {
            // Completing both streams lets subscribers end their subscriptions; the text reader
            // stays with whoever supplied it.
            this._itemsAdded.OnCompleted();
            this._itemsDeleted.OnCompleted();
        }

        public IObservable<Variant> ItemsAdded => this._itemsAdded;

        public IObservable<Variant> ItemsDeleted => this._itemsDeleted;
    }
}
