/*
 * Describes one piece of laid-out text: its string, bounds, format, positions and follow flags.
 */
using System;
using System.Windows;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout.Text
{
	public class LayedOutTextChunk
	{
		public string Text { get; set; }
		public RectDimension BoundingRect { get; set; }

		/// <summary>
		/// Recomputed on each read from PrintLocation, using away-from-zero midpoint rounding.
		/// </summary>
		public PointInt ScreenLocation
		{
			get { return PrintLocation.ToPointInt(MidpointRounding.AwayFromZero); }
		}

		public Point PrintLocation { get; set; }
		public PointDimension DrawPos { get; set; }
		public TextFormat Format { get; set; }
		public bool FollowsLastChunk { get; set; }
		public bool FollowsManualReposition { get; set; }
	}
}
