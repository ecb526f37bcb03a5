/*
 * Holds one laid-out line as an ordered list of chunks. Its bounding rectangle starts as
 * RectDimension.Invalid and is unioned with each chunk's rectangle as the chunk is added.
 */
using System.Collections.Generic;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
	public class LayedOutTextLine
	{
		private readonly IList<LayedOutTextChunk> _chunks;
		public IEnumerable<LayedOutTextChunk> Chunks { get { return _chunks; } }
		public RectDimension BoundingRect { get; private set; }
		public bool FollowsLastLine { get; set; }

		public LayedOutTextLine()
		{
			_chunks = new List<LayedOutTextChunk>();
			BoundingRect = RectDimension.Invalid;
		}

		public void Add(LayedOutTextChunk chunk)
		{
			_chunks.Add(chunk);
			BoundingRect = BoundingRect.Union(chunk.BoundingRect);
		}
	}
}
