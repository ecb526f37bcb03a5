/*
 * Converts a workflow state record between the secWFState entity and a model that adds string
 * views of its dates, deleted flag, order and byte count. The entity constructor and
 * Bind(secWFState) fill the model, pairing each loaded related process or property with its key
 * and display text. GetBusinessObject builds a new entity with trimmed strings and attaches
 * related entities that hold only their keys. Bind(secWFStateModel) copies stored values between
 * models. GetBusinessObject first fills any null Fk* key from its Guid* column, so calling it
 * changes the model.
 */
using SOLLAVO.Core.Api.Models;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Security.BusinessObjects;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secWFStates
{
   public class secWFStateModel: ModelBase
	{
		/// <summary>
		/// Override text for IsDeletedText, StateOrderText and BytesText. When a field is null or
		/// empty, the getter formats the typed value instead. Setting it never changes the typed
		/// value.
		/// </summary>
		public string _IsDeletedText = null;
		public string _StateOrderText = null;
		public string _BytesText = null;
		public secWFStateModel(secWFState resultObj)
		{
			Bind(resultObj);
		}
		public secWFStateModel()
		{}
		/// <summary>
		/// Id is the state's Guid as text. Null or empty text clears GuidWFState; Guid.Parse throws
		/// on malformed text.
		/// </summary>
		public override string Id
		{
			// Without a GuidWFState this returns an empty string, as Nullable<Guid>.ToString does.
			get { return GuidWFState.ToString(); }
			set { GuidWFState = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
		}
		public override string ToString()
		{
			if (Title != null)
				return Title.ToString();
			else
				return "";
		}
		[SystemProperty]
		public Guid? GuidWFState { get; set; }
		[Required]
		public string Title { get; set; }
		public DateTime? CreatedDate { get; set; }
		/// <summary>
		/// Short-date text in the current culture, with the time dropped. Null or empty input
		/// leaves CreatedDate unchanged, and unparseable text makes Convert.ToDateTime throw
		/// FormatException.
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
		/// Uses the culture-independent "s" pattern, which keeps the time to the second.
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

		public Guid? GuidWorkFlow { get; set; }
		public int? StateOrder { get; set; }
		/// <summary>
		/// For example, StateOrder = 3 with no override reads "3", and a null order reads as empty
		/// text.
		/// </summary>
		public string StateOrderText
		{
			get 
			{ 
				if (String.IsNullOrEmpty(_StateOrderText))
				{
					if (StateOrder.HasValue)
						return StateOrder.ToString();
					else
						return string.Empty;
				}
				else
				{
					return _StateOrderText;
				}
			}
			set { _StateOrderText = value; }
		}
		public string ColorClassName { get; set; }
		public string SetPropertyValue { get; set; }
		public string StateKey { get; set; }
		public Guid? GuidPropertySetTrue { get; set; }
		public string ColorClassNameRow { get; set; }
		public Guid? GuidPropertySetFalse { get; set; }
		public int? Bytes { get; set; }
		public string BytesText
		{
			get 
			{ 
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
		/// Fk* keys whose display texts Bind sets from related entities. They cover the process
		/// (fallback GuidWorkFlow), the property set true (fallback GuidPropertySetTrue) and the
		/// property set false (fallback GuidPropertySetFalse).
		/// </summary>
		public Guid? FksecWFProcess { get; set; }
		public string FksecWFProcessText { get; set; }
		public Guid? FksecBizObjProperty { get; set; }
		public string FksecBizObjPropertyText { get; set; }
		public Guid? FksecBizObjPropertySetFalse { get; set; }
		public string FksecBizObjPropertySetFalseText { get; set; }
		/// <summary>
		/// Copies the stored column values only. The Fk* keys, their texts and the text overrides
		/// stay as they were.
		/// </summary>
		public void Bind(secWFStateModel model)
		{
			GuidWFState = model.GuidWFState;
			Title = model.Title;
			CreatedDate = model.CreatedDate;
			CreatedBy = model.CreatedBy;
			UpdatedBy = model.UpdatedBy;
			UpdatedDate = model.UpdatedDate;
			IsDeleted = model.IsDeleted;
			GuidWorkFlow = model.GuidWorkFlow;
			StateOrder = model.StateOrder;
			ColorClassName = model.ColorClassName;
			SetPropertyValue = model.SetPropertyValue;
			StateKey = model.StateKey;
			GuidPropertySetTrue = model.GuidPropertySetTrue;
			ColorClassNameRow = model.ColorClassNameRow;
			GuidPropertySetFalse = model.GuidPropertySetFalse;
			Bytes = model.Bytes;

		}
		/// <summary>
		/// Nullable values are copied only when set. Title and every other string column are
		/// trimmed and have tabs removed, so " Open\t" becomes "Open".
		/// </summary>
		public secWFState GetBusinessObject()
		{
			var ret = new secWFState();
			if(GuidWFState != null)
				ret.GuidWFState = (Guid)GuidWFState;
			if(Title != null)
				ret.Title = Title.Trim().Replace("\t", string.Empty);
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
			if(GuidWorkFlow != null)
				ret.GuidWorkFlow = (Guid)GuidWorkFlow;
			if(StateOrder != null)
				ret.StateOrder = (int)StateOrder;
			if(ColorClassName != null)
				ret.ColorClassName = ColorClassName.Trim().Replace("\t", string.Empty);
			if(SetPropertyValue != null)
				ret.SetPropertyValue = SetPropertyValue.Trim().Replace("\t", string.Empty);
			if(StateKey != null)
				ret.StateKey = StateKey.Trim().Replace("\t", string.Empty);
			if(GuidPropertySetTrue != null)
				ret.GuidPropertySetTrue = (Guid)GuidPropertySetTrue;
			if(ColorClassNameRow != null)
				ret.ColorClassNameRow = ColorClassNameRow.Trim().Replace("\t", string.Empty);
			if(GuidPropertySetFalse != null)
				ret.GuidPropertySetFalse = (Guid)GuidPropertySetFalse;
			if(Bytes != null)
				ret.Bytes = (int)Bytes;
            // The process relation is attached only when FksecWFProcess or GuidWorkFlow is set. A
            // set Fk* key wins; otherwise GuidWorkFlow is copied into FksecWFProcess on this
            // model. Example: FksecWFProcess null and GuidWorkFlow = G gives a secWFProcess with
            // GuidProcess G.
            if (FksecWFProcess!= null || GuidWorkFlow != null)
            {
                if (GuidWorkFlow != null && FksecWFProcess==null)
                    FksecWFProcess = GuidWorkFlow;
                ret.secWFProcess = new secWFProcess() { GuidProcess = (Guid)FksecWFProcess };
            }                  
            // The set-true and set-false relations both attach secBizObjProperty entities. They
            // differ only in which entity property receives them and which Guid* column supplies
            // the fallback.
            if (FksecBizObjProperty!= null || GuidPropertySetTrue != null)
            {
                if (GuidPropertySetTrue != null && FksecBizObjProperty==null)
                    FksecBizObjProperty = GuidPropertySetTrue;
                ret.secBizObjProperty = new secBizObjProperty() { GuidBizObjProperty = (Guid)FksecBizObjProperty };
            }                  
            if (FksecBizObjPropertySetFalse!= null || GuidPropertySetFalse != null)
            {
                if (GuidPropertySetFalse != null && FksecBizObjPropertySetFalse==null)
                    FksecBizObjPropertySetFalse = GuidPropertySetFalse;
                ret.secBizObjPropertySetFalse = new secBizObjProperty() { GuidBizObjProperty = (Guid)FksecBizObjPropertySetFalse };
            }                  
			return ret;
		}
		/// <summary>
		/// Stores the entity in BusinessObjectObject. GuidWFState is always copied, Title is
		/// normalised with null becoming "", and other columns are copied only when not null, so
		/// nulls leave the model's earlier values. String columns other than Title are not trimmed
		/// here, unlike in GetBusinessObject.
		/// </summary>
		public void Bind(secWFState businessObject)
		{
			BusinessObjectObject = businessObject;
			GuidWFState = businessObject.GuidWFState;
			Title = businessObject.Title != null ?  businessObject.Title.Trim().Replace("\t", string.Empty) : "";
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
			if(businessObject.GuidWorkFlow != null)
				GuidWorkFlow = businessObject.GuidWorkFlow;
			if(businessObject.StateOrder != null)
				StateOrder = businessObject.StateOrder;
			if(businessObject.ColorClassName != null)
				ColorClassName = businessObject.ColorClassName;
			if(businessObject.SetPropertyValue != null)
				SetPropertyValue = businessObject.SetPropertyValue;
			if(businessObject.StateKey != null)
				StateKey = businessObject.StateKey;
			if(businessObject.GuidPropertySetTrue != null)
				GuidPropertySetTrue = businessObject.GuidPropertySetTrue;
			if(businessObject.ColorClassNameRow != null)
				ColorClassNameRow = businessObject.ColorClassNameRow;
			if(businessObject.GuidPropertySetFalse != null)
				GuidPropertySetFalse = businessObject.GuidPropertySetFalse;
			if(businessObject.Bytes != null)
				Bytes = businessObject.Bytes;
			// A loaded process gives its Title as display text, while the two properties give
			// their Name. An unloaded relation leaves its Fk* pair as it was.
			if(businessObject.secWFProcess != null)
			{
				FksecWFProcessText = businessObject.secWFProcess.Title != null ? businessObject.secWFProcess.Title.ToString() : "";
				FksecWFProcess = businessObject.secWFProcess.GuidProcess;
			}
			if(businessObject.secBizObjProperty != null)
			{
				FksecBizObjPropertyText = businessObject.secBizObjProperty.Name != null ? businessObject.secBizObjProperty.Name.ToString() : "";
				FksecBizObjProperty = businessObject.secBizObjProperty.GuidBizObjProperty;
			}
			if(businessObject.secBizObjPropertySetFalse != null)
			{
				FksecBizObjPropertySetFalseText = businessObject.secBizObjPropertySetFalse.Name != null ? businessObject.secBizObjPropertySetFalse.Name.ToString() : "";
				FksecBizObjPropertySetFalse = businessObject.secBizObjPropertySetFalse.GuidBizObjProperty;
			}
		}
	}
}
