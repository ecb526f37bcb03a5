/*
 * Pattern that accepts a node of any kind: MatchSelf always succeeds, while child patterns,
 * multiplicity and transform are left to the base AstPattern.
 */
namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
public class AstMatchAny : AstPattern
{
	public AstMatchAny(char multiplicity, string name, AstPattern[] children = null, AstTransformation transform = null)
		: base(multiplicity, name, children, transform)
	{
	}

	public AstMatchAny(string name, AstPattern[] children, AstTransformation transform = null)
		: base(name, children, transform)
	{
	}

	public AstMatchAny(int multMin, int multMax, string name, AstPattern[] children, AstTransformation transform = null)
		: base(multMin, multMax, name, children, transform)
	{
	}

	protected override bool MatchSelf(IAstNode node)
	{
		return true;
	}
}
}
