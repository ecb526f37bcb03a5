/*
 * Builds XSLT paths from agency, package classification and return kind, and checks them
 * case-insensitively against files listed at construction.
 */
using System;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [Guid("B29F67AB-FCCF-430F-9080-F65A3A8FBAF2"), ComVisible(true)]
    public interface IXmlTransformerHelper
    {
        /// <summary>
        /// Example: "NY", a Business-classified package and "Nonresident" give
        /// NY.Business.Nonresident.Submission.Manifest.xslt under the transforms directory.
        /// </summary>
        string GetManifestTransformFileName(string agencyId, string longPackageName, string agencyReturnKind);

        bool DoesManifestTransformExist(string agencyId, string longPackageName, string agencyReturnKind);

        string GetEfileTransformFileName(string agencyId, string longPackageName, string agencyReturnKind);

        bool DoesEfileTransformExist(string agencyId, string longPackageName, string agencyReturnKind);
    }
}
