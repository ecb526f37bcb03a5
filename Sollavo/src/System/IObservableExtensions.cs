namespace System
{
    using global::System.Reactive;

    /// <summary>
    /// Observable extension methods.
    /// </summary>
    public static class IObservableExtensions
    {
        /// <summary>
        /// Subscribe this observer with a one shot.
        /// </summary>
        /// <typeparam name="T">Input output type.</typeparam>
        /// <param name="subject">Observable subject.</param>
        /// <param name="onNext">On next callback.</param>
        public static void SubscribeOneShot<T>(this IObservable<T> subject, Action<T> onNext)
        {
            // token is set only after Subscribe returns. A value delivered synchronously during
            // Subscribe sees null, so the subscription is disposed once Subscribe returns.
            IDisposable? token = null;
            var fired = false;
            token = subject.Subscribe(t =>
            {
                if (fired)
                {
                    return;
                }

                fired = true;
                if (token != null)
                {
                    token.Dispose();
                }

                onNext(t);
            });

            if (fired)
            {
                token.Dispose();
            }
        }
    }
}
