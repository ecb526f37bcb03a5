/*
 * Readers pull content from a medium; the context variant adds a read that takes an extra
 * argument, and it still offers the plain read it inherits.
 */
namespace Sollavo.Core.IO
{
    public interface IReaderWithContext<in TMedium, out TContent, in TContext> : IReader<TMedium, TContent>
    {
        TContent Read(TMedium medium, TContext context);
    }

    public interface IReader<in TMedium, out TContent>
    {
        TContent Read(TMedium medium);
    }
}
