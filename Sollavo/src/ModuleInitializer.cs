/// <summary>
/// Initializes the shared services of this assembly.
/// </summary>
public static class ModuleInitializer
{
    /// <summary>
    /// Registers the variant type services.
    /// </summary>
    public static void Initialize()
    {
        // Each call passes a newly created VariantTypeServices instance to UpdateTypeServices.
        Sollavo.Core.Values.Services.VariantTypeServices.UpdateTypeServices(new Sollavo.Core.Values.Services.VariantTypeServices());
    }
}
