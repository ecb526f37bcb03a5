/*
 * Event data for one index change: the index name, change type and optional etag; ToString joins
 * Type and Name with " on ".
 */
using System;

namespace Sollavo.Core.Data
{
	public class IndexChangeNotification : EventArgs
    {
        public Guid? Etag { get; set; }
        public string Name { get; set; }
        public IndexChangeTypes Type { get; set; }
        public override string ToString()
        {
            return string.Format("{0} on {1}", Type, Name);
        }
    }
}
