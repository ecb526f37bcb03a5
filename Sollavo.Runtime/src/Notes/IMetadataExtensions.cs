/*
 * Stores notes as binary-serialized blobs under the NotesData metadata key. A cell's metadata
 * holds one serialized Note, and a form's metadata holds a serialized FormNoteMetadata listing the
 * ids of its noted cells. The three-argument Save and Delete keep the two in step. Reading
 * deserializes through a binder that admits only a fixed list of note types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Notes
{
    public static class IMetadataExtensions
    {
        /// <summary>
        /// A single formatter shared by all calls, whose binder limits which types the stream may
        /// name.
        /// </summary>
        private static readonly BinaryFormatter Formmatter = new BinaryFormatter { Binder = new NoteSerializationBinder() };

        public static bool HasNoteMetadata(this IMetadata metadata)
        {
            return metadata != null && metadata.HasValue(StandardRuntimeMetadata.NotesData);
        }

        public static void SetNoteMetadata(this IMetadata metadata, Variant value)
        {
            if (metadata == null)
                return;
            metadata.SetValue(StandardRuntimeMetadata.NotesData, value);
        }

        public static void DeleteNoteMetadata(this IMetadata metadata)
        {
            if (metadata == null)
                return;
            metadata.DeleteValue(StandardRuntimeMetadata.NotesData);
        }

        public static Variant GetNoteMetadata(this IMetadata metadata)
        {
            if (metadata == null)
                return Variant.Empty;

            return metadata.GetValue(StandardRuntimeMetadata.NotesData);
        }

        public static IFormNote GetOrCreateFormNote(this IMetadata metadata)
        {
            if (metadata == null)
                return null;

            // When no data is stored, a fresh, unsaved empty index is returned. When the stored
            // data holds some other allowed type, such as a Note, the as cast yields null.
            return !metadata.HasNoteMetadata() ? new FormNoteMetadata() : Deserialize(metadata.GetNoteMetadata().AsByteArray) as FormNoteMetadata;
        }

        public static INote GetOrCreateNote(this IMetadata metadata)
        {
            if (metadata == null)
                return null;

            // A new Note is returned unsaved, and nothing is written until Save is called.
            return !metadata.HasNoteMetadata() ? new Note() : Deserialize(metadata.GetNoteMetadata().AsByteArray) as INote;
        }

        public static void Save(this IMetadata metadata, INote note)
        {
            if (metadata == null)
                return;
            metadata.SetNoteMetadata(Serialize(note));
        }

        public static void Save(this IMetadata formMetadata, IFormNote note)
        {
            if (formMetadata == null)
                return;
            formMetadata.SetNoteMetadata(Serialize(note));
        }

        public static void Save(this IMetadata formMetadata, IMetadata cellMetadata, INote note)
        {
            if (formMetadata == null || cellMetadata == null)
                return;
            // Writes the cell note first, then adds its id to the form index only if it is
            // missing, so saving an existing note again leaves the form data untouched.
            cellMetadata.Save(note);
            var formNote = formMetadata.GetOrCreateFormNote();
            if (formNote.Ids.Contains(note.ReferencedId))
                return;
            formNote.Add(note.ReferencedId);
            formMetadata.Save(formNote);
        }

        public static void Delete(this IMetadata formMetadata, IMetadata cellMetadata, INote note)
        {
            if (formMetadata == null || cellMetadata == null)
                return;

            // The cell's note data is removed even when the form index doesn't list it.
            cellMetadata.DeleteNoteMetadata();
            var formNote = formMetadata.GetOrCreateFormNote();
            if (!formNote.Ids.Contains(note.ReferencedId))
                return;

            formNote.Remove(note.ReferencedId);
            // When the last id is removed, the form key is deleted rather than saved as an empty
            // list, so HasNoteMetadata on the form then reports false.
            if (formNote.Ids.Count() == 0)
            {
                formMetadata.DeleteNoteMetadata();
                return;
            }

            formMetadata.Save(formNote);
        }

        private static object Deserialize(byte[] data)
        {
            using (var mem = new System.IO.MemoryStream(data))
                return Formmatter.Deserialize( mem );
        }
        private static byte[] Serialize(object graph)
        {
            using (var mem = new System.IO.MemoryStream())
            {
                Formmatter.Serialize( mem, graph );

                mem.Seek( 0, System.IO.SeekOrigin.Begin );
                return mem.GetBuffer();
            }
        }

        private sealed class NoteSerializationBinder : SerializationBinder
        {
            private static readonly Type[] AllowedTypes =
            {
                typeof(Note), typeof(NoteRevision), typeof(FormNoteMetadata), typeof(INoteRevision),
                typeof(List<string>), typeof(List<INoteRevision>), typeof(INoteRevision[]), typeof(NoteRevision[])
            };

            /// <summary>
            /// Matching ignores the assembly name and compares type names with their Version,
            /// Culture and PublicKeyToken parts removed, so streams recorded against other assembly
            /// versions still resolve to the allowed types. Any type not in the list stops
            /// deserialization with a SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var requested = StripVersionInfo(typeName);
                var type = AllowedTypes.FirstOrDefault(t => StripVersionInfo(t.FullName) == requested);
                if (type == null)
                    throw new SerializationException(string.Format("Type '{0}' is not allowed in note data.", typeName));
                return type;
            }

            private static string StripVersionInfo(string name)
            {
                return name == null ? null : Regex.Replace(name, @",\s*(Version|Culture|PublicKeyToken)=[^,\]]*", string.Empty);
            }
        }
    }
}
