/*
 * Describes one border line of a sheet cell as a positioned rectangle with a style, colour and
 * orientation. Its thickness and dash pattern are each worked out on first read and then kept.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using Presentation;
    using Presentation.Layout;

    public class BorderElement : RectangleElement
    {
        public BorderElement( SheetViewModel sheet ) : base( sheet )
        {
        }

        public double BorderThickness
        {
            get
            {
                // double.MinValue marks the thickness as not yet computed. Once it is set, later
                // changes to IsHorizontal, Height or Width no longer change it.
                if ( _borderThickness == double.MinValue )
                {
                    _borderThickness = IsHorizontal ? Height : Width;
                }

                return _borderThickness;
            }
        }

        public CellBorderStyle Style { get; set; }

        public Color Color { get; set; }

        public bool IsHorizontal { get; set; }

        public ICellBorderPattern BorderPattern
        {
            get
            {
                // The pattern is built from Style on first read and cached, so Style must be set
                // before the first read.
                if ( _dashPattern == null )
                {
                    var generator = new CellBorderPatternGenerator();
                    _dashPattern = generator.CreatePattern( Style );
                }

                return _dashPattern;
            }
        }

        private double _borderThickness = double.MinValue;

        private ICellBorderPattern _dashPattern;       
    }
}
