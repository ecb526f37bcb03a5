/*
 * Describes a Unity registration as a MEF export. The contract name is the registration name or,
 * when that is null, MEF's contract name for the type. The metadata carries the type identity plus
 * a marker entry. ToExport yields an Export that resolves the type and name from the Unity
 * container when read, and IsUnityExport recognises exports by that marker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Unity;
using Unity.Policy;
using Unity.Resolution;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    /// <summary>
    /// A Unity builder policy that supplies a MEF CompositionContainer.
    /// </summary>
    public interface ICompositionContainerPolicy : IBuilderPolicy
    {
        CompositionContainer Container { get; }
    }

    public class UnityExportDefinition : ExportDefinition
    {
        private readonly IUnityContainer _container;
        private const string MetadataName = "UnityExportDefinition";

        public static bool IsUnityExport(Lazy<object, object> export)
        {
            var dictionary = export.Metadata as IDictionary<string, object>;
            // Returns true only when the metadata is a dictionary holding the marker key with the
            // boxed value true. A missing key, a non-dictionary or any other value gives false.
            return dictionary != null && dictionary.ContainsKey(MetadataName) && true.Equals(dictionary[MetadataName]);
        }

        /// <summary>
        /// The contract name and metadata are fixed by the base constructor from the type and the
        /// registration name.
        /// </summary>
        public UnityExportDefinition(Type type, string registrationName, IUnityContainer container)
            : base(GetContractName(type, registrationName), GetMetadata(type))
        {
            if (type == null)
                throw new ArgumentNullException("type");
            if (container == null)
                throw new ArgumentNullException("container");

            _container = container;
            ContractType = type;
            RegistrationName = registrationName;
        }

        public Type ContractType { get; }
        public string RegistrationName { get; }


        private static IDictionary<string, object> GetMetadata(Type type)
        {
            // ExportTypeIdentity lets MEF's type-identity checks match imports of this type, and
            // the marker entry is what IsUnityExport looks for.
            return new Dictionary<string, object>
            {
                { "ExportTypeIdentity", AttributedModelServices.GetTypeIdentity(type) },
                { MetadataName, true }
            };
        }

        private static string GetContractName(Type type, string registrationName)
        {
            // A type registered under the name "main" gets the contract name "main", and an
            // unnamed registration gets MEF's type-derived contract name.
            return registrationName ?? AttributedModelServices.GetContractName(type);
        }

        public Export ToExport()
        {
            // Each Export resolves once, on the first read of its value. Unity's lifetime for the
            // registration decides whether separate exports share one instance.
            return new Export(this, () => _container.Resolve(ContractType, RegistrationName));
        }
    }
}
