/*
 * Extension methods that move rectangles and points between three coordinate forms:
 * Dimension-based model values (RectDimension, PointDimension), integer pixels (RectInt,
 * PointInt), and WPF Rect and Point. They also map between a model viewport and a device viewport
 * through IViewportMapping. The two rect kinds use different edge rules: RectInt Right and Bottom
 * are the last occupied pixel (Left + Width - 1), while RectDimension Right and Bottom lie just
 * past the rect (Left + Width). Viewport conversions subtract one viewport's upper-left corner,
 * scale through a PixelScale built from the device size over the model size, then add the other
 * viewport's upper-left corner. Every method builds a new value and leaves its inputs untouched.
 */
using System;
using System.Windows;


namespace Sollavo.Core.Layout
{
    public static class LayoutExtensions
    {
        #region key classes

        /// <summary>
        /// Both edges are inclusive because Right() and Bottom() name the last occupied pixel: with
        /// Left 0 and Width 2, X values 0 and 1 are inside and 2 is not. A zero Width makes Right()
        /// equal Left - 1, so no point is contained.
        /// </summary>
        public static bool Contains(this RectInt rect, PointInt pt)
        {
            return pt.X >= rect.Left &&
                   pt.X <= rect.Right() &&
                   pt.Y >= rect.Top &&
                   pt.Y <= rect.Bottom();
        }

        /// <summary>
        /// Convert the rect from a dimensioned rect value to a value in pixels, interpreting dimensions at the specified dpi
        /// </summary>
        public static Rect ToRect(this RectDimension dimensionedRect, int dpi)
        {
            // Each field is converted on its own at the given dpi. The converted Width and Height
            // must not be negative, since WPF's Rect throws when either is set below zero.
            return new Rect
                   {
                       X = dimensionedRect.Left.AtSpecifiedDpi(dpi),
                       Y = dimensionedRect.Top.AtSpecifiedDpi(dpi),
                       Width = dimensionedRect.Width.AtSpecifiedDpi(dpi),
                       Height = dimensionedRect.Height.AtSpecifiedDpi(dpi)
                   };
        }

        /// <summary>
        /// Creates a dimensioned rect by interpreting the provided rect value at the specified dpi
        /// </summary>
        public static RectDimension ToDimensionedRect(this Rect rect, int dpi)
        {
            // Reads each of the four Rect values as a length measured at dpi; Rect.Left is the
            // same value as Rect.X.
            return new RectDimension
                   {
                       Top = Dimension.FromSpecifiedDpi(rect.Top, dpi),
                       Left = Dimension.FromSpecifiedDpi(rect.Left, dpi),
                       Width = Dimension.FromSpecifiedDpi(rect.Width, dpi),
                       Height = Dimension.FromSpecifiedDpi(rect.Height, dpi)
                   };
        }

        /// <summary>
        /// Creates a dimensioned rect by interpreting the provided rect value at the specified dpi
        /// </summary>
        public static RectDimension ToDimensionedRect(this RectInt rect, int dpi)
        {
            return new RectDimension
            {
                Top = Dimension.FromSpecifiedDpi(rect.Top, dpi),
                Left = Dimension.FromSpecifiedDpi(rect.Left, dpi),
                Width = Dimension.FromSpecifiedDpi(rect.Width, dpi),
                Height = Dimension.FromSpecifiedDpi(rect.Height, dpi)
            };
        }

        public static Rect ToRect(this RectInt rect)
        {
            // WPF's Rect constructor throws on a negative width or height, so such a rect becomes
            // a zero-size Rect at the same upper-left corner instead.
            if (rect.Width < 0 || rect.Height < 0)
                return new Rect(rect.Left, rect.Top, 0, 0);

            return new Rect(rect.Left,
                            rect.Top,
                            rect.Width,
                            rect.Height);
        }

        public static Rect ToRect(this RectFloat rect)
        {
            // Same collapse to zero size as the RectInt overload, for the same reason.
            if (rect.Width < 0 || rect.Height < 0)
                return new Rect(rect.Left, rect.Top, 0, 0);

            return new Rect(rect.Left,
                            rect.Top,
                            rect.Width,
                            rect.Height);
        }

        public static PointInt UpperLeft(this RectInt rect)
        {
            return new PointInt { X = rect.Left, Y = rect.Top };
        }

        public static PointDimension UpperLeft(this RectDimension rect)
        {
            return new PointDimension { X = rect.Left, Y = rect.Top };
        }

        public static Point ToPoint(this PointDimension point, int dpi)
        {
            return new Point(point.X.AtSpecifiedDpi(dpi), point.Y.AtSpecifiedDpi(dpi));
        }

        /// <summary>
        /// Treats X and Y as lengths from zero, rounding each axis with its own scale; callers such
        /// as ToDevice first make the point relative to the model viewport.
        /// </summary>
        public static PointInt ConvertToPixels(this PointDimension point, PixelScale horizontalScale, PixelScale verticalScale)
        {
            return new PointInt { X = horizontalScale.DimensionToPixels(point.X), Y = verticalScale.DimensionToPixels(point.Y) };
        }

        /// <summary>
        /// Unlike ConvertToPixels, no rounding is applied, so fractional pixel positions survive.
        /// </summary>
        public static Point ConvertToDoublePixels(this PointDimension point, PixelScale horizontalScale, PixelScale verticalScale)
        {
            return new Point(horizontalScale.DimensionToDoublePixels(point.X), verticalScale.DimensionToDoublePixels(point.Y));
        }

        public static PointDimension ConvertToDimension(this PointInt point, PixelScale horizontalScale, PixelScale verticalScale)
        {
            return new PointDimension { X = horizontalScale.PixelsToDimension(point.X), Y = verticalScale.PixelsToDimension(point.Y) };
        }

        /// <summary>
        /// All four fields are rounded separately, so the pixel right edge can differ by one from
        /// rounding the model's right edge. If the scale turns Left and Width into 1.5 pixels each,
        /// both round to 2 and the rect covers pixels 2 and 3, although the model right edge at 3.0
        /// would end after pixel 2.
        /// </summary>
        public static RectInt ConvertToPixels(this RectDimension rect, PixelScale horizontalScale, PixelScale verticalScale)
        {
            return new RectInt
                   {
                       Top = verticalScale.DimensionToPixels(rect.Top),
                       Left = horizontalScale.DimensionToPixels(rect.Left),
                       Width = horizontalScale.DimensionToPixels(rect.Width),
                       Height = verticalScale.DimensionToPixels(rect.Height)
                   };
        }

        /// <summary>
        /// Reverse direction of ConvertToPixels: each field goes through PixelsToDimension
        /// separately, with the scale for its axis.
        /// </summary>
        public static RectDimension ConvertToDimension(this RectInt rect, PixelScale horizontalScale, PixelScale verticalScale)
        {
            return new RectDimension
                   {
                       Top = verticalScale.PixelsToDimension(rect.Top),
                       Left = horizontalScale.PixelsToDimension(rect.Left),
                       Width = horizontalScale.PixelsToDimension(rect.Width),
                       Height = verticalScale.PixelsToDimension(rect.Height)
                   };
        }

        /// <summary>
        /// Exclusive edge: Left + Width is the edge just past the rect, unlike the RectInt
        /// overload, which subtracts 1.
        /// </summary>
        public static Dimension Right(this RectDimension rect)
        {
            return rect.Left + rect.Width;
        }

        public static Dimension Bottom(this RectDimension rect)
        {
            return rect.Top + rect.Height;
        }

        public static Dimension HorizontalCenter(this RectDimension rect)
        {
            return rect.Left + rect.Width / 2;
        }

        public static Dimension VerticalCenter(this RectDimension rect)
        {
            return rect.Top + rect.Height / 2;
        }

        public static PointDimension Center(this RectDimension rect)
        {
            return new PointDimension
                   {
                       X = rect.Left + rect.Width / 2,
                       Y = rect.Top + rect.Height / 2
                   };
        }

        /// <summary>
        /// Integer division truncates: Left 0 and Width 5 give 2, the middle pixel; Width 4 also
        /// gives 2, the right one of the two middle pixels.
        /// </summary>
        public static PointInt Center(this RectInt rect)
        {
            return new PointInt
                   {
                       X = rect.Left + rect.Width / 2,
                       Y = rect.Top + rect.Height / 2
                   };
        }

        public static int HorizontalCenter(this RectInt rect)
        {
            return rect.Left + rect.Width / 2;
        }

        public static int VerticalCenter(this RectInt rect)
        {
            return rect.Top + rect.Height / 2;
        }

        /// <summary>
        /// The pixel location of the rightmost occupied pixel (<see cref="Right"/> + 1
        /// unoccupied pixel is outside of <see cref="rect"/>).
        /// If <see cref="rect"/> is 2 pixels wide, its leftmost pixel is at location 0,
        /// its two occupied pixels are at locations 0 and 1, and its remaining pixel
        /// is at location 2. <see cref="Left"/> is 0 and <see cref="Right"/> is 1.
        /// </summary>
        public static int Right(this RectInt rect)
        {
            // A Width of 0 gives Left - 1, one pixel left of Left, so the rect holds no pixels.
            return rect.Left + rect.Width - 1;
        }

        /// <summary>
        /// The pixel location of the bottommost occupied pixel (bottom pixel + 1
        /// is unoccupied and outside of <see cref="rect"/>).
        /// If <see cref="rect"/> is 2 pixels tall, its topmost pixel is at location 0,
        /// its two occupied pixels are at locations 0 and 1, and its remaining pixel
        /// is at location 2. Top is 0 and bottom is 1.
        /// </summary>
        public static int Bottom(this RectInt rect)
        {
            return rect.Top + rect.Height - 1;
        }

        /// <summary>
        /// Follows the inclusive RectInt rule even on floats: Left 0 and Width 2.5 give 1.5.
        /// </summary>
        public static float Right(this RectFloat rect)
        {
            return rect.Left + rect.Width - 1;
        }

        public static float Bottom(this RectFloat rect)
        {
            return rect.Top + rect.Height - 1;
        }

        /// <summary>
        /// X is the same inclusive value that Right() returns, whereas the RectDimension UpperRight
        /// uses Left + Width.
        /// </summary>
        public static PointInt UpperRight(this RectInt rect)
        {
            return new PointInt { X = rect.Left + rect.Width - 1, Y = rect.Top };
        }

        /// <summary>
        /// Point is the upper left unoccupied pixel of the rect that would be adjacent to <see cref="rect"/>
        /// on the right-hand side.
        /// </summary>
        public static PointInt UpperLeftOfAdjacentRight(this RectInt rect)
        {
            return new PointInt { X = rect.Left + rect.Width, Y = rect.Top };
        }

        /// <summary>
        /// Point is the upper left unoccupied pixel of the rect that would be adjacent to <see cref="rect"/>'s
        /// bottom edge.
        /// </summary>
        public static PointInt UpperLeftOfAdjacentBelow(this RectInt rect)
        {
            return new PointInt { X = rect.Left, Y = rect.Top + rect.Height };
        }

        /// <summary>
        /// rect is the upper left unoccupied pixel of the rect that would be adjacnet to <see cref="rect"/>'s
        /// lower right corner.
        /// </summary>
        public static PointInt UpperLeftOfAdjacentBelowRight(this RectInt rect)
        {
            return new PointInt { X = rect.Left + rect.Width, Y = rect.Top + rect.Height };
        }

        /// <summary>
        /// Exclusive like RectDimension.Right(): Left + Width, not Left + Width - 1 as in the
        /// RectInt overload. LowerLeft and LowerRight for RectDimension follow the same rule.
        /// </summary>
        public static PointDimension UpperRight(this RectDimension rect)
        {
            return new PointDimension { X = rect.Left + rect.Width, Y = rect.Top };
        }

        public static PointInt LowerLeft(this RectInt rect)
        {
            return new PointInt { X = rect.Left, Y = rect.Top + rect.Height - 1 };
        }

        public static PointDimension LowerLeft(this RectDimension rect)
        {
            return new PointDimension { X = rect.Left, Y = rect.Top + rect.Height };
        }

        /// <summary>
        /// Both coordinates are inclusive, so for Left 0, Top 0, Width 3 and Height 2 the point is
        /// (2, 1).
        /// </summary>
        public static PointInt LowerRight(this RectInt rect)
        {
            return new PointInt { X = rect.Left + rect.Width - 1, Y = rect.Top + rect.Height - 1 };
        }

        public static PointDimension LowerRight(this RectDimension rect)
        {
            return new PointDimension { X = rect.Left + rect.Width, Y = rect.Top + rect.Height };
        }

        public static PointInt Add(this PointInt a, PointInt b)
        {
            return new PointInt
                   {
                       X = a.X + b.X,
                       Y = a.Y + b.Y
                   };
        }

        public static PointInt Subtract(this PointInt a, PointInt b)
        {
            return new PointInt
                   {
                       X = a.X - b.X,
                       Y = a.Y - b.Y
                   };
        }

        public static PointDimension Add(this PointDimension a, PointDimension b)
        {
            return new PointDimension
                   {
                       X = a.X + b.X,
                       Y = a.Y + b.Y
                   };
        }

        public static PointDimension Subtract(this PointDimension a, PointDimension b)
        {
            return new PointDimension
                   {
                       X = a.X - b.X,
                       Y = a.Y - b.Y
                   };
        }

        /// <summary>
        /// Add and Subtract translate the rect by the point while keeping its size; ToDevice and
        /// ToRelativePixels use them to shift between viewport origins.
        /// </summary>
        public static RectInt Add(this RectInt a, PointInt b)
        {
            return new RectInt
                   {
                       Left = a.Left + b.X,
                       Top = a.Top + b.Y,
                       Width = a.Width,
                       Height = a.Height
                   };
        }

        public static RectInt Subtract(this RectInt a, PointInt b)
        {
            return new RectInt
                   {
                       Left = a.Left - b.X,
                       Top = a.Top - b.Y,
                       Width = a.Width,
                       Height = a.Height
                   };
        }

        public static RectDimension Add(this RectDimension a, PointDimension b)
        {
            return new RectDimension
                   {
                       Left = a.Left + b.X,
                       Top = a.Top + b.Y,
                       Width = a.Width,
                       Height = a.Height
                   };
        }

        public static RectDimension Subtract(this RectDimension a, PointDimension b)
        {
            return new RectDimension
                   {
                       Left = a.Left - b.X,
                       Top = a.Top - b.Y,
                       Width = a.Width,
                       Height = a.Height
                   };
        }

        /// <summary>
        /// Creates a copy of <see cref="rect"/> with a new left edge. The width is adjusted
        /// so that the right edge is unchanged.
        /// </summary>
        public static RectDimension WithLeft(this RectDimension rect, Dimension newLeftEdge)
        {
            // Right() here is exclusive, so no +1 is needed: Left 2 and Width 5 give a right edge
            // of 7, and a new left of 4 gives Width 3. A new left past the right edge yields a
            // negative Width, which NotValid reports.
            return new RectDimension
                   {
                       Left = newLeftEdge,
                       Top = rect.Top,
                       Width = rect.Right() - newLeftEdge,
                       Height = rect.Height
                   };
        }

        public static RectInt WithLeft(this RectInt rect, int newLeftEdge)
        {
            // Right() is inclusive, hence the +1: Left 2 and Width 5 give right pixel 6, and a new
            // left of 4 gives Width 6 - 4 + 1 = 3, still ending at 6. A new left of Right() + 1
            // gives Width 0.
            return new RectInt
                   {
                       Left = newLeftEdge,
                       Top = rect.Top,
                       Width = rect.Right() - newLeftEdge + 1,
                       Height = rect.Height
                   };
        }

        public static RectInt WithTop(this RectInt rect, int newTopEdge)
        {
            // Same inclusive rule on the vertical axis; the bottom pixel stays where it was.
            return new RectInt
                   {
                       Left = rect.Left,
                       Top = newTopEdge,
                       Width = rect.Width,
                       Height = rect.Bottom() - newTopEdge + 1
                   };
        }

        public static RectInt WithBottom(this RectInt rect, int newBottomEdge)
        {
            // newBottomEdge is the last occupied row, so a bottom equal to Top gives Height 1.
            return new RectInt
                   {
                       Left = rect.Left,
                       Top = rect.Top,
                       Width = rect.Width,
                       Height = newBottomEdge - rect.Top + 1
                   };
        }

        public static RectDimension WithRight(this RectDimension rect, Dimension newRightEdge)
        {
            // Exclusive edge, so Width is simply newRightEdge - Left.
            return new RectDimension
                   {
                       Left = rect.Left,
                       Top = rect.Top,
                       Width = newRightEdge - rect.Left,
                       Height = rect.Height
                   };
        }

        public static RectInt WithRight(this RectInt rect, int newRightEdge)
        {
            // newRightEdge is the last occupied pixel: a right edge equal to Left gives Width 1,
            // and one less than Left gives 0.
            return new RectInt
            {
                Left = rect.Left,
                Top = rect.Top,
                Width = newRightEdge - rect.Left + 1,
                Height = rect.Height
            };
        }

        public static bool NotValid(this RectDimension rect)
        {
            // Only negative sizes are invalid. A zero Width or Height still counts as valid, so
            // zero-size rects take part in Contains, IntersectsWith and Union.
            return rect.Width.FullPrecision < 0 || rect.Height.FullPrecision < 0;
        }

        public static bool Contains(this RectDimension a, RectDimension b)
        {
            // An invalid rect on either side always yields false. Edges compare inclusively, so
            // equal rects contain each other.
            if (a.NotValid())
                return false;
            if (b.NotValid())
                return false;
            return a.Left <= b.Left && a.Top <= b.Top && a.Right() >= b.Right() && a.Bottom() >= b.Bottom();
        }

        public static bool ExtendsAbove(this RectDimension a, RectDimension b)
        {
            if (a.NotValid())
                return false;
            if (b.NotValid())
                return false;

            // Strict comparison: equal top edges give false, as equal edges do in the other
            // Extends methods.
            return a.Top < b.Top;
        }

        public static bool ExtendsBelow(this RectDimension a, RectDimension b)
        {
            if (a.NotValid())
                return false;
            if (b.NotValid())
                return false;

            return a.Bottom() > b.Bottom();
        }

        public static bool ExtendsToRight(this RectDimension a, RectDimension b)
        {
            if (a.NotValid())
                return false;
            if (b.NotValid())
                return false;

            return a.Right() > b.Right();
        }

        public static bool ExtendsToLeft(this RectDimension a, RectDimension b)
        {
            if (a.NotValid())
                return false;
            if (b.NotValid())
                return false;

            return a.Left < b.Left;
        }

        public static bool IntersectsWith(this RectDimension a, RectDimension b)
        {
            if (a.NotValid())
                return false;
            if (b.NotValid())
                return false;

            // Right() and Bottom() are exclusive and the tests use <= and >=, so rects that only
            // share an edge count as intersecting: a with Left 0 and Width 5, and b with Left 5,
            // pass on that axis.
            return a.Left <= b.Right() && a.Right() >= b.Left && a.Top <= b.Bottom() && a.Bottom() >= b.Top;
        }

        public static RectDimension Union(this RectDimension a, RectDimension b)
        {
            // If both are invalid, a is tested first, so b is returned.
            if (a.NotValid())
                return b;
            if (b.NotValid())
                return a;

            // The result is the bounding box: the smallest left and top, and the largest exclusive
            // right and bottom, turned back into Width and Height from the new corner.
            var newLeft = Dimension.Min(a.Left, b.Left);
            var newTop = Dimension.Min(a.Top, b.Top);

            return new RectDimension { Left = newLeft, 
                                       Top = newTop, 
                                       Width = Dimension.Max(a.Right(), b.Right()) - newLeft, 
                                       Height = Dimension.Max(a.Bottom(), b.Bottom()) - newTop };
        }

        public static RectDimension ClipRight(this RectDimension a, Dimension rightEdge)
        {
            // Width is capped at rightEdge - Left and floored at zero, so clipping never widens
            // the rect or gives it a negative width. Left 10 and Width 20 with right edge 25 give
            // 15; right edge 5 gives 0.
            return new RectDimension
                   {
                       Left = a.Left,
                       Top = a.Top,
                       Width = Dimension.Max(Dimension.Min(a.Width, rightEdge - a.Left), Dimension.Zero),
                       Height = a.Height
                   };
        }

        public static RectDimension ClipBottom(this RectDimension a, Dimension bottomEdge)
        {
            // Same cap-and-floor rule as ClipRight, applied to Height against bottomEdge.
            return new RectDimension
                   {
                       Left = a.Left,
                       Top = a.Top,
                       Width = a.Width,
                       Height = Dimension.Max(Dimension.Min(a.Height, bottomEdge - a.Top), Dimension.Zero)
                   };
        }

        public static RectInt ToRelativePixels(this IViewportMapping view, RectInt absolutePixels)
        {
            // Gives pixel coordinates relative to the device viewport's upper-left corner, which
            // becomes (0, 0).
            return absolutePixels.Subtract(view.DeviceViewport.UpperLeft());
        }

        public static PixelScale GetHorizontalScale(this IViewportMapping view)
        {
            // The scale maps the whole model width onto the whole device width: with 800 pixels
            // over model width W, a length of W / 2 converts to 400 pixels.
            return new PixelScale
                   {
                       Pixels = view.DeviceViewport.Width,
                       Length = view.ModelViewport.Width
                   };
        }

        public static PixelScale GetVerticalScale(this IViewportMapping view)
        {
            return new PixelScale
                   {
                       Pixels = view.DeviceViewport.Height,
                       Length = view.ModelViewport.Height
                   };
        }
        
        public static IViewportMapping SetHorizontalScale(this IViewportMapping view, PixelScale horizontalScale)
        {
            // Keeps the device viewport and the model's upper-left corner, and recomputes the
            // model width as the length the new scale gives for the device width. Zooming thus
            // stays anchored at the upper-left, and view itself is not changed.
            return new ViewportMapping
                   {
                       DeviceViewport = view.DeviceViewport,
                       ModelViewport = new RectDimension
                                       {
                                           Left = view.ModelViewport.Left,
                                           Top = view.ModelViewport.Top,
                                           Width = horizontalScale.PixelsToDimension(view.DeviceViewport.Width),
                                           Height = view.ModelViewport.Height
                                       }
                   };
        }

        public static IViewportMapping SetVerticalScale(this IViewportMapping view, PixelScale verticalScale)
        {
            return new ViewportMapping
                   {
                       DeviceViewport = view.DeviceViewport,
                       ModelViewport = new RectDimension
                                       {
                                           Left = view.ModelViewport.Left,
                                           Top = view.ModelViewport.Top,
                                           Width = view.ModelViewport.Width,
                                           Height = verticalScale.PixelsToDimension(view.DeviceViewport.Height)
                                       }
                   };
        }

        /// <summary>
        /// The parameter order is vertical scale first, then horizontal. Both model sizes are
        /// recomputed as in SetHorizontalScale and SetVerticalScale.
        /// </summary>
        public static IViewportMapping SetScale(this IViewportMapping view, PixelScale verticalScale, PixelScale horizontalScale)
        {
            return new ViewportMapping
                   {
                       DeviceViewport = view.DeviceViewport,
                       ModelViewport = new RectDimension
                                       {
                                           Left = view.ModelViewport.Left,
                                           Top = view.ModelViewport.Top,
                                           Width = horizontalScale.PixelsToDimension(view.DeviceViewport.Width),
                                           Height = verticalScale.PixelsToDimension(view.DeviceViewport.Height)
                                       }
                   };
        }

        /// <summary>
        /// Move the model view
        /// </summary>
        public static IViewportMapping MoveModelViewport(this IViewportMapping view, Dimension left, Dimension top)
        {
            // Pans only: the model upper-left moves to (left, top), while both sizes, and so both
            // scales, stay unchanged.
            return new ViewportMapping
                   {
                       DeviceViewport = view.DeviceViewport,
                       ModelViewport = new RectDimension
                                       {
                                           Left = left,
                                           Top = top,
                                           Width = view.ModelViewport.Width,
                                           Height = view.ModelViewport.Height
                                       }
                   };
        }

        public static IViewportMapping Resize(this IViewportMapping view, int width, int height)
        {
            // Sizes are clamped to at least 1 pixel so that scales later built from this viewport
            // have non-zero Pixels, which PixelsToDimension divides by.
            width = Math.Max(1, width);
            height = Math.Max(1, height);

            // The scales come from the old view before the new one is built, so the model size
            // follows the new pixel size at the old ratio. Resizing 800 pixels over W to 400 gives
            // a model width of about W / 2, showing less of the model rather than shrinking it.
            var hScale = view.GetHorizontalScale();
            var vScale = view.GetVerticalScale();

            return new ViewportMapping
                   {
                       DeviceViewport = new RectInt
                                        {
                                            Left = view.DeviceViewport.Left,
                                            Top = view.DeviceViewport.Top,
                                            Width = width,
                                            Height = height
                                        },
                       ModelViewport = new RectDimension
                                       {
                                           Left = view.ModelViewport.Left,
                                           Top = view.ModelViewport.Top,
                                           Width = hScale.PixelsToDimension(width),
                                           Height = vScale.PixelsToDimension(height)
                                       }
                   };
        }

        /// <summary>
        /// Positions are made relative to the model left edge before scaling, then offset by the
        /// device left edge. The Length variants skip both offsets because a length has no origin.
        /// </summary>
        public static int ToDeviceHorizontal(this IViewportMapping view, Dimension position)
        {
            return view.GetHorizontalScale().DimensionToPixels(position - view.ModelViewport.Left) +
                                             view.DeviceViewport.Left;
        }

        public static int ToDeviceVertical(this IViewportMapping view, Dimension position)
        {
            return view.GetVerticalScale().DimensionToPixels(position - view.ModelViewport.Top) +
                                             view.DeviceViewport.Top;
        }

        public static int ToDeviceHorizontalLength(this IViewportMapping view, Dimension length)
        {
            return view.GetHorizontalScale().DimensionToPixels(length);
        }

        public static int ToDeviceVerticalLength(this IViewportMapping view, Dimension length)
        {
            return view.GetVerticalScale().DimensionToPixels(length);
        }

        public static PointInt ToDevice(this IViewportMapping view, PointDimension modelPosition)
        {
            // Subtract the model origin, round each axis to pixels, then add the device origin;
            // the result is an absolute device position.
            return modelPosition.Subtract(view.ModelViewport.UpperLeft()).ConvertToPixels(view.GetHorizontalScale(), view.GetVerticalScale()).Add(view.DeviceViewport.UpperLeft());
        }

        /// <summary>
        /// Same three steps as ToDevice(PointDimension), but nothing is rounded.
        /// </summary>
        public static Point ToDevicePrecise(this IViewportMapping view, PointDimension modelPosition)
        {
            var normalized = modelPosition.Subtract(view.ModelViewport.UpperLeft());

            var horizontalScale = view.GetHorizontalScale();
            var verticalScale = view.GetVerticalScale();

            // convert from dimension to pixels relative to the viewport's upper left corner
            var pt = normalized.ConvertToDoublePixels(horizontalScale, verticalScale);

            // convert that from a relative, 0-based, value to its absolute pixel value. e.g. something on the left at 3.7
            // pixels will be 3.7. If the view is up at model 3.5, a thing at model 4.0 would be at '.5' and a thing at ~3.7ish would be 0.2
            // and it'll be negative if the thing is off the left edge of the device's viewport
            var absolutePixels = view.DeviceViewport.UpperLeft();

            return new Point(pt.X + absolutePixels.X, pt.Y + absolutePixels.Y);
        }

        public static RectInt ToDevice(this IViewportMapping view, RectDimension modelPosition)
        {
            // Follows ToDevice for points, but each of the four rect fields is rounded on its own,
            // as in ConvertToPixels(RectDimension).
            return modelPosition.Subtract(view.ModelViewport.UpperLeft()).ConvertToPixels(view.GetHorizontalScale(), view.GetVerticalScale()).Add(view.DeviceViewport.UpperLeft());
        }

        public static PointDimension ToModel(this IViewportMapping view, PointInt screenPosition)
        {
            // Reverse path: subtract the device origin, convert pixels to dimensions, then add the
            // model origin. Because ToDevice rounds, ToModel(ToDevice(p)) may differ slightly from
            // p.
            return screenPosition.Subtract(view.DeviceViewport.UpperLeft()).ConvertToDimension(view.GetHorizontalScale(), view.GetVerticalScale()).Add(view.ModelViewport.UpperLeft());
        }

        public static RectDimension ToModel(this IViewportMapping view, RectInt screenPosition)
        {
            return screenPosition.Subtract(view.DeviceViewport.UpperLeft()).ConvertToDimension(view.GetHorizontalScale(), view.GetVerticalScale()).Add(view.ModelViewport.UpperLeft());
        }

        public static Rect ToRect(this IViewportMapping view)
        {
            // Describes the device viewport only. The WPF Rect constructor throws on a negative
            // width or height, which the clamp in Resize rules out for viewports it builds.
            return new Rect(view.DeviceViewport.Left, view.DeviceViewport.Top, view.DeviceViewport.Width, view.DeviceViewport.Height);
        }
        #endregion
    }
}
