/*
 * Extends the laid-out rectangle with a watermark's text, display and print visibility, rotation,
 * opacity, format, range and binding settings; it only stores values its callers set.
 */
using Sollavo.Runtime.UniformIds;
using System.Windows;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout {
	public class LayedOutTextWatermark : LayedOutRectangle {
		public string Text { get; set; }
		public bool ShowOnDisplay { get; set; }
		public bool ShowOnPrint { get; set; }
		public double Orientation { get; set; }
		public bool AutoGrow { get; set; }
		public string SheetName { get; set; }
		public IUniformId BoundItem { get; set; }
		public MatrixRange DisplayRange { get; set; }
		public TextFormat Format { get; set; }
		public double Opacity { get; set; }
		public int VerticalDpi { get; set; }
		public Rect Window { get; set; }
	}
}
