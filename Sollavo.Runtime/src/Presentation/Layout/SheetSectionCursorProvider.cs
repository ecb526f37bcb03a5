/*
 * Hands out sheet section cursors keyed by section name, building each through CreateCursor when
 * GetOrCreateItem asks for it.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class SheetSectionCursorProvider : ISheetSectionCursorProvider
	{
		public SheetSectionCursorProvider()
		{
			_cursors = new DictionaryItemProvider<string, SheetSectionCursor>(CreateCursor);
		}

		public SheetSectionCursor GetCursor(string activeRecordName)
		{
			bool created;
			// The created flag is ignored, so callers cannot tell new cursors from existing ones.
			return _cursors.GetOrCreateItem(activeRecordName, out created);
		}

		private static SheetSectionCursor CreateCursor(string sectionName)
		{
			return new SheetSectionCursor(sectionName);
		}

		public static ISheetSectionCursorProvider Create()
		{
			return new SheetSectionCursorProvider();
		}

		private readonly IItemProvider<string, SheetSectionCursor> _cursors;
	}
}
