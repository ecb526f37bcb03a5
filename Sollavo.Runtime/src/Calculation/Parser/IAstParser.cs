namespace Sollavo.Runtime.Calculation.Parser
{
    /// <summary>
    /// Parses formula text into an abstract syntax tree; null means the text is empty or not a
    /// well-formed formula.
    /// </summary>
    public interface IAstParser : IParser<string, Ast.IAstNode>
    {
    }
}
