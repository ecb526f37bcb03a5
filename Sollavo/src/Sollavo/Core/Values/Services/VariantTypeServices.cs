namespace Sollavo.Core.Values.Services {
    using System;

    public class VariantTypeServices : VariantTypeServicesBase<VariantTypeServices> {
        /// <summary>
        /// A process-wide instance, replaceable through UpdateTypeServices; reads are not
        /// synchronized with updates.
        /// </summary>
        private static IVariantTypeServices _variantTypeServices = new VariantTypeServices();

        /// <summary>Occurs when services are changed.</summary>
        public static event EventHandler<EventArgs<IVariantTypeServices>> ServicesChanged = (s, o) => { };

        /// <summary>Gets the type services.</summary>
        /// <value>The type services.</value>
        public static IVariantTypeServices TypeServices { get { return _variantTypeServices; } }

        /// <summary>Gets the type services.</summary>
        /// <returns>The type services instance.</returns>
        /// <typeparam name="T">The type of the type services.</typeparam>
        public static T GetTypeServices<T>() where T : IVariantTypeServices {
            // Throws InvalidCastException if the current services are not of type T.
            return (T)_variantTypeServices;
        }

        /// <summary>Updates the type services.</summary>
        /// <param name="typeServices">The type services.</param>
        public static void UpdateTypeServices(IVariantTypeServices typeServices) {
            // A null argument is ignored silently, so the current services and subscribers stay
            // unchanged.
            if (typeServices != null) {
                _variantTypeServices = typeServices;
                // The handler is copied to a local so an unsubscribe between the check and the
                // call cannot lead to a null invocation.
                var handler = ServicesChanged;
                if (handler != null) {
                    // The sender is null because the event is static.
                    handler(null, new EventArgs<IVariantTypeServices>(_variantTypeServices));
                }
            }
        }
    }
}
