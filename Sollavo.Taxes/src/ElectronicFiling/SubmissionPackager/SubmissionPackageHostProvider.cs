using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Attributes;
using Sollavo.Taxes.ElectronicFiling.SubmissionPackager.Properties;
using Sollavo.Taxes.ElectronicFiling.Proxy;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    /// <summary>
    /// Builds one host for the default packager plus one for each plug-in type found in the plug-in
    /// folder.
    /// </summary>
    public class SubmissionPackageHostProvider : ISubmissionPackageHostProvider
    {
        private List<ISubmissionPackageHost> submissionPackages;

        public List<ISubmissionPackageHost> SubmissionPackages
        {
            get
            {
                // The list is built lazily on first read, so the first read also scans and loads
                // the plug-in assemblies.
                if (submissionPackages == null)
                {
                    Reload();
                }

                return submissionPackages;
            }
        }

        public void Reload()
        {
            // The existing list is cleared rather than replaced, so callers holding the list see
            // the reloaded contents.
            if (submissionPackages == null)
            {
                submissionPackages = new List<ISubmissionPackageHost>();
            }
            else
            {
                submissionPackages.Clear();
            }

            // The default packager is always at index 0, ahead of any plug-ins.
            submissionPackages.Add(new SubmissionPackageHost());

            var assemblies = LoadPlugInAssemblies();

            foreach (var packageProvider in GetPlugIns(assemblies))
            {
                submissionPackages.Add(new SubmissionPackageHost(packageProvider));
            }
        }



        /// <summary>
        /// Scans plug-in assemblies and creates instances of any 
        /// types that implement ISubmissionPackage
        /// </summary>
        /// <param name="assemblies"></param>
        /// <returns></returns>
        public IEnumerable<ISubmissionPackage> GetPlugIns(IEnumerable<Assembly> assemblies)
        {
            var types = new List<Type>();

            foreach (var assembly in assemblies)
            {
                // GetTypes throws if any type in an assembly cannot be loaded, which aborts the
                // whole scan.
                types.AddRange(assembly.GetTypes());
            }

            // A type is kept only if it carries the plugin attribute, inherited included, and
            // directly implements ISubmissionPackage.
            return types.FindAll(t =>
            {
                var interfaces = new List<Type>(t.GetInterfaces());

                var pluginAttributes = t.GetCustomAttributes(typeof(SubmissionPackagePluginAttribute), true);

                return
                    pluginAttributes != null
                    && pluginAttributes.Length != 0
                    && interfaces.Contains(typeof(ISubmissionPackage));

            }).ConvertAll<ISubmissionPackage>(t => Activator.CreateInstance(t) as ISubmissionPackage);
        }



        /// <summary>
        /// Scans the plug-in directory and gets all files ending with Submission.dll whose
        /// names start with a two character jurisdiction prefix.
        /// </summary>
        /// <returns>List of Assemblies</returns>
        private IEnumerable<Assembly> LoadPlugInAssemblies()
        {
            // The setting is joined by plain concatenation, so it must begin with a path
            // separator; the base is the folder this assembly ships in, not the current directory,
            // so a COM client or service started elsewhere finds the same plug-ins.
            var pluginDir = new DirectoryInfo(Path.GetDirectoryName(typeof(SubmissionPackageHostProvider).Assembly.Location) + Settings.Default.PluginDir);

            // The ?? wildcard lets only names with exactly two characters before the first dot
            // match.
            var pluginFiles = pluginDir.GetFiles("??.*.Submission.dll");

            var plugins = new List<Assembly>();

            plugins.AddRange(pluginFiles.Select(file =>   // load all files as you are iterating
            {
                byte[] bytes;

                // Loading from bytes leaves the file unlocked, but the assembly gets no load
                // location, so its dependencies are not probed from the plug-in folder.
                bytes = File.ReadAllBytes(file.FullName);

                return Assembly.Load(bytes);
            }));

            return plugins;
        }
    }
}
