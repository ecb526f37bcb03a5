namespace Sollavo.Runtime.Structure.Forms.Active
{
    /// <summary>
    /// A name defined on a form.
    /// </summary>
    public interface IFormNamedReference : INamedReference
    {
        IForm Parent { get; }
    }
}
