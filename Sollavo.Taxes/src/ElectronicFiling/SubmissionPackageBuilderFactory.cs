using Sollavo.Taxes.ElectronicFiling.ZipArchiver;
using System.Runtime.InteropServices;
using System;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// A factory to create the submission package
    /// </summary>
    [ComVisible(true)]
    [Guid("12D70128-697F-3526-A459-866A4BE38C59")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Obsolete("DO NOT USE THIS CLASS, PERIOD. IT EXISTS ONLY FOR TWD COMPATIBILITY")]
    public class SubmissionPackageBuilderFactory
    {
        /// <summary>
        /// Creates the submission package.
        /// </summary>
        /// <returns></returns>
        public SubmissionPackageBuilder CreateSubmissionPackage()
        {
            // A new builder is created on every call, so each package keeps its own item count and
            // archive.
            return new SubmissionPackageBuilder();
        }

        /// <summary>
        /// Creates the submission package.
        /// </summary>
        /// <param name="archiveBuilder">An instance of an IZipArchiveBuilder</param>
        /// <returns></returns>
        public SubmissionPackageBuilder CreateSubmissionPackage(IZipArchiveBuilder archiveBuilder)
        {
            return new SubmissionPackageBuilder(archiveBuilder);
        }
    }
}
