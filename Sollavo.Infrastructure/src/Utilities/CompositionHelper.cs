using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;

using Gibraltar.Agent;

using Sollavo.Core;
using Sollavo.Core.IO;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// Used to create catalogs for the composition container if "devMode.prefs" is present.
    /// </summary>
    public static class CompositionHelper
    {
        /// <summary>
        /// Adds the assemblies of the PlugIns folder to the given catalog when the "devMode.prefs" file exists
        /// </summary>
        /// <returns>The result of the operation</returns>
        public static Result<string> AddDevmodePlugins(AggregateCatalog aggregateCatalog, PathProvider pathProvider, IFileSystem fileSystem = null, IAssemblyLoader loader = null)
        {
            // If this file exists then the PlugIns Aggregate catalog should be injected
            var devModeFilePath = Path.Combine(pathProvider.GetRoot(PathClassifications.CommonConfigurationData).FullName, "devMode.prefs");
            // The marker file is looked up in the common configuration folder. When no file system
            // is given, the real disk is checked; an injected one lets the check be faked.
            if (!(fileSystem == null ? File.Exists(devModeFilePath) : fileSystem.HasFile(devModeFilePath)))
            {
                // This is the normal result when dev mode is off, and the catalog passed in is
                // left untouched.
                return Result.Failure<string>("devMode.prefs not found");
            }

            // If the file exists, add the AggregateCatalog into the catalog
            var getPlugInAssemblyCatalogResult = GetPlugInBasedAssemblyCatalogs(fileSystem, loader);
            if (getPlugInAssemblyCatalogResult.IsFailure)
            {
                return Result.Failure<string>(getPlugInAssemblyCatalogResult.Reason);
            }
            // The caller's catalog changes only here, after every check has passed.
            aggregateCatalog.Catalogs.Add(getPlugInAssemblyCatalogResult.Value);
            return Result.Success("Plugins existed and were added");
        }

        private static Result<AggregateCatalog> GetPlugInBasedAssemblyCatalogs(IFileSystem fileSystem, IAssemblyLoader loader)
        {
            // Plug-ins are searched for next to the application binaries, not beside
            // devMode.prefs.
            var pluginDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlugIns");

            // Check if there is a need to run this dev mode catalog
            if (!(fileSystem == null ? Directory.Exists(pluginDirectory) : fileSystem.DirectoryExists(pluginDirectory)))
            {
                return Result.Failure<AggregateCatalog>("PlugIns folder not found");
            }

            // Only the top level of PlugIns is searched; subfolders are ignored.
            var pluginFiles = fileSystem == null
                ? Directory.GetFiles(pluginDirectory, "*.dll")
                : fileSystem.GetDirectoryFiles(pluginDirectory, "*.dll");

            if (!pluginFiles.Any())
            {
                return Result.Failure<AggregateCatalog>("PlugIns folder did not contain any DLLs");
            }

            // Only the keys are used and every value stays empty. Adding the same path twice still
            // leaves a single key.
            var exportingAssemblies = new NameValueCollection();
            pluginFiles.ForEach(plugin => exportingAssemblies.Add(plugin, ""));

            var assemblyCatalog = new AggregateCatalog(GetAssemblyCatalogs(exportingAssemblies, fileSystem, loader));
            // Reported as a failure, so an empty catalog never reaches the caller's aggregate.
            if (assemblyCatalog.IsNullOrEmpty())
            {
                return Result.Failure<AggregateCatalog>("Catalog is null, empty, or did not have any assemblies with exports");
            }
            return Result.Success(assemblyCatalog);
        }

        /// <summary>
        /// Used to create catalogs directly from a variety of sources
        /// </summary>
        /// <param name="exportingAssemblies">The assembly files, as keys, to create catalogs from</param>
        /// <returns>An enumerable of <see cref="ComposablePartCatalog"/> containing AssemblyCatalogs of all the assemblies that could be loaded</returns>
        public static IEnumerable<ComposablePartCatalog> GetAssemblyCatalogs(NameValueCollection exportingAssemblies,
            IFileSystem fileSystem = null, IAssemblyLoader loader = null)
        {
            // Each key is loaded on its own. A missing or unloadable file is logged and skipped,
            // so one bad plug-in does not stop the rest. The list can end up empty.
            var catalogList = new List<ComposablePartCatalog>();
            // Falls back to the real disk when no file system is given.
            var fileLoader = fileSystem == null ? new Func<string, bool>(File.Exists) : new Func<string, bool>(fileSystem.HasFile);

            foreach (string file in exportingAssemblies.AllKeys)
            {
                if (fileLoader.Invoke(file))
                {
                    try
                    {
                        var assemblyCatalog = new AssemblyCatalog(loader == null ? Assembly.LoadFrom(file) : loader.LoadFrom(file));
                        catalogList.Add(assemblyCatalog);
                    }
                    catch (Exception exception)
                    {
                        // Only load, image-format and security failures are tolerated; any other
                        // exception goes up to the caller.
                        if (exception is FileLoadException ||
                            exception is BadImageFormatException ||
                            exception is SecurityException)
                        {
                            Log.Warning(nameof(CompositionHelper), "Assembly failed to loaded", exception.ToString());
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    Log.Warning(nameof(CompositionHelper), "Assembly not found", $"Assembly {file} was not found.");
                }
            }
            return catalogList;
        }
    }
}
