/*
 * Names the storage locations a repository can target, with fixed integer values.
 */
namespace SOLLAVO.Core.Data
{
	public enum RepositoryTypes
	{
		AzureBlob = 0,
		AmazonS3 = 1,
		LocalDirectory = 2,
	}
}
