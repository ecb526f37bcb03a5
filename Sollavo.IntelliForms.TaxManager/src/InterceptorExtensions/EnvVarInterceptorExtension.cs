/*
 * Answers the formset's environment-variable request for "Application" with the value
 * "IntelliForms". Initialize subscribes to the interceptor's pre-calculate stream; each
 * pre-calculate event yields a formset whose environment-variable request stream is then
 * subscribed to. Only the interceptor subscription is held, and disposing ends it.
 */
#region

using System;
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

#endregion

namespace Sollavo.IntelliForms.TaxManager.InterceptorExtensions
{
	/// <summary>
	/// Allows the <see cref="IFormsetPreCalculateInterceptor"/> to add a handler for the environment variable request
	/// event in the <see cref="FormsetPreCalculateArgs.Formset"/> and handles requests for the current application
	/// and returns value "IntelliForms"
	/// </summary>
	public class EnvVarInterceptorExtension : IntelliFormsContainerExtension, IDisposable
	{
		private readonly IFormsetPreCalculateInterceptor _interceptor;
		/// <summary>
		/// Null while no pre-calculate subscription is active; both Initialize and Dispose end it
		/// through DisposeSubscription.
		/// </summary>
		private IDisposable _interceptorSubscription;
		private bool _isDisposed;

		[ImportingConstructor]
		public EnvVarInterceptorExtension(IFormsetPreCalculateInterceptor interceptor)
		{
			_interceptor = interceptor;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(Boolean disposing)
		{
			// Repeated Dispose calls return here, so the subscription is ended at most once.
			if (_isDisposed)
			{
				return;
			}
			if (disposing)
			{
				DisposeSubscription();
			}
			_isDisposed = true;
		}

		public void DisposeSubscription()
		{
			if (_interceptorSubscription == null)
			{
				return;
			}
			_interceptorSubscription.Dispose();
			_interceptorSubscription = null;
		}

		protected override void Initialize()
		{
			// Ends any earlier subscription first, so calling Initialize again leaves one active
			// handler instead of two.
			DisposeSubscription();

			if (_interceptor != null)
			{
				_interceptorSubscription = _interceptor
					.PreCalculate
					.Subscribe(AttachToReturn);
			}
		}

		private void AttachToReturn(FormsetPreCalculateArgs args)
		{
			IFormset formset = args.Formset;
			if (formset == null)
			{
				return;
			}

			IObservable<ApplicationDataRequest> envVarSubject = formset.EnvironmentVariableRequest;
			if (envVarSubject == null)
			{
				return;
			}
			envVarSubject.Subscribe(this.SetFormsetEnvVarVariable);

		}

		private void SetFormsetEnvVarVariable(ApplicationDataRequest request)
		{
			// A request is answered only when both the type and the name match; any other request
			// keeps its value and Handled flag unchanged.
			if (request.RequestType.Equals("ENVVAR") && request.Name.Equals("Application"))
			{
				request.Value = (RuntimeValue)"IntelliForms";
				request.Handled = true;
			}
		}

	}
}
