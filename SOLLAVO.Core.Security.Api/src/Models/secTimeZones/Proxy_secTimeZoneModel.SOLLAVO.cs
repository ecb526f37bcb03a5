/*
 * Maps one time zone record between the API model and the secTimeZone business object, a record
 * with no links. Bind(secTimeZone) copies a loaded object in and keeps it on the base model,
 * GetBusinessObject builds a new object with trimmed strings, and Bind(secTimeZoneModel) copies
 * values from another model. Each typed value has a Text property: the numeric and boolean ones
 * keep a separate override text, while the date ones parse straight into the typed date.
 */
using SOLLAVO.Core.Api.Models;
using System;
using System.ComponentModel.DataAnnotations;

using SOLLAVO.Core.Common;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;


// Security
using SOLLAVO.Core.Security;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.Api.Models.secTimeZones;


namespace SOLLAVO.Core.Security.Api.Models.secTimeZones
{
	public  class secTimeZoneModel : ModelBase
	{
		public secTimeZoneModel(secTimeZone resultObj)
		{
		    Bind(resultObj);
		}
		public secTimeZoneModel()
		{
		
		}


		//********************************Start: ID Convert********************************
		
		public override string Id
		{
			// An unset GuidTimeZone reads as an empty string, as Nullable<Guid>.ToString gives one
			// when there is no value.
			get { return GuidTimeZone.ToString(); }
			set {
				// Null or empty text clears GuidTimeZone; Guid.Parse throws on malformed text.
				GuidTimeZone = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		//********************************Start: END********************************

		public override string ToString()
		{
		    if (CountryCode == null)
		        return "";
		    else
		        return CountryCode.ToString();
		} 

		/// <summary>
		/// primary key
		/// </summary>
		[SystemProperty]
		public Guid? GuidTimeZone { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public string CountryCode { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public int? ZoneID { get; set; }
		public string _ZoneIDText=null;
		public string ZoneIDText
		{
			// A non-empty override wins; otherwise ZoneID is formatted, or an empty string when it
			// is null. The same rule holds for UseDSTText, HrsOffsetDSTText and HrsOffsetText
			// below.
			get { if (string.IsNullOrEmpty(_ZoneIDText)){ if(ZoneID.HasValue) return ZoneID.ToString(); else return string.Empty;} else { return _ZoneIDText;}}
			set { _ZoneIDText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public DateTime? CreatedDate { get; set; }
		
		public string CreatedDateText
		{
			// Reads as the short date of the current culture, so the time of day is dropped;
			// writing that text back through the setter gives midnight of the same day.
			get { if(CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString(); else return string.Empty; }
			// Null or empty text is ignored and leaves CreatedDate as it was, so text cannot clear
			// it; other text is parsed with the current culture, and Convert.ToDateTime throws
			// FormatException on text it cannot read.
			set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public Guid? CreatedBy { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public DateTime? UpdatedDate { get; set; }
		
		public string UpdatedDateText
		{
			// Unlike CreatedDateText, this uses the sortable "s" format, yyyy-MM-ddTHH:mm:ss,
			// which keeps the time to the second and does not depend on culture.
			get { if(UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s"); else return string.Empty; }
			set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public Guid? UpdatedBy { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public bool? UseDST { get; set; }
		public string _UseDSTText=null;
		public string UseDSTText
		{
			get { if (string.IsNullOrEmpty(_UseDSTText)){ if(UseDST.HasValue) return UseDST.ToString(); else return string.Empty;} else { return _UseDSTText;}}
			set { _UseDSTText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public DateTime? StartDST { get; set; }
		
		/// <summary>
		/// The start and end of daylight saving time show only their short date, as CreatedDateText
		/// does, and their setters follow the same parse rule.
		/// </summary>
		public string StartDSTText
		{
			get { if(StartDST.HasValue) return StartDST.Value.ToShortDateString(); else return string.Empty; }
			set { if (!string.IsNullOrEmpty(value)) StartDST = Convert.ToDateTime(value); }
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public DateTime? EndDST { get; set; }
		
		public string EndDSTText
		{
			get { if(EndDST.HasValue) return EndDST.Value.ToShortDateString(); else return string.Empty; }
			set { if (!string.IsNullOrEmpty(value)) EndDST = Convert.ToDateTime(value); }
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public int? HrsOffsetDST { get; set; }
		public string _HrsOffsetDSTText=null;
		public string HrsOffsetDSTText
		{
			get { if (string.IsNullOrEmpty(_HrsOffsetDSTText)){ if(HrsOffsetDST.HasValue) return HrsOffsetDST.ToString(); else return string.Empty;} else { return _HrsOffsetDSTText;}}
			set { _HrsOffsetDSTText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public int? HrsOffset { get; set; }
		public string _HrsOffsetText=null;
		public string HrsOffsetText
		{
			get { if (string.IsNullOrEmpty(_HrsOffsetText)){ if(HrsOffset.HasValue) return HrsOffset.ToString(); else return string.Empty;} else { return _HrsOffsetText;}}
			set { _HrsOffsetText = value;}
		}


		/// <summary>
		/// Copies every typed value from another model, but not the override texts behind the Text
		/// properties.
		/// </summary>
		public void Bind(secTimeZoneModel model)
		{
			GuidTimeZone = model.GuidTimeZone;
			CountryCode = model.CountryCode;
			Name = model.Name;
			ZoneID = model.ZoneID;
			CreatedDate = model.CreatedDate;
			CreatedBy = model.CreatedBy;
			UpdatedDate = model.UpdatedDate;
			UpdatedBy = model.UpdatedBy;
			UseDST = model.UseDST;
			StartDST = model.StartDST;
			EndDST = model.EndDST;
			HrsOffsetDST = model.HrsOffsetDST;
			HrsOffset = model.HrsOffset;
		}

		/// <summary>
		/// Builds a new secTimeZone from only the values that are set, so null values leave the new
		/// object's own defaults in place.
		/// </summary>
		public secTimeZone GetBusinessObject()
		{
		    secTimeZone result = new secTimeZone();
			if (GuidTimeZone != null)
			    result.GuidTimeZone = GuidTimeZone.Value;
			if (CountryCode != null)
			    result.CountryCode = CountryCode.Trim().Replace("\t", String.Empty);
			if (Name != null)
			    result.Name = Name.Trim().Replace("\t", String.Empty);
			if (ZoneID != null)
			    result.ZoneID = ZoneID;
			if (CreatedDate != null)
			    if(CreatedDate.HasValue)
			        result.CreatedDate = CreatedDate.Value;
			if (CreatedBy != null)
			    result.CreatedBy = CreatedBy;
			if (UpdatedDate != null)
			    if(UpdatedDate.HasValue)
			        result.UpdatedDate = UpdatedDate.Value;
			if (UpdatedBy != null)
			    result.UpdatedBy = UpdatedBy;
			if (UseDST != null)
			    result.UseDST = UseDST;
			if (StartDST != null)
			    if(StartDST.HasValue)
			        result.StartDST = StartDST.Value;
			if (EndDST != null)
			    if(EndDST.HasValue)
			        result.EndDST = EndDST.Value;
			if (HrsOffsetDST != null)
			    result.HrsOffsetDST = HrsOffsetDST;
			if (HrsOffset != null)
			    result.HrsOffset = HrsOffset;
		    return result;
		}

		public void Bind(secTimeZone businessObject)
		{
			this.BusinessObjectObject = businessObject;
			// GuidTimeZone is copied even when null, while every other value overwrites only when
			// the object has one, so a null in the object leaves the model's earlier value.
			GuidTimeZone = businessObject.GuidTimeZone;
			if(businessObject.CountryCode != null)
			    CountryCode = businessObject.CountryCode;
			if(businessObject.Name != null)
			    Name = businessObject.Name;
			if(businessObject.ZoneID != null)
			    ZoneID = businessObject.ZoneID;
			if(businessObject.CreatedDate != null)
			    CreatedDate = businessObject.CreatedDate;
			if(businessObject.CreatedBy != null)
			    CreatedBy = businessObject.CreatedBy;
			if(businessObject.UpdatedDate != null)
			    UpdatedDate = businessObject.UpdatedDate;
			if(businessObject.UpdatedBy != null)
			    UpdatedBy = businessObject.UpdatedBy;
			if(businessObject.UseDST != null)
			    UseDST = businessObject.UseDST;
			if(businessObject.StartDST != null)
			    StartDST = businessObject.StartDST;
			if(businessObject.EndDST != null)
			    EndDST = businessObject.EndDST;
			if(businessObject.HrsOffsetDST != null)
			    HrsOffsetDST = businessObject.HrsOffsetDST;
			if(businessObject.HrsOffset != null)
			    HrsOffset = businessObject.HrsOffset;
		}
	}
}
