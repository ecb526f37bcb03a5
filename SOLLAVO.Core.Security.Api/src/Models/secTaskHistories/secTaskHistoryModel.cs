/*
 * Carries a task history entry between the API layer and the secTaskHistory business object. The
 * entry holds start and end times, the owning task, a response URL and code, and a manual flag.
 * Bind(businessObject) fills the model, including the related task's key, with its UrlEndPoint as
 * display text. GetBusinessObject goes the other way and attaches a stub task keyed by FksecTask
 * or GuidTask, and Bind(model) copies plain values between models. IsManual is the only
 * non-nullable value and is copied in every direction without a null check.
 */
using System;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Security.Api.Models.secTasks;

namespace SOLLAVO.Core.Security.Api.Models.secTaskHistories
{
	public class secTaskHistoryModel : ModelBase
	{
		/// <summary>
		/// Override texts: while non-empty, the matching Text property returns them in place of the
		/// formatted value. Setting them never changes the typed value.
		/// </summary>
		public string _ResponseCodeNText = null;
		public string _IsManualText = null;
		public string _BytesText = null;
		public secTaskHistoryModel(SOLLAVO.Core.Security.BusinessObjects.secTaskHistory resultObj)
		{
			Bind(resultObj);	
		}

		public secTaskHistoryModel()
		{

		}
		/// <summary>
		/// Empty or null text clears GuidTaskHistory, and malformed text makes Guid.Parse throw. A
		/// null key reads back as an empty string.
		/// </summary>
		public override string Id { get => GuidTaskHistory.ToString(); set => GuidTaskHistory = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		/// <summary>
		/// UrlReponse is the display text, and it reads empty when null.
		/// </summary>
		public override string ToString()
        {
			if (UrlReponse == null) return "";
			return UrlReponse.ToString();
        }

		#region declare fields

		[SystemProperty]
		public System.Guid? GuidTaskHistory {get;set;}
		public System.DateTime? StartTime {get;set;}
		/// <summary>
		/// StartTimeText and EndTimeText both read as short dates, so the time of day is lost: a
		/// run from 09:00 to 09:05 shows the same text for both. Null or empty input to the setters
		/// leaves the time untouched.
		/// </summary>
		public string StartTimeText
		{
			get{
				if (StartTime.HasValue)
				   return StartTime.Value.ToShortDateString();
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				StartTime = Convert.ToDateTime(value);
			}
		}
		public System.DateTime? EndTime {get;set;}
		public string EndTimeText
		{
			get{
				if (EndTime.HasValue)
				   return EndTime.Value.ToShortDateString();
				else
					return String.Empty;
			}
			set{
				if (!String.IsNullOrEmpty(value))
				EndTime = Convert.ToDateTime(value);
			}
		}
		public System.Guid? GuidTask {get;set;}
		public string UrlReponse {get;set;}
		public int? ResponseCodeN {get;set;}
		/// <summary>
		/// Without an override, reads the code as a number, so 404 reads "404" and null reads
		/// empty.
		/// </summary>
		public string ResponseCodeNText{
			get{
				if (String.IsNullOrEmpty(_ResponseCodeNText))
				{
					if (ResponseCodeN.HasValue)
				   			return ResponseCodeN.ToString();
				else
						return String.Empty;
				}
				else
				{
					return _ResponseCodeNText;
				}
			}
			set{
				_ResponseCodeNText = value;
			}
		}
		[System.ComponentModel.DataAnnotations.Required]
		public bool IsManual {get;set;}
		/// <summary>
		/// Since IsManual cannot be null, this never reads empty: without an override, or with an
		/// empty one, it reads "True" or "False".
		/// </summary>
		public string IsManualText{
		get{
			if (String.IsNullOrEmpty(_IsManualText)){
			   return  IsManual.ToString();
			}
			else{
			   return _IsManualText;
			}
			}
			set{
			   _IsManualText = value;
			}
			}
		public System.Guid? CreatedBy {get;set;}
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
		public System.DateTime? UpdatedDate {get;set;}
		/// <summary>
		/// Reads in the sortable "s" pattern, keeping the time that CreatedDateText drops.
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

		#endregion

		#region Extended Model View
  		/// <summary>
  		/// Hold the related task's key and its UrlEndPoint as filled by Bind(businessObject).
  		/// GetBusinessObject reads and may set FksecTask.
  		/// </summary>
  		public System.Guid? FksecTask {get;set;}
		public string FksecTaskText {get;set;}
		#endregion

		#region bind functions
	/// <summary>
	/// Overwrites every plain value with the source's, nulls included. FksecTask, its text and the
	/// override strings are left alone.
	/// </summary>
	public void Bind(secTaskHistoryModel model)
			{
			GuidTaskHistory = model.GuidTaskHistory;
			StartTime = model.StartTime;
			EndTime = model.EndTime;
			GuidTask = model.GuidTask;
			UrlReponse = model.UrlReponse;
			ResponseCodeN = model.ResponseCodeN;
			IsManual = model.IsManual;
			CreatedBy = model.CreatedBy;
			CreatedDate = model.CreatedDate;
			Bytes = model.Bytes;
			UpdatedDate = model.UpdatedDate;
			 }
		/// <summary>
		/// Unset nullable values are skipped, UrlReponse is trimmed and stripped of tabs, and
		/// IsManual is always copied because it has no null state.
		/// </summary>
		public SOLLAVO.Core.Security.BusinessObjects.secTaskHistory GetBusinessObject()
			{
				SOLLAVO.Core.Security.BusinessObjects.secTaskHistory businessObject = new SOLLAVO.Core.Security.BusinessObjects.secTaskHistory();
				if (GuidTaskHistory.HasValue) businessObject.GuidTaskHistory = GuidTaskHistory.Value;
				if (StartTime.HasValue) businessObject.StartTime = StartTime;
				if (EndTime.HasValue) businessObject.EndTime = EndTime;
				if (GuidTask.HasValue) businessObject.GuidTask = GuidTask;
				if (UrlReponse != null) businessObject.UrlReponse = UrlReponse.Trim().Replace("\t", String.Empty);
				if (ResponseCodeN.HasValue) businessObject.ResponseCodeN = ResponseCodeN;
				businessObject.IsManual = IsManual;
				if (CreatedBy.HasValue) businessObject.CreatedBy = CreatedBy;
				if (CreatedDate.HasValue) businessObject.CreatedDate = CreatedDate;
				if (Bytes.HasValue) businessObject.Bytes = Bytes;
				if (UpdatedDate.HasValue) businessObject.UpdatedDate = UpdatedDate;
  				// A stub task is attached when either key is set. GuidTask is copied into
  				// FksecTask when FksecTask is empty, which changes this model. When both are set
  				// and differ, the stub takes FksecTask while businessObject.GuidTask keeps
  				// GuidTask.
  				if (FksecTask.HasValue || GuidTask.HasValue)
				{
					if (GuidTask.HasValue && !FksecTask.HasValue) //Check for Id field suport
						FksecTask = GuidTask;
					businessObject.secTask = new SOLLAVO.Core.Security.BusinessObjects.secTask(){ GuidTask = FksecTask.Value};
				}
					return businessObject;
			}

		/// <summary>
		/// Stores the source as BusinessObjectObject. GuidTaskHistory and IsManual are always
		/// assigned, and the other values only when the source has them, so existing model values
		/// survive nulls.
		/// </summary>
		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secTaskHistory businessObject)
			{
				BusinessObjectObject = businessObject;
			GuidTaskHistory = businessObject.GuidTaskHistory;
			if (businessObject.StartTime.HasValue) StartTime = businessObject.StartTime.Value;
			if (businessObject.EndTime.HasValue) EndTime = businessObject.EndTime.Value;
			if (businessObject.GuidTask.HasValue) GuidTask = businessObject.GuidTask.Value;
			if (businessObject.UrlReponse != null) UrlReponse = businessObject.UrlReponse;
			if (businessObject.ResponseCodeN.HasValue) ResponseCodeN = businessObject.ResponseCodeN.Value;
			IsManual = businessObject.IsManual;
			if (businessObject.CreatedBy.HasValue) CreatedBy = businessObject.CreatedBy.Value;
			if (businessObject.CreatedDate.HasValue) CreatedDate = businessObject.CreatedDate.Value;
			if (businessObject.Bytes.HasValue) Bytes = businessObject.Bytes.Value;
			if (businessObject.UpdatedDate.HasValue) UpdatedDate = businessObject.UpdatedDate.Value;
			// A null UrlEndPoint on the loaded task gives empty display text. Without a loaded
			// task, the Fk properties keep their earlier values.
			if (businessObject.secTask != null)
				{
					FksecTaskText = businessObject.secTask.UrlEndPoint != null ? businessObject.secTask.UrlEndPoint.ToString():"";
					FksecTask = businessObject.secTask.GuidTask;
				}
				}
		#endregion
	}
}
