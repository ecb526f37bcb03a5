/*
 * Turns a formset id into stored text. A backup id with a filename returns that filename through
 * FileNameConverter, other backup ids are built from their parts, and any other id becomes "Id="
 * plus its string form.
 */
using System;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Runtime.Backup.Forms.StoredFormset.Storage;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class StorageFormsetIdFormatter : IFormsetIdFormatter
    {
        public string Format(FormsetId id)
        {
            //in the context of "StoredFormset" we will be working with "FormsetBackupId" vs. the truly virtual "FormsetId"
            var back = id as FormsetBackupId;
            if (null != back)
            {
                if (!back.Filename.IsNullOrEmpty())
                {
                    return FileNameConverter.FilenameToVariant(back.Filename).AsString;
                }

                // A negative Version means no version, so the Version segment is left out. The Id
                // slot takes the backup id's own string form.
                var name = back.Version >= 0 ? "Name={0}.Id={1}.Version={2}".FormatWith(back.Name, back, back.Version) : "Name={0}.Id={1}".FormatWith(back.Name, back);
                return "{0}{1}{2}".FormatWith(back.PrefixedFileNameText, name, back.SuffixedFileNameText);
            }

            return "Id={0}".FormatWith(id);
        }
    }
}
