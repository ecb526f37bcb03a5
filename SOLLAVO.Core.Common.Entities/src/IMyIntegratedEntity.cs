/*
 * Contract for entities carrying an optional Guid integration id.
 */
using System;

namespace SOLLAVO.Core.Common.Entities
{
    public interface IMyIntegratedEntity
    {
        Guid? IntegrationID { get; set; }
    }
}
