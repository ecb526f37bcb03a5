/*
 * Collects laid-out lines into one text block and keeps a running bounding rectangle that each
 * added line widens. AsChunks flattens the chunks of all lines in line order.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
	public class LayedOutTextBlock
	{
		private readonly IList<LayedOutTextLine> _lines;

		public IEnumerable<LayedOutTextLine> Lines
		{
			get { return _lines; }
		}

		public RectDimension BoundingRect { get; private set; }
		public RectDimension ClippingRect { get; set; }

		public LayedOutTextBlock()
		{
			_lines = new List<LayedOutTextLine>();
			BoundingRect = RectDimension.Invalid;
		}

		public void Add(LayedOutTextLine line)
		{
			_lines.Add(line);
			BoundingRect = BoundingRect.Union(line.BoundingRect);
		}

		public IEnumerable<LayedOutTextChunk> AsChunks()
		{
			// Lazy: chunks are read only when the result is enumerated, so lines added before that
			// still appear.
			return Lines.SelectMany(l => l.Chunks);
		}
	}
}
