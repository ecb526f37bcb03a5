namespace Sollavo.Core.Values.Services
{
	/// <summary>
	/// A visitor that receives the visited value whole, as one argument, rather than by its type.
	/// </summary>
	public interface IVisitor<in TContext, in TArgument, out TResult>
	{
		TResult Visit(TContext context, TArgument argument);
	}
}
