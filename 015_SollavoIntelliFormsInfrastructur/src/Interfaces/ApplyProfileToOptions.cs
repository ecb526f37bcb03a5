using System.ComponentModel;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    /// <summary>
    /// Target of a profile; None is the placeholder shown before a choice.
    /// </summary>
    public enum ApplyProfileToOptions
    {
        [Description("- Choose An Option -")]
        None,

        [Description("Payer")]
        Payer,

        [Description("Recipient")]
        Recipient
    }
}
