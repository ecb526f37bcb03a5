/*
 * Adds one Build entry holding the assembly's version string, or no entry at all when the assembly
 * is null.
 */
using System.Reflection;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class AssemblyDataDescriptor : DataDescriptorAdapter<Assembly>
	{
		public AssemblyDataDescriptor(Assembly assembly)
			:base(assembly)
		{
			if (null != assembly)
			{
				this.AddData("Build", assembly.GetName().Version.ToString());
			}
		}
	}
}
