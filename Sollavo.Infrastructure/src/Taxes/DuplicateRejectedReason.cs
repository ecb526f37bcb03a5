/*
 * Reasons a form duplicate can be refused; None means no refusal.
 */
namespace Sollavo.Infrastructure.Taxes
{
    public enum DuplicateRejectedReason
    {
        None,
        SignatureForm,
        FormDupMissingOrUnset,
        NoDuplicatesAllowed,
        LimitReached
    }
}
