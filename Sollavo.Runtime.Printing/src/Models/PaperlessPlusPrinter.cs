/*
 * Models the PaperlessPLUS virtual PDF printer and keeps the path to its executable, which is
 * given at construction.
 */
namespace Sollavo.Runtime.Printing.Models
{
	internal class PaperlessPlusPrinter : VirtualPdfPrinter
	{
		public const string PaperlessPlusPrinterName = "PaperlessPLUS";

		public string PaperlessPlusExecutable { get; set; }

		public PaperlessPlusPrinter(string ppExePath)
			: base("PaperlessPLUS")
		{
			PaperlessPlusExecutable = ppExePath;
		}
	}
}
