/*
 * Holds one message row of table dbo.secMessages together with its change-tracking state. Its key
 * is GuidMessage, and Key shows the key as text. Two user links each pair a navigation with a
 * nullable Guid key: secUser goes with GuidUser, and secUser1 goes with ToUser. The setters of
 * each pair write to one another's backing fields. The parameterless constructor creates the
 * ModifiedProperties list and the secMessageToUsers set, and the keyed constructor chains to it.
 * NotMapped members add Unix-second views of the two dates, per-viewer flags and tracking fields.
 */
namespace SOLLAVO.Core.Security.BusinessObjects
{
  using Newtonsoft.Json;
  using SOLLAVO.Core.Common.Entities;
  using SOLLAVO.Core.Common.Entities.Metadata;
  using System;
  using System.Runtime.Serialization;
  using System.Collections.Generic;
  using System.ComponentModel.DataAnnotations;
  using System.ComponentModel.DataAnnotations.Schema;
  using System.Linq;
  using System.Linq.Dynamic.Core;
  using System.Linq.Dynamic.Core.CustomTypeProviders;
  using System.Text;


  /// <summary>
  /// EntityInfo names the key, the display text, the two timestamp properties and the deleted flag
  /// as strings, so renaming any of those properties means changing these strings too.
  /// </summary>
  [Serializable]
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
  [JsonObject(IsReference = true)]
  [DynamicLinqType]
  [Table("secMessages", Schema = "dbo")]
  [EntityInfo(PropertyKeyName = "GuidMessage", PropertyDefaultText = "TitleMessage", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate", DeletedPropertyName = "IsDeleted")]
  public class secMessage : ITrackable, IMyEntity
  {

    /// <summary>
    /// EntitySetName matches the table name given in the Table attribute.
    /// </summary>
    public static readonly string EntityName = "secMessage";

    public static readonly string EntitySetName = "secMessages";
    

    #region Primitive Properties

    /// <summary>
    /// The getter gives GuidMessage in Guid's default hyphenated form. The setter parses it back
    /// with Guid.Parse, which throws on null or malformed text, so Key round-trips only for
    /// well-formed Guid strings.
    /// </summary>
    [NotMapped]
    public string Key
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(GuidMessage.ToString());
        return sb.ToString();
      }
      set
      { GuidMessage = Guid.Parse(value); }
    }

    #endregion

    #region Foreign Keys
    /// <summary>
    /// These are the backing fields for the two user navigations. The navigation setters write the
    /// paired key fields below directly, so assigning a navigation never runs the key setters'
    /// replacement logic.
    /// </summary>
    private secUser __secUser;
    private secUser __secUser1;
				
    private Guid? __GuidUser;
    private string __TitleMessage;
    private string __ContentMessage;
    private DateTime? __SendDate;
    private DateTime? __ReadDate;
    private Guid? __ToUser;
    private string __ToEmail;
    private string __ToCC;
    private Guid __GuidMessage;
    private Guid? __FromCompany;
    private bool? __IsDeleted;
    private bool? __IsDraft;
    private bool? __IsProcessed;
    private int? __Bytes;
    private DateTime? __CreatedDate;
    private DateTime? __UpdatedDate;
    #endregion

    #region Primitive Properties
    /// <summary>
    /// Gives the seconds since the Unix epoch, or null when UpdatedDate is unset. DateTime
    /// subtraction ignores DateTimeKind, so a local or unspecified value is measured as if it were
    /// UTC; a value exactly one day after the epoch yields 86400.
    /// </summary>
    [NotMapped]
    public double? _UpdatedDateTS
    {
      get
      {
        if (UpdatedDate != null)
          return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        else return null;
      }
    }

    /// <summary>
    /// Uses the same conversion for CreatedDate, with the same null and DateTimeKind behavior.
    /// </summary>
    [NotMapped]
    public double? _CreatedDateTS
    {
      get
      {
        if (CreatedDate != null)
          return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        else return null;
      }
    }
    #endregion
    /// <summary>
    /// It is neither mapped nor a DataMember, so it is not a column and not part of the data
    /// contract; it holds a value only when some code assigns one.
    /// </summary>
    [NotMapped]
    public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
    /// <summary>
    /// If guidMessage is null, titleMessage is dropped as well and the key stays Guid.Empty. This
    /// constructor chains to the parameterless one, so ModifiedProperties and
    /// secMessageToUsers start empty here.
    /// </summary>
    public secMessage(Guid? guidMessage,
                      string titleMessage) : this()
    {
      if (guidMessage != null)
      {
        GuidMessage = guidMessage.Value;
        TitleMessage = titleMessage;
      }
    }

    /// <summary>
    /// Returns TitleMessage, the property EntityInfo names as default text; a null title gives an
    /// empty string rather than null.
    /// </summary>
    public override string ToString()
    {
      if (TitleMessage != null)
        return TitleMessage.ToString();
      else
          return string.Empty;
    }

    #region Navigation Properties
    /// <summary>
    /// Both collections start empty so callers can add items without null checks. The HashSet
    /// compares secMessageToUser items by reference, since that class overrides neither Equals nor
    /// GetHashCode.
    /// </summary>
    public secMessage()
    {
      this.ModifiedProperties = new List<string>();
      this.secMessageToUsers = new HashSet<secMessageToUser>();
      
    }
    public virtual System.Collections.Generic.ICollection<secMessageToUser> secMessageToUsers { get; set; }
    /// <summary>
    /// Setting the sender also copies its GuidUser into the foreign key. Setting it to null keeps
    /// the key.
    /// </summary>
    [DataMember]
    public virtual secUser secUser
    {
      get { return __secUser; }
      set
      {
        __secUser = value;
        if (value != null)
        {
          __GuidUser = value.GuidUser;
        }
      }
    }

    /// <summary>
    /// Recipient navigation, paired with ToUser rather than GuidUser. Assigning it overwrites
    /// ToUser, and null keeps it.
    /// </summary>
    [DataMember]
    public virtual secUser secUser1
    {
      get { return __secUser1; }
      set
      {
        __secUser1 = value;
        if (value != null)
        {
          __ToUser = value.GuidUser;
        }
      }
    }
    #endregion

    #region Foreign Keys


    /// <summary>
    /// Assigning null also clears the secUser navigation. A non-null value that differs from a
    /// loaded navigation's GuidUser swaps in a new secUser that carries only that key. For example,
    /// if secUser is keyed A, setting B gives a fresh secUser with GuidUser B, while setting A
    /// keeps the loaded object. With no navigation loaded, the navigation stays null.
    /// </summary>
    [DataMember]
    public Guid? GuidUser
    {
      get => __GuidUser;
      set
      {
        __GuidUser = value;
        if (value == null)
        {
          __secUser = null;
        }
        else
        {
          if (__secUser != null && __secUser.GuidUser != value.Value)
          {
            __secUser = new secUser { GuidUser = value.Value };
          }
        }
      }
    }

    [DataMember]
    public string TitleMessage
    {
      get => __TitleMessage;
      set
      {
        __TitleMessage = value;
      }
    }

    [DataMember]
    public string ContentMessage
    {
      get => __ContentMessage;
      set
      {
        __ContentMessage = value;
      }
    }

    [DataMember]
    public DateTime? SendDate
    {
      get => __SendDate;
      set
      {
        __SendDate = value;
      }
    }

    [DataMember]
    public DateTime? ReadDate
    {
      get => __ReadDate;
      set
      {
        __ReadDate = value;
      }
    }

    /// <summary>
    /// Follows the same rule for the ToUser and secUser1 pair: null clears the navigation, and a
    /// differing key replaces a loaded navigation with a key-only secUser.
    /// </summary>
    [DataMember]
    public Guid? ToUser
    {
      get => __ToUser;
      set
      {
        __ToUser = value;
        if (value == null)
        {
          __secUser1 = null;
        }
        else
        {
          if (__secUser1 != null && __secUser1.GuidUser != value.Value)
          {
            __secUser1 = new secUser { GuidUser = value.Value };
          }
        }
      }
    }

    [DataMember]
    public string ToEmail
    {
      get => __ToEmail;
      set
      {
        __ToEmail = value;
      }
    }

    [DataMember]
    public string ToCC
    {
      get => __ToCC;
      set
      {
        __ToCC = value;
      }
    }

    /// <summary>
    /// This is the primary key used by Key and EntityInfo. Setting it does not touch the items in
    /// secMessageToUsers, which keep whatever GuidMessage they already hold.
    /// </summary>
    [DataMember]
    public Guid GuidMessage
    {
      get => __GuidMessage;
      set
      {
        __GuidMessage = value;
      }
    }

    [DataMember]
    public Guid? FromCompany
    {
      get => __FromCompany;
      set
      {
        __FromCompany = value;
      }
    }

    /// <summary>
    /// EntityInfo names this as the deleted flag. Because it is nullable, it has three states, and
    /// null is distinct from false.
    /// </summary>
    [DataMember]
    public bool? IsDeleted
    {
      get => __IsDeleted;
      set
      {
        __IsDeleted = value;
      }
    }

    [DataMember]
    public bool? IsDraft
    {
      get => __IsDraft;
      set
      {
        __IsDraft = value;
      }
    }

    [DataMember]
    public bool? IsProcessed
    {
      get => __IsProcessed;
      set
      {
        __IsProcessed = value;
      }
    }

    [DataMember]
    public int? Bytes
    {
      get => __Bytes;
      set
      {
        __Bytes = value;
      }
    }

    /// <summary>
    /// EntityInfo names CreatedDate and UpdatedDate as the timestamp properties, and the
    /// _CreatedDateTS and _UpdatedDateTS views read them.
    /// </summary>
    [DataMember]
    public DateTime? CreatedDate
    {
      get => __CreatedDate;
      set
      {
        __CreatedDate = value;
      }
    }

    [DataMember]
    public DateTime? UpdatedDate
    {
      get => __UpdatedDate;
      set
      {
        __UpdatedDate = value;
      }
    }
    #endregion
    #region Extended Properties

    /// <summary>
    /// Readed and SendedToOther are DataMembers but NotMapped: they travel in the data contract yet
    /// have no column, so their values come only from code that sets them.
    /// </summary>
    [NotMapped]
    [DataMember]
    public bool? Readed { get; set; }

    [NotMapped]
    [DataMember]
    public bool? SendedToOther { get; set; }

    /// <summary>The group (SOLLAVOCollab module) that the message was sent in; not stored by this
    /// module, so it stays null here.</summary>
    [NotMapped]
    public MessageGroup MessageGroup { get; set; }
    #endregion

    #region ChangeTracking

    [NotMapped]
    public TrackingState TrackingState { get; set; }
    /// <summary>
    /// DataContractSerializer creates objects without running constructors, so after such
    /// deserialization ModifiedProperties and secMessageToUsers stay null unless a caller assigns
    /// them.
    /// </summary>
    [NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }

    
    /// <summary>
    /// Holds string constants for property names, including the unmapped and navigation properties,
    /// for code that refers to properties by name; each value equals its member name.
    /// </summary>
    public struct PropertyNames
    {
      ///<summary>
      /// Readed
      ///</summary>
      public static readonly string Readed = "Readed";
      ///<summary>
      /// SendedToOther
      ///</summary>
      public static readonly string SendedToOther = "SendedToOther";
      ///<summary>
      /// GuidUser
      ///</summary>
      public static readonly string GuidUser = "GuidUser";
      ///<summary>
      /// TitleMessage
      ///</summary>
      public static readonly string TitleMessage = "TitleMessage";
      ///<summary>
      /// ContentMessage
      ///</summary>
      public static readonly string ContentMessage = "ContentMessage";
      ///<summary>
      /// SendDate
      ///</summary>
      public static readonly string SendDate = "SendDate";
      ///<summary>
      /// ReadDate
      ///</summary>
      public static readonly string ReadDate = "ReadDate";
      ///<summary>
      /// ToUser
      ///</summary>
      public static readonly string ToUser = "ToUser";
      ///<summary>
      /// ToEmail
      ///</summary>
      public static readonly string ToEmail = "ToEmail";
      ///<summary>
      /// ToCC
      ///</summary>
      public static readonly string ToCC = "ToCC";
      ///<summary>
      /// GuidMessage
      ///</summary>
      public static readonly string GuidMessage = "GuidMessage";
      ///<summary>
      /// FromCompany
      ///</summary>
      public static readonly string FromCompany = "FromCompany";
      ///<summary>
      /// IsDeleted
      ///</summary>
      public static readonly string IsDeleted = "IsDeleted";
      ///<summary>
      /// IsDraft
      ///</summary>
      public static readonly string IsDraft = "IsDraft";
      ///<summary>
      /// IsProcessed
      ///</summary>
      public static readonly string IsProcessed = "IsProcessed";
      ///<summary>
      /// Bytes
      ///</summary>
      public static readonly string Bytes = "Bytes";
      ///<summary>
      /// CreatedDate
      ///</summary>
      public static readonly string CreatedDate = "CreatedDate";
      ///<summary>
      /// UpdatedDate
      ///</summary>
      public static readonly string UpdatedDate = "UpdatedDate";
      ///<summary>
      /// secMessageToUsers
      ///</summary>
      public static readonly string secMessageToUsers = "secMessageToUsers";
      ///<summary>
      /// secUser
      ///</summary>
      public static readonly string secUser = "secUser";
      ///<summary>
      /// secUser1
      ///</summary>
      public static readonly string secUser1 = "secUser1";
    }
    #endregion
  }
}
