/*
 * SheetViewModelElementBase ties each element to the sheet it belongs to, and
 * SheetViewModelElement adds a position, z-order and alignment for display. Their setters compare
 * with the stored value first and raise change notification only when it differs, so repeated
 * assignments cause no extra UI updates. Used raises no notification and is set by
 * UpdateForDisplay.
 */
using System.Diagnostics.Contracts;
using System.Windows;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public class SheetViewModelElement : SheetViewModelElementBase, ISheetViewModelElement
    {
        public SheetViewModelElement(SheetViewModel sheet)
            : base(sheet)
        {
        }
        private double _left;
        private double _top;
        private int _zOrder;
        private bool _ocrAligned;
        private VerticalAlignment _vAlign;

        public bool Used { get; set; }

        /// <summary>
        /// add top position for value container element
        /// </summary>
        public double Top { get { return _top; } set { if (_top == value) return; _top = value; OnPropertyChanged("Top"); } }
        /// <summary>
        /// add left position for value container element
        /// </summary>
        public double Left { get { return _left; } set { if (_left == value) return; _left = value; OnPropertyChanged("Left"); } }

        public int ZOrder
        {
            get { return _zOrder; }
            set
            {
                if (_zOrder == value)
                    return;
                _zOrder = value;
                OnPropertyChanged("ZOrder");
            }
        }

        /// <summary>
        /// Subclasses can override this to refresh display state; the base only marks the element
        /// as used.
        /// </summary>
        protected virtual void UpdateForDisplay()
        {
            Used = true;
        }

        public bool OcrAligned { get { return _ocrAligned; } set { if (_ocrAligned == value) return; _ocrAligned = value; OnPropertyChanged("OcrAligned"); } }
        public VerticalAlignment VAlign { get { return _vAlign; } set { if (_vAlign == value) return; _vAlign = value; OnPropertyChanged("VAlign"); } }
    }

    public class SheetViewModelElementBase : DependencyObjectViewModelBase
    {
        public SheetViewModelElementBase(SheetViewModel sheet)
        {
            // Contract.Requires is only checked when the build defines CONTRACTS_FULL; otherwise a
            // null sheet is stored as is.
            Contract.Requires(sheet != null);
            Sheet = sheet;
        }

        public SheetViewModel Sheet { get; protected set; }
    }
}
