namespace Sollavo.Core.Data
{
    /// <summary>
    /// What to do with a binding: Add it or Remove it; Default asks for neither.
    /// </summary>
    public enum BindingAction
    {
        Default,
        Add,
        Remove
    }
}
