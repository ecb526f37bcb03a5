/*
 * Sets the FormNoLink cell to true on each form as it loads into a formset. Initialize subscribes
 * to the interceptor's pre-calculate stream. Each pre-calculate notification attaches OnFormLoaded
 * to that formset's FormLoaded stream, and that handler writes the cell. Only the pre-calculate
 * subscription is held in a field, so DisposeSubscription stops further attachments.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Linq;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.IntelliForms.TaxManager.InterceptorExtensions
{
    public class FormNoLinkInterceptorExtension : IntelliFormsContainerExtension, IDisposable
    {
        private readonly IFormsetPreCalculateInterceptor _interceptor;
        private IDisposable? _interceptorSubscription;

        [ImportingConstructor]
        public FormNoLinkInterceptorExtension(IFormsetPreCalculateInterceptor interceptor)
        {
            _interceptor = interceptor;
        }

        /// <summary>
        /// Public entry to the protected Initialize, so code outside the container can start or
        /// restart the subscription.
        /// </summary>
        public void ExposeInitialize()
        {
            Initialize();
        }

        protected override void Initialize()
        {
            // Dropping any earlier subscription first means repeated initialization leaves one
            // active pre-calculate subscription.
            DisposeSubscription();

            // With no interceptor nothing is subscribed and the field stays null, which
            // DisposeSubscription tolerates.
            if (_interceptor != null)
                _interceptorSubscription = _interceptor.PreCalculate.Subscribe(AttachToFormLoaded);

        }

        private void AttachToFormLoaded(FormsetPreCalculateArgs obj)
        {
            obj.Formset.FormLoaded.Subscribe(OnFormLoaded);
        }

        private static void OnFormLoaded(IForm form)
        {
            // Forms without a cell of this name are left untouched.
            var cell = form.GetCellByName("FormNoLink");
            if (cell == null) return;

            // The using declaration keeps this scope open until the method returns, so the
            // assignment below runs inside it.
            using var none = cell.Formset.Data.CreateNonModificationScope("Form no link");
            cell.Value = true; // Mark as true since WB does not return this variable when retrieved
        }
        public void DisposeSubscription()
        {
            // Returns at once when nothing is subscribed, so repeated calls do nothing; clearing
            // the field lets Initialize subscribe again.
            if (_interceptorSubscription == null) return;

            _interceptorSubscription.Dispose();
            _interceptorSubscription = null;
        }

        public void Dispose()
        {
            DisposeSubscription();
        }
    }
}
