namespace Sollavo.Core.Data.Accessor
{
    /// <summary>
    /// A record that is a block of bytes under an id.
    /// </summary>
    public interface IBinaryData
    {
        string Id { get; }
        byte[] Bytes { get; }
    }
}
