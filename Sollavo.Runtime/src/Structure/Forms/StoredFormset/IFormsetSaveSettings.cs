namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    /// <summary>
    /// Settings a caller passes to an IFormsetSaver for one save.
    /// </summary>
    public interface IFormsetSaveSettings
    {
    }
}
