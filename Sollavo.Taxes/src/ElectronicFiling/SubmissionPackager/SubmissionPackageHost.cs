namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    using System;
    using System.Runtime.InteropServices;
    using Attributes;
    using Serilog;

    /// <summary>
    /// Provides access to an <see cref="ISubmissionPackageHost"/>
    /// plugin.
    /// </summary>
    /// <remarks>
    /// If submission package assemblies are identified, a <see cref="SubmissionPackage"/>
    /// instance will be returned, otherwise a default package instance will be returned.
    /// </remarks>
    [Guid("6D3BB14F-559F-4193-A81C-146FDCA18DA4")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public static class SubmissionPackageHelper
    {
        private static readonly ILogger _log = Log.ForContext(typeof(SubmissionPackageHelper));

        private static readonly Lazy<SubmissionPackageHostProvider> _providers =
            new Lazy<SubmissionPackageHostProvider>(() => new SubmissionPackageHostProvider());

        public static ISubmissionPackageHost GetSubmissionPackage(string agencyId, string agencyReturnKind, string packageType)
        {
            if (string.IsNullOrEmpty(agencyId))
            {
                throw new ArgumentNullException(nameof(agencyId));
            }
            if (string.IsNullOrEmpty(agencyReturnKind))
            {
                throw new ArgumentNullException(nameof(agencyReturnKind));
            }
            if (string.IsNullOrEmpty(packageType))
            {
                throw new ArgumentNullException(nameof(packageType));
            }

            // Parsing is by name; an unrecognised name fails inside Package.Parse before any
            // lookup is made.
            var packageTypeEnum = Package.Parse(packageType, Package.NameLookupBy.Name);

            return GetSubmissionPackage(agencyId, agencyReturnKind, packageTypeEnum);
        }

        public static ISubmissionPackageHost GetSubmissionPackage(string agencyId, string agencyReturnKind, Package packageType)
        {
            _log.Verbose("Determining appropriate submission packager to use");
            // The first search uses the package type's name, e.g. "AK.Express.540.Submission.dll".
            // It is compared ignoring case under the current culture.
            var packageTypeName = packageType.Name;

            // get "AK.Express.540.Submission.dll"
            var trio = $"{agencyId}.{packageTypeName}.{agencyReturnKind}.Submission.dll";
            // The provider is created once per process and enumerated twice, so both passes search the same
            // set of plugins. A match is returned as a new instance of its packager type, so no two
            // packages share one packager's state.
            var providers = _providers.Value;
            foreach (var packager in providers.SubmissionPackages)
            {
                if (string.Equals(trio, packager.SubmissionPackageTypeKey, StringComparison.CurrentCultureIgnoreCase))
                {
                    _log.Debug("Using submission packager plugin {PackagerPlugin}", trio);
                    return new SubmissionPackageHost((ISubmissionPackage)Activator.CreateInstance(packager.SubmissionPackage.GetType()));
                }
            }

            // Try StateAgencyId.Classification.ReturnKind (AK.Corporate_Income_and_Insurance.106.Submission.dll)
            packageTypeName = packageType.Classification.ToString();
            trio = $"{agencyId}.{packageTypeName}.{agencyReturnKind}.Submission.dll";

            // The second pass uses the classification name instead, e.g.
            // "AK.Corporate_Income_and_Insurance.106.Submission.dll".
            foreach (var packager in providers.SubmissionPackages)
            {
                if (string.Equals(trio, packager.SubmissionPackageTypeKey, StringComparison.CurrentCultureIgnoreCase))
                {
                    return new SubmissionPackageHost((ISubmissionPackage)Activator.CreateInstance(packager.SubmissionPackage.GetType()));
                }
            }

            // When no plugin matches, every agency except "US" gets the state package and "US"
            // gets the default host.
            if (!IsFederalAgencyId(agencyId))
            {
                return new SubmissionPackageHost(new StateSubmissionPackage());
            }

            return new SubmissionPackageHost();
        }

        private static bool IsFederalAgencyId(string agencyId)
        {
            // A case-insensitive comparison means "us" also counts as federal; no other id does.
            return agencyId.Equals("US", StringComparison.CurrentCultureIgnoreCase);
        }

    }
    /// <summary>
    /// Provides access to an <see cref="ISubmissionPackageHost"/>
    /// plugin.
    /// </summary>
    /// <remarks>
    /// If submission package assemblies are identified, a <see cref="SubmissionPackage"/>
    /// instance will be returned, otherwise a default package instance will be returned.
    /// </remarks>
    [System.Obsolete("Use SubmissionPackageHelper.GetSubmissionPackage", true)]
    [ComVisible(true)]
    [Guid("03796575-B003-4440-90D1-C9F44CC97F07")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class SubmissionPackagerCorePackageFactory
    {
        /// <summary>
        /// Because the class is marked obsolete as an error, C# callers cannot compile against it.
        /// It stays for COM clients and simply delegates.
        /// </summary>
        public ISubmissionPackageHost GetSubmissionPackage(string agencyId, string agencyReturnKind, string packageType)
        {
            return SubmissionPackageHelper.GetSubmissionPackage(agencyId, agencyReturnKind, packageType);
        }
    }
}
