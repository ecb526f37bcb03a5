/*
 * Read-only contract that reports whether a list is localizable and which columns are.
 */
using System.Collections.Generic;

namespace SOLLAVO.Core.Entities
{
	public interface IMyLocalizableEntityList
	{
		List<string> LocalizableColumns { get; }
		bool IsLocalizable { get; }
	}
}
