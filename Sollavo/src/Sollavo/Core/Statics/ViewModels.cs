/*
 * Plain data holders for per-company storage statistics and item records. A CompanyAppData groups
 * one BusinessObjectData entry per business object under an app key and company id. Each entry
 * carries counts and used space split by deleted state, plus created, updated and deleted counts
 * over the last 24 hours and the current day. ItemStatic describes one stored item with its size,
 * dates and deleted flag.
 */
using System;
using System.Collections.Generic;
 

namespace SOLLAVO.Core.Statics
{    
       
    public class BusinessObjectData
    {
        public string BusinessObjectId { get; set; }
        public string BusinessObjectNameKey { get; set; }
        public string BusinessObjectName { get; set; }

        public int TotalNotDeleted { get; set; }
        public int UsedSpaceNotDeleted { get; set; }

        public int TotalDeleted { get; set; }
        public int UsedSpaceDeleted { get; set; }

        public int CreatedLast24Hrs { get; set; }
        public int CreatedCurrentDay { get; set; }

        public int UpdatedLast24Hrs { get; set; }
        public int UpdatedCurrentDay { get; set; }

        public int DeletedLast24Hrs { get; set; }
        public int DeletedCurrentDay { get; set; }
    }
    public class CompanyAppData
    {
        public CompanyAppData()
        {
            // The list starts empty rather than null, so callers can add entries straight away.
            BusinessObjectsData = new List<BusinessObjectData>();
        }
        public string AppNameKey { get; set; }
        public string CompanyId { get; set; }
        public List<BusinessObjectData> BusinessObjectsData { get; set; }

    }   
    public class ItemStatic
    {
        private System.Nullable<Guid> _IdCompany;
        public System.Nullable<Guid> IdCompany
        {
            set
            {
                // Setting IdCompany also copies the value into GuidCompany, but setting
                // GuidCompany directly does not update IdCompany, so the two can differ.
                this._IdCompany = value;
                this.GuidCompany = value;
            }
            get
            {
                return this._IdCompany;
            }
        }
        public int Bytes { get; set; }
        public Guid IdGuid { get; set; }
        public Nullable<DateTime> CreatedDate { get; set; }
        public Nullable<DateTime> UpdatedDate { get; set; }
        public Nullable<bool> IsDeleted { get; set; }

        public Nullable<System.Guid> GuidCompany { get; set; }
    }

}
