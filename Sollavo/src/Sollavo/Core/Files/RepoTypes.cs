/*
 * Names where file content is stored, with explicit values from zero.
 */
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.Files
{
	public enum RepoTypes
	{
		LocalFileSystem = 0,
		DatabaseBinary = 1,
		BlobAzure = 2,
	}
}
