using Sollavo.Core.Identity;
using Sollavo.Core.Storage;
using System;
using Sollavo.Core.Storage.Zip;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Provides the foundation used to build a backup service.
    /// </summary>
    /// <typeparam name="TDescriptor">The type of the descriptor.</typeparam>
    /// <typeparam name="TId">The type of the id.</typeparam>
    /// <remarks>Call this class' <see cref="Build"/> method to construct an instance of <see cref="IBackupService{TDescriptor,TId}"/>.</remarks>
    public abstract class BackupServiceBuilderBase<TDescriptor, TId> : IBackupServiceBuilder
        where TDescriptor : IDescriptor<TId>
        where TId : IComparable<TId>, IEquatable<TId>
    {
        /// <summary>
        /// Builds the service.
        /// </summary>
        /// <param name="configuration">The path to the configuration file (if necessary).</param>
        protected abstract IBackupService<TDescriptor, TId> BuildService(string configuration);

        /// <summary>
        /// Provides a means to set the default number of backup versions to be stored.
        /// </summary>
        protected virtual int MaxVersionCount => 1;

        /// <summary>
        /// The field is created lazily by the Builder getter. Assigning a value before first use
        /// stops the zip-based default from being created.
        /// </summary>
        private IContainerBuilder _builder;

        /// <summary>
        /// Gets or sets the builder instance for creating containers.
        /// </summary>
        protected IContainerBuilder Builder
        {
            // The default container builder takes the shared static DefaultExtension at the moment
            // it is first read. Changing that extension later does not affect a builder that
            // already exists.
            get => _builder ?? (_builder = new ZipBasedContainerBuilder(null) { OutputExtension = BackupServiceConfiguration.DefaultExtension });
            set => _builder = value;
        }

        private IBackupServiceConfiguration _serviceConfiguration;

        /// <summary>
        /// Gets or sets the <see cref="IBackupServiceConfiguration"/> used to configure the backup service.
        /// </summary>
        protected IBackupServiceConfiguration ServiceConfiguration
        {
            // The default configuration is created on first read, using the derived class's
            // MaxVersionCount override. After that the override is no longer consulted.
            get => _serviceConfiguration ?? (_serviceConfiguration = new BackupServiceConfiguration(MaxVersionCount));
            set => _serviceConfiguration = value;
        }

        /// <summary>
        /// Gets the <see cref="IBackupService{TDescriptor,TId}"/> constructed.
        /// </summary>
        /// <value>The <see cref="IBackupService{TDescriptor,TId}"/> constructed.</value>
        public IBackupService<TDescriptor, TId> BackupService { get; private set; }

        /// <summary>
        /// Builds the <see cref="IBackupService{TDescriptor,TId}"/> using the provided configuration.
        /// </summary>
        /// <param name="configuration">The path to the configuration file 
        /// to be used by the service (if necessary).</param>
        public void Build(string configuration)
        {
            // Each call replaces BackupService with a newly built instance. The property stays
            // null until Build has run.
            BackupService = BuildService(configuration);
        }
    }
}
