/*
 * Provides a static helper for building a file URL string from controller, module and property
 * names.
 */
using System.Text;


namespace VelvoBex.Framework
{
	public class FileUtils
	{
		public static string GetFileUrl(
			string controllerName,
			string moduleNamespace,
			string propertyIdName,
			string propertyDataName,
			string propertyFileTypeName,
			string propertySizeName,
			string propertyIdValue,
			string modelPathType,
			int? w,
			int? h)
		{

			StringBuilder sb = new StringBuilder();

			// Nothing is appended to the builder before this, so the returned string is empty.
			return sb.ToString();
		}
	}
}
