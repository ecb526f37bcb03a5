/*
 * Enumerates the HTTP request methods for REST calls, with values fixed explicitly from zero.
 */
using Newtonsoft.Json;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SOLLAVO.Core.Apps
{
	public enum RestTypes
	{
		Get = 0,
		Post = 1,
		Put = 2,
	}
}
