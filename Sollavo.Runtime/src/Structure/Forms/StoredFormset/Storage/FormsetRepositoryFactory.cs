/*
 * Builds stored-formset repositories over one of three backends: a two-level container tree, a
 * file path, or a database with a data accessor. For the container backend, the inner builder
 * supplies a formset entry definition. That entry holds formset data content and an attachments
 * sub-container whose items hold attachment data. The outer builder supplies the root definition,
 * whose formset-type children use that entry definition. The root container is then wrapped in
 * StoredFormsetRepositoryContainer, along with the outer builder's change notifier for it. The
 * file and web backends simply construct their own repository types.
 */
using System;
using System.IO;
using Sollavo.Core.Data;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Extensions;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
	public static class FormsetRepositoryFactory
	{

        private static Container BuildContainer(IContainerContext containerContext, IContainerBuilder outerContainerBuilder, IContainerBuilder innerContainerBuilder)
        {
            // Uses the same-container content factory, so formset data is stored inside each
            // formset's own container rather than in a child container.
            var formsetDataDefinition = new ContentDefinition(innerContainerBuilder.SameContainerContentFactory);

            // inner
            var metaReader = innerContainerBuilder.GetContainerMetadataReader(ContainerConstants.ContainerMetadataFilename);
            // This reader/writer pair is shared by both inner container definitions; both use the
            // same metadata file name.
            var metaWriter = innerContainerBuilder.GetContainerMetadataWriter(ContainerConstants.ContainerMetadataFilename);
            var addonDefinition = new ContainerDefinition(innerContainerBuilder.ContainerFactory, metaReader, metaWriter);
            // Attachments use the sub-container factory, while the formset entry above uses the
            // plain container factory.
            var attachmentDefinition = new ContainerDefinition(innerContainerBuilder.SubContainerFactory, metaReader, metaWriter);
            var attachmentDataDefinition = new ContentDefinition(innerContainerBuilder.SameContainerContentFactory);

            // hook up definitions
			attachmentDefinition.AddContentType(ItemTypes.AttachmentData, attachmentDataDefinition);
            addonDefinition.AddContainerType(ItemTypes.Attachments, attachmentDefinition);
            addonDefinition.AddContentType(ItemTypes.FormsetData, formsetDataDefinition);

            // outer
			metaReader = outerContainerBuilder.GetContainerMetadataReader(ContainerConstants.ContainerMetadataFilename);
			metaWriter = outerContainerBuilder.GetContainerMetadataWriter(ContainerConstants.ContainerMetadataFilename);
            var formsetDefinition = new ContainerDefinition(outerContainerBuilder.ContainerFactory, metaReader, metaWriter);

            // hook up definition
            formsetDefinition.AddContainerType(ItemTypes.Formset, addonDefinition);

            // build
			return new Container(null, ContainerKey.Create(ContainerNamespaces.Formsets, ContainerNamespaces.Formsets), containerContext, formsetDefinition);

        }

        public static IStoredFormsetRepository Create(IContainerContext containerContext, IFormsetDataFactory factory, IContainerBuilder outerContainerBuilder, IContainerBuilder innerContainerBuilder)
        {
            var container = BuildContainer(containerContext, outerContainerBuilder, innerContainerBuilder);
            // The notifier is requested for the container just built, so the repository's
            // added/deleted streams follow this root.
            return Create(factory, container, outerContainerBuilder.GetContainerObservableSubjectHost(container));
        }


        private static IStoredFormsetRepository Create(IFormsetDataFactory factory, IContainer container, IContainerObservableChanges<ContainerKey> containerObservableSubjectHost)
		{
            return new StoredFormsetRepositoryContainer(factory, container, containerObservableSubjectHost, ArrayCreator.Default);
		}

        /// <summary>
        /// The metadata saver is assigned through an object initializer after the repository is
        /// constructed.
        /// </summary>
        public static IStoredFormsetRepository Create(string path, bool isEncrypted, IFormsetDataFactory dataFactory, Action<byte[], string> metadataSaver)
		{
            return new FileBasedFormsetRepository(path, isEncrypted, dataFactory) {AlternateMetadataSaver = metadataSaver};
		}

        public static IStoredFormsetRepository Create(IDatabase database, IDataAccessor dataAccessor)
		{
            return new Web.WebBasedFormsetRepository(database, dataAccessor);
		}
	}
}
