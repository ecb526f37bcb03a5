using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using Unity;
using Unity.Resolution;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
	/// <summary>
	/// Defines an export that can be resolved from a Unity container.
	/// </summary>
	public class UnityExportDefinition : ExportDefinition
	{
		#region Private Fields

		private readonly IUnityContainer _container;

		#endregion

		private const string MetadataName = "UnityExportDefinition";

		/// <summary>
		/// Tells exports that came from Unity apart from native MEF parts by the flag that
		/// GetMetadata adds.
		/// </summary>
		public static bool IsUnityExport(Lazy<object, object> export)
		{
			var metadata = export.Metadata as IDictionary<string, object>;
			if (metadata != null && metadata.ContainsKey(MetadataName))
				return true.Equals(metadata[MetadataName]);
			return false;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="UnityExportDefinition"/> class.
		/// </summary>
		/// <param name="type">The exported type.</param>
		/// <param name="registrationName">The registration name.</param>
		/// <param name="container">The Unity container.</param>
		public UnityExportDefinition(Type type, string registrationName, IUnityContainer container)
			: base(GetContractName(type, registrationName), GetMetadata(type))
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			_container = container;
			ContractType = type;
			RegistrationName = registrationName;
		}

		#region Public Properties

		/// <summary>
		/// Retrieves the contract type.
		/// </summary>
		public Type ContractType { get; }

		/// <summary>
		/// Retrieves the registration name.
		/// </summary>
		public string RegistrationName { get; }

		#endregion

		#region Export Methods

		private static IDictionary<string, object> GetMetadata(Type type)
		{
			return new Dictionary<string, object>
			{
				{"ExportTypeIdentity", AttributedModelServices.GetTypeIdentity(type)},
				{MetadataName, true}
			};
		}

		private static string GetContractName(Type type, string registrationName)
		{
			// A named registration uses its name as the MEF contract name; an unnamed one falls
			// back to the type's default contract name.
			return registrationName ?? AttributedModelServices.GetContractName(type);
		}

		public Export ToExport()
		{
			// Resolution is deferred until the export value is requested, so Unity builds the
			// object lazily, once per Export.
			return new Export(this, () => _container.Resolve(ContractType, RegistrationName));
		}

		#endregion
	}
}
