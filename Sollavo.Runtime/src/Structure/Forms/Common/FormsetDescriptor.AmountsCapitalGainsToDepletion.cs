/*
 * Adds six decimal amount properties to the partial formset descriptor, each backed by its own
 * ReturnHeader_ entry on Bag. A read passes the stored entry through GetDecimal, while a write
 * assigns the value straight to that entry. The descriptor keeps no copy of its own, so reads and
 * writes always go through Bag.
 */
using Sollavo.Core;
using Sollavo.Core.Storage;
using System.Xml.Serialization;
using Sollavo.Core.Identity;
using System.Xml.Schema;
using Sollavo.Runtime.Structure.Forms.Client;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing.Imaging;
using Newtonsoft.Json.Linq;



namespace Sollavo.Runtime.Structure.Forms.Common
{
    #region FORMSET
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        #region Real Properties

        /// <summary>
        /// The setter skips GetDecimal, so a written value is read back only as GetDecimal returns
        /// it. Any change to this pair should keep the getter and setter on the same bag entry.
        /// </summary>
        public decimal CapitalGains
        {
            get { return GetDecimal(Bag.ReturnHeader_CapitalGains); }
            set { Bag.ReturnHeader_CapitalGains = value; }
        }

        public decimal CasualtyAndTheft
        {
            get { return GetDecimal(Bag.ReturnHeader_CasualtyAndTheft); }
            set { Bag.ReturnHeader_CasualtyAndTheft = value; }
        }

        public decimal CharitableContributions
        {
            get { return GetDecimal(Bag.ReturnHeader_CharitableContributions); }
            set { Bag.ReturnHeader_CharitableContributions = value; }
        }

        public decimal Charity
        {
            get { return GetDecimal(Bag.ReturnHeader_Charity); }
            set { Bag.ReturnHeader_Charity = value; }
        }

        public decimal CostOfGoodsSold
        {
            get { return GetDecimal(Bag.ReturnHeader_CostOfGoodsSold); }
            set { Bag.ReturnHeader_CostOfGoodsSold = value; }
        }

        /// <summary>
        /// The other properties follow the same pattern. A new amount needs its own ReturnHeader_
        /// entry on Bag and a matching getter and setter.
        /// </summary>
        public decimal Depletion
        {
            get { return GetDecimal(Bag.ReturnHeader_Depletion); }
            set { Bag.ReturnHeader_Depletion = value; }
        }
    }


    #endregion

    #endregion



}
