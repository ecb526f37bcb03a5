using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    /// <summary>
    /// Global hubs that relay requests and gen_event calls from every formset to application-level
    /// listeners.
    /// </summary>
    public static class Formset
    {
        private static readonly Subject<GlobalApplicationDataRequest> _globalAppDataRequest =
            new Subject<GlobalApplicationDataRequest>();

        private static readonly Subject<GlobalGenEventData> _globalGenEvent = new Subject<GlobalGenEventData>();

        /// <summary>
        /// Called from formsets whenever an environment variable is requested for the first time.  The
        /// one instance recieves events from all formsets.  Use GlobalApplicationDataRequest.Formset property
        /// to determine which formset the requests originated from.
        /// Views and other global level aggregators set the Value property and the Handled to true to
        /// return data to the formsets to prevent the "forms must be loaded" error.
        /// </summary>
        public static void OnGlobalEnvironmentVariableRequest(ApplicationDataRequest request, IFormset formset)
        {
            var newRequest = new GlobalApplicationDataRequest(request.RequestType, request.Name,request.Context, formset)
            {
                Value = request.Value
            };

            // Subscribers run synchronously during OnNext, so Handled and Value are already set
            // when it returns.
            _globalAppDataRequest.OnNext(newRequest);

            if (newRequest.Handled)
            {
                // The value is copied back only when a listener marked the request handled;
                // otherwise the request is left untouched.
                request.Value = newRequest.Value;
                request.Handled = true;
            }
        }

        /// <summary>
        /// When any formset calls gen_event to change the status bar, this event is called.  
        /// If the arg1 of GlobalGenEventData gets changed, the caller of gen_event "listens" to the change.
        /// </summary>
        /// <param name="genEvent"></param>
        public static void OnGlobalGenEvent(GenEventData genEvent, IFormset formset)
        {
            var globalGenEvent = new GlobalGenEventData(genEvent, formset);
            _globalGenEvent.OnNext(globalGenEvent);
            // Arg1 is copied back even with no listener, so the caller always sees the global
            // copy's Arg1.
            genEvent.Arg1 = globalGenEvent.Arg1;
        }

        public static IObservable<GlobalApplicationDataRequest> GlobalEnvironmentVariableRequest => _globalAppDataRequest.AsObservable();

        /// <summary>
        /// Handles all gen_event calls
        /// </summary>
        /// <returns>args.Handled = true if you handle it and do not want it "displayed" on the status bar.  You do not need to 'listen' to "args."</returns>
        public static IObservable<GlobalGenEventData> GlobalGenEvent => _globalGenEvent.AsObservable();
    }
}
