/*
 * Holds one row of the dbo.secContents table as an entity object, with scalar columns, audit and
 * tracking state, unmapped helper values, and navigation references and collections. Each single
 * reference is paired with a nullable Guid foreign key, and the two are kept consistent from both
 * sides. The reference setter copies the related key into the key's backing field, while the key
 * setter clears the reference or swaps in a stub holding only the new key. Each side writes the
 * other's backing field rather than its property, so a change never bounces back. Both
 * constructors end up creating every collection, and PropertyNames exposes member names as strings
 * for name-based lookups.
 */
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Text;
using System.Runtime.Serialization;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// The EntityInfo attribute names members by string. RequiredProperties refers to the unmapped
    /// image flags and file ids declared near the end of the class, so renaming any of them means
    /// editing this list too.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(GuidContent), PropertyDefaultText = nameof(Title),RequiredProperties = "ExistImage,GuidSecFile,ExistImage_EN,GuidSecFile_EN,ExistImage_ES,GuidSecFile_ES",CreatedByPropertyName =nameof(CreatedBy),UpdatedByPropertyName =nameof(UpdatedBy),CreatedDatePropertyName =nameof(CreatedDate),UpdatedDatePropertyName = nameof(UpdatedDate),DeletedPropertyName = nameof(IsDeleted))]
    [Table("secContents", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true,Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secContent : ITrackable, IMyEntity
    {
        
        /// <summary>
        /// This constructor sets the key and title only when guidContent has a value. If it is
        /// null, the title is dropped as well. Chaining to the parameterless constructor creates
        /// ModifiedProperties and every navigation collection.
        /// </summary>
        public secContent(Guid? guidContent, string title) : this()
        {
    
            if (guidContent != null)
            {
                // The cast unwraps the nullable and cannot throw, because the null case was
                // filtered out on the line above.
                GuidContent = (Guid)guidContent;
                Title = title;
            }
        }



        /// <summary>
        /// Key gives the id as text and accepts it back. It is unmapped and has no storage of its
        /// own, so a value set here changes GuidContent, the key that EntityInfo names, in memory.
        /// </summary>
        [NotMapped]
        public string Key { 
        get
            {
            StringBuilder st = new StringBuilder();
            // Guid.ToString() with no format gives the 36-character hyphenated form with lowercase
            // hex digits. A key set from braced or uppercase text therefore reads back in that
            // normalized form.
            st.Append(this.GuidContent.ToString());              return st.ToString();
            }
        // Guid.Parse throws on null or on text that is not a GUID, so a bad key fails here rather
        // than producing an empty id.
        set
        {
            this.GuidContent = Guid.Parse(value);
        }
        }
        /// <summary>
        /// Gives seconds since the Unix epoch as a double. It is computed on every read and has no
        /// setter, so it cannot drift from UpdatedDate.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                // DateTime subtraction works on ticks and ignores Kind, so a local or unspecified
                // UpdatedDate is measured as if it were UTC. Example: a value one day and 30.5
                // seconds after the epoch gives 86430.5. A value before the epoch gives a negative
                // number.
                if(this.UpdatedDate.HasValue)
                    return (this.UpdatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }            
        }
        /// <summary>
        /// Uses the same computation as _UpdatedDateTS, applied to CreatedDate. For example, a
        /// CreatedDate two hours after the epoch gives 7200.0.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                // A missing CreatedDate yields null rather than 0, so an absent date stays
                // distinguishable from one that falls exactly on the epoch.
                if (this.CreatedDate.HasValue)
                    return (this.CreatedDate.Value - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                else
                    return null;
            }
        }
        /// <summary>
        /// CreatedByUser is unmapped and carries no DataMember, and no other member of this class
        /// assigns it. It holds a value only when calling code sets it.
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// A null Title yields an empty string, so callers that display the entity never get null.
        /// </summary>
        public override string ToString()
        {       
           // Calling ToString on a string returns that same string, so this branch passes Title
           // through unchanged, including an empty or whitespace title.
           if (this.Title != null) return this.Title.ToString();
           else return string.Empty;
        }

        /// <summary>
        /// This constructor starts every collection empty so that navigation code and change
        /// tracking can add to them without null checks.
        /// </summary>
        public secContent()
        {
            // A List keeps insertion order and accepts duplicates, so a property name added twice
            // appears twice.
            this.ModifiedProperties = new List<string>();
            // Each navigation collection is a HashSet. Adding an element that is already present
            // does nothing and returns false. Presence is judged by the element type's equality,
            // which is reference identity unless that type overrides Equals and GetHashCode.
            this.secContentMenus = new HashSet<secContentMenu>();
            this.secContentRelations = new HashSet<secContentRelation>();
            this.secContentRelations1 = new HashSet<secContentRelation>();
            this.secContents1 = new HashSet<secContent>();
            this.secContents11 = new HashSet<secContent>();
            this.secContentBusinessObjects = new HashSet<secContentBusinessObject>();
            this.secContentTags = new HashSet<secContentTag>();
        }

        /// <summary>
        /// The navigation collections carry no DataMember, so the DataContract serializer sends
        /// none of them. Only the single-valued references marked with DataMember travel that way.
        /// </summary>
        public virtual ICollection<secContentMenu> secContentMenus { get; set; }
        public virtual ICollection<secContentRelation> secContentRelations { get; set; }
        /// <summary>
        /// secContentRelations and secContentRelations1 hold the same element type and differ only
        /// by name, so code must pick the right one by that name. PropertyNames lists both.
        /// </summary>
        public virtual ICollection<secContentRelation> secContentRelations1 { get; set; }
        /// <summary>
        /// secContents1 and secContents11 are the inverse sides of the self references secContent1
        /// (parent) and secContent2 (redirect). Neither one carries DataMember, so the DataContract
        /// serializer leaves them out.
        /// </summary>
        public virtual ICollection<secContent> secContents1 { get; set; }
    
        /// <summary>
        /// Each reference setter below copies the related entity's key into the matching
        /// foreign-key field, or keeps that field when given null. It writes the backing field
        /// directly, so the FK property setter and its reconciliation logic are not run.
        /// </summary>
        [DataMember]
        public virtual secBusinessObject secBusinessObject {
            // This getter returns only what was assigned. A relation that was never assigned reads
            // as null here even when GuidBusinessObject holds a key.
            get { return this.__secBusinessObject; }
            set { 
                this.__secBusinessObject = value;
                // Assigning null clears only the reference. GuidBusinessObject keeps its old
                // value, so afterwards the key still names the old business object while the
                // reference is empty. Neither side adds or removes this content in any inverse
                // collection.
                if (value != null)
                {
                    this.__GuidBusinessObject = value.GuidBusinessObject;
                }
            }
    }
        

        private secBusinessObject __secBusinessObject;
    
        [DataMember]
        public virtual secContent secContent1 {
            get { return this.__secContent1; }
            set { 
                this.__secContent1 = value;
                if (value != null)
                {
                    // secContent1 is the parent and feeds GuidFeatureParent. Example: assigning a
                    // content whose GuidContent is A makes GuidFeatureParent A. A later
                    // GuidFeatureParent = A leaves this parent in place, while GuidFeatureParent =
                    // B replaces it with a stub keyed B.
                    this.__GuidFeatureParent = value.GuidContent;
                }
            }
    }
        

        private secContent __secContent1;
    
        [DataMember]
        public virtual secReusableCatalogValue secReusableCatalogValue {
            get { return this.__secReusableCatalogValue; }
            set { 
                this.__secReusableCatalogValue = value;
                if (value != null)
                {
                    // secReusableCatalogValue, the one without a numeric suffix, feeds
                    // GuidReusableFeatureType. The four catalog-value references each feed a
                    // different key, so the suffix alone decides which column changes.
                    this.__GuidReusableFeatureType = value.GuidReusableCatalogValue;
                }
            }
    }
        

        private secReusableCatalogValue __secReusableCatalogValue;
    
        [DataMember]
        public virtual secReusableCatalogValue secReusableCatalogValue1 {
            get { return this.__secReusableCatalogValue1; }
            set { 
                this.__secReusableCatalogValue1 = value;
                if (value != null)
                {
                    // secReusableCatalogValue1 feeds ImageShowPlace, not a key with a matching
                    // suffix. Setting ImageShowPlace later is what clears or stubs this reference.
                    this.__ImageShowPlace = value.GuidReusableCatalogValue;
                }
            }
    }
        

        private secReusableCatalogValue __secReusableCatalogValue1;
    
        /// <summary>
        /// Adding a content to secContents11 does not set RedirectToContent on the added content,
        /// because no code here links the two sides.
        /// </summary>
        public virtual ICollection<secContent> secContents11 {
            get; set; }
    
        [DataMember]
        public virtual secContent secContent2 {
            get { return this.__secContent2; }
            set { 
                this.__secContent2 = value;
                if (value != null)
                {
                    // secContent2 feeds RedirectToContent. Example: assigning a content keyed C
                    // sets RedirectToContent to C. Assigning null afterwards leaves C as the key.
                    this.__RedirectToContent = value.GuidContent;
                }
            }
    }
        

        private secContent __secContent2;
    
        [DataMember]
        public virtual secContentType secContentType {
            get { return this.__secContentType; }
            set { 
                this.__secContentType = value;
                if (value != null)
                {
                    // secContentType feeds GuidContentType, so assigning a type here is enough to
                    // change the key that GuidContentType reports.
                    this.__GuidContentType = value.GuidContentType;
                }
            }
    }
        

        private secContentType __secContentType;
    
        [DataMember]
        public virtual secFile secFile {
            get { return this.__secFile; }
            set { 
                this.__secFile = value;
                if (value != null)
                {
                    // secFile feeds GuidFile, the key with no suffix.
                    this.__GuidFile = value.GuidFile;
                }
            }
    }
        

        private secFile __secFile;
    
        [DataMember]
        public virtual secFile secFile1 {
            get { return this.__secFile1; }
            set { 
                this.__secFile1 = value;
                if (value != null)
                {
                    // secFile1 feeds GuidFile_EN, so the numeric suffix of the reference does not
                    // match the text suffix of its key. Read the pairing from these setters, not
                    // from the names.
                    this.__GuidFile_EN = value.GuidFile;
                }
            }
    }
        

        private secFile __secFile1;
    
        [DataMember]
        public virtual secFile secFile2 {
            get { return this.__secFile2; }
            set { 
                this.__secFile2 = value;
                if (value != null)
                {
                    // secFile2 feeds GuidFile_ES. All three file references copy the related
                    // file's GuidFile, each into a different key.
                    this.__GuidFile_ES = value.GuidFile;
                }
            }
    }
        

        private secFile __secFile2;
    
        [DataMember]
        public virtual secModule secModule {
            get { return this.__secModule; }
            set { 
                this.__secModule = value;
                if (value != null)
                {
                    // secModule feeds GuidModule. ModuleKey is a separate string that neither this
                    // setter nor GuidModule touches, so the two can disagree.
                    this.__GuidModule = value.GuidModule;
                }
            }
    }
        

        private secModule __secModule;
    
        [DataMember]
        public virtual secReusableCatalogValue secReusableCatalogValue2 {
            get { return this.__secReusableCatalogValue2; }
            set { 
                this.__secReusableCatalogValue2 = value;
                if (value != null)
                {
                    // secReusableCatalogValue2 feeds ForwardType.
                    this.__ForwardType = value.GuidReusableCatalogValue;
                }
            }
    }
        

        private secReusableCatalogValue __secReusableCatalogValue2;
    
        [DataMember]
        public virtual secReusableCatalogValue secReusableCatalogValue3 {
            get { return this.__secReusableCatalogValue3; }
            set { 
                this.__secReusableCatalogValue3 = value;
                if (value != null)
                {
                    // secReusableCatalogValue3 feeds FormatType. ForwardType and FormatType hold
                    // keys of the same catalog-value type, so assigning the wrong reference writes
                    // to the wrong column without any error.
                    this.__FormatType = value.GuidReusableCatalogValue;
                }
            }
    }
        

        private secReusableCatalogValue __secReusableCatalogValue3;
    
        /// <summary>
        /// secContentBusinessObjects is separate from the single secBusinessObject reference and
        /// GuidBusinessObject. Nothing here keeps the collection and that key consistent.
        /// </summary>
        public virtual ICollection<secContentBusinessObject> secContentBusinessObjects {
            get; set; }
    
        /// <summary>
        /// secContentTags holds tag entities, while TextTags is a plain string column. No code in
        /// this class derives one from the other.
        /// </summary>
        public virtual ICollection<secContentTag> secContentTags {
            get; set; }

        /// <summary>
        /// The GuidContent setter has no side effects. Changing it does not update secContents1,
        /// secContents11, or any other content whose parent or redirect key held the old value.
        /// </summary>
        [DataMember]
        public System.Guid GuidContent
        {
            get { return __GuidContent; }
            set { this.__GuidContent = value; }
        }
    
        [DataMember]
        public string Title
        {
            get { return __Title; }
            set { this.__Title = value; }
        }
    
        [DataMember]
        public string LargeContent
        {
            get { return __LargeContent; }
            set { this.__LargeContent = value; }
        }
    
        [DataMember]
        public string ModuleKey
        {
            get { return __ModuleKey; }
            set { this.__ModuleKey = value; }
        }
    
        /// <summary>
        /// CreatedDate and UpdatedDate are the values that _CreatedDateTS and _UpdatedDateTS
        /// convert. EntityInfo names them as the created and updated date properties.
        /// </summary>
        [DataMember]
        public Nullable<System.DateTime> CreatedDate
        {
            get { return __CreatedDate; }
            set { this.__CreatedDate = value; }
        }
    
        /// <summary>
        /// CreatedUser is an int, while CreatedBy is a Guid. EntityInfo names CreatedBy, not
        /// CreatedUser, as the creator property, and nothing here copies one to the other.
        /// </summary>
        [DataMember]
        public Nullable<int> CreatedUser
        {
            get { return __CreatedUser; }
            set { this.__CreatedUser = value; }
        }
    
        [DataMember]
        public Nullable<System.DateTime> UpdatedDate
        {
            get { return __UpdatedDate; }
            set { this.__UpdatedDate = value; }
        }
    
        [DataMember]
        public string PropertyName
        {
            get { return __PropertyName; }
            set { this.__PropertyName = value; }
        }
    
        [DataMember]
        public string BusinessObjectKey
        {
            get { return __BusinessObjectKey; }
            set { this.__BusinessObjectKey = value; }
        }
    
        /// <summary>
        /// OrderContent is stored, while ComputedOrder is unmapped. Nothing in this class fills
        /// ComputedOrder from OrderContent.
        /// </summary>
        [DataMember]
        public Nullable<int> OrderContent
        {
            get { return __OrderContent; }
            set { this.__OrderContent = value; }
        }
    
        [DataMember]
        public string UseMode
        {
            get { return __UseMode; }
            set { this.__UseMode = value; }
        }
    
        [DataMember]
        public string ActionKey
        {
            get { return __ActionKey; }
            set { this.__ActionKey = value; }
        }
    
        [DataMember]
        public string MenuKey
        {
            get { return __MenuKey; }
            set { this.__MenuKey = value; }
        }
    
        [DataMember]
        public string Slug
        {
            get { return __Slug; }
            set { this.__Slug = value; }
        }
    
        /// <summary>
        /// Each foreign-key setter below keeps its reference in step with the key. On null, the
        /// reference is cleared. If the reference is loaded but points at another key, it is
        /// replaced by a stub that carries only the new key, and the loaded entity's other data is
        /// lost. If no reference was loaded, it stays null.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidContentType
        {
            // The getter returns the stored key even when secContentType is null, so after loading
            // without the reference the key alone holds the link.
            get { return __GuidContentType; }
            set
            {
                // The key is stored first, so it is set even when the reference is then cleared or
                // replaced.
                this.__GuidContentType = value;
                if (value == null)
                {
                    __secContentType = null;
                }
                else
                {       
                    // Example: with secContentType loaded under key A, GuidContentType = B makes a
                    // new secContentType holding only B. GuidContentType = A leaves it alone, and
                    // null clears it. If no type was loaded, setting B leaves secContentType null.
                    if (__secContentType != null && __secContentType.GuidContentType != value.Value)
                    {
                        __secContentType = new secContentType() { GuidContentType = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public Nullable<System.Guid> ForwardType
        {
            get { return __ForwardType; }
            set
            {
                this.__ForwardType = value;
                if (value == null)
                {
                    __secReusableCatalogValue2 = null;
                }
                else
                {       
                    // The comparison checks only secReusableCatalogValue2. Setting ForwardType
                    // never affects secReusableCatalogValue3, even when both point at the same
                    // catalog value.
                    if (__secReusableCatalogValue2 != null && __secReusableCatalogValue2.GuidReusableCatalogValue != value.Value)
                    {
                        __secReusableCatalogValue2 = new secReusableCatalogValue() { GuidReusableCatalogValue = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public Nullable<System.Guid> FormatType
        {
            get { return __FormatType; }
            set
            {
                this.__FormatType = value;
                if (value == null)
                {
                    __secReusableCatalogValue3 = null;
                }
                else
                {       
                    // FormatType is compared against secReusableCatalogValue3. A stub made here is
                    // a different object from any stub ForwardType creates, even for the same key.
                    if (__secReusableCatalogValue3 != null && __secReusableCatalogValue3.GuidReusableCatalogValue != value.Value)
                    {
                        __secReusableCatalogValue3 = new secReusableCatalogValue() { GuidReusableCatalogValue = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public string TitleKey
        {
            get { return __TitleKey; }
            set { this.__TitleKey = value; }
        }
    
        [DataMember]
        public Nullable<System.Guid> GuidFile
        {
            get { return __GuidFile; }
            set
            {
                this.__GuidFile = value;
                if (value == null)
                {
                    __secFile = null;
                }
                else
                {       
                    // The stub is built with an object initializer, so whatever secFile's
                    // parameterless constructor sets runs first, and GuidFile is written after it.
                    if (__secFile != null && __secFile.GuidFile != value.Value)
                    {
                        __secFile = new secFile() { GuidFile = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public Nullable<System.Guid> GuidModule
        {
            get { return __GuidModule; }
            set
            {
                this.__GuidModule = value;
                if (value == null)
                {
                    __secModule = null;
                }
                else
                {       
                    // Setting GuidModule to the value the loaded module already has keeps that
                    // module, because the stub is made only when the keys differ.
                    if (__secModule != null && __secModule.GuidModule != value.Value)
                    {
                        __secModule = new secModule() { GuidModule = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public Nullable<System.Guid> GuidBusinessObject
        {
            get { return __GuidBusinessObject; }
            set
            {
                this.__GuidBusinessObject = value;
                if (value == null)
                {
                    __secBusinessObject = null;
                }
                else
                {       
                    // Only the single reference follows GuidBusinessObject. The
                    // secContentBusinessObjects collection is not checked or changed.
                    if (__secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value)
                    {
                        __secBusinessObject = new secBusinessObject() { GuidBusinessObject = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public string DescriptionShort
        {
            get { return __DescriptionShort; }
            set { this.__DescriptionShort = value; }
        }
    
        [DataMember]
        public string Title_EN
        {
            get { return __Title_EN; }
            set { this.__Title_EN = value; }
        }
    
        [DataMember]
        public string Title_ES
        {
            get { return __Title_ES; }
            set { this.__Title_ES = value; }
        }
    
        [DataMember]
        public string Slug_EN
        {
            get { return __Slug_EN; }
            set { this.__Slug_EN = value; }
        }
    
        [DataMember]
        public string Slug_ES
        {
            get { return __Slug_ES; }
            set { this.__Slug_ES = value; }
        }
    
        [DataMember]
        public string LargeContent_ES
        {
            get { return __LargeContent_ES; }
            set { this.__LargeContent_ES = value; }
        }
    
        [DataMember]
        public string LargeContent_EN
        {
            get { return __LargeContent_EN; }
            set { this.__LargeContent_EN = value; }
        }
    
        [DataMember]
        public string DescriptionShort_ES
        {
            get { return __DescriptionShort_ES; }
            set { this.__DescriptionShort_ES = value; }
        }
    
        [DataMember]
        public string DescriptionShort_EN
        {
            get { return __DescriptionShort_EN; }
            set { this.__DescriptionShort_EN = value; }
        }
    
        [DataMember]
        public Nullable<System.Guid> GuidFile_ES
        {
            get { return __GuidFile_ES; }
            set
            {
                this.__GuidFile_ES = value;
                if (value == null)
                {
                    __secFile2 = null;
                }
                else
                {       
                    // GuidFile_ES is compared with secFile2, the pairing that the secFile2 setter
                    // also uses.
                    if (__secFile2 != null && __secFile2.GuidFile != value.Value)
                    {
                        __secFile2 = new secFile() { GuidFile = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public Nullable<System.Guid> GuidFile_EN
        {
            get { return __GuidFile_EN; }
            set
            {
                this.__GuidFile_EN = value;
                if (value == null)
                {
                    __secFile1 = null;
                }
                else
                {       
                    // GuidFile_EN is compared with secFile1, the pairing that the secFile1 setter
                    // also uses.
                    if (__secFile1 != null && __secFile1.GuidFile != value.Value)
                    {
                        __secFile1 = new secFile() { GuidFile = value.Value };
                    }
                }
            }
        }
    
        /// <summary>
        /// EntityInfo names CreatedBy and UpdatedBy as the creating and updating user properties.
        /// No other member of this class sets them.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> CreatedBy
        {
            get { return __CreatedBy; }
            set { this.__CreatedBy = value; }
        }
    
        [DataMember]
        public Nullable<System.Guid> UpdatedBy
        {
            get { return __UpdatedBy; }
            set { this.__UpdatedBy = value; }
        }
    
        /// <summary>
        /// EntityInfo names IsDeleted as its deleted property. Because it is nullable it has three
        /// states, so code that filters on it must decide whether null counts as not deleted.
        /// </summary>
        [DataMember]
        public Nullable<bool> IsDeleted
        {
            get { return __IsDeleted; }
            set { this.__IsDeleted = value; }
        }
    
        [DataMember]
        public string FieldDataType
        {
            get { return __FieldDataType; }
            set { this.__FieldDataType = value; }
        }
    
        [DataMember]
        public string RelationType
        {
            get { return __RelationType; }
            set { this.__RelationType = value; }
        }
    
        [DataMember]
        public Nullable<bool> ShowImageInDetails
        {
            get { return __ShowImageInDetails; }
            set { this.__ShowImageInDetails = value; }
        }
    
        /// <summary>
        /// Published and PublishDate are independent here: neither setter reads or changes the
        /// other.
        /// </summary>
        [DataMember]
        public Nullable<bool> Published
        {
            get { return __Published; }
            set { this.__Published = value; }
        }
    
        [DataMember]
        public Nullable<System.DateTime> PublishDate
        {
            get { return __PublishDate; }
            set { this.__PublishDate = value; }
        }
    
        /// <summary>
        /// When the redirect key differs from the loaded target, the target is replaced by a bare
        /// secContent built through the parameterless constructor, so its collections start empty.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> RedirectToContent
        {
            get { return __RedirectToContent; }
            set
            {
                this.__RedirectToContent = value;
                if (value == null)
                {
                    __secContent2 = null;
                }
                else
                {       
                    // The stub's own RedirectToContent and GuidFeatureParent start as null, so
                    // following a redirect through the stub leads nowhere further.
                    if (__secContent2 != null && __secContent2.GuidContent != value.Value)
                    {
                        __secContent2 = new secContent() { GuidContent = value.Value };
                    }
                }
            }
        }
    
        [DataMember]
        public Nullable<System.Guid> ImageShowPlace
        {
            get { return __ImageShowPlace; }
            set
            {
                this.__ImageShowPlace = value;
                if (value == null)
                {
                    __secReusableCatalogValue1 = null;
                }
                else
                {       
                    // ImageShowPlace is compared with secReusableCatalogValue1, the pairing that
                    // secReusableCatalogValue1's setter also uses.
                    if (__secReusableCatalogValue1 != null && __secReusableCatalogValue1.GuidReusableCatalogValue != value.Value)
                    {
                        __secReusableCatalogValue1 = new secReusableCatalogValue() { GuidReusableCatalogValue = value.Value };
                    }
                }
            }
        }
    
        /// <summary>
        /// IdContent is a nullable int kept beside the Guid key GuidContent. Nothing here derives
        /// either one from the other.
        /// </summary>
        [DataMember]
        public Nullable<int> IdContent
        {
            get { return __IdContent; }
            set { this.__IdContent = value; }
        }
    
        [DataMember]
        public string HeaderScript
        {
            get { return __HeaderScript; }
            set { this.__HeaderScript = value; }
        }
    
        [DataMember]
        public Nullable<System.Guid> GuidReusableFeatureType
        {
            get { return __GuidReusableFeatureType; }
            set
            {
                this.__GuidReusableFeatureType = value;
                if (value == null)
                {
                    __secReusableCatalogValue = null;
                }
                else
                {       
                    // GuidReusableFeatureType is compared with secReusableCatalogValue, the
                    // reference without a numeric suffix.
                    if (__secReusableCatalogValue != null && __secReusableCatalogValue.GuidReusableCatalogValue != value.Value)
                    {
                        __secReusableCatalogValue = new secReusableCatalogValue() { GuidReusableCatalogValue = value.Value };
                    }
                }
            }
        }
    
        /// <summary>
        /// When the parent key differs from the loaded parent, the parent is replaced by a bare
        /// stub that holds only GuidContent.
        /// </summary>
        [DataMember]
        public Nullable<System.Guid> GuidFeatureParent
        {
            get { return __GuidFeatureParent; }
            set
            {
                this.__GuidFeatureParent = value;
                if (value == null)
                {
                    __secContent1 = null;
                }
                else
                {       
                    // Example: with a parent loaded under key P1, GuidFeatureParent = P2 gives a
                    // stub keyed P2. The old parent object still lists this content in its
                    // secContents1, because nothing here removes it.
                    if (__secContent1 != null && __secContent1.GuidContent != value.Value)
                    {
                        __secContent1 = new secContent() { GuidContent = value.Value };
                    }
                }
            }
        }
    
        /// <summary>
        /// Bytes is a nullable int, so it cannot hold a value above int.MaxValue, which is
        /// 2,147,483,647.
        /// </summary>
        [DataMember]
        public Nullable<int> Bytes
        {
            get { return __Bytes; }
            set { this.__Bytes = value; }
        }
    
        [DataMember]
        public string TextTags
        {
            get { return __TextTags; }
            set { this.__TextTags = value; }
        }
    
        [DataMember]
        public Nullable<bool> PreventHtmlEdit
        {
            get { return __PreventHtmlEdit; }
            set { this.__PreventHtmlEdit = value; }
        }

        /// <summary>
        /// The key setters and the reference setters write these backing fields directly to reach
        /// their partner. Code that bypasses the properties must keep each key and reference in
        /// step itself.
        /// </summary>
        private System.Guid __GuidContent;
        private string __Title;
        private string __LargeContent;
        private string __ModuleKey;
        private Nullable<System.DateTime> __CreatedDate;
        private Nullable<int> __CreatedUser;
        private Nullable<System.DateTime> __UpdatedDate;
        private string __PropertyName;
        private string __BusinessObjectKey;
        private Nullable<int> __OrderContent;
        private string __UseMode;
        private string __ActionKey;
        private string __MenuKey;
        private string __Slug;
        private Nullable<System.Guid> __GuidContentType;
        private Nullable<System.Guid> __ForwardType;
        private Nullable<System.Guid> __FormatType;
        private string __TitleKey;
        private Nullable<System.Guid> __GuidFile;
        private Nullable<System.Guid> __GuidModule;
        private Nullable<System.Guid> __GuidBusinessObject;
        private string __DescriptionShort;
        private string __Title_EN;
        private string __Title_ES;
        private string __Slug_EN;
        private string __Slug_ES;
        private string __LargeContent_ES;
        private string __LargeContent_EN;
        private string __DescriptionShort_ES;
        private string __DescriptionShort_EN;
        private Nullable<System.Guid> __GuidFile_ES;
        private Nullable<System.Guid> __GuidFile_EN;
        private Nullable<System.Guid> __CreatedBy;
        private Nullable<System.Guid> __UpdatedBy;
        private Nullable<bool> __IsDeleted;
        private string __FieldDataType;
        private string __RelationType;
        private Nullable<bool> __ShowImageInDetails;
        private Nullable<bool> __Published;
        private Nullable<System.DateTime> __PublishDate;
        private Nullable<System.Guid> __RedirectToContent;
        private Nullable<System.Guid> __ImageShowPlace;
        private Nullable<int> __IdContent;
        private string __HeaderScript;
        private Nullable<System.Guid> __GuidReusableFeatureType;
        private Nullable<System.Guid> __GuidFeatureParent;
        private Nullable<int> __Bytes;
        private string __TextTags;
        private Nullable<bool> __PreventHtmlEdit;
        /// <summary>
        /// EntityName matches the class name, and EntitySetName matches the table name in the Table
        /// attribute. Both are plain literals, so renaming the class or table leaves them
        /// unchanged.
        /// </summary>
        public static readonly string EntityName = "secContent";
    	public static readonly string EntitySetName = "secContents";
    	/// <summary>
    	/// These strings must match the member names exactly, because lookups by name depend on
    	/// them. Most are literals, which a rename will not update. The last group uses nameof and
    	/// follows renames automatically.
    	/// </summary>
    	public struct PropertyNames
    	{
    		/// <summary>
    		/// These are static readonly fields inside a struct with no instance state. They are
    		/// reached as secContent.PropertyNames.GuidContent and so on, and an instance of the
    		/// struct holds nothing.
    		/// </summary>
    		public static readonly string GuidContent = "GuidContent";
    		public static readonly string Title = "Title";
    		public static readonly string LargeContent = "LargeContent";
    		public static readonly string ModuleKey = "ModuleKey";
    		public static readonly string CreatedDate = "CreatedDate";
    		public static readonly string CreatedUser = "CreatedUser";
    		public static readonly string UpdatedDate = "UpdatedDate";
    		public static readonly string PropertyName = "PropertyName";
    		public static readonly string BusinessObjectKey = "BusinessObjectKey";
    		public static readonly string OrderContent = "OrderContent";
    		public static readonly string UseMode = "UseMode";
    		public static readonly string ActionKey = "ActionKey";
    		public static readonly string MenuKey = "MenuKey";
    		public static readonly string Slug = "Slug";
    		public static readonly string GuidContentType = "GuidContentType";
    		public static readonly string ForwardType = "ForwardType";
    		public static readonly string FormatType = "FormatType";
    		public static readonly string TitleKey = "TitleKey";
    		public static readonly string GuidFile = "GuidFile";
    		public static readonly string GuidModule = "GuidModule";
    		public static readonly string GuidBusinessObject = "GuidBusinessObject";
    		public static readonly string DescriptionShort = "DescriptionShort";
    		public static readonly string Title_EN = "Title_EN";
    		public static readonly string Title_ES = "Title_ES";
    		public static readonly string Slug_EN = "Slug_EN";
    		public static readonly string Slug_ES = "Slug_ES";
    		public static readonly string LargeContent_ES = "LargeContent_ES";
    		public static readonly string LargeContent_EN = "LargeContent_EN";
    		public static readonly string DescriptionShort_ES = "DescriptionShort_ES";
    		public static readonly string DescriptionShort_EN = "DescriptionShort_EN";
    		public static readonly string GuidFile_ES = "GuidFile_ES";
    		public static readonly string GuidFile_EN = "GuidFile_EN";
    		public static readonly string CreatedBy = "CreatedBy";
    		public static readonly string UpdatedBy = "UpdatedBy";
    		public static readonly string IsDeleted = "IsDeleted";
    		public static readonly string FieldDataType = "FieldDataType";
    		public static readonly string RelationType = "RelationType";
    		public static readonly string ShowImageInDetails = "ShowImageInDetails";
    		public static readonly string Published = "Published";
    		public static readonly string PublishDate = "PublishDate";
    		public static readonly string RedirectToContent = "RedirectToContent";
    		public static readonly string ImageShowPlace = "ImageShowPlace";
    		public static readonly string IdContent = "IdContent";
    		public static readonly string HeaderScript = "HeaderScript";
    		public static readonly string GuidReusableFeatureType = "GuidReusableFeatureType";
    		public static readonly string GuidFeatureParent = "GuidFeatureParent";
    		public static readonly string Bytes = "Bytes";
    		public static readonly string TextTags = "TextTags";
    		public static readonly string PreventHtmlEdit = "PreventHtmlEdit";
    		/// <summary>
    		/// The navigation properties are listed as well, references and collections alike.
    		/// </summary>
    		public static readonly string secBusinessObject = "secBusinessObject";
    		public static readonly string secContentMenus = "secContentMenus";
    		public static readonly string secContentRelations = "secContentRelations";
    		public static readonly string secContentRelations1 = "secContentRelations1";
    		public static readonly string secContents1 = "secContents1";
    		public static readonly string secContent1 = "secContent1";
    		public static readonly string secReusableCatalogValue = "secReusableCatalogValue";
    		public static readonly string secReusableCatalogValue1 = "secReusableCatalogValue1";
    		public static readonly string secContents11 = "secContents11";
    		public static readonly string secContent2 = "secContent2";
    		public static readonly string secContentType = "secContentType";
    		public static readonly string secFile = "secFile";
    		public static readonly string secFile1 = "secFile1";
    		public static readonly string secFile2 = "secFile2";
    		public static readonly string secModule = "secModule";
    		public static readonly string secReusableCatalogValue2 = "secReusableCatalogValue2";
    		public static readonly string secReusableCatalogValue3 = "secReusableCatalogValue3";
    		public static readonly string secContentBusinessObjects = "secContentBusinessObjects";
    		public static readonly string secContentTags = "secContentTags";

            /// <summary>
            /// These names refer to the unmapped members that EntityInfo.RequiredProperties lists.
            /// </summary>
            public static readonly string ExistImage = "ExistImage";
            public static readonly string GuidSecFile = "GuidSecFile";
            public static readonly string ExistImage_EN = "ExistImage_EN";
            public static readonly string GuidSecFile_EN = "GuidSecFile_EN";
            public static readonly string ExistImage_ES = "ExistImage_ES";
            public static readonly string GuidSecFile_ES = "GuidSecFile_ES";

            /// <summary>
            /// Inside PropertyNames, nameof(InitialSlug) binds to this struct's own field of that
            /// name. The value is the text InitialSlug, and it follows renames of that field.
            /// </summary>
            public static readonly string InitialSlug = nameof(InitialSlug);
            public static readonly string InitialSlug_ES = nameof(InitialSlug_ES);
            public static readonly string InitialSlug_EN = nameof(InitialSlug_EN);
            public static readonly string ModuleName_ES = nameof(ModuleName_ES);
            public static readonly string ModuleName_EN = nameof(ModuleName_EN);
            public static readonly string ObjectName_ES = nameof(ObjectName_ES);
            public static readonly string ObjectName_EN = nameof(ObjectName_EN);
            public static readonly string ComputedOrder= nameof(ComputedOrder);
    	}

        /// <summary>
        /// The image flags and file ids below are unmapped, so they never reach the secContents
        /// table. They still travel through serialization because they carry DataMember.
        /// </summary>
        [DataMember]
        [NotMapped]
        public bool ExistImage { get; set; }
        /// <summary>
        /// GuidSecFile is a non-nullable Guid, unlike the nullable GuidFile column, so absence
        /// cannot be shown by null here.
        /// </summary>
        [DataMember]
        [NotMapped]
        public System.Guid GuidSecFile { get; set; }
        [DataMember]
        [NotMapped]
        public bool ExistImage_EN { get; set; }
        [DataMember]
        [NotMapped]
        public System.Guid GuidSecFile_EN { get; set; }
        [DataMember]
        [NotMapped]
        public bool ExistImage_ES { get; set; }
        [DataMember]
        [NotMapped]
        public System.Guid GuidSecFile_ES { get; set; }

        /// <summary>
        /// InitialSlug and its _ES and _EN forms are unmapped but carry DataMember, so they go
        /// through serialization without reaching the table. Nothing in this class compares them
        /// with Slug.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string InitialSlug { get; set; }
        [DataMember]
        [NotMapped]
        public string InitialSlug_ES { get; set; }
        [DataMember]
        [NotMapped]
        public string InitialSlug_EN { get; set; }
        /// <summary>
        /// The module and object names are neither mapped nor DataMember members, so the
        /// DataContract serializer does not carry them.
        /// </summary>
        [NotMapped]
        public string ModuleName_ES { get; set; }
        [NotMapped]
        public string ModuleName_EN { get; set; }
        [NotMapped]
        public string ObjectName_ES { get; set; }
        [NotMapped]
        public string ObjectName_EN { get; set; }
        /// <summary>
        /// ComputedOrder is unmapped yet carries DataMember, the reverse of the module and object
        /// names above, so it is serialized though never stored.
        /// </summary>
        [NotMapped]
        [DataMember]
        public Nullable<int> ComputedOrder { get; set; }

        /// <summary>
        /// TrackingState and ModifiedProperties belong to ITrackable. They are kept off the table,
        /// and they have no DataMember, so the DataContract serializer does not send them either.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        /// <summary>
        /// The parameterless constructor creates this list. Assigning through this setter replaces
        /// it, including with null.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
        /// <summary>
        /// The files_* strings pair with secFile, secFile1 and secFile2 by suffix. They are
        /// unmapped and are not DataMember members.
        /// </summary>
        [NotMapped]
        public string files_secFile { get; set; }
        [NotMapped]
        public string files_secFile1 { get; set; }
        [NotMapped]
        public string files_secFile2 { get; set; }
    }
}
