using Sollavo.Runtime.Structure.Forms.Masters.Customizations;
using System.IO;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// Represents multiple repositories within the same directory that share a year as part of their managed path
	/// </summary>
	public class FileBasedMultiYearCustomizedMasterRepository : IMultiYearCustomizedMasterRepository
	{
		private readonly string _rootDirectory;

		/// <summary>
		/// Instantiates a new repository
		/// </summary>
		/// <param name="rootDirectory"></param>
		public FileBasedMultiYearCustomizedMasterRepository(string rootDirectory)
		{
			_rootDirectory = rootDirectory;
		}

		/// <summary>
		/// Gets the customized master repository associated with a given year
		/// </summary>
		/// <param name="year"></param>
		/// <returns></returns>
		public ICustomizedMasterRepository GetCustomizedMasterRepository(int year)
		{
			// Each call builds a new repository, e.g. year 2021 under root R maps to
			// R\2021\Masters\Customized, and that repository's constructor creates the folder if
			// it is missing.
			string directory = Path.Combine(_rootDirectory, year.ToString(), "Masters", "Customized");
			return new FileBasedCustomizedMasterRepository(directory);
		}
	}
}
