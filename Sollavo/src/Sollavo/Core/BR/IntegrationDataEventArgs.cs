/*
 * Carries the context of an integration data event: module, entity type, request context, filter,
 * one item and a list of further items. It also has a settable Cancel flag.
 */
using SOLLAVO.Core.Common;
using SOLLAVO.Core.Linq;
using SOLLAVO.Core.Security.BusinessObjects;
using System.Collections.Generic;

namespace SOLLAVO.Core.BR
{
	public class IntegrationDataEventArgs
	{
		public secModule OverrideApp { get; set; }
		public EntityTypes EntityTpe { get; set; }
		public SOLLAVO.Core.My.ContextRequest ContextRequest { get; set; }
		public Filter Filter { get; set; }
		public bool Cancel { get; set; }
		public object Item { get; set; }
		/// <summary>
		/// Lista de los demás elementos que el general tipo EntityTypes
		/// </summary>
		public List<object> Items { get; set; }
        public IntegrationDataEventArgs()
        {
            // Items starts as an empty list, so adding to it needs no null check unless the list
            // is replaced.
            Items = new List<object>();
        }
	}
}
