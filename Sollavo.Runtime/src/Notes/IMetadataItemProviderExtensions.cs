/*
 * The same null-tolerant note helpers, for metadata item providers. Each method converts the
 * provider with AsMetadata and forwards to the IMetadata helper. When the provider is null it
 * returns false, Variant.Empty or null, or does nothing.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Notes
{
    public static class IMetadataItemProviderExtensions
    {
        public static bool HasNoteMetadata(this IMetadataItemProvider metadata)
        {
            // A null result from AsMetadata is handled downstream, since the IMetadata helper
            // returns false for null.
            return metadata != null && metadata.AsMetadata().HasNoteMetadata();
        }

        public static void SetNoteMetadata(this IMetadataItemProvider metadata, Variant value)
        {
            if (metadata == null)
                return;
            metadata.AsMetadata().SetNoteMetadata(value);
        }

        public static void DeleteNoteMetadata(this IMetadataItemProvider metadata)
        {
            if (metadata == null)
                return;
            metadata.AsMetadata().DeleteNoteMetadata();
        }

        public static Variant GetNoteMetadata(this IMetadataItemProvider metadata)
        {
            if (metadata == null)
                return Variant.Empty;
            return metadata.AsMetadata().GetNoteMetadata();
        }

        /// <summary>
        /// When note data exists, each call converts the provider again and deserializes a new
        /// index object, so edits to the result are kept only through Save.
        /// </summary>
        public static IFormNote GetOrCreateFormNote(this IMetadataItemProvider metadata)
        {
            if (metadata == null)
                return null;
            return metadata.AsMetadata().GetOrCreateFormNote();
        }

        public static INote GetOrCreateNote(this IMetadataItemProvider metadata)
        {
            if (metadata == null)
                return null;
            return metadata.AsMetadata().GetOrCreateNote();
        }

        public static void Save(this IMetadataItemProvider metadata, INote note)
        {
            if (metadata == null)
                return;
            metadata.AsMetadata().Save(note);
        }

        public static void Save(this IMetadataItemProvider metadata, IFormNote note)
        {
            if (metadata == null)
                return;
            metadata.AsMetadata().Save(note);
        }

        /// <summary>
        /// Not an extension method; call it as IMetadataItemProviderExtensions.Save(form, cell,
        /// note). Both providers are converted before the shared save logic runs.
        /// </summary>
        public static void Save(IMetadataItemProvider formMetadata, IMetadataItemProvider cellMetadata, INote note)
        {
            if (formMetadata == null || cellMetadata == null)
                return;
            formMetadata.AsMetadata().Save(cellMetadata.AsMetadata(), note);
        }

        /// <summary>
        /// Both owners must be non-null. Otherwise the cell note stays and the form index is not
        /// touched.
        /// </summary>
        public static void Delete(this IMetadataItemProvider formMetadata, IMetadataItemProvider cellMetadata, INote note)
        {
            if (formMetadata == null || cellMetadata == null)
                return;
            formMetadata.AsMetadata().Delete(cellMetadata.AsMetadata(), note);
        }
    }
}
