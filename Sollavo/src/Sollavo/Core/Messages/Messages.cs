/*
 * Queues a hub send of the message on the thread pool and returns at once, without awaiting or
 * observing the send's result.
 */
using System.Threading.Tasks;

namespace SOLLAVO.Core.Messages
{
    public class Messages
    {
        public static void SendMessageAsync(MessageInfo message, My.ContextRequest contextRequest)
        {



            Task t = Task.Run(() =>
            {
                MessagesHub mh = new MessagesHub();

                var task = mh.SendMessage(message, contextRequest);
                task.ConfigureAwait(false);
            });
        }
    }
}
