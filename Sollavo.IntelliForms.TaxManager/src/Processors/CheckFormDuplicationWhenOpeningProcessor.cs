/*
 * Filters the forms a user asked to open for a client, dropping those that may not have a second
 * instance. It shows one message box per dropped form. The export order of -15 places it among the
 * other opening processors.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Processors;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.TaxManager.Processors
{
	[Export(typeof(IFormsOpeningProcessor)), ExportMetadata("order", -15)]
	public class CheckFormDuplicationWhenOpeningProcessor : IFormsOpeningProcessor
	{
		private readonly IRepositoryResolver _repositoryResolver;
		private readonly IMessagePresenter _messagePresenter;

		[ImportingConstructor]
		public CheckFormDuplicationWhenOpeningProcessor(IRepositoryResolver repositoryResolver, IMessagePresenter messagePresenter)
		{
			_repositoryResolver = repositoryResolver;
			_messagePresenter = messagePresenter;
		}

		public async Task<FormManifestDescriptor[]> ProcessAsync(FormManifestDescriptor[] formMasters, string clientName = null, IFormset formset = null)
		{
			// Without a client there is nothing to compare against, so a copy of the input is
			// returned unfiltered.
			if (clientName is null)
			{
				return formMasters.ToArray();
			}

			var clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
			var formRepository = await clientRepository.Items.GetItemAsync(clientName);

			// The next instance id is reduced by one for forms already stored, so the form's own
			// stored copy doesn't count. For example, a new form whose next id is 2 already has an
			// instance and is dropped unless it can be duplicated. A stored form whose next id is
			// 2 becomes 1 and is kept.
			var canNotNameMasterList = (from formInfo in formMasters
				select new
				{
					formInfo,
					instanceId = formset.GetNextInstanceId(formRepository, formInfo) - (formInfo.IsStored ? 1 : 0),
				}
				into o
				where o.instanceId != 1 && !o.formInfo.CanDuplicate
				select o.formInfo).ToList();

			foreach (var formInfo in canNotNameMasterList)
			{
				using (new SuspendCurrentCursor())
				{
					_messagePresenter.ShowMessageBox("{0} may not be duplicated.".FormatWith(formInfo.MenuName),
						"Duplicate Form", SollavoDialogIcons.Information,
						new ButtonBase[] { new Button { IsDefault = true, Content = "_OK" } });
				}
			}

			// Except yields distinct items, so repeated entries in the input also collapse to one.
			var menuListExceptNames = formMasters.Except(canNotNameMasterList).ToArray();

			return menuListExceptNames;
		}
	}
}
