using System;
using System.Runtime.InteropServices;
using Sollavo.Taxes;

namespace Sollavo.Taxes.ElectronicFiling
{
    /// <summary>
    /// Provides methods for building the electronic submission package used to submit 
    /// to government agencies.
    /// </summary>
    [Guid("00BF32FD-3474-3625-9BE3-0BB034687732"), ComVisible(true)]
    public interface ISubmissionPackageBuilder
    {
        /// <summary>
        /// Adds the Efile XML and/or the IrsEfile XML 
        /// to the submissionPackagePath,such as the transmitter and return paths.
        /// </summary>
        /// <param name="submissionPath"></param>
        /// <param name="efile"></param>
        void AddEfileToSubmissionPackage(SubmissionPackagePaths submissionPath, IEfile efile);

        /// <summary>
        /// Adds a collection of paired IBinaryAttachment XML and data to verify the efile XML is complete. 
        /// </summary>
        /// <param name="binaryAttachmentCollection"></param>
       void AddBinaryAttachmentsToSubmissionPackage(SubmissionPackagePaths submissionPath, IBinaryAttachmentCollection binaryAttachmentCollection);

        /// <summary>
        /// Builds the package to the specified path and file name.
        /// </summary>
        void BuildSubmissionPackage(string aTargetSubmissionPackagePath, string aTargetSubmissionPackageFileName);
    }
}
