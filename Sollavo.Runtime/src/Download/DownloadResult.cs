namespace Sollavo.Runtime.Download
{
	/// <summary>
	/// Event kinds raised over a download's life; DownloadItem may occur many times between start
	/// and completion or abort.
	/// </summary>
	public enum DownloadEvent
	{
		DownloadStarted,
		DownloadItem,
		DownloadCompleted,
		DownloadAborted
	}
	/// <summary>
	/// Download result codes
	/// </summary>
	public enum DownloadResult
	{
		/// <summary>
		/// Everything worked!
		/// </summary>
		Success,
		/// <summary>
		/// The download failed.
		/// </summary>
		Failed,
		/// <summary>
		/// The file(s) downloaded but are corrupt in some way.
		/// </summary>
		BadChecksum,
		/// <summary>
		/// Web site address is malformed
		/// </summary>
		InvalidUri,
		/// <summary>
		/// An Uniform Resource Identifier was constructed or passed in with an insecure format
		/// </summary>
		InvalidUriSecurity,
		/// <summary>
		/// The server is not responding (this is often a misdiagnosed proxy setting problem)
		/// </summary>
		ResponseErr,
		/// <summary>
		/// Unable to save the filesystem downloaded files due to IO error
		/// </summary>
		IoErr,
		/// <summary>
		/// File not found on server
		/// </summary>
		NotFound,
		/// <summary>
		/// The file downloaded but its contents could not be unzipped
		/// </summary>
		UnzipFailure
	}

	/// <summary>
	/// Checksum values of a DownloadItem that ask for no check of the downloaded file.
	/// </summary>
	public static class DownloadCheckType
	{
		/// <summary>
		/// No checksum is compared.
		/// </summary>
		public const uint None = 0;
	}

	/// <summary>
	/// This is a slightly specialized interface intended to make a lazy loaded dynamic list of servers possible in the AutoDownloader.
	/// This interface is optional and implemented by the DownloadManager to determine log servers the same way that it can get from the
	/// Setup package or the registry for production environments. By implementing it in the runtime this becomes cross-platform.
	/// </summary>
	public interface IServerInfo
	{
		/// <summary>
		/// Returns a dynamic list of servers for the given sollavo tax year using the existing mappings.
		/// </summary>
		/// <param name="year"></param>
		/// <returns></returns>
		System.Collections.Generic.IEnumerable<string> Servers(string year);

		/// <summary>
		/// Maps a year plus file type to the proper log server profile url.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="type">Either Form or Rule, case insensitive</param>
		/// <returns></returns>
		string Server(string year, string type);
	}
}
