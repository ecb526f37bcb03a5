/*
 * Carries a task record between the API layer and the secTask business object, with StartDT,
 * RepeatEachHr, UrlEndPoint, owner and module keys, and audit values. The constructor and
 * Bind(businessObject) fill the model from a business object, including the related module's key
 * and Name. GetBusinessObject builds a new business object with a stub module keyed by FksecModule
 * or GuidModule. Bind(model) copies plain values between models. The Text properties give string
 * forms for form binding.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secTaskHistories;

namespace SOLLAVO.Core.Security.Api.Models.secTasks
{
	public class secTaskModel : ModelBase
	{
		/// <summary>
		/// Override texts: while non-empty, the matching Text property returns them instead of the
		/// formatted number. Setting them does not change RepeatEachHr or Bytes.
		/// </summary>
		public string _RepeatEachHrText = null;
		public string _BytesText = null;
		public secTaskModel(SOLLAVO.Core.Security.BusinessObjects.secTask resultObj)
		{
			Bind(resultObj);	
		}

		public secTaskModel()
		{

		}
		/// <summary>
		/// Null or empty text clears GuidTask; Guid.Parse throws on malformed text. Reading Id yields
		/// an empty string when GuidTask is null.
		/// </summary>
		public override string Id { get => GuidTask.ToString(); set => GuidTask = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		/// <summary>
		/// UrlEndPoint is the display text, and it reads empty when null.
		/// </summary>
		public override string ToString()
        {
			if (UrlEndPoint == null) return "";
			return UrlEndPoint.ToString();
        }

		#region declare fields

		[SystemProperty]
		public System.Guid? GuidTask {get;set;}
		public System.DateTime? StartDT {get;set;}
		/// <summary>
		/// The short-date read drops the start's time of day. The setter parses with
		/// Convert.ToDateTime under the current culture, throws FormatException on unreadable text,
		/// and leaves StartDT untouched for null or empty text.
		/// </summary>
		public string StartDTText
		{
			get{
				if (StartDT.HasValue)
				   return StartDT.Value.ToShortDateString();
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				StartDT = Convert.ToDateTime(value);
			}
		}
		public int? RepeatEachHr {get;set;}
		/// <summary>
		/// Without an override, reads RepeatEachHr as a number, so 6 reads "6" and null reads
		/// empty. Text set here is never parsed back into RepeatEachHr.
		/// </summary>
		public string RepeatEachHrText{
			get{
				if (String.IsNullOrEmpty(_RepeatEachHrText))
				{
					if (RepeatEachHr.HasValue)
				   			return RepeatEachHr.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _RepeatEachHrText;
				}
			}
			set{
				_RepeatEachHrText = value;
			}
		}
		public string UrlEndPoint {get;set;}
		public System.Guid? CompanyOwner {get;set;}
		public System.Guid? GuidModule {get;set;}
		public System.Guid? CreatedBy {get;set;}
		public System.Guid? UpdatedBy {get;set;}
		public System.DateTime? CreatedDate {get;set;}
		public string CreatedDateText
		{
			get{
				if (CreatedDate.HasValue)
				   return CreatedDate.Value.ToShortDateString();
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				CreatedDate = Convert.ToDateTime(value);
			}
		}
		public System.DateTime? UpdatedDate {get;set;}
		/// <summary>
		/// Reads in the sortable "s" pattern, keeping the time of day.
		/// </summary>
		public string UpdatedDateText
		{
			get{
				if (UpdatedDate.HasValue)
				   return UpdatedDate.Value.ToString("s");
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				UpdatedDate = Convert.ToDateTime(value);
			}
		}
		public int? Bytes {get;set;}
		public string BytesText{
			get{
				if (String.IsNullOrEmpty(_BytesText))
				{
					if (Bytes.HasValue)
				   			return Bytes.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _BytesText;
				}
			}
			set{
				_BytesText = value;
			}
		}

		#endregion

		#region Extended Model View
  		/// <summary>
  		/// Related module key and Name, filled by Bind(businessObject) and read by
  		/// GetBusinessObject.
  		/// </summary>
  		public System.Guid? FksecModule {get;set;}
		public string FksecModuleText {get;set;}
		#endregion

		#region bind functions
	/// <summary>
	/// Copies every plain value, nulls included. FksecModule, its text, the override strings and
	/// BusinessObjectObject are not touched.
	/// </summary>
	public void Bind(secTaskModel model)
			{
			GuidTask = model.GuidTask;
			StartDT = model.StartDT;
			RepeatEachHr = model.RepeatEachHr;
			UrlEndPoint = model.UrlEndPoint;
			CompanyOwner = model.CompanyOwner;
			GuidModule = model.GuidModule;
			CreatedBy = model.CreatedBy;
			UpdatedBy = model.UpdatedBy;
			CreatedDate = model.CreatedDate;
			UpdatedDate = model.UpdatedDate;
			Bytes = model.Bytes;
			 }
		/// <summary>
		/// Copies only set values into a new business object, trimming UrlEndPoint and removing its
		/// tabs, so " x\ty " becomes "xy".
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secTask GetBusinessObject()
			{
				SOLLAVO.Core.Security.BusinessObjects.secTask businessObject = new SOLLAVO.Core.Security.BusinessObjects.secTask();
				if (GuidTask.HasValue) businessObject.GuidTask = GuidTask.Value;
				if (StartDT.HasValue) businessObject.StartDT = StartDT;
				if (RepeatEachHr.HasValue) businessObject.RepeatEachHr = RepeatEachHr;
				if (UrlEndPoint != null) businessObject.UrlEndPoint = UrlEndPoint.Trim().Replace("\t", String.Empty);
				if (CompanyOwner.HasValue) businessObject.CompanyOwner = CompanyOwner;
				if (GuidModule.HasValue) businessObject.GuidModule = GuidModule;
				if (CreatedBy.HasValue) businessObject.CreatedBy = CreatedBy;
				if (UpdatedBy.HasValue) businessObject.UpdatedBy = UpdatedBy;
				if (CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate;
				if (UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate;
				if (Bytes.HasValue) businessObject.Bytes = Bytes;
  				// When only GuidModule is set, it is first copied into FksecModule, which changes
  				// this model. When both are set, the stub's key comes from FksecModule even if it
  				// differs from GuidModule.
  				if (FksecModule.HasValue || GuidModule.HasValue)
				{
					if (GuidModule.HasValue && !FksecModule.HasValue) //Check for Id field suport
						FksecModule = GuidModule;
					businessObject.secModule = new SOLLAVO.Core.Security.BusinessObjects.secModule(){ GuidModule = FksecModule.Value};
				}
					return businessObject;
			}

		/// <summary>
		/// Stores the source as BusinessObjectObject and always assigns GuidTask. Other values are
		/// copied only when non-null, so a null in the business object keeps the model's earlier
		/// value.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secTask businessObject)
			{
				BusinessObjectObject = businessObject;
			GuidTask = businessObject.GuidTask;
			if (businessObject.StartDT.HasValue) StartDT = businessObject.StartDT.Value;
			if (businessObject.RepeatEachHr.HasValue) RepeatEachHr = businessObject.RepeatEachHr.Value;
			if (businessObject.UrlEndPoint != null) UrlEndPoint = businessObject.UrlEndPoint;
			if (businessObject.CompanyOwner.HasValue) CompanyOwner = businessObject.CompanyOwner.Value;
			if (businessObject.GuidModule.HasValue) GuidModule = businessObject.GuidModule.Value;
			if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;
			if (businessObject.UpdatedBy.HasValue) UpdatedBy = businessObject.UpdatedBy.Value;
			if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			// A loaded module supplies FksecModule and its Name as text, with empty text for a
			// null Name. Without a loaded module, both stay as they were.
			if (businessObject.secModule != null)
				{
					FksecModuleText = businessObject.secModule.Name != null ? businessObject.secModule.Name.ToString():"";
					FksecModule = businessObject.secModule.GuidModule;
				}
				}
		#endregion
	}
}
