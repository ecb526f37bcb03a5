/*
 * Gives access to app storage item records by type, current or not. It also provides the form
 * master metadata repository with its local version number, and an observable of manifest changes.
 */
using Sollavo.Core.Storage;
using System;
using Sollavo.Core;
using System.Reactive.Linq;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Manifests
{
    /// <summary>
    /// Access 'app' storage item records
    /// </summary>
    public interface IManifestServer
    {
        IStoredItemDescriptor AppRecord(string type, bool bCurrent);
        IFormMasterMetadataRepository FormMasterMetadataRepository();
        int FormMasterMetadataLocalVersion();
        IObservable<IManifestServer> ManifestChanged { get; }
    }
}
