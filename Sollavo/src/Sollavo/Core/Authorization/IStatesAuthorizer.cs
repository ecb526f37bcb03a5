namespace Sollavo.Core.Authorization
{
    /// <summary>
    /// Decides how many states a licensed product lets the user activate; 0 means the product
    /// offers no state selection.
    /// </summary>
    public interface IStatesAuthorizer
    {
        int GetMaximumNumberOfStatesToActivate(ProductTableEntry productEntry);
    }
}
