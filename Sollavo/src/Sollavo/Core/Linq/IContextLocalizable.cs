/*
 * Contract carrying a culture name and a list of localizable data items, both settable.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SOLLAVO.Core.Linq
{ 
		public interface IContextLocalizable
			{
				string Culture { get; set; }
				List<LocalizableDataStructure> LocalizableItems { get; set; }
			}
}
