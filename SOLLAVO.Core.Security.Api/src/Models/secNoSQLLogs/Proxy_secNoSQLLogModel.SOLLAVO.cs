/*
 * Maps one log record between the API model and the secNoSQLLog business object. Bind(secNoSQLLog)
 * fills the model and takes the key and a display text from each loaded link, secBusinessObject
 * and secNoSQLMovement. GetBusinessObject rebuilds an object, trimming Message and attaching
 * key-only stubs for the links that have a key. Bind(secNoSQLLogModel) copies the stored values
 * from another model.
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
using SOLLAVO.Core.Security.Api.Models.secNoSQLLogs;


namespace SOLLAVO.Core.Security.Api.Models.secNoSQLLogs
{
	public  class secNoSQLLogModel : ModelBase
	{
		public secNoSQLLogModel(secNoSQLLog resultObj)
		{
		    Bind(resultObj);
		}
		public secNoSQLLogModel()
		{
		
		}


		//********************************Start: ID Convert********************************
		
		public override string Id
		{
			// An unset GuidNoSQLLog reads as an empty string, since Nullable<Guid>.ToString
			// returns one when there is no value.
			get { return GuidNoSQLLog.ToString(); }
			set {
				// Null or empty text clears GuidNoSQLLog; Guid.Parse throws on malformed text.
				GuidNoSQLLog = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		//********************************Start: END********************************

		public override string ToString()
		{
		    if (Message == null)
		        return "";
		    else
		        return Message.ToString();
		} 

		/// <summary>
		/// primary key
		/// </summary>
		[SystemProperty]
		public Guid? GuidNoSQLLog { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public Guid? GuidBusinessObject { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public Guid? GuidNoSQLMovement { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public bool? Success { get; set; }
		public string _SuccessText=null;
		public string SuccessText
		{
			// A non-empty override wins; otherwise Success true gives "True", false gives "False"
			// and null gives an empty string. Setting this text never changes Success.
			get { if (string.IsNullOrEmpty(_SuccessText)){ if(Success.HasValue) return Success.ToString(); else return string.Empty;} else { return _SuccessText;}}
			set { _SuccessText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Semantic logical key, Key for BusinessObject
		/// </summary>
		public Guid? FksecBusinessObject { get; set; }
		public string FksecBusinessObjectText { get; set; }


		/// <summary>
		/// Semantic logical key, Key for NoSQLMovement
		/// </summary>
		public Guid? FksecNoSQLMovement { get; set; }
		public string FksecNoSQLMovementText { get; set; }


		/// <summary>
		/// Copies the stored values only; the Fk keys, their display texts and the SuccessText
		/// override are left as they were.
		/// </summary>
		public void Bind(secNoSQLLogModel model)
		{
			GuidNoSQLLog = model.GuidNoSQLLog;
			GuidBusinessObject = model.GuidBusinessObject;
			GuidNoSQLMovement = model.GuidNoSQLMovement;
			Success = model.Success;
			Message = model.Message;
		}

		public secNoSQLLog GetBusinessObject()
		{
		    secNoSQLLog result = new secNoSQLLog();
			if (GuidNoSQLLog != null)
			    result.GuidNoSQLLog = GuidNoSQLLog.Value;
			if (GuidBusinessObject != null)
			    result.GuidBusinessObject = GuidBusinessObject;
			if (GuidNoSQLMovement != null)
			    result.GuidNoSQLMovement = GuidNoSQLMovement;
			if (Success != null)
			    result.Success = Success;
			if (Message != null)
			    result.Message = Message.Trim().Replace("\t", String.Empty);
			// A business object link is built only when either key is set. GuidBusinessObject
			// fills FksecBusinessObject when that is empty, so .Value below has a value; if both
			// are set, FksecBusinessObject wins for the stub while result.GuidBusinessObject keeps
			// its own value.
			if (FksecBusinessObject != null || GuidBusinessObject != null)
			{
			    if (GuidBusinessObject != null && FksecBusinessObject == null)
					FksecBusinessObject = GuidBusinessObject;
				result.secBusinessObject = (new secBusinessObject() { GuidBusinessObject = FksecBusinessObject.Value });
			}
			// The movement link follows the same rule: no key gives no stub, and
			// FksecNoSQLMovement is filled from GuidNoSQLMovement, which changes the model itself.
			if (FksecNoSQLMovement != null || GuidNoSQLMovement != null)
			{
			    if (GuidNoSQLMovement != null && FksecNoSQLMovement == null)
					FksecNoSQLMovement = GuidNoSQLMovement;
				result.secNoSQLMovement = (new secNoSQLMovement() { GuidNoSQLMovement = FksecNoSQLMovement.Value });
			}
		    return result;
		}

		public void Bind(secNoSQLLog businessObject)
		{
			this.BusinessObjectObject = businessObject;
			GuidNoSQLLog = businessObject.GuidNoSQLLog;
			// Nullable values overwrite only when the object has one, so on an object with nulls
			// the model keeps its earlier values.
			if(businessObject.GuidBusinessObject != null)
			    GuidBusinessObject = businessObject.GuidBusinessObject;
			if(businessObject.GuidNoSQLMovement != null)
			    GuidNoSQLMovement = businessObject.GuidNoSQLMovement;
			if(businessObject.Success != null)
			    Success = businessObject.Success;
			if(businessObject.Message != null)
			    Message = businessObject.Message;
			if (businessObject.secBusinessObject != null)
            {
				FksecBusinessObjectText = businessObject.secBusinessObject.Name == null ? "" : businessObject.secBusinessObject.Name.ToString();
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}
			if (businessObject.secNoSQLMovement != null)
            {
				// The display text is the ToString output of ItemsForBulk, or an empty string when
				// ItemsForBulk is null.
				FksecNoSQLMovementText = businessObject.secNoSQLMovement.ItemsForBulk == null ? "" : businessObject.secNoSQLMovement.ItemsForBulk.ToString();
				FksecNoSQLMovement = businessObject.secNoSQLMovement.GuidNoSQLMovement;
			}
		}
	}
}
