/*
 * Serializable description of a page size: optional width and height plus media-size and
 * paper-size names.
 */
using System;

namespace Sollavo.Runtime.Printing.Models
{
	[Serializable]
	public class PageSizeFeatures
	{
		public double? Width { get; set; }

		public double? Height { get; set; }

		public string PageMediaSizeName { get; set; }

		public string PaperSizeName { get; set; }
	}
}
