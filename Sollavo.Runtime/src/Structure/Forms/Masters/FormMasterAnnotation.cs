/*
 * Holds a version number together with the description strings for that version, as returned by
 * GetAnnotationsByName. The descriptions sequence is stored as passed in, not copied.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    public class FormMasterAnnotation
    {
        public FormMasterAnnotation(int version, IEnumerable<string> descriptions)
        {
            Version = version;
            Descriptions = descriptions;
        }
        
        public int Version { get; private set; }
        public IEnumerable<string> Descriptions { get; private set; }
    }
}
