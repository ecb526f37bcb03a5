using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Apps
{
    /// <summary>How one entity of one module is integrated with the same record in other
    /// modules (from its secSyncMatchDef): the other entities and the sync settings.</summary>
    public class IntegrationInfo
    {
        public bool UseSameId { get; set; }
        public string IntegrationType { get; set; }
        public Guid? UniqueDirectionObject { get; set; }
        public List<IntegrationItemInfo> IntegratedItems { get; set; } = new List<IntegrationItemInfo>();

        /// <summary>The integrators that already hold the record (name: integrator key).</summary>
        public List<SOLLAVO.Core.Entities.NameValue> Items { get; set; } = new List<SOLLAVO.Core.Entities.NameValue>();
    }

    /// <summary>The integrations of an entity across the modules that a company user has.</summary>
    public class IntegrationListInfo
    {
        public List<IntegrationInfo> Items { get; set; } = new List<IntegrationInfo>();
    }

    /// <summary>One entity that takes part in an integration.</summary>
    public class IntegrationItemInfo
    {
        public Guid GuidSyncMatchDefObject { get; set; }
        public Guid? GuidSyncIntegrator { get; set; }
        public string EntityKey { get; set; }
        public string EntityName { get; set; }
        public string EntitySetName { get; set; }
        public string ModuleKey { get; set; }
        public string ModuleName { get; set; }
        public string ModuleNamespace { get; set; }
        public string ModuleIconUrl { get; set; }
    }

    /// <summary>One record found by a text search, with the modules that hold it.</summary>
    public class IntegratedItem
    {
        public Guid Id { get; set; }
        public Guid? IntegrationID { get; set; }
        public string Title { get; set; }
        public string UrlImage { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public List<IntegrationItemInfo> Integrations { get; set; } = new List<IntegrationItemInfo>();
    }
}
