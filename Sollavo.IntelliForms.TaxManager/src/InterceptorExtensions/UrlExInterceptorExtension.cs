/*
 * Handles the URLEX runtime event by opening the URL held in the event's second argument.
 * Initialize subscribes to pre-calculate notifications, and each notification attaches a URLEX
 * filter to that formset's GenEvent stream. Matching events run UrlExEvent, which wraps the open
 * call in a usage metric when the source form can be identified.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Linq;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.IntelliForms.TaxManager.InterceptorExtensions
{
    public class UrlExInterceptorExtension : IntelliFormsContainerExtension, IDisposable
    {
        private const string UrlExEventName = "URLEX";

        private readonly IFormsetPreCalculateInterceptor _interceptor;
        private IDisposable? _interceptorSubscription;

        [ImportingConstructor]
        public UrlExInterceptorExtension(IFormsetPreCalculateInterceptor interceptor)
        {
            _interceptor = interceptor;
        }

        public void ExposeInitialize()
        {
            Initialize();
        }

        protected override void Initialize()
        {
            // Dropping an earlier subscription keeps repeated initialization from stacking
            // pre-calculate handlers.
            DisposeSubscription();

            if (_interceptor != null)
                _interceptorSubscription = _interceptor.PreCalculate.Subscribe(AttachToUrlExEvent);
        }

        private static void AttachToUrlExEvent(FormsetPreCalculateArgs args)
        {
            var formset = args.Formset;
            // The event name is upper-cased before comparison, so any casing of URLEX passes.
            formset.GenEvent.Where(evt => evt.Name.ToUpper() == UrlExEventName)
                .Subscribe(d => UrlExEvent(d, formset));
        }

        private static async void UrlExEvent(Sollavo.Runtime.Calculation.Values.GenEventData? runtimeEvent, IFormset formset)
        {
            if (runtimeEvent == null) return;

            // The metric may be null, which a using declaration allows. When present, it is
            // disposed after the open call completes.
            using var metric = GetFormUsageMetric(runtimeEvent.Context, formset);
            // Open the URL in the client's default web browser
            await OpenUrlHelper.Open(runtimeEvent.Arg2.AsString);
        }

        private static FormsUsageMetric? GetFormUsageMetric(IUniformId context, IFormset formset)
        {
            // A metric is built only when the context yields a form key, a form in formset has
            // that key, and that form has an OLDosName cell; otherwise the result is null.
            var formKey = GetFormKey(context);
            FormsUsageMetric? metric = null;
            if (!formKey.Equals(FormKey.Null))
            {
                var usedForm = formset.FindForm(f => f.FormKey.Equals(formKey));
                if (usedForm != null)
                {
                    var formNameCell = usedForm.GetCellByName("OLDosName");

                    if (formNameCell != null)
                    {
                        var formName = formNameCell.Value.AsString;

                        // Uses the formset id, the key's table name and instance id, the OLDosName
                        // value and the master version; every other argument is false or an empty
                        // string.
                        metric = new FormsUsageMetric(formset.Id.Id.ToString(), formKey.TableName,
                            formName, usedForm.MasterId.Version.ToString(), false, "", "", "", "", formKey.InstanceId, "",
                            "");
                    }
                }
            }

            return metric;
        }

        private static FormKey GetFormKey(IUniformId context)
        {
            // Reads the key from the context's grandparent segment and returns FormKey.Null when
            // any link is missing or the value is not a FormKey.
            if (context == null || context.Parent?.Parent?.Segment?.Value == null ||
                !(context.Parent.Parent.Segment.Value is FormKey))
            {
                return FormKey.Null;
            }

            return (FormKey)context.Parent.Parent.Segment.Value;
        }

        public void DisposeSubscription()
        {
            // Returns at once when not subscribed; clearing the field lets Initialize subscribe
            // again.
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
