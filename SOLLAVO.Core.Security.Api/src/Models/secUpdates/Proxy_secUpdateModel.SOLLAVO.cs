/*
 * Maps one update record between the API model and the secUpdate business object, which links to a
 * secModule. Bind(secUpdate) fills the model from a loaded object and takes the module's key and
 * name into FksecModule and FksecModuleText. GetBusinessObject builds a new object with trimmed
 * strings and a key-only secModule stub. Bind(secUpdateModel) copies stored values from another
 * model, and the Text properties pair display text with typed values.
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
using SOLLAVO.Core.Security.Api.Models.secUpdates;


namespace SOLLAVO.Core.Security.Api.Models.secUpdates
{
	public  class secUpdateModel : ModelBase
	{
		public secUpdateModel(secUpdate resultObj)
		{
		    Bind(resultObj);
		}
		public secUpdateModel()
		{
		
		}


		//********************************Start: ID Convert********************************
		
		public override string Id
		{
			// An unset GuidUpdate reads as an empty string, as Nullable<Guid>.ToString returns one
			// when there is no value.
			get { return GuidUpdate.ToString(); }
			set {
				// Null or empty text clears GuidUpdate; Guid.Parse throws on malformed text.
				GuidUpdate = string.IsNullOrEmpty(value) ? null : Guid.Parse(value);
			}
		}
		
		//********************************Start: END********************************

		public override string ToString()
		{
		    if (VersionName == null)
		        return "";
		    else
		        return VersionName.ToString();
		} 

		/// <summary>
		/// primary key
		/// </summary>
		[SystemProperty]
		public Guid? GuidUpdate { get; set; }

		/// <summary>
		/// MANDATORY
		/// </summary>
		[Required]
		public decimal VersionID { get; set; }
		public string _VersionIDText=null;
		public string VersionIDText
		{
			// VersionID cannot be null, so with no override this always yields a number; decimal
			// keeps its scale, so 1.20 gives "1.20" and the default gives "0".
			get { if (string.IsNullOrEmpty(_VersionIDText)){ return VersionID.ToString(); } else { return _VersionIDText;}}
			set { _VersionIDText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public string VersionName { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public string ScriptSQL { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public DateTime? CreatedDate { get; set; }
		
		public string CreatedDateText
		{
			// CreatedDateText shows only the short date of the current culture, while
			// UpdatedDateText below uses the sortable "s" format with time; both setters ignore
			// empty text and throw FormatException on text Convert.ToDateTime cannot parse.
			get { if(CreatedDate.HasValue) return CreatedDate.Value.ToShortDateString(); else return string.Empty; }
			set { if (!string.IsNullOrEmpty(value)) CreatedDate = Convert.ToDateTime(value); }
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public string ExecutionResult { get; set; }

		/// <summary>
		/// Nullable field
		/// </summary>
		public bool? ExecutionWithError { get; set; }
		public string _ExecutionWithErrorText=null;
		public string ExecutionWithErrorText
		{
			get { if (string.IsNullOrEmpty(_ExecutionWithErrorText)){ if(ExecutionWithError.HasValue) return ExecutionWithError.ToString(); else return string.Empty;} else { return _ExecutionWithErrorText;}}
			set { _ExecutionWithErrorText = value;}
		}

		/// <summary>
		/// Nullable field
		/// </summary>
		public DateTime? UpdatedDate { get; set; }
		
		public string UpdatedDateText
		{
			get { if(UpdatedDate.HasValue) return UpdatedDate.Value.ToString("s"); else return string.Empty; }
			set { if (!string.IsNullOrEmpty(value)) UpdatedDate = Convert.ToDateTime(value); }
		}

		/// <summary>
		/// Join key for secModule
		/// </summary>
		public Guid? GuidModule { get; set; }

		/// <summary>
		/// Semantic logical key, Key for Module
		/// </summary>
		public Guid? FksecModule { get; set; }
		public string FksecModuleText { get; set; }


		/// <summary>
		/// Copies the stored values, GuidModule included, but not FksecModule, FksecModuleText or
		/// the override texts.
		/// </summary>
		public void Bind(secUpdateModel model)
		{
			GuidUpdate = model.GuidUpdate;
			VersionID = model.VersionID;
			VersionName = model.VersionName;
			ScriptSQL = model.ScriptSQL;
			CreatedDate = model.CreatedDate;
			ExecutionResult = model.ExecutionResult;
			ExecutionWithError = model.ExecutionWithError;
			UpdatedDate = model.UpdatedDate;
			GuidModule = model.GuidModule;
		}

		public secUpdate GetBusinessObject()
		{
		    secUpdate result = new secUpdate();
			if (GuidUpdate != null)
			    result.GuidUpdate = GuidUpdate.Value;
			if (VersionID != null)
			    result.VersionID = VersionID;
			if (VersionName != null)
			    result.VersionName = VersionName.Trim().Replace("\t", String.Empty);
			// Trimming and tab removal apply to the script text too, so every tab inside the
			// script is dropped, not only those at its edges.
			if (ScriptSQL != null)
			    result.ScriptSQL = ScriptSQL.Trim().Replace("\t", String.Empty);
			if (CreatedDate != null)
			    if(CreatedDate.HasValue)
			        result.CreatedDate = CreatedDate.Value;
			if (ExecutionResult != null)
			    result.ExecutionResult = ExecutionResult.Trim().Replace("\t", String.Empty);
			if (ExecutionWithError != null)
			    result.ExecutionWithError = ExecutionWithError;
			if (UpdatedDate != null)
			    if(UpdatedDate.HasValue)
			        result.UpdatedDate = UpdatedDate.Value;
			if (GuidModule != null)
			    result.GuidModule = GuidModule;
			// A module stub is attached only when a key is set; GuidModule fills an empty
			// FksecModule, which changes the model, and FksecModule wins when both are set.
			if (FksecModule != null || GuidModule != null)
			{
			    if (GuidModule != null && FksecModule == null)
					FksecModule = GuidModule;
				result.secModule = (new secModule() { GuidModule = FksecModule.Value });
			}
		    return result;
		}

		public void Bind(secUpdate businessObject)
		{
			this.BusinessObjectObject = businessObject;
			GuidUpdate = businessObject.GuidUpdate;
			// VersionID is copied as is, while the nullable values below overwrite only when the
			// object has one, so nulls keep the model's earlier values.
			VersionID = businessObject.VersionID;
			if(businessObject.VersionName != null)
			    VersionName = businessObject.VersionName;
			if(businessObject.ScriptSQL != null)
			    ScriptSQL = businessObject.ScriptSQL;
			if(businessObject.CreatedDate != null)
			    CreatedDate = businessObject.CreatedDate;
			if(businessObject.ExecutionResult != null)
			    ExecutionResult = businessObject.ExecutionResult;
			if(businessObject.ExecutionWithError != null)
			    ExecutionWithError = businessObject.ExecutionWithError;
			if(businessObject.UpdatedDate != null)
			    UpdatedDate = businessObject.UpdatedDate;
			if(businessObject.GuidModule != null)
			    GuidModule = businessObject.GuidModule;
			if (businessObject.secModule != null)
            {
				// The display text is the module's Name, or an empty string when the name is null;
				// without a loaded module both Fk values stay unchanged.
				FksecModuleText = businessObject.secModule.Name == null ? "" : businessObject.secModule.Name.ToString();
				FksecModule = businessObject.secModule.GuidModule;
			}
		}
	}
}
