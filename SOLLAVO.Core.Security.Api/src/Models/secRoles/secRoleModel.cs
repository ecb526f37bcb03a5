/*
 * Maps role records between the API model and the secRole business object. The constructor taking
 * a business object calls Bind, GetBusinessObject builds a new business object from the model, and
 * Bind(model) copies another model's stored values. The parent role travels two ways: as
 * ParentGuidRole and as a related role stub built from FksecRole1. Bind fills FksecRole1 and its
 * display text from a loaded parent role. Nullable flags, Bytes and the dates have string wrappers
 * for display and form binding, and the flag and Bytes wrappers can be overridden by text stored
 * in their public backing fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secRoles
{
	/// <summary>
	/// ModelView de Roles 
	/// </summary>
	public class secRoleModel : SOLLAVO.Core.Api.Models.ModelBase 
	{
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		public secRoleModel(SOLLAVO.Core.Security.BusinessObjects.secRole resultObj) {
			Bind(resultObj);
		}
		/// <summary>
		/// Constructor por defecto
		/// </summary>
		public secRoleModel() : base() {
		}


		/// <summary>
		/// Identificador alfanumérico del Registro
		/// </summary>
		public override String Id 
		{ 
        	// A null GuidRole gives an empty Id. Null or empty text clears GuidRole; Guid.Parse throws
        	// on malformed text.
        	get{ return GuidRole.ToString(); } 
        	set{ GuidRole = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); }
        } 

        
        /// <summary>
        /// Descripción del objeto
        /// </summary>
		public override String ToString() {
			if(RoleName != null)
	        return RoleName.ToString(); 
        else
	        return ""; 
		}

		 
        
		/// <summary>
		/// RoleId is separate from GuidRole, which is the key Id reads and writes; the two are
		/// mapped independently in every direction.
		/// </summary>
		public System.Guid? RoleId { get; set; }
		 
        
		public System.String RoleName { get; set; }
		 
         [SOLLAVO.Core.Common.Entities.Metadata.IsVisible(false)]
		public System.String LoweredRoleName { get; set; }
		 
        
		public System.DateTime? UpdatedDate { get; set; }
		 
        
        
		     public string UpdatedDateText {
		         get {
		         					// Sortable "s" pattern yyyy-MM-ddTHH:mm:ss: the time is kept
		         					// and the text is culture-independent.
		         					if(UpdatedDate != null)
		                       			return UpdatedDate.Value.ToString("s"); 
		                       		else
		                       			return String.Empty;
				                   }
				                   set {
				                       // Empty text leaves UpdatedDate unchanged. Other text goes
				                       // through Convert.ToDateTime under the current culture,
				                       // which throws a FormatException on unreadable input.
				                       if(!String.IsNullOrEmpty(value))
				                          UpdatedDate = Convert.ToDateTime(value);
				                   }
				     }



		 
        
		public System.DateTime? CreatedDate { get; set; }
		 
        
        
		     public string CreatedDateText {
		         get {
		         					// Short date in the current culture: the time of day is
		         					// dropped, so reading this text and setting it back turns the
		         					// time into midnight.
		         					if(CreatedDate != null)
		                       			return CreatedDate.Value.ToShortDateString(); 
		                       		else
		                       			return String.Empty;
				                   }
				                   set {
				                       // Same parsing rules as UpdatedDateText: empty is ignored,
				                       // unreadable text throws.
				                       if(!String.IsNullOrEmpty(value))
				                          CreatedDate = Convert.ToDateTime(value);
				                   }
				     }



		 
 
		[SOLLAVO.Core.Common.Entities.Metadata.SystemProperty]
		public System.Guid? GuidRole { get; set; }
		 
        
		/// <summary>
		/// Copied into FksecRole1 by GetBusinessObject when no foreign key was set; see the parent
		/// role stub there.
		/// </summary>
		public System.Guid? ParentGuidRole { get; set; }
		 
        
		public System.Guid? CreatedBy { get; set; }
		 
        
		public System.Guid? UpdatedBy { get; set; }
		 
        
		public System.String RoleName_ES { get; set; }
		 
        
		public System.String RoleName_EN { get; set; }
		 
        
		public System.String Description { get; set; }
		 
        
		public System.String Description_EN { get; set; }
		 
        
		public System.Guid? OwnerCompany { get; set; }
		 
        /// <summary>
        /// Non-empty text here overrides IsDeletedText; the setter stores text only and never
        /// changes IsDeleted.
        /// </summary>
        public string _IsDeletedText = null;
        public System.Boolean? IsDeleted {get; set; }
        public string IsDeletedText {
                            get{
				                	if(String.IsNullOrEmpty(_IsDeletedText)){
				                	// Without an override the text is bool's "True" or "False", or
				                	// empty when IsDeleted is null.
				                	if(IsDeleted != null)
	                            		return IsDeleted.ToString(); 
	                            	else
		                            	return String.Empty; 
                              } else {
                                  return _IsDeletedText;
                              }
                            } 
                            set { _IsDeletedText = value; } }

		 
        public string _IsHeritableText = null;
         [Required]
        public System.Boolean IsHeritable {get; set; }
        public string IsHeritableText {
                            get{
				                	// IsHeritable is not nullable, so without an override the text
				                	// is always "True" or "False", never empty.
				                	if(String.IsNullOrEmpty(_IsHeritableText)){
				                    	return IsHeritable.ToString();
                              } else {
                                  return _IsHeritableText;
                              }
                            } 
                            set { _IsHeritableText = value; } }

		 
        
		public System.String UrlStartForced { get; set; }
		 
        
		public System.String NameKey { get; set; }
		 
        
		public System.Int32? Bytes { get; set; }
		 
        /// <summary>
        /// Override for BytesText; setting BytesText writes here and does not parse into Bytes.
        /// Example: Bytes = 512 and no override reads "512".
        /// </summary>
        public string _BytesText = null;
        public System.String BytesText {get{
                              if(String.IsNullOrEmpty(_BytesText)){
				                	if(Bytes != null)
	                            		return Bytes.ToString(); 
	                            	else
		                            	return String.Empty; 
                              } else {
                                  return _BytesText;
                              }
                            } 
                            set { _BytesText = value; } }

		 
        /// <summary>
        /// Same override rule as the other flags: non-empty text wins over IsFullAccess, empty text
        /// falls back to it, and a null IsFullAccess gives an empty string.
        /// </summary>
        public string _IsFullAccessText = null;
        public System.Boolean? IsFullAccess {get; set; }
        public string IsFullAccessText {
                            get{
				                	if(String.IsNullOrEmpty(_IsFullAccessText)){
				                	if(IsFullAccess != null)
	                            		return IsFullAccess.ToString(); 
	                            	else
		                            	return String.Empty; 
                              } else {
                                  return _IsFullAccessText;
                              }
                            } 
                            set { _IsFullAccessText = value; } }

		 
		    /// <summary>
		    /// Foreign key and display text of the parent role. Bind fills them from a loaded
		    /// secRole1, and GetBusinessObject uses FksecRole1 for the parent stub.
		    /// </summary>
		    public System.Guid? FksecRole1 { get; set; }
		    public String FksecRole1Text { get; set; }
		    
 
        
		public System.String InitialRoleName { get; set; }
		 

		


		// BINDING

        public void Bind(secRoleModel model) {
            
            // Copies every scalar field, including IsHeritable even when false, but not
            // FksecRole1, FksecRole1Text or the text overrides.
            RoleId = model.RoleId;
            RoleName = model.RoleName;
            LoweredRoleName = model.LoweredRoleName;
            UpdatedDate = model.UpdatedDate;
            CreatedDate = model.CreatedDate;
            GuidRole = model.GuidRole;
            ParentGuidRole = model.ParentGuidRole;
            CreatedBy = model.CreatedBy;
            UpdatedBy = model.UpdatedBy;
            RoleName_ES = model.RoleName_ES;
            RoleName_EN = model.RoleName_EN;
            Description = model.Description;
            Description_EN = model.Description_EN;
            OwnerCompany = model.OwnerCompany;
            IsDeleted = model.IsDeleted;
            IsHeritable = model.IsHeritable;
            UrlStartForced = model.UrlStartForced;
            NameKey = model.NameKey;
            Bytes = model.Bytes;
            IsFullAccess = model.IsFullAccess;
            InitialRoleName = model.InitialRoleName;
        }


        // BUSINESS OBJECT

        /// <summary>
        /// Transforma el objeto ModelView en un objeto de Negocio
        /// </summary>
        public SOLLAVO.Core.Security.BusinessObjects.secRole GetBusinessObject()
        {
            SOLLAVO.Core.Security.BusinessObjects.secRole obj = new SOLLAVO.Core.Security.BusinessObjects.secRole();
    
            // Nullable fields are copied only when set. Strings are trimmed with embedded tabs
            // removed, so " Sales\tTeam " becomes "SalesTeam".
            if(RoleId != null)
		        obj.RoleId = RoleId.Value;

            if(RoleName != null)
		        obj.RoleName = RoleName.Trim().Replace("\t", string.Empty);

            if(LoweredRoleName != null)
		        obj.LoweredRoleName = LoweredRoleName.Trim().Replace("\t", string.Empty);

		    if(UpdatedDate != null)
                if(UpdatedDate != null)
                	obj.UpdatedDate = UpdatedDate.Value;
            
		    if(CreatedDate != null)
                if(CreatedDate != null)
                	obj.CreatedDate = CreatedDate.Value;
            

            if(GuidRole != null)
		        obj.GuidRole = GuidRole.Value;

            if(ParentGuidRole != null)
		        obj.ParentGuidRole = ParentGuidRole.Value;

            if(CreatedBy != null)
		        obj.CreatedBy = CreatedBy.Value;

            if(UpdatedBy != null)
		        obj.UpdatedBy = UpdatedBy.Value;

            if(RoleName_ES != null)
		        obj.RoleName_ES = RoleName_ES.Trim().Replace("\t", string.Empty);

            if(RoleName_EN != null)
		        obj.RoleName_EN = RoleName_EN.Trim().Replace("\t", string.Empty);

            if(Description != null)
		        obj.Description = Description.Trim().Replace("\t", string.Empty);

            if(Description_EN != null)
		        obj.Description_EN = Description_EN.Trim().Replace("\t", string.Empty);

            if(OwnerCompany != null)
		        obj.OwnerCompany = OwnerCompany.Value;

            if(IsDeleted != null)
		        obj.IsDeleted = IsDeleted.Value;

            
		        // IsHeritable is non-nullable, so it is always written, false included.
		        obj.IsHeritable = IsHeritable;

            if(UrlStartForced != null)
		        obj.UrlStartForced = UrlStartForced.Trim().Replace("\t", string.Empty);

            if(NameKey != null)
		        obj.NameKey = NameKey.Trim().Replace("\t", string.Empty);

            if(Bytes != null)
		        obj.Bytes = Bytes.Value;

            if(IsFullAccess != null)
		        obj.IsFullAccess = IsFullAccess.Value;

            
            // A parent stub is built only when FksecRole1 or ParentGuidRole has a value, so .Value
            // below cannot throw. FksecRole1 wins: with FksecRole1 = A and ParentGuidRole = P, the
            // stub gets A while obj.ParentGuidRole stays P. With FksecRole1 null, it is set to P
            // on this model and the stub gets P.
            if(FksecRole1 != null || ParentGuidRole != null)
            {
                if(FksecRole1 == null && ParentGuidRole != null)
                    FksecRole1 = ParentGuidRole;

                // The stub holds only the parent's GuidRole, not its other fields.
                SOLLAVO.Core.Security.BusinessObjects.secRole _secRole = new SOLLAVO.Core.Security.BusinessObjects.secRole();
                _secRole.GuidRole = FksecRole1.Value;
                obj.secRole1 = _secRole;
            }
            
            if(InitialRoleName != null)
		        obj.InitialRoleName = InitialRoleName.Trim().Replace("\t", string.Empty);



            return obj;

        }


        /// <summary>
        /// Transforma el objeto de Negocio en un objeto ModelView
        /// </summary>
        public void Bind(SOLLAVO.Core.Security.BusinessObjects.secRole businessObject)
        {
            // Para no perder la relación
            this.BusinessObjectObject = businessObject;
            
    
        // Nullable values are unwrapped only when present, and strings are copied without
        // trimming. A null source field leaves the model's previous value in place.
        if(businessObject.RoleId != null)
            RoleId = businessObject.RoleId.Value;

            if(businessObject.RoleName != null)
		        RoleName = businessObject.RoleName;


            if(businessObject.LoweredRoleName != null)
		        LoweredRoleName = businessObject.LoweredRoleName;


        if(businessObject.UpdatedDate != null)
               UpdatedDate = businessObject.UpdatedDate.Value;
        

        if(businessObject.CreatedDate != null)
               CreatedDate = businessObject.CreatedDate.Value;
        


        // GuidRole is assigned even when null, which clears the model's key.
        GuidRole = businessObject.GuidRole;
        

        if(businessObject.ParentGuidRole != null)
            ParentGuidRole = businessObject.ParentGuidRole.Value;

        if(businessObject.CreatedBy != null)
            CreatedBy = businessObject.CreatedBy.Value;

        if(businessObject.UpdatedBy != null)
            UpdatedBy = businessObject.UpdatedBy.Value;

            if(businessObject.RoleName_ES != null)
		        RoleName_ES = businessObject.RoleName_ES;


            if(businessObject.RoleName_EN != null)
		        RoleName_EN = businessObject.RoleName_EN;


            if(businessObject.Description != null)
		        Description = businessObject.Description;


            if(businessObject.Description_EN != null)
		        Description_EN = businessObject.Description_EN;


        if(businessObject.OwnerCompany != null)
            OwnerCompany = businessObject.OwnerCompany.Value;

        if(businessObject.IsDeleted != null)
            IsDeleted = businessObject.IsDeleted.Value;

        
                // Always assigned, since the flag is not nullable.
                IsHeritable = businessObject.IsHeritable;
            

            if(businessObject.UrlStartForced != null)
		        UrlStartForced = businessObject.UrlStartForced;


            if(businessObject.NameKey != null)
		        NameKey = businessObject.NameKey;


        if(businessObject.Bytes != null)
            Bytes = businessObject.Bytes.Value;

        if(businessObject.IsFullAccess != null)
            IsFullAccess = businessObject.IsFullAccess.Value;


          // Parent foreign key and text are set only when the parent role is loaded, and a missing
          // RoleName gives empty text. With no parent loaded, both keep their earlier values.
          if(businessObject.secRole1 != null)
        {
            FksecRole1Text = (businessObject.secRole1.RoleName != null) ? businessObject.secRole1.RoleName.ToString() : "";
                FksecRole1 = businessObject.secRole1.GuidRole;
        }
            if(businessObject.InitialRoleName != null)
		        InitialRoleName = businessObject.InitialRoleName;



        }
	}
}
