/*
 * Event data for one document change: its id, change type and optional etag; ToString joins Type
 * and Id with " on ".
 */
using System;

namespace Sollavo.Core.Data
{
	public class DocumentChangeNotification : EventArgs
    {
        public Guid? Etag { get; set; }
        public string Id { get; set; }
        public DocumentChangeTypes Type { get; set; }
        public override string ToString()
        {
            return string.Format("{0} on {1}", Type, Id);
        }
    }
}
