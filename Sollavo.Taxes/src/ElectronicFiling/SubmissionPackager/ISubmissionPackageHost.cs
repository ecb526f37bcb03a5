using System;
using System.Runtime.InteropServices;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    /// <summary>
    /// The jurisdiction specific plug-in assemblies must contain a class that 
    /// implements ISubmissionPackage and is attributed with 
    /// SubmissionPackagePluginAttribute to be loaded and hosted by the 
    /// submission package host provider.
    /// </summary>
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [Guid("047C2E3C-0632-4BBC-A1A1-0987A4F814FD"), ComVisible(true)]
    public interface ISubmissionPackageHost : ISubmissionPackage
    {
        /// <summary>
        /// The wrapped package, for reaching plug-in members the host does not forward.
        /// </summary>
        ISubmissionPackage SubmissionPackage { get; }
    }
}
