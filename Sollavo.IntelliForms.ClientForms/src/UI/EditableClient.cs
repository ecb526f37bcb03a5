using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.Core;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.Intelliforms.ClientForms.UI
{
	/// <summary>
	/// One client in the Client Forms list: its folder name as Header, renamed in place. Editing
	/// starts only while none of the client's forms is open (the client's form repository holds
	/// no lock); ending the edit renames the client's folder in the client repository.
	/// </summary>
	public class EditableClient : BaseModel, IEditableControl, IIdentifiable<string>
	{
		private readonly IClientRepository _clientRepository;
		private readonly IMessagePresenter _messagePresenter;
		private readonly ISafePathExecuter _safePathExecuter;
		private string _header;
		private string _editHeader;
		private bool _isEditing;

		public EditableClient(string clientId, IClientRepository clientRepository, IMessagePresenter messagePresenter, ISafePathExecuter safePathExecuter)
		{
			_header = clientId;
			_clientRepository = clientRepository;
			_messagePresenter = messagePresenter;
			_safePathExecuter = safePathExecuter;
		}

		/// <summary>
		/// The client's name, the name of its folder.
		/// </summary>
		public string Header
		{
			get { return _header; }
			private set
			{
				_header = value;
				OnPropertyChanged("Header");
			}
		}

		/// <summary>
		/// The client's key in the client repository: its name.
		/// </summary>
		public string Id
		{
			get { return Header; }
		}

		/// <summary>
		/// The name as it is being typed while IsEditing.
		/// </summary>
		public string EditHeader
		{
			get { return _editHeader; }
			set
			{
				_editHeader = value;
				OnPropertyChanged("EditHeader");
			}
		}

		public bool IsEditing
		{
			get { return _isEditing; }
			private set
			{
				_isEditing = value;
				OnPropertyChanged("IsEditing");
			}
		}

		public async Task<bool> BeginEdit()
		{
			if (IsEditing)
				return true;

			var formRepository = await _clientRepository.Items.GetItemAsync(Header);
			if (formRepository != null && await formRepository.Locks.Any())
			{
				_messagePresenter.ShowMessageBox("The client you are attempting to rename is currently open. Please close the client and try again.", "Cannot Rename Open Client", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
				return false;
			}

			EditHeader = Header;
			IsEditing = true;
			return true;
		}

		/// <summary>
		/// Renames the client to EditHeader; an unchanged or empty name leaves it as it is.
		/// </summary>
		public async Task<bool> EndEdit()
		{
			if (!IsEditing)
				return false;

			IsEditing = false;
			var newName = EditHeader == null ? null : EditHeader.Trim();
			if (string.IsNullOrEmpty(newName) || newName == Header)
				return false;

			var oldName = Header;
			var result = await _safePathExecuter.DoAsync(async context =>
			{
				if (!_clientRepository.IsConnected)
				{
					context.JumpToError();
					return;
				}
				await _clientRepository.Items.ChangeKeyAsync(oldName, newName);
			});

			if (result.IsFailure)
			{
				_messagePresenter.ShowMessageBox("The client could not be renamed to \"" + newName + "\".", "Cannot Rename Client", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Error);
				return false;
			}

			Header = newName;
			return true;
		}

		public void CancelEdit()
		{
			IsEditing = false;
			EditHeader = Header;
		}

		public override string ToString()
		{
			return Header;
		}
	}
}
