using System;
using System.Reflection;
using Unity;
using Unity.Builder;
using Unity.Resolution;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    /// <summary>
    /// Build plan for Lazy&lt;T&gt;: the Lazy is made at once and resolves T from the container,
    /// under the requested name, when its Value is first read. T then goes through the same
    /// strategies as any other request, so a MEF export can stand behind it.
    /// </summary>
    public class LazyResolveBuildPlanPolicy
    {
        private static readonly MethodInfo GenericBuildResolveLazyMethod = typeof(LazyResolveBuildPlanPolicy).GetMethod(nameof(BuildResolveLazy), BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Gives the plan for one closed Lazy&lt;T&gt;; Unity keeps it with that registration.
        /// </summary>
        public ResolveDelegate<BuilderContext> GetResolver(ref BuilderContext context)
        {
            var type = context.Type.GetGenericArguments()[0];
            return (ResolveDelegate<BuilderContext>)GenericBuildResolveLazyMethod.MakeGenericMethod(type).CreateDelegate(typeof(ResolveDelegate<BuilderContext>));
        }

        private static object BuildResolveLazy<T>(ref BuilderContext context)
        {
            var container = context.Container;
            var name = context.Name;
            context.Existing = new Lazy<T>(() => container.Resolve<T>(name));
            return context.Existing;
        }
    }
}
