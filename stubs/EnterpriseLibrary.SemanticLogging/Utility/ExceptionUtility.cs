// A stand-in for ExceptionUtility of EnterpriseLibrary.SemanticLogging, which no registry here
// serves. Sollavo's SingleLineEventTextFormatter names it in a using alias and calls nothing on it.
namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Utility
{
    /// <summary>
    /// Exception helpers of the logging block; none is called.
    /// </summary>
    public static class ExceptionUtility
    {
    }
}
