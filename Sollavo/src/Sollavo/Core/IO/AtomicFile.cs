/*
 * Wraps AtomicFileStream for whole-file byte transfers. Reads open the stream, size a buffer from
 * its length and fill it with one Read call. Writes push all the bytes and then call Complete
 * before the stream is disposed. The two FileInfo extensions pass the full path to the same stream
 * factories.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// Provides whole-file reads and writes through <see cref="AtomicFileStream" />.
	/// </summary>
	public static class AtomicFile
	{
		/// <summary>
		/// Opens the file atomically and reads its content.  Similar to System.IO.File.ReadAllBytes
		/// </summary>
		public static byte[] ReadAllBytes(string path, TimeSpan? waitForOpen = null, bool attemptRecovery = true)
		{
			using(var file = AtomicFileStream.OpenRead(path, waitForOpen, attemptRecovery, FileMode.Open)) {
				var result = new byte[file.Length];
				file.Read(result, 0, result.Length);
				return result;
			}
		}

		public static void WriteAllBytes(string path, byte[] bytes, TimeSpan? waitForCommit = null)
		{
			using(var file = AtomicFileStream.OpenWrite(path)) {
				file.Write(bytes, 0, bytes.Length);
				// Complete runs only after every byte has been written; if Write throws, the using
				// block disposes the stream without reaching it.
				file.Complete(waitForCommit);
			}
		}

		public static FileStream OpenReadAtomic(this FileInfo fileInfo, TimeSpan? waitForOpen = null, bool attemptRecovery = true, FileMode fileMode = FileMode.Open) { return AtomicFileStream.OpenRead(fileInfo.FullName, waitForOpen, attemptRecovery, fileMode); }

		public static AtomicFileStream OpenWriteAtomic(this FileInfo fileInfo) { return AtomicFileStream.OpenWrite(fileInfo.FullName); }
	}

}
