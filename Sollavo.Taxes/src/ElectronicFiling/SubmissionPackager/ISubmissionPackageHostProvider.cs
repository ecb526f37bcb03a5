/*
 * A lazily loaded list of hosts: the implementation puts the default package first, then one host
 * per discovered plug-in.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Sollavo.Taxes.ElectronicFiling.SubmissionPackager
{
    public interface ISubmissionPackageHostProvider
    {
        List<ISubmissionPackageHost> SubmissionPackages { get; }

        void Reload();

        IEnumerable<ISubmissionPackage> GetPlugIns(IEnumerable<Assembly> plugins);
    }
}
