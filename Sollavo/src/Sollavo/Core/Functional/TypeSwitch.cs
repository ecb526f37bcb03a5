using System;
using System.Collections.Generic;

namespace Sollavo.Core.Functional
{
    /// <summary>
    /// Replacement for switch/case statements - which in C# only allows enumerable objects within the case condition.
    /// Executes a delegate action based on the type it receives.  Allows for type casting and call dispatch
    /// while avoiding dynamic types and virtual method functionality.
    /// </summary>
    public static class TypeSwitch
    {
        /// <summary>
        /// When IsDefault is set, the entry matches anything and Type plays no part in choosing it.
        /// </summary>
        public class CaseInformation
        {
            public Type Type { get; set; }
            public bool IsDefault { get; set; }
            public Action<object> Action { get; set; }
        }

        /// <summary>
        /// Type switch - allows for a dynamic typesafe switch/case
        /// <example>
        ///   TypeSwitch.Do(obj,
        ///             TypeSwitch.Case((int i) => result = $"int: {i}" ),
        ///             TypeSwitch.Case((string s) =>  result = $"string: {s}"),
        ///             TypeSwitch.Case((float f) =>  result = $"float f" ),
        ///             TypeSwitch.Case((double d) =>  result = $"double d" ),
        ///             TypeSwitch.Case((AlarmExtended a) => result = value.AlarmHeader.AlarmStateId),
        ///             TypeSwitch.Default((obj) =>  result = $"Unknown casetype {obj.GetType().Name}");
        /// </example>
        /// </summary>
        /// <param name="source">Object to dynamically invoke associated action on.</param>
        /// <param name="cases">Defintions of type and actions to execute for types</param>
        public static void Do(object source, params CaseInformation[] cases)
        {
            // A null source throws NullReferenceException here.
            var type = source.GetType();
            // Cases are tried in order and only the first match runs, so a Default placed early
            // hides every case after it. If nothing matches, nothing runs.
            foreach (var entry in cases)
            {
                // IsAssignableFrom lets a case for a base class or interface match derived types,
                // so specific types must come before general ones.
                if (entry.IsDefault || entry.Type.IsAssignableFrom(type))
                {
                    entry.Action.Invoke(source);
                    break;
                }
            }
        }

        
        /// <summary>
        /// Slightly faster version of TypeSwitch - composes a switch statement based on the 
        /// cases specific the function call - converts a sequential evalution (order issue) into
        /// a dictionary lookup. Its much cheaper for large case statements to run.   Smaller tends to be slower
        /// due to overhead.
        /// </summary>
        public static Action<object> Create(params CaseInformation[] args)
        {
            // Without a Default case, unmatched objects are ignored.
            Action<object> defaultAction = (o) => { /*noop*/ };
            var lookup = new Dictionary<Type, Action<object>>();

            foreach (var entry in args)
            {
                if (entry.IsDefault)
                {
                    // If several defaults are given, the last one wins.
                    defaultAction = entry.Action;
                }
                else
                {
                    // Keyed by exact type, and a later duplicate replaces an earlier one. Unlike
                    // Do, base classes and interfaces never match, so order does not matter.
                    lookup[entry.Type] = entry.Action;
                }
            }
            
            return new Action<object>((obj) =>
            {
                // A null obj throws NullReferenceException here.
                var type = obj.GetType();
                if (lookup.TryGetValue(type, out Action<object> action))
                {
                    action.Invoke(obj);
                }
                else
                {
                    defaultAction.Invoke(obj);
                }
            });
            
        }
        
        /// <summary>
        /// Cases for the TypeSwitch function
        /// </summary>
        public static CaseInformation Case<T>(Action<T> action)
        {
            // The cast holds for everything Do or Create routes here, since both only choose this
            // case when the object's type is T or derives from it.
            return new CaseInformation
            {
                Type = typeof(T),
                Action = obj => action((T)obj)
            };
        }

        /// <summary>
        /// Drop through everything else case for the TypeSwitch function.
        /// </summary>
        public static CaseInformation Default(Action<object> action)
        {
            // IsDefault decides the match before Type is looked at.
            return new CaseInformation
            {
                Type = typeof(object),
                IsDefault = true,
                Action = action
            };
        }

    }
}
