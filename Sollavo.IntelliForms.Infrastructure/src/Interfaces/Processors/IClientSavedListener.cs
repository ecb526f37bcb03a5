/*
 * Listener that receives a client's name after that client has been saved.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces.Processors
{
    public interface IClientSavedListener
    {
        void OnClientSaved(string clientName);
    }
}
