/*
 * Builds a two-level container definition for customized master data and hands the resulting root
 * container to a CustomizedMasterRepository. The inner level comes from innerContainerBuilder and
 * the outer level from outerContainerBuilder, and each level reads and writes its metadata through
 * "container.meta".
 */
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Masters.Customizations;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public static class CustomizedMasterRepositoryFactory
    {
        private static Container BuildContainer(IContainerContext containerContext, IContainerBuilder outerContainerBuilder, IContainerBuilder innerContainerBuilder)
        {
            var metadataReader = innerContainerBuilder.GetContainerMetadataReader("container.meta");
            var metadataWriter = innerContainerBuilder.GetContainerMetadataWriter("container.meta");
            // Built first because the outer definition registers it; it keeps its own metadata
            // reader and writer even though those variables are reassigned below.
            var innerContainerDefinition = new ContainerDefinition(innerContainerBuilder.ContainerFactory, metadataReader, metadataWriter);
            var innerContentDefinition = new ContentDefinition(innerContainerBuilder.SameContainerContentFactory);
            // Inner containers hold content of type "Data", created by the inner builder's
            // same-container content factory.
            innerContainerDefinition.AddContentType((Variant)"Data", innerContentDefinition);

            metadataReader = outerContainerBuilder.GetContainerMetadataReader("container.meta");
            metadataWriter = outerContainerBuilder.GetContainerMetadataWriter("container.meta");
            var containerDefinition = new ContainerDefinition(outerContainerBuilder.ContainerFactory, metadataReader, metadataWriter);
            // "CustomizedMasterData" names both a child container type backed by the inner
            // definition and a content type backed by the inner content definition.
            containerDefinition.AddContainerType((Variant)"CustomizedMasterData", innerContainerDefinition);
            containerDefinition.AddContentType((Variant)"CustomizedMasterData", innerContentDefinition);

            return new Container(null, ContainerKey.Create((Variant)"CustomizedMasterData", (Variant)"CustomizedMasterData"), containerContext, containerDefinition);
        }

        public static ICustomizedMasterRepository Create(IContainerContext containerContext, IContainerBuilder outerContainerBuilder, IContainerBuilder innerContainerBuilder)
        {
            return new CustomizedMasterRepository(BuildContainer(containerContext, outerContainerBuilder, innerContainerBuilder));
        }
    }
}
