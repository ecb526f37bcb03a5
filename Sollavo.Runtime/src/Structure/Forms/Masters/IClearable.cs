namespace Sollavo.Runtime.Structure.Forms.Masters
{
    /// <summary>
    /// An object holding loaded content that it can drop, to be loaded again when next needed.
    /// </summary>
    public interface IClearable
    {
        void Clear();
    }
}
