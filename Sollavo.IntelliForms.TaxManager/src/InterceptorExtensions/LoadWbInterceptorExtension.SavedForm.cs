using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using CommonServiceLocator;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.IntelliForms.TaxManager.InterceptorExtensions
{
    public partial class LoadWbInterceptorExtension
    {
        /// <summary>
        /// Looks in the folder of the open client whose formset raised LOADWB for a saved copy of
        /// the form (same master name and year) and opens it into that client. The form's table
        /// is ignored by SelectFirstFormProcessor meanwhile, so the form the user works on stays
        /// selected. Nothing happens for a client never saved or when no copy is stored.
        /// </summary>
        private async Task CheckForSavedFormAsync(IFormset formset, string formName)
        {
            var itemHandler = GetItemHandler();
            var client = GetOpenedClient(formset);
            if (itemHandler == null || client == null || string.IsNullOrEmpty(client.ClientName)) return;

            IRepositoryResolver repositoryResolver;
            try
            {
                repositoryResolver = ServiceLocator.Current.GetInstance<IRepositoryResolver>();
            }
            catch (Exception)
            {
                return;
            }

            var clientRepository = await repositoryResolver.ClientRepository.FirstAsync();
            var formRepository = await clientRepository.Items.GetItemAsync(client.ClientName);
            if (formRepository == null) return;

            var savedForm = formRepository.Descriptors.ToList().FirstOrDefault(d =>
            {
                var masterId = d.GetValue(FormDescriptor.FormMasterKey);
                return masterId != null && masterId.Year == client.Year && masterId.Name.EqualsIgnoreCase(formName);
            });
            if (savedForm == null) return;

            var formKey = savedForm.GetValue(FormDescriptor.FormKeyKey);
            var tableName = string.IsNullOrEmpty(formKey.TableName) ? formName : formKey.TableName;
            _selectFirstFormProcessorContext.AddFormToIgnore(formset, tableName);
            try
            {
                await itemHandler.OpenAsync<IFormDescriptor, object>(savedForm, client.ClientName);
            }
            finally
            {
                _selectFirstFormProcessorContext.RemoveFormToIgnore(formset, tableName);
            }
        }

        /// <summary>
        /// The open client (a Tax Manager tab) whose formset this is, or null.
        /// </summary>
        private static IOpenedClientInfo? GetOpenedClient(IFormset formset)
        {
            ITopLevelRegionManager regionManager;
            try
            {
                regionManager = ServiceLocator.Current.GetInstance<ITopLevelRegionManager>();
            }
            catch (Exception)
            {
                return null;
            }

            return regionManager.Managers
                .Select(m => m.ViewModel as IOpenedClientInfo)
                .FirstOrDefault(c => c?.FormsetViewModel != null && ReferenceEquals(c.FormsetViewModel.Formset, formset));
        }
    }
}
