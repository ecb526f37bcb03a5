using System;
using System.Collections.Generic;
using Sollavo.Core.Model;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  /// <summary>
  /// Manages some number of formsets by ID such that we can determine if a given
  /// formset context may already exist or not.
  /// </summary>
  public interface IFormsetManager
  {
    /// <summary>
    /// Number of formsets being managed.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Lets a caller check whether a formset is already open before opening it again.
    /// </summary>
    bool Contains(FormsetId id);

    /// <summary>
    /// Factory used to create the formsets this manager manages.
    /// </summary>
    IFormsetFactory FormsetFactory { get; }

    /// <summary>
    /// The formsets currently managed.
    /// </summary>
    IEnumerable<IFormset> Formsets { get; }

    /// <summary>
    /// Returns the managed formset with this id.
    /// </summary>
    IFormset GetFormset(FormsetId id);

    /// <summary>
    /// Closes the targeted formset. This attempts to forcibly close any form of formset
    /// while firing the two observales below. Any participant desiring to cancel the action is
    /// cancellable with a reason provided. The formset is closed by default per the non-strict
    /// closing convention.
    /// </summary>
    CloseResult Close(FormsetId id);


    /// <summary>
    /// This event is fired as part of the closing action for a formset. A listener may cancel
    /// the action by modifying the attached args.
    /// </summary>
    IObservable<CancelEventArgs<IFormset>> Closing { get; }

    /// <summary>
    /// This event is fired after the formset has closed, regardless of the cancel state of the
    /// closing event.
    /// </summary>
    IObservable<FormsetId> Closed { get; }
  }
}
