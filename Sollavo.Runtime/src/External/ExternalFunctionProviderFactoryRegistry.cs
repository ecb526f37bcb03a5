/*
 * Process-wide registry that maps provider names to external function provider factories, held in
 * a concurrent dictionary whose keys ignore case. Registering under an existing id replaces the
 * earlier factory, and a lookup for an unknown name returns null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.External
{
    public static class ExternalFunctionProviderFactoryRegistry
    {
        private static readonly ILog                                         Log        = LogFactory.Create(LogTypes.Runtime);

        /// <summary>
        /// OrdinalIgnoreCase makes "Foo" and "FOO" the same key, so a second registration under
        /// either spelling overwrites the first.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IExternalFuncProviderFactory> Factories = new ConcurrentDictionary<string, IExternalFuncProviderFactory>(StringComparer.OrdinalIgnoreCase);

        public static IEnumerable<string> RegisteredProviderFactories
        {
            get
            {
                // ConcurrentDictionary.Keys is a snapshot, so registrations made later don't show
                // up in a sequence already obtained.
                return Factories.Keys;
            }
        }

        /// <summary>
        /// Register a provider factory
        /// </summary>
        /// <param name="factory">Provider factory</param>
        public static void RegisterFactory( IExternalFuncProviderFactory factory )
        {
            if (factory == null)
            {
                Log.Warn("Attempt to register a IExternalFuncProviderFactory but the passed value was null");
                return;
            }

            Log.Warn(string.Format("Registered a IExternalFuncProviderFactory named {0} but the passed value was null", factory.Id));
            // Indexer assignment adds or overwrites, so registering the same id again doesn't
            // throw.
            Factories[factory.Id] = factory;
        }

        /// <summary>
        /// Get the provider factory
        /// </summary>
        /// <returns>The provider factory registered under providerName</returns>
        public static IExternalFuncProviderFactory GetFactory( string providerName )
        {
            IExternalFuncProviderFactory factory = null;
            if ( Factories != null )
                Factories.TryGetValue( providerName, out factory );

            return factory;
        }
    }
}
