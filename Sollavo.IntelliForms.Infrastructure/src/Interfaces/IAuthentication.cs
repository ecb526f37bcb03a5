/*
 * Contract for the authentication service. It authenticates asynchronously and raises events
 * carrying AuthenticationEventArgs on failure and on change. It also exposes the IP address, the
 * products, the authorized states and the state limit, plus an observable for authorization
 * information with a method that fires it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IAuthentication
    {
        event EventHandler<AuthenticationEventArgs> AuthenticationFailed;
        event EventHandler<AuthenticationEventArgs> AuthenticationChanged;
        bool IsAuthenticated { get; set; }
        Task<bool> AuthenticateAsync();
        string IpAddress { get; }
        IList<int> Products { get; }
        IList<string> AuthorizedStates { get; set; }
        bool HasStatePubs { get; }
        int MaximumStatesToAuthorize { get; }
        IObservable<object> AuthorizationInfoChanged { get; }
        void FireAuthorizationInfoChanged();
    }
}
