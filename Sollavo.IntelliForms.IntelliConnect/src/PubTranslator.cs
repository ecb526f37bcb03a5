/*
 * Rewrites publication codes into replacement codes and keeps each resulting code once, in
 * first-seen order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public static class PubTranslator
    {
        public static IEnumerable<int> TranslateSomePubs(this IEnumerable<int> pubList)
        {
            var pubs = pubList.Memoize();

            var newList = new List<int>();

            foreach (var pub in pubs.ToArray())
            {
                var newPub = pub;

                // For example, {8480, 8485, 8471} gives [8471]. For 8445, the codes 8468 and 8444
                // are added ahead of it unless already in the input, so {8445} gives [8468, 8444,
                // 8445].
                switch (pub)
                {
                    case 8480:
                    case 8481:
                    case 8484:
                    case 8485:
                        newPub = 8471;
                        break;

                    case 8482:
                        newPub = 8477;
                        break;

                    case 8483:
                        newPub = 8478;
                        break;

                    case 8445:
                        if (!pubs.Contains(8468)) newList.Add(8468);
                        if (!pubs.Contains(8444)) newList.Add(8444);
                        break;
                }

                // Duplicates produced by mapping or repetition are dropped here.
                if (!newList.Contains(newPub))
                {
                    newList.Add(newPub); 
                }
            }

            return newList;
        }
    }

}
