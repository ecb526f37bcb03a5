/*
 * Holds one link row of table dbo.secMessageToUsers, joining one secMessage to one secUser with a
 * per-link read time, a notified flag and timestamps. Its key is GuidMessageToUser, and Key shows
 * it as text. Both links pair a navigation with a non-nullable Guid key, and the setters of each
 * pair write to one another's backing fields; the key setters have no null case. The parameterless
 * constructor creates only the ModifiedProperties list. NotMapped extras carry display values such
 * as Title, From and DateReceived.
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
  /// RequiredProperties names both keys and both navigations, and PropertyDefaultText makes Bytes
  /// the display text that ToString returns.
  /// </summary>
  [Serializable]
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
  [JsonObject(IsReference = true)]
  [DynamicLinqType]
  [Table("secMessageToUsers", Schema = "dbo")]
  [EntityInfo(PropertyKeyName = "GuidMessageToUser", PropertyDefaultText = "Bytes", RequiredProperties = "GuidMessage,GuidUser,secMessage,secUser", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
  public class secMessageToUser : ITrackable, IMyEntity
  {

    public static readonly string EntityName = "secMessageToUser";

    public static readonly string EntitySetName = "secMessageToUsers";
    

    #region Primitive Properties

    /// <summary>
    /// The getter gives GuidMessageToUser in default Guid form. The setter uses Guid.Parse and
    /// throws on null or malformed input.
    /// </summary>
    [NotMapped]
    public string Key
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(GuidMessageToUser.ToString());
        return sb.ToString();
      }
      set
      { GuidMessageToUser = Guid.Parse(value); }
    }

    #endregion

    #region Foreign Keys
    private secMessage __secMessage;
    private secUser __secUser;
				
    private Guid __GuidMessage;
    private Guid __GuidUser;
    private DateTime? __Readed;
    private Guid __GuidMessageToUser;
    private bool? __Notified;
    private int? __Bytes;
    private DateTime? __CreatedDate;
    private DateTime? __UpdatedDate;
    #endregion

    #region Primitive Properties
    /// <summary>
    /// These are Unix-second views of the two dates, computed as in secMessage: null when the date
    /// is unset, with DateTimeKind ignored, so one day past the epoch reads as 86400.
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
    /// It is neither a column nor a DataMember.
    /// </summary>
    [NotMapped]
    public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
    /// <summary>
    /// When guidMessageToUser is null, bytes is ignored too. ModifiedProperties is still created
    /// because the parameterless constructor is called.
    /// </summary>
    public secMessageToUser(Guid? guidMessageToUser,
                            int bytes) : this()
    {
      if (guidMessageToUser != null)
      {
        GuidMessageToUser = guidMessageToUser.Value;
        Bytes = bytes;
      }
    }

    /// <summary>
    /// Returns Bytes as text, so 1024 gives "1024", or an empty string when Bytes is null.
    /// </summary>
    public override string ToString()
    {
      if (Bytes != null)
        return Bytes.ToString();
      else
          return string.Empty;
    }

    #region Navigation Properties
    /// <summary>
    /// Unlike secMessage, there is no collection to create here. Objects made by
    /// DataContractSerializer skip this constructor and leave ModifiedProperties null.
    /// </summary>
    public secMessageToUser()
    {
      this.ModifiedProperties = new List<string>();
    }
    /// <summary>
    /// Assigning the message copies its GuidMessage. Assigning null keeps the key.
    /// </summary>
    [DataMember]
    public virtual secMessage secMessage
    {
      get { return __secMessage; }
      set
      {
        __secMessage = value;
        if (value != null)
        {
          __GuidMessage = value.GuidMessage;
        }
      }
    }

    /// <summary>
    /// Same rule for the user: null keeps GuidUser.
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
    #endregion

    #region Foreign Keys


    /// <summary>
    /// The key is not nullable, so there is no clearing branch and any value is stored. If a loaded
    /// secMessage has a different GuidMessage, it is replaced by a new secMessage holding only the
    /// key. That object is built through the parameterless constructor, so its own collections
    /// start empty. A matching key, or no loaded navigation, leaves the navigation as it is.
    /// </summary>
    [DataMember]
    public Guid GuidMessage
    {
      get => __GuidMessage;
      set
      {
        __GuidMessage = value;
        if (__secMessage != null && __secMessage.GuidMessage != value)
        {
					__secMessage = new secMessage { GuidMessage = value };
				}
      }
    }

    /// <summary>
    /// Follows the same rule for the user: a loaded secUser whose GuidUser differs is replaced by a
    /// key-only secUser.
    /// </summary>
    [DataMember]
    public Guid GuidUser
    {
      get => __GuidUser;
      set
      {
        __GuidUser = value;
        if (__secUser != null && __secUser.GuidUser != value)
        {
					__secUser = new secUser { GuidUser = value };
				}
      }
    }

    /// <summary>
    /// This per-recipient read time is a mapped nullable DateTime, unlike secMessage.Readed, which
    /// is an unmapped bool.
    /// </summary>
    [DataMember]
    public DateTime? Readed
    {
      get => __Readed;
      set
      {
        __Readed = value;
      }
    }

    [DataMember]
    public Guid GuidMessageToUser
    {
      get => __GuidMessageToUser;
      set
      {
        __GuidMessageToUser = value;
      }
    }

    [DataMember]
    public bool? Notified
    {
      get => __Notified;
      set
      {
        __Notified = value;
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
    /// Title, From and DateReceived are NotMapped DataMembers: they have no column but travel in
    /// the data contract. Content is neither stored nor a DataMember.
    /// </summary>
    [NotMapped]
    [DataMember]
    public string Title { get; set; }

    /// <summary>The message's text (computed from secMessage.ContentMessage).</summary>
    [NotMapped]
    public string Content { get; set; }

    [NotMapped]
    [DataMember]
    public string From { get; set; }

    [NotMapped]
    [DataMember]
    public DateTime? DateReceived { get; set; }
    #endregion

    #region ChangeTracking

    [NotMapped]
    public TrackingState TrackingState { get; set; }
    [NotMapped]
    public ICollection<string> ModifiedProperties { get; set; }

    
    /// <summary>
    /// Holds string constants for property names, including the unmapped extras and both
    /// navigations; each value equals its member name.
    /// </summary>
    public struct PropertyNames
    {
      ///<summary>
      /// Title
      ///</summary>
      public static readonly string Title = "Title";
      public static readonly string Content = "Content";
      ///<summary>
      /// From
      ///</summary>
      public static readonly string From = "From";
      ///<summary>
      /// DateReceived
      ///</summary>
      public static readonly string DateReceived = "DateReceived";
      ///<summary>
      /// GuidMessage
      ///</summary>
      public static readonly string GuidMessage = "GuidMessage";
      ///<summary>
      /// GuidUser
      ///</summary>
      public static readonly string GuidUser = "GuidUser";
      ///<summary>
      /// Readed
      ///</summary>
      public static readonly string Readed = "Readed";
      ///<summary>
      /// GuidMessageToUser
      ///</summary>
      public static readonly string GuidMessageToUser = "GuidMessageToUser";
      ///<summary>
      /// Notified
      ///</summary>
      public static readonly string Notified = "Notified";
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
      /// secMessage
      ///</summary>
      public static readonly string secMessage = "secMessage";
      ///<summary>
      /// secUser
      ///</summary>
      public static readonly string secUser = "secUser";
    }
    #endregion
  }
}
