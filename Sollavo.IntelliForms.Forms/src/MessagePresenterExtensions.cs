using Sollavo.IntelliForms.BaseModels.UI;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    /// <summary>
    /// The two-argument message box that the remove-lock commands show: a message with an OK button.
    /// </summary>
    public static class MessagePresenterExtensions
    {
        public static SimpleMessageBox.SimpleMessageBoxResult ShowMessageBox(this IMessagePresenter messagePresenter, string message, string title)
        {
            return messagePresenter.ShowMessageBox(message, title, SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.None);
        }
    }
}
