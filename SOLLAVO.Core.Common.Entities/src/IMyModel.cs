namespace SOLLAVO.Core.Common.Entities
{
    /// <summary>
    /// The identifier is kept as a string whatever the underlying key type.
    /// </summary>
    public interface IMyModel
    {

        /// <summary>
        ///Gets or sets an instance unique identifier
        ///</summary>
        string Id { get; set; }
    }
}
