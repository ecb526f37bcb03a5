/*
 * When Unity is asked for IEnumerable<T> or IEnumerable<Lazy<T>>, PreBuildUp closes the matching
 * private generic resolver over T through reflection, runs it, and ends the build with the
 * returned list. Each resolver first resolves, by name, every Unity registration whose registered
 * type is T or, for a generic T, its open generic definition. If a composition container policy is
 * present, it then appends the MEF exports of T that are not flagged as Unity exports. The list
 * therefore holds the Unity-resolved items first and the MEF items after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Unity;
using Unity.Builder;
using Unity.Builder.Strategy;
using Unity.Policy;
using Unity.Resolution;

namespace Sollavo.IntelliForms.Infrastructure.MefUnityIntegration
{
    /// <summary>
    /// Substitutes to the current container all the exports available via a composition container that are registered with the same contract. 
    /// </summary>
    public class EnumerableResolutionStrategy : BuilderStrategy
    {
        /// <summary>
        /// Matches the signature of ResolveEnumerable&lt;T&gt; and ResolveLazyEnumerable&lt;T&gt;
        /// once they are closed, so Delegate.CreateDelegate can bind either one as a static method.
        /// </summary>
        private delegate object Resolver(IBuilderContext context);

        /// <summary>
        /// Looks up the open generic method by name among this class's own static non-public
        /// members. PreBuildUp closes it with MakeGenericMethod for each element type it meets.
        /// </summary>
        private static readonly MethodInfo GenericResolveEnumerableMethod = typeof(EnumerableResolutionStrategy).GetMethod(nameof(ResolveEnumerable), BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.NonPublic);

        private static readonly MethodInfo GenericResolveLazyEnumerableMethod = typeof(EnumerableResolutionStrategy).GetMethod(nameof(ResolveLazyEnumerable), BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.NonPublic);

        public override void PreBuildUp(IBuilderContext context)
        {
            // Only closed IEnumerable<> build keys are handled. Every other key passes through
            // this strategy untouched.
            if (IsResolvingIEnumerable(context.BuildKey.Type))
            {
                MethodInfo method;
                // Example: for IEnumerable<Lazy<IFoo>>, type is first Lazy<IFoo>, then IFoo, and
                // the lazy resolver is chosen. For IEnumerable<IFoo>, type stays IFoo.
                var type = GetTypeToBuild(context.BuildKey.Type);
                if (IsResolvingLazy(type))
                {
                    type = GetTypeToBuild(type);
                    method = GenericResolveLazyEnumerableMethod.MakeGenericMethod(type);
                }
                else
                {
                    method = GenericResolveEnumerableMethod.MakeGenericMethod(type);
                }

                var resolver = (Resolver)Delegate.CreateDelegate(typeof(Resolver), method);
                // The result is a List<T> or List<Lazy<T>>, and either satisfies the requested
                // IEnumerable<>. MefCreationStrategy checks BuildComplete and skips its own export
                // lookup once this is set.
                context.Existing = resolver(context);
                context.BuildComplete = true;
            }
        }

        /// <summary>
        /// Gets the type of the object to resolve from the building context
        /// </summary>
        /// <param name="type">Type being built</param>
        /// <returns>Type of the object to resolve</returns>
        private static Type GetTypeToBuild(Type type)
        {
            // Assumes a generic type with at least one type argument. Both callers only pass types
            // that IsResolvingIEnumerable or IsResolvingLazy has already accepted.
            return type.GetGenericArguments()[0];
        }

        /// <summary>
        /// Determines if the context requires to resolve all exports.
        /// </summary>
        /// <param name="type">Type being built</param>
        /// <returns>True if all exports should be resolved</returns>
        private static bool IsResolvingIEnumerable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>);
        }

        /// <summary>
        /// Determines if the context requires to resolve the exports lazily.
        /// </summary>
        /// <param name="type">Type being built</param>
        /// <returns>True if the imported object should be lazy</returns>
        private static bool IsResolvingLazy(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>);
        }

        /// <summary>
        /// Returns every export of the type under the given contract name; the callers here pass
        /// null. It throws ArgumentNullException for a null provider or type. It drops exports that
        /// UnityExportDefinition.IsUnityExport accepts and returns them as a materialized list of
        /// Lazy&lt;object&gt;.
        /// </summary>
        public static IEnumerable<Lazy<object>> ResolveAllInternal(ExportProvider exportProvider, Type type, string name)
        {
            if (exportProvider == null)
            {
                throw new ArgumentNullException(nameof(exportProvider));
            }

            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            var exports = exportProvider.GetExports(type, null, name).Memoize();
            if (!exports.Any())
                return Enumerable.Empty<Lazy<object>>();

            return exports.Where(export => !UnityExportDefinition.IsUnityExport(export)).Cast<Lazy<object>>().ToList();
        }

        /// <summary>
        /// Lazy variant: Unity registrations are resolved as Lazy&lt;T&gt;, and MEF exports are
        /// re-wrapped so their values are created only when each Lazy is read.
        /// </summary>
        private static object ResolveLazyEnumerable<T>(IBuilderContext context)
        {
            var container = context.Container;
            var type = typeof(T);
            var typeWrapper = typeof(Lazy<T>);

            var lazys = ResolveAll(container, type, typeWrapper)
                .OfType<Lazy<T>>()
                .ToList();

            // The policy is read with a null build key, so it finds the default that
            // MefCreationExtension.Initialize sets. Without it, only Unity registrations are
            // returned.
            var compositionContainerPolicy = context.Policies.Get<ICompositionContainerPolicy>(null);
            if (compositionContainerPolicy != null)
            {
                var internalLazys = ResolveAllInternal(compositionContainerPolicy.Container, type, null);
                // The cast to T runs inside the new Lazy, so an export of the wrong type fails
                // only when its Value is first read.
                lazys.AddRange(internalLazys.Select(innerPart => new Lazy<T>(() => (T)innerPart.Value)));
            }

            return lazys;
        }

        /// <summary>
        /// Eager variant: each MEF export's Value is read here, so every matching MEF part is
        /// created at resolve time.
        /// </summary>
        private static object ResolveEnumerable<T>(IBuilderContext context)
        {
            var container = context.Container;
            var type = typeof(T);

            // OfType<T> discards null results and anything that is not a T.
            var objs = ResolveAll(container, type, type)
                .OfType<T>()
                .ToList();

            var compositionContainerPolicy = context.Policies.Get<ICompositionContainerPolicy>(null);
            if (compositionContainerPolicy != null)
            {
                var internalLazys = ResolveAllInternal(compositionContainerPolicy.Container, type, null);
                objs.AddRange(internalLazys.Select(part => (T)part.Value));
            }

            return objs;
        }

        /// <summary>
        /// Example: for T = IHandler&lt;Order&gt;, registrations of both IHandler&lt;Order&gt; and
        /// IHandler&lt;&gt; are collected, and each name, including a null default name, is
        /// resolved as typeWrapper. The Resolve calls are deferred until the caller enumerates,
        /// which both callers do at once through ToList.
        /// </summary>
        private static IEnumerable<object> ResolveAll(IUnityContainer container, Type type, Type typeWrapper)
        {
            IEnumerable<Unity.Registration.IContainerRegistration> expression;
            expression = GetRegisteredNames(container, type);

            if (type.IsGenericType)
            {
                expression = expression.Concat(GetRegisteredNames(container, type.GetGenericTypeDefinition()));
            }

            return expression
                .Distinct()
                .Select(t => t.Name)
                .Select(name => container.Resolve(typeWrapper, name));
        }

        /// <summary>
        /// Matches on exact equality of RegisteredType. Registrations of base types or interfaces
        /// that T implements are not included.
        /// </summary>
        private static IEnumerable<Unity.Registration.IContainerRegistration> GetRegisteredNames(
            IUnityContainer container,
            Type type)
        {
            return from registration
                in container.Registrations
                   where registration.RegisteredType == type
                   select registration;
        }
    }
}
