/*
 * Provides a static helper for building an image URL string from controller, module and property
 * names, plus a nullable width and height.
 */
using Microsoft.AspNetCore.Mvc;
using SOLLAVO.Core.My;
using System.Security.Cryptography;
using System.Text;

namespace VelvoBex.Framework
{
	public class ImageUtils 
	{

		public static string GetImageUrl(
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

			// No text is appended to the builder first, so every call returns an empty string.
			return sb.ToString();
		}
	}
}
