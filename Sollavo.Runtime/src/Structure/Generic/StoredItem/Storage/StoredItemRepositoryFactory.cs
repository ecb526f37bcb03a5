/*
 * Builds a nested container definition for stored items and wraps the resulting container as an
 * item repository. The outer builder defines the root "Items" container, which holds child
 * containers of the given type. The inner builder defines what each child holds: item data content
 * and an attachments container with attachment data content. The outer builder also provides the
 * change notifications handed to the repository.
 */
using Sollavo.Core;
using Sollavo.Core.Storage;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.Storage
{
	/// <summary>
	/// Factory for creating an StoredItemRepository
	/// Inside this factory it takes care of creating the correct type of container
	/// </summary>
	public static class StoredItemRepositoryFactory
		<T> where T : IMetadataItemProvider
	{
		static Container BuildContainer(IContainerContext containerContext, 
			Variant containerType,
			IContainerBuilder outerContainerBuilder,
			IContainerBuilder innerContainerBuilder)
		{
			//internal Forms
			var contentDefinition = new ContentDefinition(innerContainerBuilder.SameContainerContentFactory);

			//internal attachments
			var descriptorReader = innerContainerBuilder.GetContainerMetadataReader("container.meta");
			var descriptorWriter = innerContainerBuilder.GetContainerMetadataWriter("container.meta");
			// The item and attachments definitions share one reader and writer for container.meta.
			var containerDefinition = new ContainerDefinition(innerContainerBuilder.ContainerFactory, descriptorReader, descriptorWriter);
			var attachmentsContainerDefinition = new ContainerDefinition(innerContainerBuilder.ContainerFactory, descriptorReader, descriptorWriter);
			var attachmentContentDefinition = new ContentDefinition(innerContainerBuilder.SameContainerContentFactory);
			attachmentsContainerDefinition.AddContentType("AttachmentData", attachmentContentDefinition);
			containerDefinition.AddContentType("ItemData", contentDefinition);
			containerDefinition.AddContainerType("Attachments", attachmentsContainerDefinition);
			
			//external container
			descriptorReader = outerContainerBuilder.GetContainerMetadataReader("container.meta");
			descriptorWriter = outerContainerBuilder.GetContainerMetadataWriter("container.meta");
			var actualContainerDefinition = new ContainerDefinition(outerContainerBuilder.ContainerFactory, descriptorReader, descriptorWriter);
			// Child containers registered under containerType use the item definition built above.
			actualContainerDefinition.AddContainerType(containerType, containerDefinition);

			//create the actual container
			var key = ContainerKey.Create("Items","Items");
			// The root container has no parent.
			var container = new Container(null, key, containerContext, actualContainerDefinition);

			return container;
		}

		public static IStoredItemRepository<T> Create(Variant containerType,			
			IContainerContext containerContext,
			IContainerBuilder outerContainerBuilder,
			IContainerBuilder innerContainerBuilder,
			IArrayCreator arrayCreator = null)
		{
			var container = BuildContainer(containerContext, containerType, outerContainerBuilder, innerContainerBuilder);

			var observableChanges = outerContainerBuilder.GetContainerObservableSubjectHost(container);

			// arrayCreator is passed through and may be null.
			return new ItemRepositoryContainer<T>(containerType, container, observableChanges, arrayCreator);

		}
	}

}
