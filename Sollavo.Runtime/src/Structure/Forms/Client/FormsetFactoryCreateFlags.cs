using System;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  /// <summary>
  /// Values are single bits, so flags combine with bitwise OR; None means default behavior.
  /// </summary>
  [Flags]
  public enum FormsetFactoryCreateFlags
  {
    /// <summary>
    /// Don't use any special handling.
    /// </summary>
    None = 0,

    /// <summary>
    /// Don't add default forms indicated by the <see cref="Masters.StoredFormMaster.IsDefault"/>
    /// flag.
    /// </summary>
    DontAddDefaultForms = 1 << 0,

    /// <summary>
    /// Setting this flag causes the formset factory to suppress its <see cref="IFormsetPreCalculateInterceptor.PreCalculate"/>
    /// event.
    /// </summary>
    SuppressPreCalculateEvent = 1 << 1,

    /// <summary>
    /// Setting this flag causes the formset factory to suppress its <see cref="IFormsetFactory.Created"/>
    /// event.
    /// </summary>
    SuppressCreatedEvent = 1 << 2,

    /// <summary>
    /// Setting this flag will cause the system info (formsetdata.metadata.sandboxmain) not to be
    /// added. Uniquely, this is here so that specialized flex dlls (e.g. Acorn DLL) can interact
    /// with the host that uses the runtime (e.g. Acorn client) and still receive a UIN. If you
    /// need to do this, you can bypass adding this formset data node and add it yourself via the
    /// managing/client layers. You should use this flag only if you know what you are doing.
    /// </summary>
    DontAddMainInfo = 1 << 3,

    /// <summary>
    /// The caller stages values first and calls <see cref="IFormset.Update"/> itself; the factory
    /// does not update a formset it creates.
    /// </summary>
    SuppressUpdate = 1 << 4,

    /// <summary>
    /// The caller calls <see cref="IFormset.Recalculate"/> itself when it needs values; the
    /// factory does not recalculate a formset it creates.
    /// </summary>
    SuppressRecalculate = 1 << 5,

    /// <summary>
    /// Link the formset's unposted, posted and closed-posted items to its owner. No code in the
    /// runtime reads these three yet.
    /// </summary>
    LinkUnpostedToOwner = 1 << 6,
    LinkPostedToOwner = 1 << 7,
    LinkClosedPostedToOwner = 1 << 8,
  }
}
