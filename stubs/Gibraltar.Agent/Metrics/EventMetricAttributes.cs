// A stand-in for Loupe's event metric attributes (library Gibraltar.Agent, which no registry here serves).
using System;

namespace Gibraltar.Agent.Metrics
{
    /// <summary>
    /// How the values of a metric are summarised.
    /// </summary>
    public enum SummaryFunction
    {
        Average = 0,
        Sum = 1,
        RunningAverage = 2,
        RunningSum = 3,
        Count = 4
    }

    /// <summary>
    /// Marks a class whose instances are written as samples of an event metric.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = false)]
    public sealed class EventMetricAttribute : Attribute
    {
        public EventMetricAttribute(string namespaceName, string categoryName, string counterName)
        {
            NamespaceName = namespaceName;
            CategoryName = categoryName;
            CounterName = counterName;
        }

        public string NamespaceName { get; }

        public string CategoryName { get; }

        public string CounterName { get; }

        public string Caption { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Marks a property, field or method without parameters whose value is a column of the
    /// event metric.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class EventMetricValueAttribute : Attribute
    {
        public EventMetricValueAttribute(string name, SummaryFunction summaryFunction, string unitCaption)
        {
            Name = name;
            SummaryFunction = summaryFunction;
            UnitCaption = unitCaption;
        }

        public string Name { get; }

        public SummaryFunction SummaryFunction { get; }

        public string UnitCaption { get; }

        public string Caption { get; set; }

        public string Description { get; set; }

        public bool IsDefaultValue { get; set; }
    }

    /// <summary>
    /// Marks the property, field or method without parameters whose value names the metric
    /// instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class EventMetricInstanceNameAttribute : Attribute
    {
    }
}
