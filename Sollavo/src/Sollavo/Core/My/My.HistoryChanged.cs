/*
 * Plain holder for one property change: its type, property and display names, and the old and new
 * values as text.
 */
using System;

namespace SOLLAVO.Core.My
{
    public class HistoryPropertyChange
    {
        public string Type { get; set; }
        public string PropertyDislpayName { get; set; }
        public string PropertyName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
