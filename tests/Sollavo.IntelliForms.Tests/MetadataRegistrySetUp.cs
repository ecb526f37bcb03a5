using System.Runtime.CompilerServices;
using Sollavo.Core.Metadata;

namespace Sollavo.IntelliForms.Tests
{
    /// <summary>
    /// 007's and 025's key registries read the custom attributes of every assembly loaded when they
    /// are first touched. 023 carries an XmlnsDefinition attribute from System.Xaml and 030 a
    /// ThemeInfo attribute from PresentationFramework, which this WPF-less test host cannot load;
    /// so the registries are read before any test loads 023 or 030 (the program reads them with
    /// WPF at hand).
    /// </summary>
    internal static class MetadataRegistrySetUp
    {
        [ModuleInitializer]
        internal static void ReadRegistryFirst()
        {
            RuntimeHelpers.RunClassConstructor(typeof(MetadataKeyRegistry).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Sollavo.Metadata.MetadataKeyRegistry).TypeHandle);
        }
    }
}
