/*
 * Loads a stored profile form into a newly created formset for the product year. The first
 * repository emitted by the resolver's profile repository observable is used to fetch the stored
 * form by the descriptor's Id. The form's data is loaded against that formset's data, re-stamped
 * to the product year if it was saved under another year, and then added to the formset as a form.
 * The class is exported through MEF as IProfileFormLoader.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Profiles.Interfaces;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.IntelliForms.Profiles
{
    [Export(typeof(IProfileFormLoader))]
    public class ProfileFormLoader : IProfileFormLoader
    {
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly IMultiYearFormsetFactory _formsetFactory;

        [ImportingConstructor]
        public ProfileFormLoader(IRepositoryResolver repositoryResolver,
            IMultiYearFormsetFactory formsetFactory)
        {
            _repositoryResolver = repositoryResolver;
            _formsetFactory = formsetFactory;
        }

        #region Implementation of IProfileFormLoader

        public async Task<IForm> GetProfileFormFromDescriptor(IFormDescriptor descriptor)
        {
            // FirstAsync waits for the observable's first repository, so this await does not
            // finish until one has been emitted.
            IFormRepository repository = await _repositoryResolver.ProfileRepository.FirstAsync();

            IAsyncStoredForm storedForm = await repository.Items.GetItemAsync(descriptor.Id);

            // The formset has to exist before loading, because LoadDataAsync is given its Data.
            IFormset profileFormset = _formsetFactory.Create(ApplicationConstants.ProductYear,
                FormsetFactoryCreateFlags.LinkUnpostedToOwner
                | FormsetFactoryCreateFlags.LinkPostedToOwner
                | FormsetFactoryCreateFlags.LinkClosedPostedToOwner);


            IFormData formData = await storedForm.LoadDataAsync(profileFormset.Data);

            // Data stored under a different year is moved onto the product year with Version set
            // to -1, so the form is added under the current year instead of the year it was saved
            // in.
            if (formData.MasterId.Year != ApplicationConstants.ProductYear)
            {
                formData.MasterId.Year = ApplicationConstants.ProductYear;
                formData.MasterId.Version = -1;
            }
            return profileFormset.AddForm(formData.MasterId, formData);
        }
        #endregion
    }
}
