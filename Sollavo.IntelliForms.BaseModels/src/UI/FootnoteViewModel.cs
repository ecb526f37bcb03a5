/*
 * Pairs a footnote message with its FootnoteType; both are set only by the constructor, since
 * their setters are private.
 */
namespace Sollavo.IntelliForms.BaseModels.UI
{
	public class FootnoteViewModel
	{
		public FootnoteViewModel(string message, FootnoteType type)
		{
			Message = message;
			FootnoteType = type;
		}

		public string Message { get; private set; }
		public FootnoteType FootnoteType { get; private set; }
	}
}
