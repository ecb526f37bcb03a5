/*
 * Static helper taking code text and a request context, returning the StringBuilder's contents as
 * a string.
 */
using SOLLAVO.Core.My;
using System.Text;

namespace VelvoBex.Framework
{
	public class QRCodes
	{

		public static string GetImageUrl(string codeText, ContextRequest context)
		{
			StringBuilder sb = new StringBuilder();

			return sb.ToString();
		}
	}
}
