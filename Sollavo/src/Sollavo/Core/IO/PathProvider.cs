using System;
using System.IO;
using Sollavo.Core.Framework;
using Sollavo.Core.Properties;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// Maps path classifications to folders:
	/// Root is the folder the program runs from; Application is the program's data shared by all
	/// users (CommonApplicationData\ApplicationName); CommonConfigurationData is its Configuration
	/// subfolder; UserProfiles is its Profiles subfolder; UserStorage is the user's documents
	/// folder for the program (MyDocuments\ApplicationName). ApplicationName is the setting of
	/// that name. The folders are not created here.
	/// </summary>
	public class PathProvider
	{
		private readonly IEnvironmentInformationProvider _environment;

		public PathProvider(IEnvironmentInformationProvider environment)
		{
			_environment = environment ?? throw new ArgumentNullException(nameof(environment));
		}

		protected virtual string ApplicationName => Settings.Default.ApplicationName;

		private string CommonData =>
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationName);

		public virtual DirectoryInfo GetRoot(PathClassifications classification)
		{
			switch (classification)
			{
				case PathClassifications.Root:
					var programFolder = _environment.EnvironmentDirectory;
					return new DirectoryInfo(string.IsNullOrEmpty(programFolder) ? AppContext.BaseDirectory : programFolder);
				case PathClassifications.Application:
					return new DirectoryInfo(CommonData);
				case PathClassifications.CommonConfigurationData:
					return new DirectoryInfo(Path.Combine(CommonData, "Configuration"));
				case PathClassifications.UserProfiles:
					return new DirectoryInfo(Path.Combine(CommonData, "Profiles"));
				case PathClassifications.UserStorage:
					return new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ApplicationName));
				default:
					throw new ArgumentOutOfRangeException(nameof(classification), classification, null);
			}
		}

		/// <summary>
		/// The folder of the descriptor's classification with its relative path below it.
		/// </summary>
		public virtual DirectoryInfo GetPath(PathDescriptor descriptor)
		{
			if (descriptor == null)
				throw new ArgumentNullException(nameof(descriptor));

			var root = GetRoot(descriptor.Classification);
			return string.IsNullOrEmpty(descriptor.RelativePath)
				? root
				: new DirectoryInfo(Path.Combine(root.FullName, descriptor.RelativePath));
		}
	}
}
