/*
 * Converts an HTML fragment to flow-document XAML in two stages. Scan lazily yields tokens:
 * decoded text, tag starts, attribute names, values and equal signs, tag ends and comments.
 * ConvertHtmlToXaml pulls them, reads each tag's attributes and drops the content of skipped tags
 * up to their closing tag. Builder keeps a stack of open frames, each recording what kind of child
 * its element may hold, and repairs nesting by closing inline frames or creating missing parents.
 * Tag names are lowercased, text and attribute values HTML-decoded, and whitespace runs collapsed
 * to one space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Sollavo.Runtime.Controls.Documents
{
	/// <summary>
	/// Turns an HTML fragment into flow-document XAML that a TextRange can load: paragraphs,
	/// headings, divisions, line breaks, bold, italic, underline, spans and fonts with a color,
	/// links, lists and tables. Tags it does not know are dropped and their text kept; the content
	/// of head, script and style is dropped.
	/// </summary>
	internal static class HtmlToXamlConverter
	{
		/// <summary>
		/// Every element is created in the WPF presentation namespace so a XAML reader maps it to
		/// the flow-document types.
		/// </summary>
		private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
		private static readonly Regex WhiteSpace = new Regex(@"\s+", RegexOptions.Compiled);
		/// <summary>
		/// These tags have no closing tag, so the frame one of them opens is popped right after it
		/// is styled.
		/// </summary>
		private static readonly HashSet<string> VoidTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "br", "hr", "img", "input", "meta", "link", "col", "area", "base", "wbr" };
		/// <summary>
		/// The content of these tags is dropped up to their matching closing tag.
		/// </summary>
		private static readonly HashSet<string> SkippedTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
			{ "head", "script", "style", "title" };

		/// <summary>
		/// With asFlowDocument the root is a FlowDocument, otherwise a Section.
		/// </summary>
		public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
		{
			var root = new XElement(Xaml + (asFlowDocument ? "FlowDocument" : "Section"));
			// Whitespace is collapsed while scanning; what is left is kept.
			root.SetAttributeValue(XNamespace.Xml + "space", "preserve");
			var builder = new Builder(root);
			// Scan is an iterator; the main loop, ReadAttributes and the closing-tag loop all
			// advance this one enumerator.
			var tokens = Scan(htmlString ?? string.Empty).GetEnumerator();
			// Name of the tag whose content is being dropped, or null; the first closing tag of
			// that name ends the skipping.
			string skipping = null;

			// Comment tokens, and any stray attribute tokens, fall through the switch and are
			// ignored.
			while (tokens.MoveNext() && tokens.Current.Type != HtmlTokenType.Eof)
			{
				var token = tokens.Current;
				switch (token.Type)
				{
					case HtmlTokenType.Text:
						if (skipping == null)
							builder.AddText(token.Value);
						break;
					case HtmlTokenType.OpeningTagStart:
						var name = token.Value.ToLowerInvariant();
						var attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						// Attributes are read even while skipping, so their tokens are consumed
						// and not taken for content.
						var empty = ReadAttributes(tokens, attributes);
						if (skipping != null)
							break;
						// A self-closed skipped tag has no content, so it starts no skipping; the
						// builder then ignores it as an unknown tag.
						if (SkippedTags.Contains(name) && !empty)
						{
							skipping = name;
							break;
						}
						// A self-closed or void element gets no children.
						builder.OpenTag(name, attributes, empty || VoidTags.Contains(name));
						break;
					case HtmlTokenType.ClosingTagStart:
						var closing = token.Value.ToLowerInvariant();
						// The closing tag's own TagEnd follows.
						while (tokens.MoveNext() && tokens.Current.Type != HtmlTokenType.TagEnd && tokens.Current.Type != HtmlTokenType.Eof) { }
						if (skipping != null)
						{
							// Closing tags of other names inside skipped content are ignored.
							if (closing == skipping)
								skipping = null;
							break;
						}
						builder.CloseTag(closing);
						break;
				}
			}

			// Serialized with no added indentation, so no whitespace beyond the runs' own appears
			// between elements.
			return root.ToString(SaveOptions.DisableFormatting);
		}

		/// <summary>
		/// Reads name, = and value tokens up to the end of the tag; true for a tag closed with /&gt;.
		/// </summary>
		private static bool ReadAttributes(IEnumerator<HtmlToken> tokens, IDictionary<string, string> attributes)
		{
			// The last attribute name still waiting for a value.
			string name = null;
			while (tokens.MoveNext())
			{
				var token = tokens.Current;
				switch (token.Type)
				{
					case HtmlTokenType.Name:
						name = token.Value;
						// A name with no value, such as checked, gets an empty value; a following
						// value overwrites it, and a repeated name keeps its last value.
						attributes[name] = string.Empty;
						break;
					case HtmlTokenType.Atom:
						// A value with no name before it is dropped.
						if (name != null)
							attributes[name] = WebUtility.HtmlDecode(token.Value);
						name = null;
						break;
					case HtmlTokenType.EqualSign:
						break;
					case HtmlTokenType.EmptyTagEnd:
						return true;
					default:
						// The tag's > (or Eof) ends the attributes; that token is consumed here.
						return false;
				}
			}
			// Input that ends inside a tag counts as not self-closed.
			return false;
		}

		private struct HtmlToken
		{
			public HtmlToken(HtmlTokenType type, string value)
			{
				Type = type;
				Value = value;
			}

			public readonly HtmlTokenType Type;
			public readonly string Value;
		}

		private static IEnumerable<HtmlToken> Scan(string html)
		{
			var pos = 0;
			while (pos < html.Length)
			{
				var lt = html.IndexOf('<', pos);
				// A < that is missing or is the last character leaves the rest, < included, as one
				// text token.
				if (lt < 0 || lt + 1 >= html.Length)
				{
					yield return new HtmlToken(HtmlTokenType.Text, WebUtility.HtmlDecode(html.Substring(pos)));
					break;
				}
				if (lt > pos)
					yield return new HtmlToken(HtmlTokenType.Text, WebUtility.HtmlDecode(html.Substring(pos, lt - pos)));

				var next = html[lt + 1];
				// Checked before the ! case so a comment comes out as one Comment token; an
				// unterminated comment runs to the end of the input.
				if (html.IndexOf("<!--", lt, StringComparison.Ordinal) == lt)
				{
					var end = html.IndexOf("-->", lt + 4, StringComparison.Ordinal);
					// end + 3 moves past the closing -->.
					end = end < 0 ? html.Length : end + 3;
					yield return new HtmlToken(HtmlTokenType.Comment, html.Substring(lt, end - lt));
					pos = end;
					continue;
				}
				if (next == '!' || next == '?')
				{
					// Declarations and processing instructions carry no content.
					var end = html.IndexOf('>', lt);
					// An unterminated declaration swallows the rest of the input.
					pos = end < 0 ? html.Length : end + 1;
					continue;
				}

				var closing = next == '/';
				var i = closing ? lt + 2 : lt + 1;
				var nameStart = i;
				// A tag name is letters, digits, colons and hyphens.
				while (i < html.Length && (char.IsLetterOrDigit(html[i]) || html[i] == ':' || html[i] == '-'))
					i++;
				// In "a < b" no name follows the <, so it is yielded as text and scanning resumes
				// right after it; the same holds for a / after a bare </.
				if (i == nameStart)
				{
					// A lone < is text.
					yield return new HtmlToken(HtmlTokenType.Text, "<");
					pos = lt + 1;
					continue;
				}
				yield return new HtmlToken(closing ? HtmlTokenType.ClosingTagStart : HtmlTokenType.OpeningTagStart, html.Substring(nameStart, i - nameStart));

				// Attributes up to the end of the tag.
				while (i < html.Length)
				{
					var c = html[i];
					if (char.IsWhiteSpace(c))
					{
						i++;
					}
					else if (c == '>')
					{
						i++;
						yield return new HtmlToken(HtmlTokenType.TagEnd, ">");
						break;
					}
					else if (c == '/' && i + 1 < html.Length && html[i + 1] == '>')
					{
						i += 2;
						yield return new HtmlToken(HtmlTokenType.EmptyTagEnd, "/>");
						break;
					}
					else if (c == '=')
					{
						i++;
						yield return new HtmlToken(HtmlTokenType.EqualSign, "=");
						while (i < html.Length && char.IsWhiteSpace(html[i]))
							i++;
						if (i >= html.Length)
							break;
						var start = i;
						// A quoted value runs to the matching quote, or to the end of the input if
						// there is none.
						if (html[i] == '"' || html[i] == '\'')
						{
							var quote = html[i];
							var end = html.IndexOf(quote, i + 1);
							end = end < 0 ? html.Length : end;
							yield return new HtmlToken(HtmlTokenType.Atom, html.Substring(start + 1, end - start - 1));
							// Math.Min keeps i at the input's length when the quote was
							// unterminated.
							i = Math.Min(end + 1, html.Length);
						}
						else
						{
							// An unquoted value stops only at whitespace or >, so a=b/> yields the
							// value b/ followed by a plain TagEnd.
							while (i < html.Length && !char.IsWhiteSpace(html[i]) && html[i] != '>')
								i++;
							yield return new HtmlToken(HtmlTokenType.Atom, html.Substring(start, i - start));
						}
					}
					else
					{
						var start = i;
						while (i < html.Length && !char.IsWhiteSpace(html[i]) && html[i] != '=' && html[i] != '>' && html[i] != '/')
							i++;
						// Only a / not followed by > reaches here with nothing to read, as in <a /
						// href=x>; it is skipped by one character.
						if (i == start)
							i++;
						else
							yield return new HtmlToken(HtmlTokenType.Name, html.Substring(start, i - start));
					}
				}
				pos = i;
			}
			// Eof is always yielded last, even for empty input.
			yield return new HtmlToken(HtmlTokenType.Eof, string.Empty);
		}

		/// <summary>
		/// Places flow elements by what each kind may hold: blocks in the root, sections, list
		/// items and table cells; inlines in paragraphs and spans; list items in lists; rows in a
		/// table's row group and cells in rows. Missing parents are made on the way.
		/// </summary>
		private class Builder
		{
			/// <summary>
			/// What kind of child the frame's element may hold.
			/// </summary>
			private enum Holds { Blocks, Inlines, ListItems, Rows, Cells }

			private class Frame
			{
				/// <summary>
				/// The HTML tag that opened the frame; null for parents made implicitly, which
				/// CloseTag never matches on their own.
				/// </summary>
				public string Tag;
				public XElement Element;
				public Holds Holds;
			}

			private readonly Stack<Frame> _frames = new Stack<Frame>();

			public Builder(XElement root)
			{
				// The root frame is never popped: InBlocks only pops inline frames, li, tr and td
				// pop only down to a frame they found, and CloseTag stops at one frame.
				_frames.Push(new Frame { Element = root, Holds = Holds.Blocks });
			}

			private Frame Top => _frames.Peek();

			private Frame Push(string tag, string elementName, Holds holds)
			{
				var element = new XElement(Xaml + elementName);
				// Each element joins its parent as soon as it is made, so the tree follows
				// document order.
				Top.Element.Add(element);
				var frame = new Frame { Tag = tag, Element = element, Holds = holds };
				_frames.Push(frame);
				return frame;
			}

			/// <summary>
			/// Closes any open inline frames, then makes the container a block needs there: text
			/// straight inside &lt;ul&gt; gets a ListItem, inside a row group a TableRow and a
			/// TableCell.
			/// </summary>
			private void InBlocks()
			{
				while (Top.Holds == Holds.Inlines)
					_frames.Pop();
				switch (Top.Holds)
				{
					case Holds.ListItems:
						Push(null, "ListItem", Holds.Blocks);
						break;
					case Holds.Rows:
						Push(null, "TableRow", Holds.Cells);
						Push(null, "TableCell", Holds.Blocks);
						break;
					case Holds.Cells:
						Push(null, "TableCell", Holds.Blocks);
						break;
				}
			}

			private void InInlines()
			{
				if (Top.Holds == Holds.Inlines)
					return;
				InBlocks();
				Push(null, "Paragraph", Holds.Inlines);
			}

			public void AddText(string text)
			{
				text = WhiteSpace.Replace(text, " ");
				// Spacing between blocks is not content.
				if (text.Trim().Length == 0 && Top.Holds != Holds.Inlines)
					return;
				InInlines();
				Top.Element.Add(new XElement(Xaml + "Run", text));
			}

			public void OpenTag(string tag, IDictionary<string, string> attributes, bool empty)
			{
				Frame frame;
				switch (tag)
				{
					case "br":
						// A LineBreak opens no frame, so the return skips styling and the empty
						// pop.
						InInlines();
						Top.Element.Add(new XElement(Xaml + "LineBreak"));
						return;
					case "p":
						InBlocks();
						frame = Push(tag, "Paragraph", Holds.Inlines);
						break;
					case "h1":
					case "h2":
					case "h3":
					case "h4":
					case "h5":
					case "h6":
						InBlocks();
						frame = Push(tag, "Paragraph", Holds.Inlines);
						frame.Element.SetAttributeValue("FontWeight", "Bold");
						// tag[1] is the heading digit: h1 gives 24, h2 22, down to h6 with 14.
						frame.Element.SetAttributeValue("FontSize", (24 - 2 * (tag[1] - '1')).ToString());
						break;
					case "div":
					case "blockquote":
					case "center":
						InBlocks();
						frame = Push(tag, "Section", Holds.Blocks);
						if (tag == "center")
							frame.Element.SetAttributeValue("TextAlignment", "Center");
						break;
					case "ul":
					case "ol":
						InBlocks();
						frame = Push(tag, "List", Holds.ListItems);
						frame.Element.SetAttributeValue("MarkerStyle", tag == "ol" ? "Decimal" : "Disc");
						break;
					case "li":
						// An open list item ends at the next one of its list.
						if (_frames.Any(f => f.Holds == Holds.ListItems))
						{
							while (Top.Holds != Holds.ListItems)
								_frames.Pop();
						}
						else
						{
							InBlocks();
							Push(null, "List", Holds.ListItems).Element.SetAttributeValue("MarkerStyle", "Disc");
						}
						frame = Push(tag, "ListItem", Holds.Blocks);
						break;
					case "table":
						InBlocks();
						// Rows go into the TableRowGroup; the table frame keeps the tag, so
						// closing the table pops the group with it.
						Push(tag, "Table", Holds.Rows);
						frame = Push(null, "TableRowGroup", Holds.Rows);
						break;
					case "tr":
						// A row outside any table is ignored; its text goes wherever the current
						// frame puts it.
						if (!_frames.Any(f => f.Holds == Holds.Rows))
							return;
						while (Top.Holds != Holds.Rows)
							_frames.Pop();
						frame = Push(tag, "TableRow", Holds.Cells);
						break;
					case "td":
					case "th":
						if (!_frames.Any(f => f.Holds == Holds.Rows))
							return;
						// Pops to the nearest row or row group; in a row group a row is made
						// first, so <table><td> still produces a cell in a row.
						while (Top.Holds != Holds.Cells && Top.Holds != Holds.Rows)
							_frames.Pop();
						if (Top.Holds == Holds.Rows)
							Push(null, "TableRow", Holds.Cells);
						frame = Push(tag, "TableCell", Holds.Blocks);
						if (tag == "th")
							frame.Element.SetAttributeValue("FontWeight", "Bold");
						// colspan is copied only when it parses as an integer.
						if (attributes.TryGetValue("colspan", out var colspan) && int.TryParse(colspan, out _))
							frame.Element.SetAttributeValue("ColumnSpan", colspan);
						break;
					case "b":
					case "strong":
						InInlines();
						frame = Push(tag, "Bold", Holds.Inlines);
						break;
					case "i":
					case "em":
						InInlines();
						frame = Push(tag, "Italic", Holds.Inlines);
						break;
					case "u":
						InInlines();
						frame = Push(tag, "Underline", Holds.Inlines);
						break;
					case "a":
						InInlines();
						// Only an absolute URI makes a Hyperlink; a relative or missing href
						// becomes a Span so the link text is kept.
						if (attributes.TryGetValue("href", out var href) && Uri.TryCreate(href, UriKind.Absolute, out _))
						{
							frame = Push(tag, "Hyperlink", Holds.Inlines);
							frame.Element.SetAttributeValue("NavigateUri", href);
						}
						else
						{
							frame = Push(tag, "Span", Holds.Inlines);
						}
						break;
					case "span":
					case "font":
					case "sub":
					case "sup":
					case "small":
					case "big":
					case "code":
					case "tt":
						InInlines();
						frame = Push(tag, "Span", Holds.Inlines);
						break;
					default:
						// html, body and unknown tags add nothing of their own.
						return;
				}

				// Style is applied before the empty pop, so a self-closed element keeps its style
				// but holds no children.
				ApplyStyle(frame.Element, attributes);
				if (empty)
					_frames.Pop();
			}

			public void CloseTag(string tag)
			{
				// A closing tag with no open frame of that name, such as a stray </p>, is ignored.
				if (!_frames.Any(f => f.Tag == tag))
					return;
				// A table's row group has no tag of its own and closes with the table.
				while (_frames.Count > 1 && _frames.Pop().Tag != tag)
				{
				}
			}

			/// <summary>
			/// The color and face of a font tag and the color, weight, style, size and alignment
			/// of a style attribute.
			/// </summary>
			private static void ApplyStyle(XElement element, IDictionary<string, string> attributes)
			{
				if (attributes.TryGetValue("color", out var color))
					element.SetAttributeValue("Foreground", color);
				if (attributes.TryGetValue("face", out var face))
					element.SetAttributeValue("FontFamily", face.Split(',')[0].Trim());
				if (attributes.TryGetValue("align", out var align))
					SetAlignment(element, align);
				if (!attributes.TryGetValue("style", out var style))
					return;

				foreach (var declaration in style.Split(';'))
				{
					var parts = declaration.Split(new[] { ':' }, 2);
					if (parts.Length != 2)
						continue;
					var value = parts[1].Trim();
					switch (parts[0].Trim().ToLowerInvariant())
					{
						case "color":
							element.SetAttributeValue("Foreground", value);
							break;
						case "background-color":
							element.SetAttributeValue("Background", value);
							break;
						case "font-weight":
							// bold, or a numeric weight of 700 to 900, gives Bold; anything else,
							// such as 600 or bolder, gives Normal.
							element.SetAttributeValue("FontWeight", value.Equals("bold", StringComparison.OrdinalIgnoreCase) || value.StartsWith("7") || value.StartsWith("8") || value.StartsWith("9") ? "Bold" : "Normal");
							break;
						case "font-style":
							element.SetAttributeValue("FontStyle", value.Equals("italic", StringComparison.OrdinalIgnoreCase) ? "Italic" : "Normal");
							break;
						case "font-family":
							element.SetAttributeValue("FontFamily", value.Split(',')[0].Trim().Trim('\'', '"'));
							break;
						case "font-size":
							var size = new StringBuilder();
							// Leading digits and points are kept: 12px gives 12, 10.5pt gives
							// 10.5pt and 1.2em gives 1.2; a word such as large sets nothing.
							foreach (var c in value.TakeWhile(c => char.IsDigit(c) || c == '.'))
								size.Append(c);
							if (size.Length > 0)
								element.SetAttributeValue("FontSize", value.EndsWith("pt") ? size + "pt" : size.ToString());
							break;
						case "text-align":
							SetAlignment(element, value);
							break;
					}
				}
			}

			private static void SetAlignment(XElement element, string align)
			{
				// Alignment is set only on paragraphs, sections and table cells; on inline
				// elements it is ignored.
				if (element.Name.LocalName != "Paragraph" && element.Name.LocalName != "Section" && element.Name.LocalName != "TableCell")
					return;
				// Values other than these four are ignored.
				switch (align.ToLowerInvariant())
				{
					case "center":
						element.SetAttributeValue("TextAlignment", "Center");
						break;
					case "right":
						element.SetAttributeValue("TextAlignment", "Right");
						break;
					case "justify":
						element.SetAttributeValue("TextAlignment", "Justify");
						break;
					case "left":
						element.SetAttributeValue("TextAlignment", "Left");
						break;
				}
			}
		}
	}
}
