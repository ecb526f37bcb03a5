using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sollavo.IntelliForms.Tests.Research
{
    /// <summary>
    /// An interface answered by name: each member the test names gets its answer, any other
    /// member throws. For the program's wide interfaces (a cell, a form, the item handler) of
    /// which a test needs two or three members.
    /// </summary>
    public class Fake<T> : DispatchProxy
    {
        private Dictionary<string, Func<object[], object>> _answers;

        public static T With(params (string Member, Func<object[], object> Answer)[] answers)
        {
            var fake = DispatchProxy.Create<T, Fake<T>>();
            var dictionary = new Dictionary<string, Func<object[], object>>();
            foreach (var (member, answer) in answers)
            {
                dictionary[member] = answer;
            }
            ((Fake<T>)(object)fake)._answers = dictionary;
            return fake;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (_answers.TryGetValue(targetMethod.Name, out var answer))
            {
                return answer(args);
            }
            throw new NotSupportedException(typeof(T).Name + "." + targetMethod.Name);
        }
    }
}
