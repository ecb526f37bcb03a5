using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Core.Authorization
{
    /// <summary>
    /// It's a way of including a helper function in ProductCodeLookup, which is a part of another shared 
    /// library (Brasaren.Research.Parsing).
    /// </summary>
    public static class ProductCodeLookupExtensions
    {
        /// <summary>
        /// Returns the products in the lookup for the seed values that refer to them.
        /// </summary>
        /// <param name="codeLookup">The dictionary mapping bundle seed to details about the bundle.</param>
        /// <param name="programSeeds">The seed values that comprise the <see cref="Variant.Key"/> of the
        /// <see cref="IMetadata"/> entry.</param>
        /// <returns>The subset of products in the lookup that the seed values refer to.</returns>
        public static IEnumerable<ProductTableEntry> GetLicensedProducts(this ProductCodeLookup codeLookup,
            IEnumerable<string> programSeeds)
        {
            // A null lookup or null seed list yields an empty sequence rather than throwing, so
            // callers can pass metadata that was never set.
            if (codeLookup == null || programSeeds == null)
            {
                return Enumerable.Empty<ProductTableEntry>();
            }

            // The initial pass of the program wrapper that represents the keys of the LIST metadata.
            List<ProductTableEntry> programs =
                programSeeds.Select(codeLookup.CodeLookup).Where(program => program != null).ToList();

            // The second pass of the program tree that represents the components of each each program. An 
            // analog of this would be:
            //
            // <culture ProgramCode="798">
            //   <ProgramComponents>
            //     <StateProgramCode value="278"/>
            //   </ProgramComponents>
            // </culture>
            //
            // To produce the following counterpart equivalent:
            //
            // @METADATA::{
            //   name = 798,
            //   type = PROGRAM,
            //   template = "FEDERAL",
            //   LIST = {
            //     278 = {
            //       name = 278,
            //       type = PROGRAM,
            //       template = "MA",
            //     }
            //   }
            // }
            return
                programs.Concat(programs.SelectMany(p => GetLicensedProducts(codeLookup, p.ComponentSeeds)));
        }

        /// <summary>
        /// An overload that is a little more convenient to use with the output of a
        /// <see cref="Variant.Command.Invoke"/> where the result of the function has a name not unlike the
        /// IL instruction <see langword="newarr"/>.
        /// </summary>
        /// <param name="codeLookup">The dictionary mapping bundle seed to details about the bundle.</param>
        /// <param name="programSeeds">A <see cref="Variant.Key"/> with one or more child values.</param>
        /// <returns>The semantic equivalent of the products as a mapping of product codes to bundle
        /// details.</returns>
        /// <remarks>
        /// <para>For example, the child of the indexer which the <c>newarr</c> function is being applied
        /// to, representing the children of the parent <see cref="Variant.Key"/> for an instance of
        /// <c>LIST</c>:</para>
        /// <code>
        /// 798 = {
        ///   name = 798,
        ///   type = PROGRAM,
        ///   template = "FEDERAL",
        ///   LIST = {
        ///     278 = {
        ///       name = 278,
        ///       type = PROGRAM,
        ///       template = "MA",
        ///     }
        ///   }
        /// }
        /// </code>
        /// <para>The return will be the bundles that correspond with the keys of the LIST, in this case:</para>
        /// <code>
        /// &lt;culture PublicationNumber="1546" Name="IRS - Atlantic 1546 - 798 - 2019" AllowOffline="false" BundleType="Paid" ComponentName="TP_IRS_1546" Country="US"&gt;
        ///   &lt;ProgramCode value="798"/&gt;
        ///   &lt;ProgramComponents&gt;
        ///     &lt;StateProgramCode value="278"/&gt;
        ///   &lt;/ProgramComponents&gt;
        /// &lt;/culture&gt;
        /// 
        /// &lt;bundle name="IRS - Atlantic 1546 - 798 - 2019" fori="true" licenseProductsOnly="false" localDataFromBundle="false" server="" serverRequired="false" bundleName="TP_IRS_1546" csn="1546"&gt;
        ///   &lt;version&gt;798&lt;/version&gt;
        ///   &lt;options&gt;
        ///     &lt;option name="BeyondOutput" install="false" locale="en" noPrompts="true" supplemental="false"/&gt;
        ///   &lt;/options&gt;
        /// &lt;/bundle&gt;
        /// 
        /// &lt;culture PublicationNumber="1546" Name="IRS - Massachusetts 1546 - 278 - 2019" AllowOffline="false" BundleType="Paid" ComponentName="TP_IRS_1546" Country="US"&gt;
        ///   &lt;ProgramCode value="278"/&gt;
        ///   &lt;ResearchResources&gt;
        ///     &lt;Resource seed="OOMASS1546" number="1546" code="IRACTP_20"/&gt;
        ///   &lt;/ResearchResources&gt;
        /// &lt;/culture&gt;
        /// 
        /// &lt;bundle name="IRS - Massachusetts 1546 - 278 - 2019" fori="false" licenseProductsOnly="false" localDataFromBundle="false" server="" serverRequired="false" bundleName="TP_IRS_1546" csn="1546"&gt;
        ///   &lt;version&gt;798&lt;/version&gt;
        ///   &lt;options&gt;
        ///     &lt;option name="ResearchInvIRS" install="false" locale="en" noPrompts="true" supplemental="false"/&gt;
        ///   &lt;/options&gt;
        /// &lt;/bundle&gt;
        /// </code>
        /// </remarks>
        public static IEnumerable<ProductTableEntry> GetLicensedProducts(this ProductCodeLookup codeLookup,
            Variant programSeeds)
        {
            // Only a non-empty value list is expanded; an unset, empty or scalar variant gives no
            // products instead of being read as a single seed.
            if (!programSeeds.IsEmpty && programSeeds.IsValueList)
            {
                // Each list element is read as a string, since the lookup is keyed by seed strings
                // such as "798".
                return GetLicensedProducts(codeLookup, programSeeds.AsValueList.Select(i => i.AsString));
            }

            return Enumerable.Empty<ProductTableEntry>();
        }
    }
}
