using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Graphic presentation of an image.  Holds common properties such as the Id property. 
    /// </summary>
    internal class ImagePresentation : IImageGraphic
    {
        /// <summary>
        /// New images start at the origin, 10 by 10 WPF units, with no image data.
        /// </summary>
        public ImagePresentation(int id)
        {
            TopLeft = DefaultTopLeft;
            Width = DefaultWidth;
            Height = DefaultHeight;
            Source = null;
            Id = id;
        }
        public virtual GraphicType GraphicType { get { return GraphicType.Image; } }
        /// <summary>
        /// The graphic id is wrapped in the special graphic tag, which keeps it apart from cell
        /// positions within a sheet view.
        /// </summary>
        public ViewPosId SheetUniqueId { get { return ViewPosId.CreateSpecial((int) SpecialPageUniqueTag.GraphicPresentation, Id, 0); } }
        public int Id { get; private set; }     // xml comment missing 'Id'

        public RectDimension AdjustedPosition { get; set; }
        public int StartRow { get; set; }  // xml comment missing 'StartRow'
        public int EndRow { get; set; } // xml comment missing 'EndRow'
        public int StartCol { get; set; } // xml comment missing 'StartCol'
        public int EndCol { get; set; } // xml comment missing 'EndCol'
        public PointDimension TopLeft { get; set; } // xml comment missing 'TopLeft'
        public Dimension Width { get; set; } // xml comment missing 'Width'
        public Dimension Height { get; set; } // xml comment missing 'Height'
        public virtual byte[] Source { get; set; }

        private static readonly Dimension DefaultWidth = Dimension.FromWpf(10);
        private static readonly Dimension DefaultHeight = Dimension.FromWpf(10);
        private static readonly PointDimension DefaultTopLeft = new PointDimension(Dimension.FromWpf(0), Dimension.FromWpf(0));
    }

    /// <summary>
    ///  Defines a graphic that is of the Barcode type.
    /// </summary>
    internal class BarcodeGraphicPresentation : ImagePresentation, IBarcodeGraphic, IBarcodeInfo
    {
        /// <summary>
        /// Barcode graphic whose image bytes are not taken from outside; its layout comes from the
        /// properties below.
        /// </summary>
        public BarcodeGraphicPresentation(int id) : base(id)
        {}

        /// <summary>
        /// Returns the base image source.  Setting it, has no effect
        /// </summary>
        public override byte[] Source
        {
            get
            {
                return base.Source;
            }
            // Writes are ignored on purpose so the base constructor's null assignment and any
            // later assignment leave Source unchanged.
            set
            {
            }
        }

        public int WidePerChar { get; set; } // xml comment missing 'WidePerChar'
        public int NarrowPerChar { get; set; } // xml comment missing 'NarrowPerChar'
        public Dimension WideBarWidth { get; set; } // xml comment missing 'WideBarWidth'
        public Dimension NarrowBarWidth { get; set; } // xml comment missing 'NarrowBarWidth'

        public Dimension WideSpaceWidth { get; set; } // xml comment missing 'WideSpaceWidth'
        public Dimension NarrowSpaceWidth { get; set; } // xml comment missing 'NarrowSpaceWidth'

        public Dimension TopMargin { get; set; } // xml comment missing 'TopMargin'
        public Dimension BottomMargin { get; set; } // xml comment missing 'BottomMargin'
        public Dimension PaddingLeft { get; set; } // xml comment missing 'PaddingLeft'
        public Dimension PaddingRight { get; set; } // xml comment missing 'PaddingRight'
        public Dimension PaddingTop { get; set; } // xml comment missing 'PaddingTop'
        public Dimension PaddingBottom { get; set; } // xml comment missing 'PaddingBottom'

        public int ModFlags { get; set; } // xml comment missing 'ModFlags'
        public Dimension TextVSpace { get; set; } // xml comment missing 'TextVSpace'
        public bool ShowText { get; set; } // xml comment missing 'ShowText'
        public string FontName { get; set; }  // xml comment missing 'FontName'

        public bool FontBold { get; set; }  // xml comment missing 'FontBold'
        public Dimension FontSize { get; set; } // xml comment missing 'FontSize'

        public int TextAlignment { get; set; } // xml comment missing 'TextAlignment'
        public int Orientation { get; set; } // xml comment missing 'Orientation'
        public bool ShowStartStopChar { get; set; } // xml comment missing 'ShowStartStopChar'
        public int Format { get; set; } // xml comment missing 'Format'
        public string Formula { get; set; }  // xml comment missing 'Formula'
        public int Aspect { get; set; } // xml comment missing 'Aspect'
        public int ColCount { get; set; } // xml comment missing 'ColCount'
        public int Correction { get; set; } // xml comment missing 'Correction'

        public Dimension BarHeight { get; set; } // xml comment missing 'BarHeight'
        public Dimension TotalHeight { get; set; } // xml comment missing 'TotalHeight'
        public Dimension TotalWidth { get; set; } // xml comment missing 'TotalWidth'

        public Dimension CharacterDensity { get; set; } // xml comment missing 'CharacterDensity'
        public Dimension NumBars { get; set; } // xml comment missing 'NumBars'
    }
}
