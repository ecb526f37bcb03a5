using System.Threading.Tasks;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.Download
{
    public class DownloadItem
    {
        TaskCompletionSource<DownloadItem> _completion = new TaskCompletionSource<DownloadItem>();

        public DownloadItem(string serverItem, string localItem, uint checkSum = 0)
        {
            ServerItem = serverItem;
            LocalItem = localItem;
            CheckSum = checkSum;
            Result = DownloadResult.Failed;
        }

        public string ServerItem { get; private set; }
        public string LocalItem { get; private set; }
        public uint CheckSum { get; private set; }
        public string Name { get; set; }
        public string UnzipLocation { get; set; }
        public DownloadResult Result { get; set; }
        /// <summary>
        /// If an item gets a "Not found" response, the fallback item, if supplied, will be downloaded
        /// </summary>
        public DownloadItem FallbackItem { get; set; }
        public Task<DownloadItem> CompletionTask { get { return _completion.Task; } }

        public void SetCompleted()
        {
            if (!_completion.TrySetResult(this))
            {
                // Should not happen but, just to be on the safe-side...
                ILog logger = Sollavo.Core.Diagnostics.LogFactory.GetCurrentClassLogger();
                logger.Trace("Task<TResult> for Item {0} with Result {1} is already in one of the three final states, Completion, Cancelled or Faulted", Name, Result);
            }
        }
    }
}
