namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System;

    /// <summary>
    ///   Наблюдатель для ОДНОГО таблицы опросника. Предоставляет
    /// услуги создания сущностей для наблюдения.
    /// </summary>
    public abstract class RefCountedWatcher<T, TToWatch>
    {
        // Услуга для рассылки результата.
        public abstract void StartWatching(RefCountedObservable<T, TToWatch> observable);

        /// <summary>
        /// Called once the last subscriber leaves; the observable may be started again later by a
        /// new subscription.
        /// </summary>
        public abstract void StopWatching(RefCountedObservable<T, TToWatch> observable);

        // Услуга для наблюдателя.
        public abstract void OnNext(T value);

        // Фабрика наблюдаемых сущностей.
        public virtual IObservable<T> GetObservable(TToWatch whatToWatch)
        {
            // Each call makes a new observable with its own subscriber count, so two calls for the
            // same value are started and stopped separately.
            return new RefCountedObservable<T, TToWatch>(this, whatToWatch);
        }
    }
}
