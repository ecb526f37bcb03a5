namespace SOLLAVO.Core.My
{
    /// <summary>The application (module) that a request runs under; Context.ModuleApplication
    /// hands out a new one, and no member of it is read yet.</summary>
    public class BusinessModuleApp
    {
    }
}
