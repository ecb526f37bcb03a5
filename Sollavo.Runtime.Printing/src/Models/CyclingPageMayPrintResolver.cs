/*
 * Answers, for each cycle instance, whether it may print, using a flag list whose first entry
 * belongs to firstInstance.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Printing.Models
{
    public class CyclingPageMayPrintResolver
    {
        private readonly int _firstInstance;
        private readonly IList<bool> _allowPrint;
        
        public CyclingPageMayPrintResolver(int firstInstance, params bool[] allowPrint)
            : this(firstInstance, allowPrint.AsEnumerable())
        { }

        public CyclingPageMayPrintResolver(int firstInstance, IEnumerable<bool> allowPrint)
        {
            _firstInstance = firstInstance;
            _allowPrint = allowPrint.ToList();
        }

        public bool AllowPrintingInstance(int instance)
        {
            // With firstInstance 3, instance 5 reads the third flag; an instance outside the list
            // makes the list indexer throw.
            return _allowPrint[(instance - _firstInstance)];
        }

        public bool CanAnyPagesPrint()
        {
            return _allowPrint.Any(i => i);
        }
    }
}
