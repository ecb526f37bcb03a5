/*
 * Presents an item provider of containers as a provider of stored formsets. Each container is
 * wrapped in a new StoredFormsetContainerAdapter that uses the shared data factory. Container keys
 * convert to formset ids, and formset ids convert back to container keys using "Formset".
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class StoredFormsetItemProviderAdapter : ItemProviderAdapter<ContainerKey, FormsetId, IContainer, IStoredFormset>
    {
        private readonly IFormsetDataFactory _factory;
        private readonly IArrayCreator _arrayCreator;

        public StoredFormsetItemProviderAdapter(IFormsetDataFactory factory, IItemProvider<ContainerKey, IContainer> inner, IArrayCreator arrayCreator) : base(inner)
        {
            _factory = factory;
            _arrayCreator = arrayCreator;
        }

        /// <summary>
        /// A new adapter is created on every wrap, so nothing is cached per container here.
        /// </summary>
        protected override IStoredFormset WrapItem(IContainer innerItem)
        {
            return new StoredFormsetContainerAdapter(innerItem, _factory);
        }

        protected override FormsetId WrapKey(ContainerKey innerKey)
        {
            return innerKey.ToFormsetId();
        }

        protected override ContainerKey UnWrapKey(FormsetId outerKey)
        {
            return outerKey.ToContainerKey("Formset");
        }
    }
}
