using global::CommonServiceLocator;

namespace Microsoft.Mef.CommonServiceLocator
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using global::Sollavo.Core.Microsoft.Mef.CommonServiceLocator.Properties;

    /// <summary>
    /// Service locator implementation that delegates to an MEF ExportProvider.
    /// </summary>
    public class MefServiceLocator : ServiceLocatorImplBase
    {
        /// <summary>
        /// The MEF export provider that underlies this service locator.
        /// </summary>
        private ExportProvider provider;

        /// <summary>
        /// Initializes a new MefServiceLocator instance.
        /// </summary>
        /// <param name="provider">The MEF ExportProvider.</param>
        public MefServiceLocator(ExportProvider provider)
        {
            // The provider is required; any lookup on a null provider fails with a
            // NullReferenceException rather than an ActivationException.
            this.provider = provider;
        }

        /// <summary>
        /// Retrieves a service from the container.
        /// </summary>
        /// <param name="serviceType">Type of object requested.</param>
        /// <param name="key">Name the requested object is bound with.</param>
        /// <returns>The requested service instance.</returns>
        protected override object DoGetInstance(Type serviceType, string key)
        {
            // A null key means "resolve by type", so it is replaced by the contract name MEF
            // derives from the service type.
            if (key == null)
            {
                key = AttributedModelServices.GetContractName(serviceType);
            }

            var instances = this.provider.GetExports<object>(key);
            // When several exports match, only the first in the provider's order is returned.
            if (instances.Any())
            {
                return instances.First().Value;
            }
            else
            {
                // A missing contract is reported as ActivationException naming the contract, never
                // as a null result.
                throw new ActivationException(
                    string.Format(Strings.CannotLocateInstancesOfContract, key));
            }
        }

        /// <summary>
        /// Retrieves all exported values for a contract.
        /// </summary>
        /// <param name="serviceType">Type contract the requested objects are bound with.</param>
        /// <returns>A sequence of service instances.</returns>
        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            // Named keys play no part here: every value exported under the type's default contract
            // name is returned, and the sequence is empty when there are none.
            return this.provider.GetExportedValues<object>(
                AttributedModelServices.GetContractName(serviceType));
        }
    }
}
