using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Unity;
using Unity.Events;
using Unity.Extension;
using Unity.Resolution;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
	/// <summary>
	/// A Unity extension used for tracking container registrations. This extension
	/// provides a MEF <see cref="ExportProvider"/> that can be used to resolve objects
	/// registered within the container.
	/// </summary>
	public class RegistrationTrackingExtension : UnityContainerExtension
	{
		#region Private Fields

		private UnityExportProvider _exportProvider;

		#endregion

		#region Public Properties

		/// <summary>
		/// Retrieves an <see cref="ExportProvider"/> that exposes contracts registered
		/// within the Unity container.
		/// </summary>
		public ExportProvider Provider
		{
			get { return _exportProvider; }
		}

		#endregion

		#region Query Methods

		/// <summary>
		/// Initializes the extension.
		/// </summary>
		protected override void Initialize()
		{
			Context.Registering += OnRegistering;
			Context.RegisteringInstance += OnRegisteringInstance;
			// The provider is created after the handlers are attached, but no registration can
			// arrive before Initialize returns, so none are lost.
			_exportProvider = new UnityExportProvider(Container);
		}

		/// <summary>
		/// Removes the extension.
		/// </summary>
		public override void Remove()
		{
			// Only the event handlers are detached; exports already recorded stay available
			// through Provider.
			Context.Registering -= OnRegistering;
			Context.RegisteringInstance -= OnRegisteringInstance;
		}

		#endregion

		#region Private Methods

		private void OnRegistering(object sender, RegisterEventArgs e)
		{
			// Open-generic or mapping registrations may leave TypeFrom null, so the concrete
			// TypeTo becomes the exported contract instead.
			_exportProvider.Register(e.TypeFrom ?? e.TypeTo, e.Name);
		}

		private void OnRegisteringInstance(object sender, RegisterInstanceEventArgs e)
		{
			_exportProvider.Register(e.RegisteredType, e.Name);
		}

		#endregion

		/// <summary>
		/// Exposes every type registered in the Unity container as a MEF export, so MEF imports can
		/// be satisfied from Unity registrations.
		/// </summary>
		private class UnityExportProvider : ExportProvider
		{
			#region Private Fields

			private readonly IUnityContainer _container;
			private readonly List<UnityExportDefinition> _definitions;

			#endregion

			#region Constructor

			public UnityExportProvider(IUnityContainer container)
			{
				_container = container;
				_definitions = new List<UnityExportDefinition>();
			}

			#endregion

			#region Public Methods

			protected override IEnumerable<Export> GetExportsCore(ImportDefinition definition,
				AtomicComposition atomicComposition)
			{
				// Definitions are matched in registration order, so when only one is taken the
				// earliest registration for a contract wins.
				IEnumerable<UnityExportDefinition> matches = _definitions.Where(definition.IsConstraintSatisfiedBy);

				if (definition.Cardinality != ImportCardinality.ZeroOrMore)
					// 'zero or more' is the only case where we are willing to return more than a single result.
					matches = matches.Take(1);

				return matches.Select(d => d.ToExport());
			}

			private IEnumerable<UnityExportDefinition> ReadOnlyDefinitions
			{
				get { return _definitions.AsReadOnly(); }
			}

			public void Register(Type type, string registrationName)
			{
				if (type == null)
					throw new ArgumentNullException(nameof(type));

				// A type and name pair already registered is skipped, so registering it again in
				// Unity never adds a second MEF export for it.
				if (ReadOnlyDefinitions.Any(t => t.ContractType == type && t.RegistrationName == registrationName))
					return;

				_definitions.Add(new UnityExportDefinition(type, registrationName, _container));
			}

			#endregion
		}
	}
}
