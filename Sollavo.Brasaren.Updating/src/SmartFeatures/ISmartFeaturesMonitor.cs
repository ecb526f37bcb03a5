/*
 * Contract exposing a stream that signals when features change, and a stream for one feature
 * chosen by name.
 */
using System;

namespace Sollavo.Brasaren.Updating.SmartFeatures
{
    public interface ISmartFeaturesMonitor
    {
        IObservable<object> FeaturesUpdated { get; }

        IObservable<object> MonitorFeature(string featureName);
    }
}
