/*
 * Null-tolerant note helpers for any object that exposes metadata. Each method returns false,
 * Variant.Empty or null, or does nothing, when the object is null. Otherwise it forwards to the
 * same-named helper on the object's Metadata.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Notes
{
    public static class IHasMetadataExtensions
    {
        public static bool HasNoteMetadata(this IHasMetadata metadata)
        {
            // Only the outer object is checked here. Metadata itself is passed on, and the
            // IMetadata helper treats a null there as having no note data.
            return metadata != null && metadata.Metadata.HasNoteMetadata();
        }

        public static void SetNoteMetadata(this IHasMetadata metadata, Variant value)
        {
            if (metadata == null)
                return;
            metadata.Metadata.SetNoteMetadata(value);
        }

        public static void DeleteNoteMetadata(this IHasMetadata metadata)
        {
            if (metadata == null)
                return;
            metadata.Metadata.DeleteNoteMetadata();
        }

        public static Variant GetNoteMetadata(this IHasMetadata metadata)
        {
            if (metadata == null)
                return Variant.Empty;
            return metadata.Metadata.GetNoteMetadata();
        }

        public static IFormNote GetOrCreateFormNote(this IHasMetadata metadata)
        {
            if (metadata == null)
                return null;
            return metadata.Metadata.GetOrCreateFormNote();
        }

        public static INote GetOrCreateNote(this IHasMetadata metadata)
        {
            if (metadata == null)
                return null;
            return metadata.Metadata.GetOrCreateNote();
        }

        public static void Save(this IHasMetadata metadata, INote note)
        {
            if (metadata == null)
                return;
            metadata.Metadata.Save(note);
        }

        public static void Save(this IHasMetadata metadata, IFormNote note)
        {
            if (metadata == null)
                return;
            metadata.Metadata.Save(note);
        }

        /// <summary>
        /// Declared without this, so it is called as IHasMetadataExtensions.Save(form, cell, note)
        /// rather than as an extension. It writes the cell's note and registers the cell's id in
        /// the form's index.
        /// </summary>
        public static void Save(IHasMetadata formMetadata, IHasMetadata cellMetadata, INote note)
        {
            if (formMetadata == null || cellMetadata == null)
                return;
            formMetadata.Metadata.Save(cellMetadata.Metadata, note);
        }

        /// <summary>
        /// If either owner is null, nothing is deleted, so this path never clears a cell note
        /// without also updating the form index.
        /// </summary>
        public static void Delete(this IHasMetadata formMetadata, IHasMetadata cellMetadata, INote note)
        {
            if (formMetadata == null || cellMetadata == null)
                return;
            formMetadata.Metadata.Delete(cellMetadata.Metadata, note);
        }
    }
}
