using Sollavo.Runtime.Download;

namespace Sollavo.Brasaren.Updating {
    public class UpdateItem {
        public UpdateItem(string item) {
            Item = item;
        }

        public UpdateItem(string item, UpdateResult result) {
            Item = item;
            Result = result;
        }

        /// <summary>
        /// Maps each DownloadResult value to the UpdateResult of the same name, and UnzipFailure, which
        /// has none, to Failed; any other value, including one added to DownloadResult later, throws
        /// instead of picking a default result.
        /// </summary>
        public static UpdateResult FromDownloadResult(DownloadResult result) {
            switch (result) {
                case DownloadResult.Success:
                    return UpdateResult.Success;
                case DownloadResult.Failed:
                    return UpdateResult.Failed;
                case DownloadResult.BadChecksum:
                    return UpdateResult.BadChecksum;
                case DownloadResult.InvalidUri:
                    return UpdateResult.InvalidUri;
                case DownloadResult.InvalidUriSecurity:
                    return UpdateResult.InvalidUriSecurity;
                case DownloadResult.ResponseErr:
                    return UpdateResult.ResponseErr;
                case DownloadResult.IoErr:
                    return UpdateResult.IoErr;
                case DownloadResult.NotFound:
                    return UpdateResult.NotFound;
                case DownloadResult.UnzipFailure:
                    return UpdateResult.Failed;
                default:
                    throw new System.Exception("Unhandled conversion value between DownloadResult and UpdateResult.");
            }
        }

        public string Item;

        /// <summary>
        /// Count is never set by either constructor, so it starts at 0.
        /// </summary>
        public int Count;

        public UpdateResult Result;
    }
}
