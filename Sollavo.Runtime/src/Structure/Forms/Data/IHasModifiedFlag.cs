namespace Sollavo.Runtime.Structure.Forms.Data
{
    /// <summary>
    /// An element that knows whether it changed since it was last saved.
    /// </summary>
    public interface IHasModifiedFlag
    {
        bool Modified { get; }

        void SetModified();

        void ClearModified();
    }
}
