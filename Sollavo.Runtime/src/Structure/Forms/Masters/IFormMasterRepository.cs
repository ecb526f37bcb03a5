using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Structure.Forms.Patch;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
  /// <summary>
  /// The master repository holds zero-or-more form masters that back later instantiated forms.
  /// The IoC model originally defines this as a two-tier system where the first repository
  /// (usually backed by a Sandbox system) talks to where the masters may live and a 'catalog' of
  /// those that are available for loading and/or installed. Further, as new masters become available,
  /// we can notify the user of their existence. This repository should concern itself with
  /// knowing what master knowledge and servers it has access to and responding to the upper layers
  /// via a fixed API.
  /// </summary>
  public interface IFormMasterRepository : IFormMasterAnnotationProvider
  {
    /// <summary>
    /// Ids of all known masters.
    /// </summary>
    IEnumerable<FormMasterId> MasterIds { get; }
    /// <summary>
    /// Masters, possibly updated.
    /// </summary>
    IFormMasterItemProvider Masters { get; }
    /// <summary>
    /// Masters as originally stored, kept beside Masters.
    /// </summary>
    IItemProvider<FormMasterId, IStoredFormMaster> OriginalMasters { get; }
    /// <summary>
    /// Patches keyed by patch id.
    /// </summary>
    IItemProvider<PatchMasterId, IPatchMaster> Patches { get; }

    /// <summary>
    /// Notifies observers that the repository has been updated.
    /// </summary>
    IObservable<FormMasterId> RepositoryUpdated { get; }


    /// <summary>
    /// Queryable, so LINQ filters can run on descriptors.
    /// </summary>
    IQueryable<IFormMasterDescriptor> Descriptors { get; }

    /// <summary>
    /// Supports retrieving a descriptor by name.
    /// </summary>
    IFormMasterDescriptor GetDescriptorByName(string name);
    /// <summary>
    /// Looks up a descriptor by master id.
    /// </summary>
    IFormMasterDescriptor GetDescriptorById(FormMasterId id);

    /// <summary>
    /// Mostly supports changing the product ID, or enrollment state. Version and old version IDs.
    /// are all updated when an update is downloaded.
    /// </summary>
    void UpdateDescriptor(IFormMasterDescriptor descriptor);

    /// <summary>
    /// Do not expose to end-user.
    /// </summary>
    void Refresh();

    /// <summary>
    /// Removes one master; the bool reports whether it succeeded.
    /// </summary>
    bool ObliterateMaster(string masterName);

    /// <summary>
    /// Obliterates the master... should only be capable of this is certain situations and
    /// then launch a full app restart after uninstall. This allows taking advantage of better reference
    /// processing that the master repository uses to update masters and maintain the enroll, used statuses.
    /// </summary>
    bool BatchObliterate(IEnumerable<string> masterNames);
  }
}
