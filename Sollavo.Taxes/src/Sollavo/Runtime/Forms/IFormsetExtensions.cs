namespace Sollavo.Runtime.Forms
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Sollavo.Core;
	using Sollavo.Runtime.Structure.Forms;
	using Sollavo.Runtime.Structure.Forms.Client;
	using Sollavo.Taxes;
	using Sollavo.Taxes.Structure.Forms.Masters;

	/// <summary>
	/// Provides Sollavo Runtime IFormset extensions.
	/// </summary>
	public static class IFormsetExtensions
	{
		/// <summary>
		/// Billing forms are found by this master name, both among existing forms and in the
		/// descriptor catalog.
		/// </summary>
		public const string BillingFormName = "BILLING";

		public static FormEntityType GetFormsetType<TDescriptor>( this IFormset formset, IUserAddableFormDescriptorCatalog<TDescriptor> catalog ) where TDescriptor : TaxFormDescriptorBase<TDescriptor>
		{
			// The signature descriptor decides the formset type; with no signature form the type
			// is None.
			TDescriptor signatureDescriptor = catalog.GetExistingDescriptors( formset ).FirstOrDefault( d => d.IsSignature );
			return signatureDescriptor?.EntityType ?? FormEntityType.None;
		}

		/// <summary>
		/// Gets the signature form from a formset.
		/// </summary>
		/// <param name="formset">The formset.</param>
		/// <returns>The signature form, if within the formset.</returns>
		public static Optional<IForm> GetSignatureForm( this IFormset formset )
		{
			// Signature forms are recognised by a table name starting with "$"; the first match is
			// used.
			var form = formset.Forms.FirstOrDefault( f => f.FormKey.TableName.StartsWith( "$" ) );
			return ( form == null ) ? Optional.CreateEmpty<IForm>() : Optional.Create( form );
		}

		/// <summary>
		/// Determines whether a formset has a signature form. 
		/// </summary>
		/// <param name="formset">The formset.</param>
		/// <returns>Whether the formset has a signature form.</returns>
		public static bool HasSignatureForm( this IFormset formset )
		{
			return formset.GetSignatureForm().HasValue;
		}

		/// <summary>
		/// Gets the storage path.
		/// </summary>
		/// <param name="formsetServer">The formset server.</param>
		/// <param name="formsetId">The formset id.</param>
		/// <returns>The storage path.</returns>
		public static string GetStoragePath( this IFormsetManager formsetServer, FormsetId formsetId )
		{
			throw new NotSupportedException( "Chop!" );
		}

		/// <summary>
		/// Gets the storage folder.
		/// </summary>
		/// <param name="formset">The formset.</param>
		/// <returns>The storage folder.</returns>
		public static string GetStorageFolder( this IFormset formset )
		{
			throw new NotSupportedException( "Chop!" );
		}

		/// <summary>
		/// Creates a ContextAwareForumlaEvaluator for the formset with a given context.
		/// </summary>
		/// <param name="formset">The Formset the returned object will evaluate formulas against.</param>
		/// <param name="evaluationContext">A context that all final attributes can be found within.</param>
		/// <returns>A ContextAwareFormulaEvaluator that can evaluate formulas of all types based upon the given Formset and context.</returns>
		public static Structure.Forms.Common.IContextAwareFormulaEvaluator CreateFormulaEvaluator( this IFormset formset, UniformIds.INavigableByUniformId evaluationContext )
		{
			return new Structure.Forms.Common.ContextAwareFormulaEvaluator( formset, evaluationContext );
		}

		#region Billing Methods

		/// <summary>
		/// Gets the billing.
		/// </summary>
		/// <param name="formset">The formset.</param>
		/// <returns>The billing form, if within the formset.</returns>
		public static Optional<IForm> GetBillingForm( this IFormset formset )
		{
			var form = formset.FindForm( f => f.MasterName == BillingFormName );
			return ( form == null ) ? Optional.CreateEmpty<IForm>() : Optional.Create( form );
		}

		/// <summary>
		/// Determines whether a formset has a billing form. 
		/// </summary>
		/// <param name="formset">The formset.</param>
		/// <returns>Whether the formset has a billing form.</returns>
		public static bool HasBillingForm( this IFormset formset )
		{
			return formset.GetBillingForm().HasValue;
		}

		/// <summary>
		/// Determines the Billing Form Descriptor.
		/// </summary>
		/// <param name="formset">The formset.</param>
		/// <param name="catalog"></param>
		/// <returns>The latest billing form descriptor, if any is available.</returns>
		public static TaxFormDescriptor GetBillingFormDescriptor( this IFormset formset, IUserAddableFormDescriptorCatalog<TaxFormDescriptor> catalog )
		{
			// Several billing versions may be available; ordering by version and taking the last
			// picks the highest.
			return catalog.GetAvailableDescriptors( formset, true ).Where( i => i.Mastername == BillingFormName )
				   .OrderBy( i => i.Version ).LastOrDefault();
		}

		#endregion

		#region Form Extensions
		public static IEnumerable<string> GetExtensionFormNames( this IFormset formset )
		{
			List<string> extensionForms = new List<string>();

			// ToList snapshots the forms first so the Update call inside the loop works on a fixed
			// list.
			foreach ( var cell in formset.Forms.ToList().Select( form => form.GetCellByName( "ExtForm" ) ).Where( cell => cell != null ) )
			{
				// Refreshes the cell's value
				formset.Update( false );

				// Names are split on commas as they stand, without trimming; empty entries are
				// kept.
				string[] extentsionFormNames = cell.CalculatedValue.AsString.Split( ',' );
				extensionForms.AddRange( extentsionFormNames );
			}

			return extensionForms;
		}


		#endregion
	}
}
