/*
 * Plain settable description of a button: an optional type, id, URL, display text and integer
 * priority.
 */
using System;

namespace SOLLAVO.Core.BusinessObjects.Custom
{
    public class ActionButton
    {
        public ButtonTypes? Type { get; set; }
        public string Id { get; set; }
        public string Url { get; set; }
        public int Priority { get; set; }
        public string Text { get; set; }
    }
}
