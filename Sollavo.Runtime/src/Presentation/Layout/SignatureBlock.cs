/*
 * Holds a named signature rectangle in layout dimensions plus its page number.
 */
using System.Windows;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class SignatureBlock
	{
		public SignatureBlock(SignatureBlock b, int page, Point margin)
		{
			// With a null source, Location is Invalid and Name is a placeholder. Otherwise, left
			// and top shift by the margin converted from WPF units, and the size is kept.
			Location = b == null ? RectDimension.Invalid : new RectDimension(b.Location.Left + Dimension.FromWpf(margin.X), b.Location.Top + Dimension.FromWpf(margin.Y),
				b.Location.Width, b.Location.Height);
			Name = b?.Name ?? "Unknown. Attempted to construct SignatureBlock from null SignatureBlock.";
			Page = page;
		}

		public SignatureBlock(RectInt location, string name) : this(RectDimension.Create(Dimension.FromWpf(location.Left), Dimension.FromWpf(location.Top), Dimension.FromWpf(location.Width), Dimension.FromWpf(location.Height)), name)
		{
		}

		/// <summary>
		/// Page defaults to -1 when not given.
		/// </summary>
		public SignatureBlock(RectDimension location, string name, int page = -1)
		{
			Location = location;
			Name = name;
			Page = page;
		}

		public RectDimension Location { get; }
		public string Name { get; }
		public int Page { get; set; }
	}
}
