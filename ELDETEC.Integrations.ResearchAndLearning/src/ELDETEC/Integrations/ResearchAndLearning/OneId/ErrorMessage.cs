namespace ELDETEC.Integrations.ResearchAndLearning.OneId
{
    /// <summary>
    /// The JSON error body of the OneId token endpoint; its "error_description" names why the
    /// credentials were refused.
    /// </summary>
    public class ErrorMessage
    {
        public string Error_description { get; set; }
    }
}
