/*
 * Supplies the calling thread's shared full provider instance.
 */
namespace Sollavo.Core.Framework
{
	public class FullFrameworkAdaptor : IFrameworkAdaptor
	{
		#region IFrameworkAdaptor Members

		public IEnvironmentInformationProvider GetEnvironmentInformationProvider()
		{
			return FullEnvironmentInformationProvider.Instance;
		}

		#endregion
	}
}
