/*
 * A cycling sheet holds a set of cycle ranges and one delegate item. It expands them into
 * PrintableCycleInstance objects that share its name, form key, print area, context and delegate.
 * Print resolvers are supplied lazily and matched to cycle ranges by position; each resolver
 * decides which indexes of its range may print. Watermark, form-source and table or sheet name
 * members forward to the delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Printing.Models
{
	public class PrintableCyclingSheet : IPrintableItemBase, IIsFormSource, IPrintableWatermarkSupport
	{
		/// <summary>
		/// Resolvers are built only on the first read of PrintResolvers, which
		/// ExpandCyclingInstances performs.
		/// </summary>
		private readonly Lazy<IEnumerable<CyclingPageMayPrintResolver>> _printResolver;

		private readonly IPrintContext _printContext;

		private readonly IEnumerable<CycleRange> _cycleRanges;

		public IPrintableItemBase PrintDelegate { get; }

		public IEnumerable<CyclingPageMayPrintResolver> PrintResolvers => _printResolver.Value;

		public BookmarkData BookmarkData { get; private set; }

		public string DuplexGroupName
		{
			// The value comes from the form key's table name, and assignments are discarded.
			get
			{
				return FormKey.TableName;
			}
			set
			{
			}
		}

		public string Name { get; }

		public string Nickname { get; }

		/// <summary>
		/// This flag is stored on the sheet itself, not forwarded to the delegate as it is in
		/// PrintableCycleInstance.
		/// </summary>
		public bool ShouldPrint { get; set; }

		public bool AutosizeUserCells { get; set; }

		public ISheetPrintArea PrintArea { get; }

		public FormKey FormKey { get; }

		public PageCategory PageCategory { get; }

		public FormAgencyLevel AgencyType { get; }

		public PrintGroupCategory GroupCategory { get; }

		public DuplexPrintOption DuplexPrintOption { get; set; }

		public bool ShouldPrintWatermarks
		{
			get
			{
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
				IPrintableWatermarkSupport printableWatermarkSupport = PrintDelegate as IPrintableWatermarkSupport;
				if (printableWatermarkSupport != null)
				{
					printableWatermarkSupport.CustomWatermark = value;
				}
			}
		}

		public FormSource FormSource => PrintDelegate.FormSource;

		public string TableName => PrintDelegate.TableName;

		public string SheetName => PrintDelegate.SheetName;

		/// <summary>
		/// This overload takes the ranges as params and leaves the nickname, agency level and group
		/// category at their defaults.
		/// </summary>
		public PrintableCyclingSheet(string name, Lazy<IEnumerable<CyclingPageMayPrintResolver>> printResolvers, FormKey formKey, ISheetPrintArea printArea, IPrintContext printContext, IPrintableItemBase printDelegate, PageCategory pageCategory, params CycleRange[] cycleRanges)
			: this(name, printResolvers, formKey, printArea, printContext, printDelegate, pageCategory, cycleRanges.AsEnumerable())
		{
		}

		public PrintableCyclingSheet(string name, Lazy<IEnumerable<CyclingPageMayPrintResolver>> printResolvers, FormKey formKey, ISheetPrintArea printArea, IPrintContext printContext, IPrintableItemBase printDelegate, PageCategory pageCategory, IEnumerable<CycleRange> cycleRanges, string nickName = "", FormAgencyLevel formAgencyLevel = FormAgencyLevel.None, PrintGroupCategory groupCategory = PrintGroupCategory.Unknown)
		{
			FormKey = formKey;
			PrintArea = printArea;
			PageCategory = pageCategory;
			Name = name;
			Nickname = nickName;
			AgencyType = formAgencyLevel;
			GroupCategory = groupCategory;
			_printResolver = printResolvers;
			_printContext = printContext;
			// Only the delegate is null-checked. A null delegate throws ArgumentNullException.
			PrintDelegate = printDelegate ?? throw new ArgumentNullException("printDelegate");
			_cycleRanges = cycleRanges;
		}

		public IEnumerable<PrintableCycleInstance> ExpandInstancesForIndex(int index)
		{
			// The index is matched against each range's inclusive StartIndex..FinalIndex, and
			// resolvers are not consulted. For example, index 3 with ranges 1..4 and 5..8 yields a
			// single instance from the first range. This method passes Nickname on, unlike
			// ExpandCyclingInstances.
			CycleRange[] array = _cycleRanges.Where((CycleRange cr) => cr.StartIndex <= index && cr.FinalIndex >= index).ToArray();
			foreach (CycleRange cycleRange in array)
			{
				yield return new PrintableCycleInstance(Name, _printContext, FormKey, PrintArea, cycleRange, index, PrintDelegate, PageCategory, Nickname, AgencyType);
			}
		}

		public IEnumerable<PrintableCycleInstance> ExpandCyclingInstances()
		{
			// Resolvers are copied into a list so that each range can index its resolver by
			// position. A range whose position has no matching resolver throws
			// ArgumentOutOfRangeException when it is enumerated.
			List<CyclingPageMayPrintResolver> printResolvers = PrintResolvers.ToList();
			// For the range at position index, every value from StartIndex to FinalIndex inclusive
			// is tried. All of them are dropped when Length is 0 or less, and the rest are kept
			// only where that range's resolver allows them. For example, range 2..4 tries 2, 3 and
			// 4. The nickname passed here is empty.
			Func<int, CycleRange, IEnumerable<PrintableCycleInstance>> func = (int index, CycleRange cr) => (from i in Enumerable.Range(cr.StartIndex, cr.FinalIndex - cr.StartIndex + 1).Where((int i) => cr.Length > 0)
				where printResolvers[index].AllowPrintingInstance(i)
				select new PrintableCycleInstance(Name, _printContext, FormKey, PrintArea, cr, i, PrintDelegate, PageCategory, string.Empty, AgencyType));
			// WithIndex supplies each range's position as Key. The per-range results are
			// concatenated in range order and are not built until the sequence is enumerated.
			return (from p in _cycleRanges.WithIndex()
				select func(p.Key, p.Value)).SelectMany((IEnumerable<PrintableCycleInstance> x) => x);
		}
	}
}
