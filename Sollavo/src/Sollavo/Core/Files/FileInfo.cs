/*
 * Describes a stored file: its repository type, logical and physical names, size, full URI, owning
 * company GUID and a deleted flag.
 */
using System;
using System.IO;

namespace SOLLAVO.Core.Files
{
    public class FileInfo
    {
        public Data.RepositoryTypes TypeStored { get; set; }
        public string LogicFileName { get;  set; }
        public long FileSize { get; set; }
        public string PhysicalFileName { get; set; }
        public string UriFullFile { get; set; }
        public Guid GuidCompany { get;  set; }
        public bool IsDeleted { get; set; }
    }
}
