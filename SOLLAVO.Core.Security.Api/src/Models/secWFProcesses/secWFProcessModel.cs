/*
 * Converts a workflow process record between the secWFProcess entity and a model that adds string
 * views of its dates, flags and counts. The entity constructor and Bind(secWFProcess) fill the
 * model, turning each loaded related entity into a key plus display-name pair. GetBusinessObject
 * goes the other way: it builds a new entity with trimmed strings and attaches related entities
 * that hold only their keys. Bind(secWFProcessModel) copies stored values between two models. The
 * Fk* keys are shared state: Bind sets them from related entities, and GetBusinessObject fills any
 * that are still null from the matching Guid* column before using them.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secWFProcesses
{
   public class secWFProcessModel: ModelBase
	{
		/// <summary>
		/// Override text for the matching *Text properties below. When a field is null or empty,
		/// its getter derives the text from the typed value; otherwise it returns the stored text
		/// unchanged. Setting the text never parses it back into the typed value.
		/// </summary>
		public string _IsDeletedText = null;
		public string _AutoStartText = null;
		public string _BytesText = null;
		public secWFProcessModel(secWFProcess resultObj)
		{
			Bind(resultObj);
		}
		public secWFProcessModel()
		{}
		/// <summary>
		/// Id is the process Guid as text. Null or empty text clears GuidProcess; Guid.Parse throws
		/// on malformed text.
		/// </summary>
		public override string Id
		{
			// With no GuidProcess this returns an empty string, as Nullable<Guid>.ToString does,
			// rather than throwing.
			get { return GuidProcess.ToString(); }
			set { GuidProcess = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		}
		public override string ToString()
		{
			if (Title != null)
				return Title.ToString();
			else
				return "";
		}
		[SystemProperty]
		public Guid? GuidProcess { get; set; }
		[Required]
		public string Title { get; set; }
		[Required]
		public Guid GuidBusinessObject { get; set; }
		public DateTime? CreatedDate { get; set; }
		/// <summary>
		/// Reads as the current culture's short date, so the time is dropped. Writing null or empty
		/// text leaves CreatedDate as it was, and Convert.ToDateTime throws FormatException on text
		/// it cannot parse in the current culture.
		/// </summary>
		public string CreatedDateText
		{
			get 
			{
				if (CreatedDate.HasValue)
					return CreatedDate.Value.ToShortDateString();
				else
					return string.Empty;
			}
			set 
			{
				if (!String.IsNullOrEmpty(value))
					CreatedDate = Convert.ToDateTime(value);
			}
		}
		public Guid? CreatedBy { get; set; }
		public Guid? UpdatedBy { get; set; }
		public DateTime? UpdatedDate { get; set; }
		/// <summary>
		/// Unlike CreatedDateText, the "s" pattern keeps the time to the second and does not vary
		/// with culture.
		/// </summary>
		public string UpdatedDateText
		{
			get 
			{
				if (UpdatedDate.HasValue)
					return UpdatedDate.Value.ToString("s");
				else
					return string.Empty;
			}
			set 
			{
				if (!String.IsNullOrEmpty(value))
					UpdatedDate = Convert.ToDateTime(value);
			}
		}
		public bool? IsDeleted { get; set; }
		public string IsDeletedText
		{
			get 
			{ 
				if (String.IsNullOrEmpty(_IsDeletedText))
				{
					// With no override, the text is bool's "True" or "False", or empty when
					// IsDeleted is null.
					if (IsDeleted.HasValue)
						return IsDeleted.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _IsDeletedText;
				}
			}
			set { _IsDeletedText = value; }
		}

		public string ProcessKey { get; set; }
		public Guid? GuidBizObjProperty { get; set; }
		public Guid? GuidDefaultState { get; set; }
		public Guid? GuidPropertyUserWaiting { get; set; }
		public Guid? GuiBusinessObjectUsersWaiting { get; set; }
		[Required]
		public bool  AutoStart { get; set; }
		public string AutoStartText
		{
			get 
			{ 
				if (String.IsNullOrEmpty(_AutoStartText))
				{
						// AutoStart is not nullable, so without an override this is always "True"
						// or "False" and is never empty.
						return AutoStart.ToString();
				}
				else
				{
					return _AutoStartText;
				}
			}
			set { _AutoStartText = value; }
		}
		public Guid? GuidPropertyUsersWaiting { get; set; }
		public Guid? GuidPropertyAuthor { get; set; }
		public int? Bytes { get; set; }
		public string BytesText
		{
			get 
			{ 
				// For example, Bytes = 512 with no override reads "512", and a null Bytes reads as
				// empty text.
				if (String.IsNullOrEmpty(_BytesText))
				{
					if (Bytes.HasValue)
						return Bytes.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _BytesText;
				}
			}
			set { _BytesText = value; }
		}

		/// <summary>
		/// Each Fk* key pairs with a *Text display name, and Bind takes both from the related
		/// entity. GetBusinessObject uses the key, falling back to the matching Guid* column, to
		/// attach a related entity that holds only that key.
		/// </summary>
		public Guid? FksecBizObjProperty { get; set; }
		public string FksecBizObjPropertyText { get; set; }
		public Guid? FksecBusinessObject { get; set; }
		public string FksecBusinessObjectText { get; set; }
		public Guid? FksecWFState { get; set; }
		public string FksecWFStateText { get; set; }
		public Guid? FksecPropertyUserWaiting { get; set; }
		public string FksecPropertyUserWaitingText { get; set; }
		public Guid? FksecBizObjUsersWaiting { get; set; }
		public string FksecBizObjUsersWaitingText { get; set; }
		public Guid? FksecPropertyUsersWaiting { get; set; }
		public string FksecPropertyUsersWaitingText { get; set; }
		public Guid? FksecAuthorProperty { get; set; }
		public string FksecAuthorPropertyText { get; set; }
		/// <summary>
		/// Copies only the stored column values. The Fk* keys, their display texts and the *Text
		/// overrides stay as they were on this model.
		/// </summary>
		public void Bind(secWFProcessModel model)
		{
			GuidProcess = model.GuidProcess;
			Title = model.Title;
			GuidBusinessObject = model.GuidBusinessObject;
			CreatedDate = model.CreatedDate;
			CreatedBy = model.CreatedBy;
			UpdatedBy = model.UpdatedBy;
			UpdatedDate = model.UpdatedDate;
			IsDeleted = model.IsDeleted;
			ProcessKey = model.ProcessKey;
			GuidBizObjProperty = model.GuidBizObjProperty;
			GuidDefaultState = model.GuidDefaultState;
			GuidPropertyUserWaiting = model.GuidPropertyUserWaiting;
			GuiBusinessObjectUsersWaiting = model.GuiBusinessObjectUsersWaiting;
			AutoStart = model.AutoStart;
			GuidPropertyUsersWaiting = model.GuidPropertyUsersWaiting;
			GuidPropertyAuthor = model.GuidPropertyAuthor;
			Bytes = model.Bytes;

		}
		/// <summary>
		/// Builds a new entity. Nullable values are copied only when set, so unset ones keep the
		/// entity's defaults. String columns are trimmed and have tabs removed, so " Review\tStep "
		/// becomes "ReviewStep".
		/// </summary>
		public secWFProcess GetBusinessObject()
		{
			var ret = new secWFProcess();
			if(GuidProcess != null)
				ret.GuidProcess = (Guid)GuidProcess;
			if(Title != null)
				ret.Title = Title.Trim().Replace("\t", string.Empty);
			// GuidBusinessObject is a non-nullable Guid, so this test always passes and the value
			// is copied whatever it holds.
			if(GuidBusinessObject != null)
				ret.GuidBusinessObject = GuidBusinessObject;
			if(CreatedDate != null)	
			{if(CreatedDate != null)
				ret.CreatedDate = (DateTime)CreatedDate;}
			if(CreatedBy != null)
				ret.CreatedBy = (Guid)CreatedBy;
			if(UpdatedBy != null)
				ret.UpdatedBy = (Guid)UpdatedBy;
			if(UpdatedDate != null)	
			{if(UpdatedDate != null)
				ret.UpdatedDate = (DateTime)UpdatedDate;}
			if(IsDeleted != null)
				ret.IsDeleted = (bool)IsDeleted;
			if(ProcessKey != null)
				ret.ProcessKey = ProcessKey.Trim().Replace("\t", string.Empty);
			if(GuidBizObjProperty != null)
				ret.GuidBizObjProperty = (Guid)GuidBizObjProperty;
			if(GuidDefaultState != null)
				ret.GuidDefaultState = (Guid)GuidDefaultState;
			if(GuidPropertyUserWaiting != null)
				ret.GuidPropertyUserWaiting = (Guid)GuidPropertyUserWaiting;
			if(GuiBusinessObjectUsersWaiting != null)
				ret.GuiBusinessObjectUsersWaiting = (Guid)GuiBusinessObjectUsersWaiting;
				// AutoStart is not nullable and is copied unconditionally.
				ret.AutoStart = AutoStart;
			if(GuidPropertyUsersWaiting != null)
				ret.GuidPropertyUsersWaiting = (Guid)GuidPropertyUsersWaiting;
			if(GuidPropertyAuthor != null)
				ret.GuidPropertyAuthor = (Guid)GuidPropertyAuthor;
			if(Bytes != null)
				ret.Bytes = (int)Bytes;
            // For each relation, a set Fk* key wins. Otherwise the Guid* column is written into
            // the Fk* field, so this call changes the model, and an entity holding only that key
            // is attached; when both are null nothing is attached. Example: FksecBizObjProperty
            // null and GuidBizObjProperty = G gives FksecBizObjProperty = G and a
            // secBizObjProperty keyed G.
            if (FksecBizObjProperty!= null || GuidBizObjProperty != null)
            {
                if (GuidBizObjProperty != null && FksecBizObjProperty==null)
                    FksecBizObjProperty = GuidBizObjProperty;
                ret.secBizObjProperty = new secBizObjProperty() { GuidBizObjProperty = (Guid)FksecBizObjProperty };
            }                  
            // Unlike the other relations, secBusinessObject is always attached. Its fallback
            // GuidBusinessObject is non-nullable, so the cast below cannot fail.
            if (FksecBusinessObject == null) FksecBusinessObject = GuidBusinessObject;
            ret.secBusinessObject = new secBusinessObject() { GuidBusinessObject = (Guid)FksecBusinessObject };
            // The workflow state relation takes its fallback key from GuidDefaultState.
            if (FksecWFState!= null || GuidDefaultState != null)
            {
                if (GuidDefaultState != null && FksecWFState==null)
                    FksecWFState = GuidDefaultState;
                ret.secWFState = new secWFState() { GuidWFState = (Guid)FksecWFState };
            }                  
            if (FksecPropertyUserWaiting!= null || GuidPropertyUserWaiting != null)
            {
                if (GuidPropertyUserWaiting != null && FksecPropertyUserWaiting==null)
                    FksecPropertyUserWaiting = GuidPropertyUserWaiting;
                ret.secPropertyUserWaiting = new secBizObjProperty() { GuidBizObjProperty = (Guid)FksecPropertyUserWaiting };
            }                  
            if (FksecBizObjUsersWaiting!= null || GuiBusinessObjectUsersWaiting != null)
            {
                if (GuiBusinessObjectUsersWaiting != null && FksecBizObjUsersWaiting==null)
                    FksecBizObjUsersWaiting = GuiBusinessObjectUsersWaiting;
                ret.secBizObjUsersWaiting = new secBusinessObject() { GuidBusinessObject = (Guid)FksecBizObjUsersWaiting };
            }                  
            if (FksecPropertyUsersWaiting!= null || GuidPropertyUsersWaiting != null)
            {
                if (GuidPropertyUsersWaiting != null && FksecPropertyUsersWaiting==null)
                    FksecPropertyUsersWaiting = GuidPropertyUsersWaiting;
                ret.secPropertyUsersWaiting = new secBizObjProperty() { GuidBizObjProperty = (Guid)FksecPropertyUsersWaiting };
            }                  
            if (FksecAuthorProperty!= null || GuidPropertyAuthor != null)
            {
                if (GuidPropertyAuthor != null && FksecAuthorProperty==null)
                    FksecAuthorProperty = GuidPropertyAuthor;
                ret.secAuthorProperty = new secBizObjProperty() { GuidBizObjProperty = (Guid)FksecAuthorProperty };
            }                  
			return ret;
		}
		/// <summary>
		/// Stores the entity in BusinessObjectObject, then copies its values. Apart from
		/// GuidProcess, Title, GuidBusinessObject and AutoStart, each column is copied only when
		/// the entity's value is not null, so a null leaves whatever this model already held.
		/// </summary>
		public void Bind(secWFProcess businessObject)
		{
			BusinessObjectObject = businessObject;
			GuidProcess = businessObject.GuidProcess;
			// Title is normalised as in GetBusinessObject, and a null entity title becomes "", so
			// Title is never null after binding. ProcessKey, however, is copied as is, without
			// trimming.
			Title = businessObject.Title != null ?  businessObject.Title.Trim().Replace("\t", string.Empty) : "";
			GuidBusinessObject = businessObject.GuidBusinessObject;
			if(businessObject.CreatedDate != null)
				CreatedDate = businessObject.CreatedDate;
			if(businessObject.CreatedBy != null)
				CreatedBy = businessObject.CreatedBy;
			if(businessObject.UpdatedBy != null)
				UpdatedBy = businessObject.UpdatedBy;
			if(businessObject.UpdatedDate != null)
				UpdatedDate = businessObject.UpdatedDate;
			if(businessObject.IsDeleted != null)
				IsDeleted = businessObject.IsDeleted;
			if(businessObject.ProcessKey != null)
				ProcessKey = businessObject.ProcessKey;
			if(businessObject.GuidBizObjProperty != null)
				GuidBizObjProperty = businessObject.GuidBizObjProperty;
			if(businessObject.GuidDefaultState != null)
				GuidDefaultState = businessObject.GuidDefaultState;
			if(businessObject.GuidPropertyUserWaiting != null)
				GuidPropertyUserWaiting = businessObject.GuidPropertyUserWaiting;
			if(businessObject.GuiBusinessObjectUsersWaiting != null)
				GuiBusinessObjectUsersWaiting = businessObject.GuiBusinessObjectUsersWaiting;
			AutoStart = businessObject.AutoStart;
			if(businessObject.GuidPropertyUsersWaiting != null)
				GuidPropertyUsersWaiting = businessObject.GuidPropertyUsersWaiting;
			if(businessObject.GuidPropertyAuthor != null)
				GuidPropertyAuthor = businessObject.GuidPropertyAuthor;
			if(businessObject.Bytes != null)
				Bytes = businessObject.Bytes;
			// Each loaded related entity supplies its key and its Name as display text, with ""
			// when Name is null. An unloaded one leaves the Fk* pair untouched, so unless it was
			// set earlier, GetBusinessObject later falls back to the Guid* column.
			if(businessObject.secBizObjProperty != null)
			{
				FksecBizObjPropertyText = businessObject.secBizObjProperty.Name != null ? businessObject.secBizObjProperty.Name.ToString() : "";
				FksecBizObjProperty = businessObject.secBizObjProperty.GuidBizObjProperty;
			}
			if(businessObject.secBusinessObject != null)
			{
				FksecBusinessObjectText = businessObject.secBusinessObject.Name != null ? businessObject.secBusinessObject.Name.ToString() : "";
				FksecBusinessObject = businessObject.secBusinessObject.GuidBusinessObject;
			}
			if(businessObject.secWFState != null)
			{
				FksecWFStateText = businessObject.secWFState.Title != null ? businessObject.secWFState.Title.ToString() : "";
				FksecWFState = businessObject.secWFState.GuidWFState;
			}
			if(businessObject.secPropertyUserWaiting != null)
			{
				FksecPropertyUserWaitingText = businessObject.secPropertyUserWaiting.Name != null ? businessObject.secPropertyUserWaiting.Name.ToString() : "";
				FksecPropertyUserWaiting = businessObject.secPropertyUserWaiting.GuidBizObjProperty;
			}
			if(businessObject.secBizObjUsersWaiting != null)
			{
				FksecBizObjUsersWaitingText = businessObject.secBizObjUsersWaiting.Name != null ? businessObject.secBizObjUsersWaiting.Name.ToString() : "";
				FksecBizObjUsersWaiting = businessObject.secBizObjUsersWaiting.GuidBusinessObject;
			}
			if(businessObject.secPropertyUsersWaiting != null)
			{
				FksecPropertyUsersWaitingText = businessObject.secPropertyUsersWaiting.Name != null ? businessObject.secPropertyUsersWaiting.Name.ToString() : "";
				FksecPropertyUsersWaiting = businessObject.secPropertyUsersWaiting.GuidBizObjProperty;
			}
			if(businessObject.secAuthorProperty != null)
			{
				FksecAuthorPropertyText = businessObject.secAuthorProperty.Name != null ? businessObject.secAuthorProperty.Name.ToString() : "";
				FksecAuthorProperty = businessObject.secAuthorProperty.GuidBizObjProperty;
			}
		}
	}
}
