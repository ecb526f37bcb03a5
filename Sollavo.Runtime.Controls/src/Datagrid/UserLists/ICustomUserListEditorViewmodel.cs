/*
 * Declares the contracts behind a custom user-list editor: the editor view model, resolvers for
 * value formats and for totalable formats, a template manager, and the kinds of confirmation the
 * editor can ask the user for. The view model exposes the other parts as properties, so it ties
 * them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;

using Sollavo.Core.Values;
using Sollavo.Core.Model;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
	#region Interfaces

	public interface ICustomUserListEditorViewmodel : INotifyPropertyChanged
	{
		IManageTemplatesViewModel	ManageTemplatesModel		{ get; }
		UserListDataGridViewModel	UserListModel				{ get; }
		IDetailGridColumnTotalableResolver				TotalableResolver	{ get; }
		ICustomUserListFormatResolver	FormatResolver				{ get; }
		ObservableCollection<CustomUserColumn>				Columns						{ get; }
		bool						IsManualSelectionInProgress	{ get; set; }
		bool						IsTemplate					{ get; set; }
		bool						IsNewList					{ get; }
		bool						IsSaveAsEnabled				{ get; }

		DataTable GetTable();

		void OpenTemplate(CustomUserListData	customUserListData);
		void SaveAsTemplate();
		/// <summary>
		/// colName is optional and defaults to null; type takes one of the UserListConfirmationType
		/// values below.
		/// </summary>
		bool PromptUserForConfirmation(UserListConfirmationType type, string name, string colName = null);
		CustomUserListData	CreateUserListData( string listName);

		/// <summary>
		/// The cancelable argument carries a tuple of confirmation type and two strings, the same
		/// types as the parameters of PromptUserForConfirmation.
		/// </summary>
		event EventHandler<CancelEventArgs<Tuple<UserListConfirmationType, string, string>>>	ConfirmationRequested;
	}

	public interface ICustomUserListFormatResolver
	{
		ISheetViewModel SheetViewModel { get; }
		ISheet Sheet { get; }
		UserListFormat GetValueFormat(string formatString);
		IEnumerable<UserListFormat> AvailableFormats { get; }
	}

	public interface IDetailGridColumnTotalableResolver
	{
		/// <summary>
		/// Uses the fully qualified ValueFormat type because the Calculation.Formatting namespace
		/// isn't imported in this file.
		/// </summary>
		bool IsTotalableValueFormat(Sollavo.Runtime.Calculation.Formatting.ValueFormat format);
	}

	public interface IManageTemplatesViewModel : INotifyPropertyChanged
	{
		bool						HasAnyTemplates { get; }
		ObservableCollection<CustomUserListData>	Templates	{ get; }

		void LoadTemplates();
		void SaveTemplates();
		void CheckCanSave();
	}

	#endregion

	#region Enumerations

	/// <summary>
	/// Each member has an explicit value from 0 to 5, so the numbers stay the same even if members
	/// are reordered.
	/// </summary>
	public enum UserListConfirmationType
	{
		DeleteColumn			= 0,
		UpdateColumn			= 1,
		LoadTemplate			= 2,
		DuplicateTemplateName	= 3,
		DuplicateColumnName		= 4,
		EmptyColumnName			= 5
	}

	#endregion
}
