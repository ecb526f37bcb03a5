using System.ComponentModel;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    /// <summary>
    /// Target of a profile; None is the placeholder shown before a choice.
    /// </summary>
    [System.Flags]
    public enum ApplyProfileToOptions
    {
        [Description("- Choose An Option -")]
        None,

        [Description("Payer")]
        Payer,

        [Description("Recipient")]
        Recipient,

        /// <summary>
        /// A Business profile goes on a form through its plain data map (as the practitioner).
        /// </summary>
        [Description("Default")]
        Default = 1 << 2,

        /// <summary>
        /// A Business profile goes on a form as an individual provider: its company name, address
        /// and ID fill the next empty recipient record.
        /// </summary>
        [Description("Individual Provider")]
        IndividualProvider = 1 << 3,

        /// <summary>
        /// No choice was asked (a lone form): the profile goes on the form in whatever way the
        /// form takes it.
        /// </summary>
        [Description("All Forms")]
        AllForms = Default | IndividualProvider
    }
}
