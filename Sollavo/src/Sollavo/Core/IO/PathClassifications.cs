namespace Sollavo.Core.IO
{
	/// <summary>
	/// The kinds of folder that a path provider maps relative paths into.
	/// </summary>
	public enum PathClassifications
	{
		/// <summary>
		/// The root data folder of the program.
		/// </summary>
		Root,

		/// <summary>
		/// The folder the program runs from.
		/// </summary>
		Application,

		/// <summary>
		/// Configuration shared by all users of the machine.
		/// </summary>
		CommonConfigurationData,

		/// <summary>
		/// The folder that holds the user profiles.
		/// </summary>
		UserProfiles,

		/// <summary>
		/// The folder where the current user's documents are stored.
		/// </summary>
		UserStorage,
	}
}
