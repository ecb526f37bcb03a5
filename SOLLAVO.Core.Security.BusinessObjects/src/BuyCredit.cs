/*
 * Carries an integer id and a decimal Amount, with a text Key that converts the id both ways and a
 * ToString that shows the same text. The constructor starts ModifiedProperties as an empty list,
 * which together with TrackingState fulfils the ITrackable change-tracking contract. The
 * attributes name IdBuyCredit as the key and list the required fields for the entity metadata.
 * They also mark the type for dynamic LINQ and preserve object references in JSON and
 * data-contract serialization, while the class-level NotMapped keeps it out of the Entity
 * Framework model despite its Table attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;

using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [EntityInfoAttribute(PropertyKeyName = "IdBuyCredit", RequiredProperties = "Amount,SelectMethod,Buttons")]
    [DynamicLinqType]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Table("BuyCredit", Schema = "dbo")]
    [NotMapped]
    public class BuyCredit : ITrackable, IMyEntity
    {
        #region Primitive Properties

        [DataMember]
        public int IdBuyCredit { get; set; }

        [NotMapped]
        public string Key
        {
            // The key is the id in text form, so IdBuyCredit 42 gives "42".
            get
            {
                StringBuilder key = new StringBuilder();
                key.Append(this.IdBuyCredit.ToString());
                return key.ToString();
            }
            // Int32.Parse throws on null, non-numeric or out-of-range text, and IdBuyCredit then
            // keeps its old value.
            set
            {
                this.IdBuyCredit = Int32.Parse(value);
            }
        }

        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
            return this.IdBuyCredit.ToString();
        }

        #endregion
        #region Complex Properties


        #endregion
        #region Constructors

        public static readonly string EntityName = "BuyCredit";
        public static readonly string EntitySetName = "BuyCredits";

        /// <summary>
        /// ModifiedProperties starts as an empty list rather than null.
        /// </summary>
        public BuyCredit()
        {
            this.ModifiedProperties = new List<string>();
        }
        #endregion

        #region Structs

        /// <summary>
        /// Constants for the key and for each name in RequiredProperties, usable instead of string
        /// literals.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string IdBuyCredit = "IdBuyCredit";
            public static readonly string Amount = "Amount";
            public static readonly string SelectMethod = "SelectMethod";
            public static readonly string Buttons = "Buttons";
        }

        #endregion       
        #region surrogate DataContract Properties
        [DataMember]
        public decimal Amount { get; set; }

        #endregion

        #region Change-Tracking

        /// <summary>
        /// Without DataMember, the two tracking members stay out of the data contract.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #endregion

    }
}
