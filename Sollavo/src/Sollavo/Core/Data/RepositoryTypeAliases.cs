/*
 * Completion delegates: one without data, one carrying DataEventArgs<T>.
 */
namespace Sollavo.Core.Data
{
    public delegate void RepositoryActionCompletedEventHandler(object sender);
    public delegate void RepositoryActionCompletedEventHandler<T>(object sender, DataEventArgs<T> ea);
}
