using System.Linq;

namespace Sollavo.Core.Authorization
{
    /// <summary>
    /// An activation code read back into what it carries. The code is four groups of five digits,
    /// "ddddd-ddddd-ddddd-ddddd": the first nine digits are the customer number, the next six the
    /// product seed, the last five the serial of the code. Decoding only reads the code; whether
    /// the seed names a licensed product is for ProductCodeLookup to say, and a product table
    /// without the seed refuses it. Nothing here makes a code.
    /// </summary>
    public class ProductCode
    {
        private const int GroupCount = 4;
        private const int GroupLength = 5;
        private const int CustNumLength = 9;
        private const int SeedLength = 6;

        /// <summary>
        /// The customer number, e.g. "009990000" for evaluation codes; null until a code is read.
        /// </summary>
        public string CustNum { get; private set; }

        /// <summary>
        /// The product seed, looked up in the product table; null until a code is read.
        /// </summary>
        public string Seed { get; private set; }

        /// <summary>
        /// The serial of the code; null until a code is read.
        /// </summary>
        public string Serial { get; private set; }

        /// <summary>
        /// Reads the code. False, with nothing set, for anything that is not four dash-separated
        /// groups of five digits.
        /// </summary>
        public bool CodeReverse(string code)
        {
            CustNum = null;
            Seed = null;
            Serial = null;

            if (code == null)
                return false;

            var groups = code.Trim().Split('-');
            if (groups.Length != GroupCount || groups.Any(g => g.Length != GroupLength || !g.All(c => c >= '0' && c <= '9')))
                return false;

            var digits = string.Concat(groups);
            CustNum = digits.Substring(0, CustNumLength);
            Seed = digits.Substring(CustNumLength, SeedLength);
            Serial = digits.Substring(CustNumLength + SeedLength);
            return true;
        }
    }
}
