/*
 * Builds WPF brushes and geometries for spreadsheet cell pattern fills. GetCellBackgroundBrush
 * turns a format's pattern style and two colors into one of four results: a transparent brush, the
 * foreground brush, a flat gray replacement, or a DrawingBrush tiled from a small pixel mold. It
 * stores each replacement or tile in the static TileCache, so later calls with the same style and
 * colors reuse it. The CreatePattern methods build line and diagonal geometries sized to a cell
 * rectangle, either as chains of unioned rectangles or as groups of one-unit line figures.
 * GetPenThicknessForCellPatternStyle gives a pen width for each style, and every cache here is
 * static and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;

using Sollavo.Runtime.Presentation;
using Color = System.Windows.Media.Color;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    internal static class CellBackgroundProvider
    {
        /// <summary>
        /// Lists the eight styles that GetCellBackgroundBrush paints as one solid color rather than
        /// a tile; it is a live view of the dictionary's keys.
        /// </summary>
        internal static IEnumerable<CellPatternStyle> ColorReplacedStyles
        {
            get { return _solidColorReplacements.Keys; }
        }

        /// <summary>
        /// Keyed by pattern style plus the foreground and background colors' Html strings, in that
        /// order (see GetCacheKey). Values are frozen brushes, either a solid replacement or a
        /// tiled DrawingBrush, and entries are only ever added here.
        /// </summary>
        private static readonly Dictionary<Tuple<CellPatternStyle, string, string>, Brush> TileCache =
            new Dictionary<Tuple<CellPatternStyle, string, string>, Brush>();

        /// <summary>
        /// Holds one SolidColorBrush per color, consulted by GetBrush only while CachingEnabled is
        /// true.
        /// </summary>
        private static readonly Dictionary<Color, Brush> BrushCache = new Dictionary<Color, Brush>();
        /// <summary>
        /// Starts false, so GetBrush makes a fresh brush on each call unless this is set to true.
        /// </summary>
        private static bool CachingEnabled = false;

        #region Tile molds

        // Each mold consists of dimensions of tile and a brush-picker. This is a function that takes an X and Y point and a foreground/background brush and returns a brush to use for the point described by x and y.
     
        private static readonly Dictionary<CellPatternStyle, TileMold> _tileMolds = new Dictionary<CellPatternStyle, TileMold> 
        {    
            { CellPatternStyle.ExcelPattern1,    // 2x2 tile,  x+y%2 check
                new TileMold(2,2, (x, y, b, f)=> (x+y)%2 == 0  ? b  : f)},
            { CellPatternStyle.ExcelPattern2,    // 4x2 tile, two diagonal pixels of each other in background color
                new TileMold(4,2, (x, y, b, f) =>                 
                    (x == 3 && y == 0) || (x == 1 && y==1) ? b : f)},
            { CellPatternStyle.ExcelPattern3,    // 4x2 tile, two diagonal pixels of each other in foreground color
                new TileMold(4,2, (x, y, b, f) =>                 
                    (x == 0 && y == 0) || (x == 2 && y==1) ? f : b)},
            { CellPatternStyle.ExcelPattern4,    // 1x4 tile, 2px foreground, 2px background
                new TileMold(1,4, (x, y, b, f)=> y < 2 ? f : b)},
            { CellPatternStyle.ExcelPattern5,    // 4x1 tile, 2px foreground, 2px background
                new TileMold(4,1, (x, y, b, f)=> x == 1 || x == 2 ? f : b)},
            { CellPatternStyle.ExcelPattern6,    // 4x4 tile, two adjacent backslash diagonals of foreground
                new TileMold(4,4, (x, y, b, f) => x == y || (x+1)%4==y  ? f : b)},
            { CellPatternStyle.ExcelPattern7,    // 4x4 tile, two adjacent forward slash diagonals of background
                new TileMold(4,4, (x, y, b, f) => (x+y)%4==0 || (x-1 + y)%4==0  ? b : f)},
            { CellPatternStyle.ExcelPattern8,   // 4x4 tile, 2x2 checker of foreground and background
                new TileMold(4,4, (x, y, b, f) => 
                    x<2 && y<2 || x>1 && y>1 ? f : b)},
            { CellPatternStyle.ExcelPattern9,   // 4x4 tile, foreground with two pairs of background pixels
                new TileMold(4,4, (x, y, b, f) =>
                    y == 0 && x <2 || y == 2 && x > 1 ? b : f)},
            { CellPatternStyle.ExcelPattern10,   // 1x4 tile, 1px foreground, 3px background
                new TileMold(1,4, (x, y, b, f)=> y == 2 ? f : b)},
            { CellPatternStyle.ExcelPattern11,   // 4x1 tile, 1px foreground, 3px background
                new TileMold(4,1, (x, y, b, f)=> x == 3 ? f : b)},
            { CellPatternStyle.ExcelPattern12,   // 4x4 tile, backslash diagonal of foreground on background
                new TileMold(4,4, (x, y, b, f) => x==y ? f : b)},
            { CellPatternStyle.ExcelPattern13,    // 4x4 tile, forward slash diagonal of foreground on background
                new TileMold(4,4, (x, y, b, f) => x+y == 3 ? f : b)},
            { CellPatternStyle.ExcelPattern14,  // 4x4 tile, horizontal and vertical lines of foreground
                new TileMold(4,4, (x, y, b, f) => x == 2 || y == 1 ? f : b)},
            { CellPatternStyle.ExcelPattern15,  // 4x4 tile, crossing diagonal lines of foreground
                new TileMold(4,4, (x, y, b, f) => x == y || x == 1 && y == 3 || x==3 && y == 1 ? f : b)},
            { CellPatternStyle.ExcelPattern16,   // 4x4 tile, two foreground dots
                new TileMold(4,4, (x, y, b, f) => x == 2 && y == 0  || x == 0 && y== 2 ? f : b)},
            { CellPatternStyle.ExcelPattern17,   // 8x4 tile, two foreground dots
                new TileMold(8,4, (x, y, b, f) => x == 0 && y == 0 || x == 4 && y == 2 ? f : b)} 
        };

        /// <summary>
        /// Styles in this table skip tile building. GetCellBackgroundBrush returns an opaque gray
        /// brush of the listed color and ignores the cell's own pattern colors; its keys are what
        /// ColorReplacedStyles exposes.
        /// </summary>
        private static Dictionary<CellPatternStyle, Color> _solidColorReplacements = new Dictionary<CellPatternStyle, Color>
        {
            {CellPatternStyle.ExcelPattern1, Color.FromArgb(255, 188, 188, 188)},
            {CellPatternStyle.ExcelPattern2, Color.FromArgb(255, 136, 136, 136)},
            {CellPatternStyle.ExcelPattern3, Color.FromArgb(255, 225, 225, 225)},
            {CellPatternStyle.ExcelPattern8, Color.FromArgb(255, 188, 188, 188)},
            {CellPatternStyle.ExcelPattern9, Color.FromArgb(255, 136, 136, 136)},
            {CellPatternStyle.ExcelPattern15, Color.FromArgb(255, 208, 208, 208)},
            {CellPatternStyle.ExcelPattern16, Color.FromArgb(255, 234, 234, 234)},
            {CellPatternStyle.ExcelPattern17, Color.FromArgb(255, 240, 240, 240)}
        };

        #endregion
        
        internal static Brush GetBrush(Color color)
        {
            // With caching on, brushes come from BrushCache keyed by color; otherwise each call
            // allocates a new, unfrozen brush.
            if (CachingEnabled)
            {
                return BrushCache.GetOrAdd(color, c => new SolidColorBrush(c));
            }

            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Builds both brushes from the format's pattern colors and delegates. Both are created
        /// even for None, where neither is used.
        /// </summary>
        internal static Brush GetCellBackgroundBrush(ICellFormat cellFormat)
        {
            var background = GetBrush(cellFormat.PatternBackgroundColor.ToWindowsMediaColor());
            var foreground = GetBrush(cellFormat.PatternForegroundColor.ToWindowsMediaColor());
            return GetCellBackgroundBrush(cellFormat, background, foreground);
        }

        /// <summary>
        /// Chooses the brush by pattern style. For tiled styles the cache key comes from the
        /// format's colors, not from the brushes passed in, so once a key is cached, later calls
        /// with that key get the cached brush whatever brushes they pass.
        /// </summary>
        internal static Brush GetCellBackgroundBrush(ICellFormat cellFormat, Brush background,
            Brush foreground)
        {
            switch (cellFormat.PatternStyle)
            {
                case CellPatternStyle.None:
                    // None paints nothing, so the shared frozen transparent brush is returned.
                    return Brushes.Transparent;
                case CellPatternStyle.Solid:
                    // Solid fills with the foreground brush exactly as passed in, and nothing is
                    // cached.
                    return foreground;
                default:
                    Brush wpfBrush;
                    var key = GetCacheKey(cellFormat);

                    // The lookup comes first, so a tile or replacement is built once per style and
                    // color pair.
                    if (TileCache.TryGetValue(key, out wpfBrush))
                    {
                        return wpfBrush;
                    }

                    Color color;
                    // Replaced styles get a frozen solid gray. Caching it under the full key makes
                    // one entry per color pair, even though the color does not depend on them; for
                    // example, ExcelPattern1 with any colors returns RGB 188,188,188.
                    if (_solidColorReplacements.TryGetValue(cellFormat.PatternStyle, out color))
                    {

                        wpfBrush = new SolidColorBrush(color);
                        wpfBrush.Freeze();
                        TileCache.Add(key, wpfBrush);
                        return wpfBrush;
                    }

                    // Remaining styles are built from their mold, and CreateTiledBrush adds the
                    // result to TileCache itself.
                    return CreateTiledBrush(cellFormat, background, foreground);
            }
        }

        /// <summary>
        /// Paints each mold cell as a 1x1 square filled with the brush the picker returns, then
        /// tiles the drawing. Example: ExcelPattern1 (2x2) gives background at (0,0) and (1,1) and
        /// foreground at (1,0) and (0,1). A style without a mold makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static Brush CreateTiledBrush(ICellFormat format, Brush background, Brush foreground)
        {
            var mold = _tileMolds[format.PatternStyle];
            var group = new DrawingGroup();

            for (var x = 0; x < mold.Width; x++)
            {
                for (var y = 0; y < mold.Height; y++)
                {
                    var brush = mold.BrushPicker(x, y, background, foreground);
                    group.Children.Add(CreateColoredPoint(x, y, brush));
                }
            }

            var wpfBrush = CreateTileBrush(group);
            // Freezing makes the brush unmodifiable before it is shared through the cache.
            wpfBrush.Freeze();

            // Add throws ArgumentException on a key already present; the only caller checks
            // TileCache for this key just before.
            TileCache.Add(GetCacheKey(format), wpfBrush);
            return wpfBrush;
        }

        private static GeometryDrawing CreateColoredPoint(int x, int y, Brush brush)
        {
            // No pen, so the square covers exactly x to x+1 by y to y+1, and the group's bounds
            // equal the mold size.
            return new GeometryDrawing(brush, null, new RectangleGeometry(new Rect(x, y, 1, 1)));
        }

        private static Brush CreateTileBrush(DrawingGroup group)
        {
            // An absolute viewport equal to the drawing bounds makes one tile span that many
            // device-independent units, repeated across the fill. Example: an 8x4 mold gives a
            // Viewport of 0,0,8,4.
            return new DrawingBrush
            {
                Drawing = group,
                TileMode = TileMode.Tile,
                Stretch = Stretch.UniformToFill,
                ViewportUnits = BrushMappingMode.Absolute,
                Viewport = new Rect(0, 0, group.Bounds.Width, group.Bounds.Height)
            };
        }

        /// <summary>
        /// Tuple gives value equality, so two formats with the same style and color strings map to
        /// the same cache entry.
        /// </summary>
        private static Tuple<CellPatternStyle, string, string> GetCacheKey(ICellFormat format)
        {
            return Tuple.Create(format.PatternStyle, format.PatternForegroundColor.Html,
                format.PatternBackgroundColor.Html);
        }

        /// <summary>
        /// Returns a width for each listed style and 1 for every other style.
        /// </summary>
        public static double GetPenThicknessForCellPatternStyle(CellPatternStyle patternStyle)
        {
            switch (patternStyle)
            {
                case CellPatternStyle.ExcelPattern6:
                    return 1.6;
                case CellPatternStyle.ExcelPattern7:
                    return 1.23;
                case CellPatternStyle.ExcelPattern12:
                    return 0.77;
                case CellPatternStyle.ExcelPattern13:
                    return 0.75;
                case CellPatternStyle.ExcelPattern15:
                    return 2;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// ToList runs the iterator once and keeps those instances. Freezing items of the lazy
        /// sequence itself would be lost, because each new enumeration builds fresh geometries.
        /// Styles without a case give an empty list.
        /// </summary>
        public static IEnumerable<Geometry> CreatePatternClips(Rect rect, CellPatternStyle pattern)
        {
            var clips = CreatePatternClipsInternal(rect, pattern).ToList();
            clips.ForEach(clip => clip.Freeze());
            return clips;
        }

        /// <summary>
        /// Returns the lazy sequence unchanged, so each enumeration builds new geometry objects.
        /// </summary>
        public static IEnumerable<Geometry> CreatePatternGeometry(Rect rect, CellPatternStyle pattern)
        {
            return CreatePatternGeometriesInternal(rect, pattern);
        }

        /// <summary>
        /// Maps each line style to one or two geometries; the int argument is the thickness handed
        /// to the builders. Any style not listed, including None and Solid, yields nothing.
        /// </summary>
        private static IEnumerable<Geometry> CreatePatternGeometriesInternal(Rect rect, CellPatternStyle pattern)
        {
            switch (pattern)
            {
                case CellPatternStyle.ExcelPattern4:
                    yield return CreateHorizontalLineGeometry(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern5:
                    yield return CreateVerticalLineGeometry(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern6:
                    yield return CreateBackslashDiagonalGeometry(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern7:
                    yield return CreateForwardslashDiagonalGeometry(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern10:
                    yield return CreateHorizontalLineGeometry(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern11:
                    yield return CreateVerticalLineGeometry(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern12:
                    yield return CreateBackslashDiagonalGeometry(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern13:
                    yield return CreateForwardslashDiagonalGeometry(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern14:
                    yield return CreateHorizontalLineGeometry(rect, 1);
                    yield return CreateVerticalLineGeometry(rect, 1);
                    break;
                case CellPatternStyle.ExcelPattern15:
                    yield return CreateBackslashDiagonalGeometry(rect, 1);
                    yield return CreateForwardslashDiagonalGeometry(rect, 1);
                    break;
            }
        }

        /// <summary>
        /// Uses the same style-to-thickness mapping as the geometry version, but builds
        /// rectangle-based clips.
        /// </summary>
        private static IEnumerable<Geometry> CreatePatternClipsInternal(Rect rect, CellPatternStyle pattern)
        {
            switch (pattern)
            {
                case CellPatternStyle.ExcelPattern4:
                    yield return CreateHorizontalLineClip(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern5:
                    yield return CreateVerticalLineClip(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern6:
                    yield return CreateBackslashDiagonal(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern7:
                    yield return CreateForwardslashDiagonal(rect, 2);
                    break;
                case CellPatternStyle.ExcelPattern10:
                    yield return CreateHorizontalLineClip(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern11:
                    yield return CreateVerticalLineClip(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern12:
                    yield return CreateBackslashDiagonal(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern13:
                    yield return CreateForwardslashDiagonal(rect, 3);
                    break;
                case CellPatternStyle.ExcelPattern14:
                    yield return CreateHorizontalLineClip(rect, 1);
                    yield return CreateVerticalLineClip(rect, 1);
                    break;
                case CellPatternStyle.ExcelPattern15:
                    yield return CreateBackslashDiagonal(rect, 1);
                    yield return CreateForwardslashDiagonal(rect, 1);
                    break;
            }
        }

        /// <summary>
        /// Unions horizontal bands, each thickness units high, one every 4 units, starting
        /// thickness below the top. Example: Top 0, Bottom 10 and thickness 2 give bands 2-4 and
        /// 6-8; a band at 10 is skipped because y must stay below Bottom.
        /// </summary>
        private static Geometry CreateHorizontalLineClip(Rect rect, int thickness = 3)
        {
            var ySpacing = 4;
            // Starts from an empty CombinedGeometry and wraps it again on each pass, so the result
            // is a nested chain of unions.
            CombinedGeometry combinedLines = new CombinedGeometry();

            for (var y = rect.Top + thickness; y < rect.Bottom; y += ySpacing)
            {
                var rectLine = new RectangleGeometry(new Rect(rect.Left, y, rect.Width, thickness));
                combinedLines = new CombinedGeometry(GeometryCombineMode.Union, combinedLines, rectLine);
            }
            return combinedLines;
        }

        /// <summary>
        /// Each 4-unit period starting at Top gets 4 - thickness one-unit lines on its first rows.
        /// Example: thickness 3 gives one line at Top, Top+4 and so on; thickness 1 gives lines at
        /// y, y+1 and y+2 in every period. The figures are two-point lines with no area.
        /// </summary>
        private static Geometry CreateHorizontalLineGeometry(Rect rect, int thickness=3)
        {
            var ySpacing = 4;

            var geometry = new GeometryGroup();
            for (var y = rect.Top; y <= rect.Bottom; y += ySpacing)
            {
                var part = new StreamGeometry() { FillRule = FillRule.EvenOdd};
                using (var sc = part.Open())
                {
                    var premultThickness = ySpacing - thickness;
                    for (var h = y; h < y + premultThickness; h++)
                    {
                        sc.BeginFigure(new Point(rect.Left, h), true, true);
                        sc.LineTo(new Point(rect.Left + rect.Width, h), true, false);
                    }
                }
                part.Freeze();
                geometry.Children.Add(part);
            }
            return geometry;
        }

        /// <summary>
        /// Vertical counterpart of CreateHorizontalLineClip: bands thickness wide, one every 4
        /// units from Left + thickness, each as tall as the rect.
        /// </summary>
        private static Geometry CreateVerticalLineClip(Rect rect, int thickness = 3)
        {
            var xSpacing = 4;
            var combinedLines = new CombinedGeometry();

            for (var x = rect.Left + thickness; x < rect.Right; x += xSpacing)
            {
                var rectLine = new RectangleGeometry(new Rect(x, rect.Top, thickness, rect.Height));
                combinedLines = new CombinedGeometry(GeometryCombineMode.Union, combinedLines, rectLine);
            }
            return combinedLines;
        }

        /// <summary>
        /// The first loop draws the one-unit lines of the partial period at the left edge, up to
        /// Left + thickness. Then x jumps by another thickness before the periodic lines begin.
        /// </summary>
        private static Geometry CreateVerticalLineGeometry(Rect rect, int thickness = 3)
        {
            var xSpacing = 4;
            var geometry = new GeometryGroup();

            // Start of the edge loop. Thickness 3 gives Left+2, so one line is drawn; thickness 2
            // and 1 clamp to Left, giving lines at Left and Left+1, or at Left only.
            var x = Math.Max(rect.Left, rect.Left + 2 * thickness - xSpacing);
            for (; x < rect.Left + thickness; x += 1)
            {
                var part = new StreamGeometry() { FillRule = FillRule.EvenOdd };
                using (var sc = part.Open())
                {
                    sc.BeginFigure(new Point(x, rect.Top), true, true);
                    sc.LineTo(new Point(x, rect.Top + rect.Height), true, false);
                }

                part.Freeze();
                geometry.Children.Add(part);
            }

            // For thicknesses 1 to 3 the edge loop leaves x at Left + thickness, so this puts the
            // first period at Left + 2 * thickness. Example: thickness 3 yields lines at Left+2,
            // then Left+6, Left+10 and so on, 4 apart.
            x += thickness;
            for (; x <= rect.Right; x += xSpacing)
            {
                var part = new StreamGeometry() { FillRule = FillRule.EvenOdd };
                using (var sc = part.Open())
                {
                    // Each period draws 4 - thickness lines one unit apart, as in the horizontal
                    // version.
                    var premultThickness = xSpacing - thickness;
                    for (var w = x; w < x + premultThickness; w++)
                    {
                        sc.BeginFigure(new Point(w, rect.Top), true, true);
                        sc.LineTo(new Point(w, rect.Top + rect.Height), true, false);
                    }
                }
                part.Freeze();
                geometry.Children.Add(part);
            }

            geometry.Freeze();
            return geometry;
        }

        /// <summary>
        /// Two passes of thickness-wide rectangles are skewed 45 degrees so they run down and to
        /// the right. The first pass starts a strip every 4 units along the top edge. The second
        /// starts one every 4 units down the left edge, beginning at Top + 4 - thickness, to cover
        /// strips entering from the left.
        /// </summary>
        private static Geometry CreateBackslashDiagonal(Rect rect, int thickness = 3)
        {
            const int xSpacing = 4;
            const int ySpacing = 4;
            var combinedLines = new CombinedGeometry();

            for (var x = rect.Left; x < rect.Right; x += xSpacing)
            {
                var pointRect = new Rect(x, rect.Top, thickness, rect.Height);
                // A 45 degree X skew about (x, Top) shifts each point right by its distance below
                // Top, keeping the top corner fixed.
                var skew = new SkewTransform(45, 0, x, rect.Top);
                var lineSegment = new RectangleGeometry(pointRect, 0, 0, skew);
                combinedLines = new CombinedGeometry(GeometryCombineMode.Union, combinedLines, lineSegment);
            }

            for (var y = rect.Top + ySpacing - thickness; y < rect.Bottom; y += ySpacing)
            {
                var pointRect = new Rect(rect.Left, y, rect.Width, thickness);
                // A 45 degree Y skew about (Left, y) moves each point down by its distance to the
                // right of Left.
                var skew = new SkewTransform(0, 45, rect.Left, y);
                var lineSegment = new RectangleGeometry(pointRect, 0, 0, skew);
                combinedLines = new CombinedGeometry(GeometryCombineMode.Union, combinedLines, lineSegment);
            }

            return combinedLines;
        }

        /// <summary>
        /// Line-figure version of CreateBackslashDiagonal, with one two-point line per start point
        /// and the same skews. Starts may fall on Right and Bottom themselves, and left-edge starts
        /// begin at Top + 4.
        /// </summary>
        private static Geometry CreateBackslashDiagonalGeometry(Rect rect, int thickness = 3)
        {
            var xSpacing = 4;
            var ySpacing = 4;
            var geometry = new GeometryGroup();

            for (var x = rect.Left; x <= rect.Right; x += xSpacing)
            {
                var part = new StreamGeometry
                {
                    FillRule = FillRule.EvenOdd,
                    Transform = new SkewTransform(45, 0, x, rect.Top)
                };
                using (var pc = part.Open())
                {
                    pc.BeginFigure(new Point(x, rect.Top), true, true);
                    pc.LineTo(new Point(x, rect.Top + rect.Height), true, false);
                }
                
                part.Freeze();
                geometry.Children.Add(part);
            }

            for (var y = rect.Top + ySpacing; y <= rect.Bottom; y += ySpacing)
            {
                var part = new StreamGeometry()
                {
                    FillRule = FillRule.EvenOdd,
                    Transform =new SkewTransform(0, 45, rect.Left, y)

                };
                using (var pc = part.Open())
                {

                    pc.BeginFigure(new Point(rect.Left, y), true, true);
                    pc.LineTo(new Point(rect.Left + rect.Width, y), true, false);
                }

                part.Freeze();
                geometry.Children.Add(part);
            }

            geometry.Freeze();
            return geometry;
        }

        /// <summary>
        /// Mirror of CreateBackslashDiagonal with -45 degree skews, so strips run down and to the
        /// left. lastRight ends as the last top-edge start below Right, so distanceFromRight is
        /// zero or negative whenever the first loop ran. Example: Left 0 and Right 10 start strips
        /// at 0, 4 and 8, so distanceFromRight is -2 and right-edge strips start at Top-2, Top+2
        /// and so on.
        /// </summary>
        private static Geometry CreateForwardslashDiagonal(Rect rect, int thickness = 3)
        {
            const int xSpacing = 4;
            const int ySpacing = 4;
            var combinedLines = new CombinedGeometry();

            var lastRight = rect.Left;
            for (var x = rect.Left; x < rect.Right; x += xSpacing)
            {
                var pointRect = new Rect(x, rect.Top, thickness, rect.Height);
                var skew = new SkewTransform(-45, 0, x, rect.Top);
                var lineSegment = new RectangleGeometry(pointRect, 0, 0, skew);
                combinedLines = new CombinedGeometry(GeometryCombineMode.Union, combinedLines, lineSegment);
                lastRight = x;
            }

            var distanceFromRight = lastRight - rect.Right;
            for (var y = rect.Top + distanceFromRight; y < rect.Bottom; y += ySpacing)
            {
                var pointRect = new Rect(rect.Left, y, rect.Width, thickness);
                // A -45 degree Y skew about (Right, y) moves each point down by its distance left
                // of Right, so each strip starts at the right edge.
                var skew = new SkewTransform(0, -45, rect.Right, y);
                var lineSegment = new RectangleGeometry(pointRect, 0, 0, skew);
                combinedLines = new CombinedGeometry(GeometryCombineMode.Union, combinedLines, lineSegment);
            }

            return combinedLines;
        }

        /// <summary>
        /// Line-figure version of CreateForwardslashDiagonal. Here x ends one step past the last
        /// start, so distanceFromRight is zero or positive. Example: Left 0 and Right 10 start
        /// lines at 0, 4 and 8 and leave x at 12, so right-edge lines start at Top+2, Top+6 and so
        /// on, up to Bottom.
        /// </summary>
        private static Geometry CreateForwardslashDiagonalGeometry(Rect rect, int thickness = 3)
        {
            var xSpacing = 4;
            var ySpacing = 4;
            var geometry = new GeometryGroup();
            
            var x = rect.Left;
            for (; x <= rect.Right; x += xSpacing)
            {
                var part = new StreamGeometry
                {
                    FillRule = FillRule.EvenOdd,
                    Transform = new SkewTransform(-45, 0, x, rect.Top)
                };
                using (var pc = part.Open())
                {
                    pc.BeginFigure(new Point(x, rect.Top), true, true);
                    pc.LineTo(new Point(x, rect.Top + rect.Height), true, false);
                }

                part.Freeze();
                geometry.Children.Add(part);
            }

            var distanceFromRight = x - rect.Right;
            for (var y = rect.Top + distanceFromRight; y <= rect.Bottom; y += ySpacing)
            {
                var part = new StreamGeometry
                {
                    FillRule = FillRule.EvenOdd,
                    Transform = new SkewTransform(0, -45, rect.Right, y)
                };
                using (var pc = part.Open())
                {
                    pc.BeginFigure(new Point(rect.Left, y), true, true);
                    pc.LineTo(new Point(rect.Left + rect.Width, y), true, false);
                }

                part.Freeze();
                geometry.Children.Add(part);
            }

            geometry.Freeze();
            return geometry;
        }
        
        /// <summary>
        /// Describes one pattern tile: its size in units and the function that picks the background
        /// or foreground brush for each cell. CreateTiledBrush calls BrushPicker with (x, y,
        /// background, foreground) for every x below Width and every y below Height.
        /// </summary>
        private class TileMold
        {
            public Func<int, int, Brush, Brush, Brush> BrushPicker { get; private set; }
            public int Width { get; private set; }
            public int Height { get; private set; }

            public TileMold(int width, int height, Func<int, int, Brush, Brush, Brush> brushPicker)
            {
                Width = width;
                Height = height;
                BrushPicker = brushPicker;
            }
        }
    }
}
