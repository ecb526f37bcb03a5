/*
 * Finds the alert for a form view. It reads the comma-separated Alert metadata of the form's
 * master and loads and parses the form alerts file. It then picks the message whose key equals the
 * first listed key and fills its placeholders from the master descriptor.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IFormAlertResolver))]
    public class FormAlertResolver: IFormAlertResolver
    {
        private readonly IMultiYearFormMasterRepository _multiYearFormMasterRepository;
        private readonly IMessageProvider<IFormAlertMessage> _provider;
        private readonly IMessageFormatter _formMessageFormatter;
        private readonly IFormAlertLoader _formAlertLoader;

        [ImportingConstructor]
        public FormAlertResolver(IMultiYearFormMasterRepository multiYearFormMasterRepository, IMessageProvider<IFormAlertMessage> provider, IMessageFormatter formMessageFormatter, IFormAlertLoader formAlertLoader)
        {
            _multiYearFormMasterRepository = multiYearFormMasterRepository;
            _provider = provider;
            _formMessageFormatter = formMessageFormatter;
            _formAlertLoader = formAlertLoader;
        }

        public IFormAlertMessage GetFormAlertMessage(IIfFormViewModel formViewModel)
        {
            var repository = _multiYearFormMasterRepository.GetRepository(formViewModel.Form.MasterId.Year);
            var masterDescriptor = repository.GetDescriptorById(formViewModel.Form.MasterId);
            // Empty entries are dropped, so "A1,,B2" gives "A1" and "B2", and a value of only
            // commas gives no keys; only alertKeys[0] is used below.
            var alertKeys = masterDescriptor.Metadata.HasValue(FormMasterMetadata.Alert)
                ? masterDescriptor.Metadata.GetValue(FormMasterMetadata.Alert).AsString.Split(new[] {','}, System.StringSplitOptions.RemoveEmptyEntries)
                : null;

            if (alertKeys == null || !alertKeys.Any())
                return null;

            // The file is read and parsed again on each call, so the returned message is a new
            // object and setting its Text affects no other caller; the using block disposes the
            // stream.
            using (var formAlertFileStream = _formAlertLoader.LoadFormAlertFile())
            {
                // Key comparison is ordinal and case-sensitive, and the first matching message in
                // document order is used.
                var alertMessage = _provider.GetMessages(formAlertFileStream).FirstOrDefault(m => m.Key == alertKeys[0]);
                if (alertMessage == null)
                    return null;

                alertMessage.Text = _formMessageFormatter.GetFormattedMessage(masterDescriptor, alertMessage.Text);

                return alertMessage;
            }
        }
    }
}
