/*
 * Intercepts Unity requests for IEnumerable<T> and IEnumerable<Lazy<T>> and builds the list
 * itself. PreBuildUp picks a generic helper, closes it over the element type and calls it through
 * a Resolver delegate. Each helper resolves every Unity registration of T by name. It then appends
 * the MEF exports of T from the container held by ICompositionContainerPolicy, leaving out those
 * that IsUnityExport flags. The list goes into context.Existing, and BuildComplete is set so no
 * later stage builds it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Sollavo.Infrastructure.MefUnityIntegration;
using Unity.Builder;
using Unity;
using Unity.Policy;
using Unity.Strategies;
using Unity.Resolution;

namespace Sollavo.Infrastructure.MefUnityIntegration
{
    public class EnumerableResolutionStrategy : BuilderStrategy
    {
        /// <summary>
        /// Both MethodInfos are looked up once, by name, among the private static methods declared
        /// here. If either method is renamed, the lookup yields null and MakeGenericMethod fails.
        /// </summary>
        private static readonly MethodInfo GenericResolveEnumerableMethod =  typeof(EnumerableResolutionStrategy).GetMethod("ResolveEnumerable", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Static);
        private static readonly MethodInfo GenericResolveLazyEnumerableMethod = typeof(EnumerableResolutionStrategy).GetMethod("ResolveLazyEnumerable", BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Static);

        public override void PreBuildUp(ref BuilderContext context)
        {
            if (IsResolvingIEnumerable(context.Type))
            {
                MethodInfo method;
                var typeToBuild = GetTypeToBuild(context.Type);
                if (IsResolvingLazy(typeToBuild))
                {
                    // Unwraps one more level: for IEnumerable<Lazy<Foo>>, typeToBuild goes from
                    // Lazy<Foo> to Foo.
                    typeToBuild = GetTypeToBuild(typeToBuild);
                    method = GenericResolveLazyEnumerableMethod.MakeGenericMethod(typeToBuild);
                }
                else
                {
                    method = GenericResolveEnumerableMethod.MakeGenericMethod(typeToBuild);
                }

                // The closed helper matches Resolver's signature, so it can be bound as a delegate
                // that takes the context by reference.
                var resolver = (Resolver)Delegate.CreateDelegate(typeof(Resolver), method);

                context.Existing = resolver(ref context);
                context.BuildComplete = true;
            }
        }

        private delegate object Resolver(ref BuilderContext context);

        private static Type GetTypeToBuild(Type type)
        {
            // Callers pass only IEnumerable<> or Lazy<> types, which have exactly one generic
            // argument.
            return type.GetGenericArguments().First();
        }

        private static bool IsResolvingIEnumerable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof (IEnumerable<>);
        }

        private static bool IsResolvingLazy(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>);
        }

        public static IEnumerable<Lazy<object>> ResolveAllInternal(ExportProvider exportProvider, Type type, string name)
        {
            if (exportProvider == null)
            {
                throw new ArgumentNullException("exportProvider");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            var cachedParts = exportProvider.GetExports(type, null, name).Memoize();
            if (!cachedParts.Any())
            {
                return Enumerable.Empty<Lazy<object>>();
            }

            return cachedParts.Where(export => !UnityExportDefinition.IsUnityExport(export)).Cast<Lazy<object>>().ToList();
        }

        private static object ResolveLazyEnumerable<T>(ref BuilderContext context)
        {
            var container = context.Container;
            var type = typeof(T);
            var typeWrapper = typeof(Lazy<T>);

            var items = ResolveAll(container, type, typeWrapper).OfType<Lazy<T>>().ToList();

            // The policy is stored under a null type key. When it is absent, only Unity
            // registrations are returned.
            var exportProvider = (ICompositionContainerPolicy)context.Get(null, typeof(ICompositionContainerPolicy));
            if (exportProvider != null)
            {
                var parts = ResolveAllInternal(exportProvider.Container, type, null);
                // Each export is wrapped in a new Lazy<T>, so the export's value is not created
                // until that Lazy is read.
                items.AddRange(parts.Select(innerPart => new Lazy<T>(() => (T)innerPart.Value)));
            }

            return items;
        }

        private static object ResolveEnumerable<T>(ref BuilderContext context)
        {
            var container = context.Container;
            var type = typeof(T);

            var items = ResolveAll(container, type, type).OfType<T>().ToList();

            var exportProvider = (ICompositionContainerPolicy)context.Get(null, typeof(ICompositionContainerPolicy));
            if (exportProvider != null)
            {
                var parts = ResolveAllInternal(exportProvider.Container, type, null);
                // Unlike the lazy path, AddRange reads every part.Value here, so all exports are
                // created right away.
                items.AddRange(parts.Select(part => (T)part.Value));
            }

            return items;
        }

        private static IEnumerable<object> ResolveAll(Unity.IUnityContainer container, Type type, Type typeWrapper)
        {
            var names = GetRegisteredNames(container, type);
            if (type.IsGenericType)
            {
                // For a closed generic such as IRepo<int>, registrations of the open IRepo<> are
                // included too.
                names = names.Concat(GetRegisteredNames(container, type.GetGenericTypeDefinition()));
            }

            return names.Distinct().Select(t => t.Name)
                .Select(name => container.Resolve(typeWrapper, name));
        }

        private static IEnumerable<IContainerRegistration> GetRegisteredNames(Unity.IUnityContainer container, Type type)
        {
            // Matches exact RegisteredType only, so registrations under base types or interfaces
            // of T are not found.
            return container.Registrations.Where(t => t.RegisteredType == type);
        }
    }
}
