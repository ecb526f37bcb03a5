/*
 * Describes an opened client as a formset wrapper plus its year, client name, pending client name
 * and unique id.
 */
using System;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IOpenedClientInfo : IIfFormsetViewModelWrapper
    {
        int Year { get; }
        string ClientName { get; }
        string PendingClientName { get; }
        Guid UniqueId { get; }
    }
}
