/*
 * Describes a text span by its start and length, with the typeface, size and brush used to draw
 * it.
 */
namespace Sollavo.Runtime.Controls.Primitives
{
    public class TextRun
    {
        public int Start { get; set; }
        public int Length { get; set; }
        public System.Windows.Media.Typeface Typeface { get; set; }
        public double Size { get; set; }
        public System.Windows.Media.Brush Brush { get; set; }

    }

}
