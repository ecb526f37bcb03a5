// A stand-in for Prism's ThreadOption (library Prism, which no registry here serves).
namespace Prism.Events
{
    /// <summary>
    /// The thread on which a subscriber of a PubSubEvent is called.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>On the thread that publishes.</summary>
        PublisherThread,

        /// <summary>Posted to the synchronization context of the thread that made the EventAggregator (the UI thread).</summary>
        UIThread,

        /// <summary>On a thread-pool thread.</summary>
        BackgroundThread
    }
}
