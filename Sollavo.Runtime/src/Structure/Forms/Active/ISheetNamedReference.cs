namespace Sollavo.Runtime.Structure.Forms.Active
{
    /// <summary>
    /// A name defined on a sheet.
    /// </summary>
    public interface ISheetNamedReference : INamedReference
    {
        ISheet Parent { get; }
    }
}
