/*
 * Presents a cell whose calculated value decodes to a graphic result, offering the image, the
 * enabled state and the aspect flag to the view. Each display update re-decodes the result and
 * offsets or resizes the element from the cell's screen location. A zero width or height in the
 * result keeps the cell's size.
 */
namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Calculation;
    using Presentation.Layout;

    public class CellGraphicElement : CellElementBase, IImageElement
    {
        public CellGraphicElement(SheetViewModel sheet, ILayedOutCell layedOutCell)
            : base(sheet, layedOutCell)
        {
        }

        public bool IsEnabled
        {
            get
            {
                // Disabled when no graphic result was decoded.
                return _resultValue != null && _resultValue.IsEnabled;
            }
        }

        public virtual ImageSource Image
        {
            get
            {
                if ( _resultValue == null || _resultValue.Value == null )
                    return null;

                // A new BitmapImage is decoded from the stored bytes on every read, so repeated
                // reads of Image return separate image objects.
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream( _resultValue.Value.Data );
                image.EndInit();

                return image;
            }
            set
            {
                // Image and PreserveAspect are read-only here; setting either one throws
                // NotSupportedException.
                throw new System.NotSupportedException();
            }
        }

        public bool PreserveAspect
        {
            set
            {
                throw new System.NotSupportedException();
            }
            get
            {
                return _resultValue != null && _resultValue.PreserveAspect;
            }
        }

        protected override void CellUpdateForDisplay()
        {
            _resultValue = GraphicResultValue.FromVariant( BoundElement.CalculatedValue.Variant );
            if ( _resultValue == null )
            {
                OnPropertyChanged( "IsEnabled" );
                OnPropertyChanged( "Image" );
                return;
            }

            Left = LayedOutCell.ScreenLocation.Left + _resultValue.XOffset.WpfUnits;
            Top = LayedOutCell.ScreenLocation.Top + _resultValue.YOffset.WpfUnits;

            // For example, a result with Width 0 and Height 40 changes only the height.
            if ( _resultValue.Width.WpfUnits != 0 )
            {
                Width = _resultValue.Width.WpfUnits;
            }
            if ( _resultValue.Height.WpfUnits != 0 )
            {
                Height = _resultValue.Height.WpfUnits;
            }

            OnPropertyChanged( "IsEnabled" );
            OnPropertyChanged( "Image" );
        }

        /// <summary>
        /// Replaced on every display update; it is null when the calculated value did not decode.
        /// </summary>
        private GraphicResultValue _resultValue;
    }
}
