using Sollavo.Core;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Export
{
	/// <summary>
	/// Runtime interface to the header info.
	/// </summary>
	public interface IExportHeader
	{
		/// <summary>
		/// Calc7 / Calc8 / etc for the instance that was exported. For legacy assurance.
		/// </summary>
		string Configuration { get; }

		/// <summary>
		/// The print name of the export. Inner Filename.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The full original name of the export file including brand metadata.
		/// </summary>
		string FullName { get; }

		/// <summary>
		/// The Form Id of the export.
		/// </summary>
		Sollavo.Core.Values.Variant Id { get; }

		/// <summary>
		/// The instance brand name of the user exporting the file.
		/// </summary>
		string Brand { get; }

		/// <summary>
		/// The tax year of the export.
		/// </summary>
		string TaxYear { get; }

		/// <summary>
		/// True if the export package itself is invalid in some way.
		/// </summary>
		bool IsInvalidExport { get; }

		/// <summary>
		/// Indicates the exchange data acceptability status as sent in the export info.
		/// </summary>
		bool IsAcceptable { get; }

		/// <summary>
		/// True if the exported file's brand matches the current users.
		/// </summary>
		bool ValidBrand { get; }

		/// <summary>
		/// True if the import file's tax year matches the user's tax year context
		/// </summary>
		bool ValidTaxYear { get; }

		/// <summary>
		/// Contains a list of human readable import file errors.
		/// </summary>
		string Errors { get; }

		/// <summary>
		/// True if the import file contains any errors.
		/// </summary>
		bool HasErrors { get; }
	}

	/// <summary>
	/// Describes the state of the import, provides access to the header and provides a writable interface to capture
	/// the user's desired import.
	/// </summary>
	public interface IImportData
	{
		/// <summary>
		/// The import issue that applies to this import attempt.
		/// </summary>
		ImportIssue Status { get; }

		/// <summary>
		/// Access to the loaded header if the instance is configured such that initialization loads the header.
		/// </summary>
		IExportHeader Header { get; set; }
	}

	/// <summary>
	/// Import issues found reading the sfsx export file
	/// </summary>
	public enum ImportIssue
	{
		/// <summary>
		/// Import file is not a valid sfxs export.
		/// </summary>
		InvalidIsNotExport,
		/// <summary>
		/// Import file is not same brand as runtime instance
		/// </summary>
		IvnalidIsWrongBrand,
		/// <summary>
		/// Import file is for wrong tax year
		/// </summary>
		InvalidIsWrongYear,
		/// <summary>
		/// Is a pre-7.0 export file
		/// </summary>
		InvalidIsLegacyExport,
		/// <summary>
		/// Should be imported
		/// </summary>
		Import,
		/// <summary>
		/// Import as a copy
		/// </summary>
		ImportAsCopy,

		/// <summary>
		/// Has errors, warnings, etc.
		/// </summary>
		HasErrors
	}

}
