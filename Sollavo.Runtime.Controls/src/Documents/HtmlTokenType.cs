/*
 * Token kinds an HTML tokenizer can produce, from tag delimiters and names to text, comments and
 * end of input.
 */
using ICommand = System.Windows.Input.ICommand;

namespace Sollavo.Runtime.Controls.Documents
{
	internal enum HtmlTokenType
	{
		OpeningTagStart,
		ClosingTagStart,
		TagEnd,
		EmptyTagEnd,
		EqualSign,
		Name,
		Atom,
		Text,
		Comment,
		Eof
	}
}
