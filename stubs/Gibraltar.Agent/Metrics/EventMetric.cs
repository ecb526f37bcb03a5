// A stand-in for Loupe's EventMetric (library Gibraltar.Agent, which no registry here serves).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Diagnostics;

namespace Gibraltar.Agent.Metrics
{
    /// <summary>
    /// Writes one sample of an event metric: the object's class carries [EventMetric], its
    /// members carry [EventMetricValue] and [EventMetricInstanceName]; their values are read
    /// now and written as one line through System.Diagnostics.Trace.
    /// </summary>
    public static class EventMetric
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Write(object metricData)
        {
            if (metricData == null)
            {
                throw new ArgumentNullException(nameof(metricData));
            }

            Type type = metricData.GetType();
            EventMetricAttribute definition = type.GetCustomAttribute<EventMetricAttribute>(true);
            if (definition == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, "The type {0} is not marked as an event metric.", type.FullName),
                    nameof(metricData));
            }

            string instanceName = null;
            var values = new List<KeyValuePair<string, object>>();
            foreach (MemberInfo member in AllMembers(type))
            {
                if (member.GetCustomAttribute<EventMetricInstanceNameAttribute>() != null)
                {
                    instanceName = Convert.ToString(Read(member, metricData), CultureInfo.InvariantCulture);
                }

                EventMetricValueAttribute value = member.GetCustomAttribute<EventMetricValueAttribute>();
                if (value != null && values.All(v => v.Key != value.Name))
                {
                    values.Add(new KeyValuePair<string, object>(value.Name, Read(member, metricData)));
                }
            }

            var line = new StringBuilder();
            line.Append(definition.NamespaceName).Append('.').Append(definition.CategoryName).Append('.').Append(definition.CounterName);
            if (!string.IsNullOrEmpty(instanceName))
            {
                line.Append(" (").Append(instanceName).Append(')');
            }

            line.Append(": ");
            line.Append(string.Join("; ", values.Select(v => v.Key + "=" + Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
            // The sample is only written as one text line to the Trace listeners under the
            // category "Metric". Loupe's EventMetric.Write instead records the sample in the
            // session's own metric data.
            Trace.WriteLine(line.ToString(), "Metric");
        }

        private static IEnumerable<MemberInfo> AllMembers(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo member in t.GetMembers(Members | BindingFlags.DeclaredOnly))
                {
                    if (member is PropertyInfo || member is FieldInfo || (member is MethodInfo m && m.GetParameters().Length == 0))
                    {
                        yield return member;
                    }
                }
            }
        }

        private static object Read(MemberInfo member, object target)
        {
            try
            {
                switch (member)
                {
                    case PropertyInfo property:
                        return property.GetValue(target);
                    case FieldInfo field:
                        return field.GetValue(target);
                    case MethodInfo method:
                        return method.Invoke(target, null);
                    default:
                        return null;
                }
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}
