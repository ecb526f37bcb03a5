// A stand-in for Loupe's IMessageSourceProvider (library Gibraltar.Agent, which no registry here serves).
namespace Gibraltar.Agent
{
    /// <summary>
    /// Names the code that a log message comes from, when the caller knows it better than the
    /// call stack does.
    /// </summary>
    public interface IMessageSourceProvider
    {
        string MethodName { get; }

        string ClassName { get; }

        string FileName { get; }

        int LineNumber { get; }
    }
}
