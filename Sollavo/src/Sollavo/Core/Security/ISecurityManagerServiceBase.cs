/*
 * Exposes the current user name and an observable of changes to it.
 */
using System;

namespace Sollavo.Core.Security
{
    public interface ISecurityManagerServiceBase
    {
        string UserName { get; }
        IObservable<string> UserNameChanged { get; }
    }
}
