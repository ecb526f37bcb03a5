/*
 * Presents one form of a formset to the UI. Display name, order, description and menu name come
 * from the form property resolver, keyed by the form's master id; without a resolver each one
 * falls back to the table name or a fixed value. The nickname is kept in step with the form
 * through a subscription to its observable nickname, which writes back through the NickName
 * property so change notifications fire. Sheet views come from the form view manager and get this
 * formset view attached. Disposing closes the view manager and drops the nickname subscription.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Values;
using Sollavo.Infrastructure.Taxes;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Application;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration;
using Sollavo.Runtime.UniformIds;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	[DebuggerDisplay("{GetType().Name}: {DisplayName}")]
	public class IfFormViewModel : AppFormViewModelBase<IIfFormsetViewModel, IIfFormViewModel, IIfSheetViewModel>, IIfFormViewModel, IIfTaxViewViewModel
	{
		readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;
		readonly bool _isInternal;
		/// <summary>
		/// Null when the form has no observable nickname; released and cleared in Dispose.
		/// </summary>
		IDisposable _nicknameDisposable;
		Thickness _leftTabOffsetMargin;

		public IfFormViewModel(IIfFormsetViewModel parent, IForm form, IFormViewManager<IIfFormViewModel> formViewManager,
			IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver, bool isInternal)
			: base(parent, form, formViewManager)
		{
			_formPropertyResolver = formPropertyResolver;
			_isInternal = isInternal;

			var observableNickname = form.GetObservableNickname();
			if (observableNickname != null)
			{
				// Each value the source pushes goes through OnNicknameCellChanged into the
				// NickName setter.
				_nicknameDisposable = observableNickname.Subscribe(OnNicknameCellChanged);
			}
		}

		public Thickness LeftTabOffsetMargin
		{
			get { return _leftTabOffsetMargin; }
			set { _leftTabOffsetMargin = value; OnPropertyChanged("LeftTabOffsetMargin"); }
		}

		public string NickName
		{
			get { return Form.GetNickName(); }
			set
			{
				// Writes to the form and raises the change notification even when the value is the
				// same.
				Form.SetNickname(value);

				OnPropertyChanged("NickName");
			}
		}

		void OnNicknameCellChanged(ICell cell)
		{
			// A null cell or value leaves the current nickname as it is.
			if (cell == null || cell.Value == null)
			{
				return;
			}

			NickName = cell.Value.AsString;
		}

		/// <summary>
		/// Null means not yet computed; after the first read it holds the resolved name or "".
		/// </summary>
		string _replacementFormDisplayName;

		public string DataTemplateResourceName
		{
			get { return string.Empty; }
		}

		public string ReplacementFormDisplayName
		{
			get
			{
				if (_replacementFormDisplayName == null)
				{
					// Without a resolver or a replacement descriptor the cache becomes "", so the
					// lookup is not repeated.
					var descriptor = _formPropertyResolver == null ? null : _formPropertyResolver.ResolveReplacementForm(Form.MasterId);
					_replacementFormDisplayName = descriptor == null ? "" : descriptor.Name;
				}
				return _replacementFormDisplayName;
			}
		}

		private string OnlineName()
		{
			// Only a form whose master id name is BONLINE, in any letter case, can have an online
			// name; for every other form this returns "".
			if (!Form.MasterId.Name.EqualsIgnoreCase("BONLINE"))
				return "";

			var olNameCell = Form.GetCellByName("OLFormname");
			return olNameCell == null || olNameCell.Value == null ? "" : olNameCell.Value.AsString;
		}

		public string DisplayName
		{
			get
			{
				// The order is the online name if it is not blank, then the resolver, then the
				// table name. For example, a BONLINE form whose OLFormname cell holds only spaces
				// falls through to the resolver.
				var onlineName = OnlineName();
				if (!OnlineName().IsNullOrWhiteSpace())
					return onlineName;
				if (_formPropertyResolver != null)
					return _formPropertyResolver.ResolveDisplayName(Form.MasterId);
				return Form.FormKey.TableName;
			}
		}

		public double DisplayOrder
		{
			get
			{
				if (_formPropertyResolver != null)
					return _formPropertyResolver.ResolveDisplayOrder(Form.MasterId);

				// Without a resolver every form reports order 1, so forms are not told apart by
				// order.
				return 1;
			}
		}

		public string FormDescription
		{
			get
			{
				if (_formPropertyResolver != null)
					return _formPropertyResolver.ResolveDescription(Form.MasterId);

				return Form.FormKey.TableName;
			}
		}

		public string FormMenuName
		{
			get
			{
				if (_formPropertyResolver != null)
					return _formPropertyResolver.ResolveFormMenuName(Form.MasterId);

				return Form.FormKey.TableName;
			}
		}

		protected override INavigableByUniformId GetViewContextForSheet(ISheetViewInfo view)
		{
			// Looks up a sheet by the view's display name; if none matches, the whole form serves
			// as the view context.
			var sheet = Form.GetSheet(view.DisplayName);
			if (sheet!=null)
			{
				return sheet;
			}
			return Form;
		}

		public override bool IsInternal
		{
			get { return _isInternal; }
		}

		protected override IIfSheetViewModel CreateView(Guid viewInfoId, INavigableByUniformId viewContext, IFormViewManager<IIfFormViewModel> formViewManager)
		{
			var viewModel = formViewManager.CreateView(this, viewInfoId, viewContext);
			// The formset is set only when the view has none; a null result passes through the
			// cast as null.
			if (viewModel != null && viewModel.FormsetViewModel == null)
				viewModel.FormsetViewModel = FormsetView;
			return (IfSheetViewModel)viewModel;
		}

		public string HelpTopicId
		{
			get { return "TaxManager.Overview"; }
		}

		public bool CommitChanges()
		{
			// With no active sheet there is nothing to commit, so the result is true; otherwise it
			// is the active sheet's commit result.
			return ActiveSheetView == null || ActiveSheetView.CommitEdit();
		}

		public void Update()
		{
		}

		/// <summary>
		/// Position among the form views, as the sheet views keep theirs.
		/// </summary>
		public int Index { get; private set; }

		/// <summary>
		/// The setter of Index is private, so this is the only way to change it, and it raises the
		/// change notification.
		/// </summary>
		public void SetIndex(int idx)
		{
			Index = idx;
			OnPropertyChanged("Index");
		}

		public override void InternalClose()
		{
			if (ViewManager != null)
				ViewManager.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			// Clearing the field after disposal means a later call skips the subscription.
			InternalClose();
			if (_nicknameDisposable != null)
				_nicknameDisposable.Dispose();
			_nicknameDisposable = null;
			base.Dispose(disposing);
		}
	}
}
