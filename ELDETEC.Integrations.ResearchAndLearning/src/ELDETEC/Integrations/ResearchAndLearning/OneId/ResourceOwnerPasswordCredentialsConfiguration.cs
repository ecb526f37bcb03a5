/*
 * Holds options for decorating the token endpoint: a validator id and flags for adding validator
 * and IP parameters.
 */
namespace ELDETEC.Integrations.ResearchAndLearning.OneId
{
    public class ResourceOwnerPasswordCredentialsConfiguration
    {
        public bool HasValidatorIdSupport { get; set; }

        private string _validatorId;
        public string ValidatorId
        {
            get
            {
                return _validatorId;
            }
            set
            {
                _validatorId = value;
                // A non-empty id turns validator support on, and a null or empty id turns it off.
                HasValidatorIdSupport = !string.IsNullOrEmpty(_validatorId);
            }
        }
        public bool HasIpSupport { get; set; }

        public ResourceOwnerPasswordCredentialsConfiguration(
            bool hasValidatorIdSupport = false,
            bool hasIpSupport = false,
            string validatorId = "")
        {
            HasValidatorIdSupport = hasValidatorIdSupport;
            HasIpSupport = hasIpSupport;
            // This runs last, so the validator flag ends up following validatorId regardless of
            // hasValidatorIdSupport.
            ValidatorId = validatorId;
        }
    }
}
