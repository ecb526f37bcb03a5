using System.Runtime.Serialization;

namespace Sollavo.Runtime.Structure.Forms.Client
{
  /// <summary>
  /// Indicates whether a desired form is available for adding to a formset.
  /// </summary>
  [DataContract]
  public enum FormAvailability
  {
    /// <summary>
    /// The form exists in a formset.
    /// </summary>
    [EnumMember]
    Installed,

    /// <summary>
    /// The form is 'ready-to-go.' All formulas are in place and we're not missing parts. Only
    /// applies to Sandbox forms.
    /// </summary>
    [EnumMember]
    AvailableNow,

    /// <summary>
    /// There is no Sandbox form representation available.
    /// </summary>
    [EnumMember]
    Unavailable,

    /// <summary>
    /// A form exists, but is an older revision than the available one.
    /// </summary>
    [EnumMember]
    HasUpdate,

    /// <summary>
    /// We're not sure that anything exists. We're going to have to go ask Sandbox as necessary.
    /// </summary>
    [EnumMember]
    Online,
  }
}
