/*
 * Represents one numbered instance of a cycle range on a sheet. Printing, grouping, form-source
 * and watermark members forward to a wrapped delegate item. Creating printable items first
 * activates this range and instance on the print context, then flattens the delegate with the
 * chosen layout. Collate mode is worked out on first read and then cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Printing.Models
{
	[DebuggerDisplay("{Name}: {PrintArea.Id} - {Instance}")]
	public class PrintableCycleInstance : IMultiPagePrintableItem, IPrintableItemBase, IIsFormSource, IPrintableWatermarkSupport
	{
		/// <summary>
		/// Page categories that fall back to inward collation when the cycle range leaves the mode
		/// at Default.
		/// </summary>
		private static readonly List<PageCategory> Categories = new List<PageCategory>
		{
			PageCategory.CyclingLine,
			PageCategory.CyclingProcedure,
			PageCategory.CyclingBody
		};

		/// <summary>
		/// Cached collate mode. The constructor sets it to Default, which means it has not been
		/// resolved yet.
		/// </summary>
		private CycleMode _collateMode;

		public IPrintContext PrintContext { get; }

		public CycleRange CycleRange { get; }

		public int Instance { get; }

		public IPrintableItemBase PrintDelegate { get; }

		public ISheetPrintArea PrintArea { get; }

		public FormKey FormKey { get; }

		public BookmarkData BookmarkData { get; private set; }

		public string DuplexGroupName
		{
			// Taken from the form key's table name. The empty setter discards any value assigned
			// to it.
			get
			{
				return FormKey.TableName;
			}
			set
			{
			}
		}

		public string Name { get; private set; }

		public string Nickname { get; private set; }

		public bool AutosizeUserCells { get; set; }

		public PageCategory PageCategory { get; private set; }

		public bool ShouldPrint
		{
			// Reads and writes go straight to the delegate, so any other instance wrapping the
			// same delegate sees the same flag.
			get
			{
				return PrintDelegate.ShouldPrint;
			}
			set
			{
				PrintDelegate.ShouldPrint = value;
			}
		}

		public FormAgencyLevel AgencyType { get; private set; }

		public CycleMode CollateMode
		{
			get
			{
				// The cycle range's own mode wins. If that is also Default, pages in Categories
				// resolve to Inward and all other categories to Outward. For example, a
				// CyclingBody page with a Default range gives Inward, while a category not in the
				// list gives Outward.
				if (_collateMode == CycleMode.Default)
				{
					_collateMode = CycleRange.Mode;
					if (_collateMode == CycleMode.Default)
					{
						_collateMode = ((!Categories.Contains(PageCategory)) ? CycleMode.Outward : CycleMode.Inward);
					}
				}
				return _collateMode;
			}
		}

		public PrintGroupCategory GroupCategory
		{
			get
			{
				return PrintDelegate.GroupCategory;
			}
		}

		public DuplexPrintOption DuplexPrintOption { get; set; }

		public bool ShouldPrintWatermarks
		{
			get
			{
				// Reports false when the delegate has no watermark support.
				if (PrintDelegate is IPrintableWatermarkSupport)
				{
					return ((IPrintableWatermarkSupport)PrintDelegate).ShouldPrintWatermarks;
				}
				return false;
			}
		}

		public LayedOutTextWatermark CustomWatermark
		{
			get
			{
				return (PrintDelegate as IPrintableWatermarkSupport)?.CustomWatermark;
			}
			set
			{
				// The assignment is silently dropped when the delegate has no watermark support.
				IPrintableWatermarkSupport printableWatermarkSupport = PrintDelegate as IPrintableWatermarkSupport;
				if (printableWatermarkSupport != null)
				{
					printableWatermarkSupport.CustomWatermark = value;
				}
			}
		}

		public IEnumerable<IPrintableItem> CreatePrintableItems()
		{
			// Same as the overload below, using the default print layout.
			return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
		}

		public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
		{
			// Activation happens at call time and must come before Flatten, so the delegate is
			// laid out for this cycle instance.
			PrintContext.ActivateCycle(CycleRange, Instance);
			return PrintDelegate.Flatten(printLayout).Select(delegate(IPrintableItem p)
			{
				// Line and procedure cycling pages turn off page grouping. Body pages keep
				// whatever Flatten set. Because Select is deferred, the flag is written as the
				// items are enumerated.
				if (PageCategory == PageCategory.CyclingLine || PageCategory == PageCategory.CyclingProcedure)
				{
					p.SupportsPageGrouping = false;
				}
				return p;
			});
		}

		public FormSource FormSource => PrintDelegate.FormSource;

		public string TableName => PrintDelegate.TableName;

		public string SheetName => PrintDelegate.SheetName;

		public PrintableCycleInstance(string name, IPrintContext printContext, FormKey formKey, ISheetPrintArea printArea, CycleRange cycleRange, int instance, IPrintableItemBase printDelegate, PageCategory pageCategory, string nickName = "", FormAgencyLevel formAgencyLevel = FormAgencyLevel.None)
		{
			PrintArea = printArea;
			PrintContext = printContext;
			FormKey = formKey;
			CycleRange = cycleRange;
			Instance = instance;
			// Only the delegate is null-checked, and a null delegate throws ArgumentNullException.
			PrintDelegate = printDelegate ?? throw new ArgumentNullException("printDelegate");
			PageCategory = pageCategory;
			Name = name;
			Nickname = nickName;
			AgencyType = formAgencyLevel;
			_collateMode = CycleMode.Default;
		}
	}
}
