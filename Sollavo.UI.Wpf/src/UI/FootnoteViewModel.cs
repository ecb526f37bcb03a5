/*
 * Read-only pairing of a footnote's message text with its type, both set once at construction.
 */
namespace Sollavo.UI.Wpf.UI
{
    public class FootnoteViewModel
    {
        public FootnoteViewModel(string message, FootnoteType type)
        {
            Message = message;
            this.FootnoteType = type;
        }

        public string Message { get; private set; }

        public FootnoteType FootnoteType { get; private set; }
    }
}
