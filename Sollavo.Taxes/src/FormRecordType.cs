namespace Sollavo.Taxes
{
    /// <summary>
    /// The kind of record a form master is; Form is the default when its metadata names none.
    /// </summary>
    public enum FormRecordType
    {
        Form,
        Schedule,
        Statement,
        NonReproducible,
        Publication,
        ElectronicFilingOnly,
        AgencyInternal,
        OnlineOnly,
        ReferenceOnly
    }
}
