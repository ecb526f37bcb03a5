namespace Sollavo.Runtime.Forms
{
	using System;
	using Sollavo.Core;
	using Sollavo.Core.Metadata;
	using Sollavo.Core.Preferences;
	using Sollavo.Runtime.Calculation.Values;
	using Sollavo.Runtime.Structure.Forms;
	using Sollavo.Runtime.Structure.Forms.Common;
	using Sollavo.Runtime.Structure.Forms.Masters;
	using Sollavo.Runtime.Structure.Forms.Masters.Storage;

	/// <summary>
	/// Provides Sollavo Runtime IForm extensions.
	/// </summary>
	public static class IFormExtensions
	{
		const string FormBillCostName = "FormBillCost";
		const string ExtensionFormZeroCb = "ZeroExtCB";
		const string ExtensionFormAmountDue = "ExtAmountDue";
		const string ExtensionFormLockCb = "LockExtCB";

		#region Form Bill Cost Variables

		/// <summary>
		/// Gets the form bill cost.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>
		/// The form's bill cost.
		/// </returns>
		public static double GetFormBillCost( this IForm form )
		{
			// The cast assumes every form passed in implements IHasVariableSet; an unset variable
			// reads as a cost of 0.
			var billCost = ( ( IHasVariableSet ) form ).VarSet.GetVariable( FormBillCostName );
			return billCost.IsUnset ? 0.0 : billCost.AsDouble;
		}

		/// <summary>
		/// Indicates whether the form has a bill cost value set.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>Whether the form has a bill cost value set.</returns>
		public static bool HasFormBillCost( this IForm form )
		{
			return ( ( IHasVariableSet ) form ).VarSet.GetVariable( FormBillCostName ).IsSet;
		}

		/// <summary>
		/// Sets the form bill cost.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="value">The value.</param>
		/// <returns>Whether the form's bill cost was set.</returns>
		public static bool SetFormBillCost( this IForm form, double value )
		{
			( ( IHasVariableSet ) form ).VarSet.SetVariable( FormBillCostName, value );
			// Reads the value back and reports whether the stored value equals what was requested.
			return form.GetFormBillCost() == value;
		}

		#endregion

		#region Billing Form Extensions

		/// <summary>
		/// Gets the billing total cell.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The billing total cell.</returns>
		public static ICell GetBillingFormTotalCell( this IForm form )
		{
			// These cell names are fixed to the billing form's layout; any other form returns
			// whatever GetCellByName gives for an unknown name.
			return form.GetCellByName( "zzz42" );
		}

		/// <summary>
		/// Gets the billing invoice date cell.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The billing invoice date cell.</returns>
		public static ICell GetBillingInvoiceDateCell( this IForm form )
		{
			return form.GetCellByName( "zzz10" );
		}

		/// <summary>
		/// Gets the billing street address cell.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The billing Address Cell.</returns>
		public static ICell GetBillingAddressCell( this IForm form )
		{
			return form.GetCellByName( "zzz15" );
		}

		/// <summary>
		/// Gets the billing city state zip cell.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The billing City State Zip Cell.</returns>
		public static ICell GetBillingCityStateZipCell( this IForm form )
		{
			return form.GetCellByName( "zzz16" );
		}

		/// <summary>
		/// Gets the billing form's Total.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The numeric total of the billing form.</returns>
		public static double GetBillingFormTotal( this IForm form )
		{
			ICell totalCell = form.GetBillingFormTotalCell();
			if ( totalCell != null )
			{
				// A non-numeric total, such as empty text, is reported as 0.
				if ( totalCell.Value.IsDouble )
				{
					return totalCell.Value.AsDouble;
				}
			}
			return 0.0;
		}
		/// <summary>
		/// Gets the billing form's Invoice Date.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The invoice date of the billing form.</returns>
		public static string GetBillingInvoiceDate( this IForm form )
		{
			ICell totalCell = form.GetBillingInvoiceDateCell();
			if ( totalCell != null )
			{
				return totalCell.Value.AsString;
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the billing form's Street Address.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The invoice street address of the billing form.</returns>
		public static string GetBillingAddress( this IForm form )
		{
			ICell totalCell = form.GetBillingAddressCell();
			if ( totalCell != null )
			{
				// Only string values are returned; a numeric or empty value gives an empty string.
				if ( totalCell.Value.IsString )
				{
					return totalCell.Value.AsString;
				}

				return string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets the billing form's City State Zip.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The invoice City, State, and Zip of the billing form.</returns>
		public static string GetBillingCityStateZip( this IForm form )
		{
			ICell totalCell = form.GetBillingCityStateZipCell();
			if ( totalCell != null )
			{
				return totalCell.Value.AsString;
			}
			return string.Empty;
		}

		#endregion

		#region Print Form Extensions

		/// <summary>
		/// Gets the do not print cell.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The do not print cell.</returns>
		public static ICell GetDoNotPrintCell( this IForm form )
		{
			return form.GetCellByName( "DoNotPrint" );
		}

		/// <summary>
		/// Determines whether the form is printable.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>Whether the form is printable.</returns>
		public static bool IsPrintable( this IForm form )
		{
			// Dev mode forces every form to print, and a null form is treated as printable.
			if ( form == null || PreferenceRepository.Current.IsDevModeEnabled() ) return true;

			ICell dnpCell = form.GetDoNotPrintCell();
			// A form without a DoNotPrint cell is printable.
			return dnpCell == null || !dnpCell.Value.AsBool;
		}

		#endregion

		#region Approval Form Extensions

		/// <summary>
		/// Gets the do approval pending cell.
		/// </summary>
		/// <param name="form">The IForm to get the cell from.</param>
		/// <returns>The approval pending cell.</returns>
		public static ICell GetApprovalPendingCell( this IForm form )
		{
			return form.GetCellByName( "ApprovalPending" );
		}

		/// <summary>
		/// Determines whether the form is pending approval.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>Whether the form is pending approval.</returns>
		public static bool IsApprovalPending( this IForm form )
		{
			// Dev mode clears the pending state, and a null form is not pending.
			if ( form == null || ( PreferenceRepository.Current?.IsDevModeEnabled() ?? false ) ) return false;

			// Check the approval version mentioned in the form's master
			Result<int> masterApprovalVersion = form.Metadata?.HasValue( FormMasterMetadata.ApprovalVersion ) ?? false
													? form.Metadata.GetValue( FormMasterMetadata.ApprovalVersion ).TryAsInt32
													: Result.Failure<int>( "" );
			// Without a usable approval version in the master metadata, the form's own
			// ApprovalPending cell decides.
			if ( !masterApprovalVersion.IsSuccess )
			{
				// False implied otherwise
				return form.GetApprovalPendingCell()?.Value.AsBool ?? false;
			}

			int? formVersion = form.MasterId.Version;
			// Pending while the form's master version is older than the approval version; an
			// approval version of zero or less keeps every version pending. A null form version
			// compares false, so it only hits the second test.
			return ( formVersion < masterApprovalVersion.Value ) || ( masterApprovalVersion.Value <= 0 );
		}

		#endregion

		#region DevMode Form Extensions

		/// <summary>
		/// Gets the do watermark client disable cell.
		/// </summary>
		/// <param name="form">The IForm to get the cell from.</param>
		/// <returns>The watermark client disable cell.</returns>
		public static ICell GetWatermarkClientDisableCell( this IForm form )
		{
			return form.GetCellByName( "WatermarkClientDisable" );
		}

		/// <summary>
		/// Determines whether the form's client disables the watermark
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>Whether the form's client disables the watermark</returns>
		public static bool GetWatermarkClientDisable( this IForm form )
		{
			// A null form counts as disabling the watermark, which is the reverse of the default
			// when the cell is missing.
			if ( form == null ) return true;

			ICell dnpCell = form.GetWatermarkClientDisableCell();
			return dnpCell != null && dnpCell.Value.AsBool;
		}

		#endregion

		#region Tax Agency

		/// <summary>
		/// Gets the sup cell.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The sup cell.</returns>
		public static ICell GetSupNameCell( this IForm form )
		{
			return form.GetCellByName( "FormSup" );
		}

		/// <summary>
		/// Gets the sup name for the form.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <returns>The agency name for the form.</returns>
		public static string GetSupName( this IForm form )
		{
			ICell sup = form.GetSupNameCell();

			if ( sup != null )
			{
				return sup.Value.AsString;
			}
			return string.Empty;
		}

		/// <summary>
		/// Sets the name of the sup.
		/// </summary>
		/// <param name="form">The form.</param>
		/// <param name="dosName">The dos name.</param>
		/// <returns>Whether the DOS was able to have its name set.</returns>
		public static bool SetSupName( this IForm form, string dosName )
		{
			// Returns false without writing when the form has no sup cell.
			var cell = form.GetSupNameCell();
			if ( cell == null ) return false;

			cell.Value = dosName;
			return true;
		}

		#endregion

		#region ExtensionsFormVariables

		public static ICell GetExtensionFormZeroAmountCell( this IForm form )
		{
			return form.GetCellByName( ExtensionFormZeroCb );
		}

		public static ICell GetExtensionFormAmountDueCell( this IForm form )
		{
			return form.GetCellByName( ExtensionFormAmountDue );
		}

		public static ICell GetExtensionFormLockCellCb( this IForm form )
		{
			return form.GetCellByName( ExtensionFormLockCb );
		}

		/// <summary>
		/// All three extension cells must exist; if any is missing nothing is changed, so the cells
		/// never end up partly updated.
		/// </summary>
		public static void SetZeroAmountDue( this IForm form )
		{
			ICell zeroCatalog = form.GetExtensionFormZeroAmountCell();
			if ( zeroCatalog == null ) return;

			ICell amountDue = form.GetExtensionFormAmountDueCell();
			if ( amountDue == null ) return;

			ICell lockCatalog = form.GetExtensionFormLockCellCb();
			if ( lockCatalog == null ) return;

			// The zero flag and the lock flag are set opposite to each other: zero due clears the
			// lock.
			lockCatalog.Value = "";
			zeroCatalog.Value = "X";
			amountDue.Value = 0;
		}

		/// <summary>
		/// A custom amount locks the amount and clears the zero flag, the reverse of
		/// SetZeroAmountDue.
		/// </summary>
		public static void SetCustomAmountDue( this IForm form, int amount )
		{
			ICell zeroCatalog = form.GetExtensionFormZeroAmountCell();
			if ( zeroCatalog == null ) return;

			ICell amountDue = form.GetExtensionFormAmountDueCell();
			if ( amountDue == null ) return;

			ICell lockCatalog = form.GetExtensionFormLockCellCb();
			if ( lockCatalog == null ) return;

			zeroCatalog.Value = "";
			lockCatalog.Value = "X";
			amountDue.Value = amount;
		}

		public static int GetCustomAmountDue( this IForm form )
		{
			ICell amountDue = form.GetExtensionFormAmountDueCell();
			if ( amountDue != null )
			{
				return amountDue.Value.AsInt32;
			}
			return 0;
		}

		#endregion
	}
}
