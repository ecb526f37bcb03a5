/*
 * Checks the link between a Unity container and a MEF catalog made by RegisterCatalog. MEF parts
 * import services registered in Unity, Unity builds types whose dependencies are MEF exports, and
 * enumerables and lazies combine both sources. An unnamed Unity mapping takes precedence over a
 * MEF export, while two MEF exports of one contract fail as ambiguous. The nested types are the
 * small parts and services these tests use, and Join wraps the given part types in a TypeCatalog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Sollavo.Infrastructure.MefUnityIntegration;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Infrastructure
{
    /// <summary>
    /// A Unity container and a MEF catalog joined by
    /// MefCreationExtension.RegisterCatalog, as the start joins them.
    /// </summary>
    public class CompositionTests
    {
        /// <summary>
        /// IClock is registered only in Unity, so MefReport can get it only through the link
        /// between the containers.
        /// </summary>
        public interface IClock { }
        public class UnityClock : IClock { }

        public interface IGreeter { }

        /// <summary>
        /// MefGreeter and OtherMefGreeter export the same contract; they are put in one catalog
        /// only in the ambiguity test.
        /// </summary>
        [Export(typeof(IGreeter))]
        public class MefGreeter : IGreeter { }

        [Export(typeof(IGreeter))]
        public class OtherMefGreeter : IGreeter { }

        public class UnityGreeter : IGreeter { }

        [Export]
        public class MefReport
        {
            [ImportingConstructor]
            public MefReport(IClock clock)
            {
                Clock = clock;
            }

            public IClock Clock { get; }
        }

        /// <summary>
        /// Not a MEF part: Unity builds it, filling the constructor from a MEF export and then the
        /// [Import] property.
        /// </summary>
        public class UnityConsumer
        {
            public UnityConsumer(IGreeter greeter)
            {
                Greeter = greeter;
            }

            public IGreeter Greeter { get; }

            [Import]
            public MefReport Report { get; set; }
        }

        /// <summary>
        /// Returns the CompositionContainer made by RegisterCatalog; tests that need only the Unity
        /// side ignore it.
        /// </summary>
        private static CompositionContainer Join(IUnityContainer unity, params Type[] parts)
        {
            return MefCreationExtension.RegisterCatalog(unity, new TypeCatalog(parts));
        }

        [Fact]
        public void MefImportsAUnityServiceAndUnityBuildsWithMefExports()
        {
            var unity = new UnityContainer();
            var mef = Join(unity, typeof(MefReport), typeof(MefGreeter));
            // Registered after Join and still found at 387, so MEF asks Unity when it imports, not
            // when the catalog is joined; the container-controlled lifetime makes both Resolve
            // calls give one instance.
            unity.RegisterType<IClock, UnityClock>(new ContainerControlledLifetimeManager());

            var report = mef.GetExportedValue<MefReport>();
            Assert.Same(unity.Resolve<IClock>(), report.Clock);

            // Unity builds the consumer: its constructor gets the MEF export, and its [Import] is
            // satisfied afterwards from the same MEF container.
            var consumer = unity.Resolve<UnityConsumer>();
            // Same instance, since MEF shares a part that declares no creation policy.
            Assert.Same(mef.GetExportedValue<IGreeter>(), consumer.Greeter);
            Assert.Same(report, consumer.Report);
            // Each container is registered in the other, so either can be resolved from its
            // counterpart.
            Assert.Same(mef, unity.Resolve<CompositionContainer>());
            Assert.Same(unity, mef.GetExportedValue<IUnityContainer>());
        }

        [Fact]
        public void EnumerablesAndLaziesJoinUnityRegistrationsWithMefExports()
        {
            var unity = new UnityContainer();
            Join(unity, typeof(MefGreeter));
            // Registered under a name, so it adds to the enumerable without becoming the default
            // IGreeter.
            unity.RegisterType<IGreeter, UnityGreeter>("unity");

            var all = unity.Resolve<IEnumerable<IGreeter>>().ToList();
            // Unity's registrations come first and MEF's exports after them.
            Assert.Collection(all, g => Assert.IsType<UnityGreeter>(g), g => Assert.IsType<MefGreeter>(g));

            var lazies = unity.Resolve<IEnumerable<Lazy<IGreeter>>>().ToList();
            Assert.Equal(2, lazies.Count);
            // Resolving the enumerable creates no greeter; each is built only when its Value is
            // read.
            Assert.All(lazies, l => Assert.False(l.IsValueCreated));
            // Index 1 is the MEF export, following the order shown at 407.
            Assert.IsType<MefGreeter>(lazies[1].Value);

            // A named Lazy goes to the named Unity registration and is still created only on
            // Value.
            var lazy = unity.Resolve<Lazy<IGreeter>>("unity");
            Assert.False(lazy.IsValueCreated);
            Assert.IsType<UnityGreeter>(lazy.Value);
        }

        [Fact]
        public void AUnityMappingWinsOverMefAndTwoMefExportsAreAmbiguous()
        {
            var mapped = new UnityContainer();
            Join(mapped, typeof(MefGreeter));
            // An unnamed Unity mapping is chosen over the MEF export of the same type.
            mapped.RegisterType<IGreeter, UnityGreeter>();
            Assert.IsType<UnityGreeter>(mapped.Resolve<IGreeter>());

            var ambiguous = new UnityContainer();
            Join(ambiguous, typeof(MefGreeter), typeof(OtherMefGreeter));
            var error = Record.Exception(() => ambiguous.Resolve<IGreeter>());
            // The error may come wrapped in ResolutionFailedException, so one level is unwrapped
            // before checking for ImportCardinalityMismatchException.
            Assert.IsType<ImportCardinalityMismatchException>(error is ResolutionFailedException ? error.InnerException : error);
        }
    }
}
