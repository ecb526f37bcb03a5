using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.ComponentModel.Composition;
using Sollavo.Core.Identity;
using Sollavo.Core.Security;


namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Represents a storage container.
    /// </summary>
    public class ContainerContext : IContainerContext
    {
        /// <summary>
        /// Constructs a new ContainerContext using an empty variant (string equivalent of String.Empty), false for applyDataFilter, and null for KeyProvider (creates an instance of the default ApplicationKeyProvider)
        /// </summary>
        public ContainerContext() : this(string.Empty, false, null) { }

        /// <summary>
        /// Constructs a new ContainerContext using the supplied configuration context, applyDataFilter, and key provider.
        /// </summary>
        /// <param name="configuration">The configuration for the container context.</param>
        /// <param name="applyDataFilter">A flag indicating whether to apply the data filter.</param>
        /// <param name="keyProvider">The key provider used when applying the data filter.</param>
        public ContainerContext(Values.Variant configuration, bool applyDataFilter = false, ICipherKeyProvider keyProvider = null)
        {
            // Passing null for keyProvider means the default ApplicationKeyProvider is used.
            Configuration = configuration;
            ApplyDataFilter = applyDataFilter;

            // The default key provider is created for each context instance.
            keyProvider = keyProvider ?? new ApplicationKeyProvider();

            // Always starts with a cipher filter, which Filter and Unfilter use only when
            // ApplyDataFilter is set. Setting DataFilter later replaces both directions.
            DataFilter = new ReversableDataConverter<byte[]>();
            // The true/false flag is the only thing that separates the encrypting step from its
            // reverse; the same key provider serves both.
            DataFilter.RegisterConverter(new CipherOperation(keyProvider, true));
            DataFilter.RegisterUnconverter(new CipherOperation(keyProvider, false));
        }
        
        /// <summary>
        /// Gets the configuration for the container context.
        /// </summary>
        public virtual Values.Variant Configuration { get; private set; }
        
        /// <summary>
        /// Opens the storage container.
        /// </summary>
        public virtual void Open() { }

        /// <summary>
        /// Closes the storage container.
        /// </summary>
        public virtual void Close() { }
        
        /// <summary>
        /// Retrieves a query provider for the given item provider.
        /// </summary>
        /// <typeparam name="TInput">The item type.</typeparam>
        /// <param name="itemProvider">The item provider for which a query provider will be retrieved.</param>
        /// <returns>A query provider.</returns>
        public virtual System.Linq.IQueryProvider GetQueryProvider<TKey, TInput>(Collections.IItemProvider<TKey, TInput> itemProvider)
            where TKey : IComparable<TKey>, IEquatable<TKey>
            where TInput : IIdentifiable<TKey>
        {
            // Items are read once, when the provider is built, and every query runs over that
            // sequence through LINQ to Objects.
            IEnumerable<TInput> items = itemProvider.Items;
            // The expression is ignored; every query runs over the same in-memory items.
            return new ContainerQueryProvider<TInput>(expression => items.AsQueryable());
        }


        /// <summary>
        /// Gets a data filter, which is a reversible converter this object uses to convert the byte array of raw data to some other user-defined, 
        /// and potentially reversable, output. This enables custom tailoring of any application or data filtering mechanism, for example
        /// encrypting/decrypting data or compressing/decompressing data.
        /// </summary>
        public IReversableConverter<byte[], byte[]> DataFilter { get; set; }


        /// <summary>
        /// Gets or sets a flag inidicating whether to apply the data filter; otherwise false.
        /// </summary>
        public bool ApplyDataFilter
        {
            get;
            set;
        }
    }
}
