/*
 * Bridges Unity to MEF so that a MEF composition can import objects that Unity builds. A Unity
 * container extension watches every type and instance registration and records each one as an
 * export definition. Initialize hooks the registration events and creates the export provider,
 * which the Provider property exposes for use by a MEF container. When MEF asks for exports, the
 * provider filters the recorded definitions by the import's constraint. Each match is resolved
 * from Unity only when its export value is read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Unity;
using Unity.Events;
using Unity.Extension;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    public class RegistrationTrackingExtension : UnityContainerExtension
    {
        /// <summary>
        /// This is null until Initialize runs, so Provider returns null before the extension is
        /// added to a container.
        /// </summary>
        private UnityExportProvider _exportProvider;

        public ExportProvider Provider { get { return _exportProvider; } }

        protected override void Initialize()
        {
            // Only registrations that happen after these handlers are attached are recorded.
            Context.Registering += OnRegistering;
            Context.RegisteringInstance += OnRegisteringInstance;
            // The provider keeps the container so that each export can resolve from it later.
            _exportProvider = new UnityExportProvider(Container);
        }

        /// <summary>
        /// Unhooks both events, and definitions recorded so far remain in the provider.
        /// </summary>
        public override void Remove()
        {
            Context.Registering -= OnRegistering;
            Context.RegisteringInstance -= OnRegisteringInstance;
        }

        private void OnRegistering(object sender, RegisterEventArgs e)
        {
            // A mapping registration is recorded under its "from" type, for example an interface
            // mapped to a class is recorded under the interface. TypeTo is used only when TypeFrom
            // is null.
            var type = e.TypeFrom ?? e.TypeTo;
            _exportProvider.Register(type, e.Name);
        }

        private void OnRegisteringInstance(object sender, RegisterInstanceEventArgs e)
        {
            _exportProvider.Register(e.RegisteredType, e.Name);
        }

        /// <summary>
        /// An export provider fed only by Register, which keeps its definitions in a list in
        /// registration order.
        /// </summary>
        private class UnityExportProvider : ExportProvider
        {
            private readonly IUnityContainer _container;
            private readonly List<UnityExportDefinition> _definitions;

            public UnityExportProvider(IUnityContainer container)
            {
                _container = container;
                _definitions = new List<UnityExportDefinition>();
            }

            protected override IEnumerable<Export> GetExportsCore(ImportDefinition definition,
                AtomicComposition atomicComposition)
            {
                // Each recorded definition is checked against the import's constraint, which
                // covers the contract name and the metadata that definition carries.
                var exports = _definitions.Where(definition.IsConstraintSatisfiedBy);
                // For single-valued imports, only the first matching definition in registration
                // order is returned, while ZeroOrMore imports receive every match.
                if (definition.Cardinality != ImportCardinality.ZeroOrMore)
                {
                    exports = exports.Take(1);
                }
                // Each call builds fresh Export objects, and each one resolves from Unity on the
                // first read of its value.
                return exports.Select(d => d.ToExport());
            }

            private IEnumerable<UnityExportDefinition> ReadOnlyDefinitions
            {
                // A read-only wrapper over the list, used by the duplicate check in Register.
                get { return new ReadOnlyCollection<UnityExportDefinition>(_definitions); }
            }

            public void Register(Type type, string registrationName)
            {
                if (type == null) throw new ArgumentNullException("type");
                // A type and name pair that is already recorded is skipped. Registering the same
                // type and name twice, or as both a type and an instance, leaves one definition,
                // while the same type under two names leaves two.
                if (ReadOnlyDefinitions.Any(t => t.ContractType == type && t.RegistrationName == registrationName)) return;
                _definitions.Add(new UnityExportDefinition(type, registrationName, _container));
            }
        }
    }
}
