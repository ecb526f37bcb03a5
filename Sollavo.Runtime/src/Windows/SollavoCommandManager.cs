/*
 * Maintains a tree of command views grouped under delimited bucket paths, alongside separate
 * per-bucket input bindings, a flat per-bucket command registry and per-presentation-type scopes.
 * The first path segment keys Presentation, and each later segment names a nested view reached
 * through its parent's Items, created when missing. Adding a view resolves its priority, re-sorts
 * that level, records a cloned snapshot in _defaults keyed by view name and raises
 * PresentationBindingsUpdated. Reset and ResetAllPresentation copy those snapshots back, while the
 * purge and count methods walk the whole tree filtered by PurgeOption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Sollavo.Core.Collections;
using Sollavo.Core.Extensions;
using System.Diagnostics;

namespace Sollavo.Runtime.Windows
{
	public class SollavoCommandManager
	{
		public SollavoCommandManager()
		{
			// GetBuckets splits on every character of this string, while NormalizeToBucketsString
			// rejoins the segments with the whole string.
			BucketDelimiter = ".";

			Presentation = new Dictionary<string, IEnumerable<SollavoCommandView>>();
			InputBindings = new Dictionary<string, IEnumerable<InputBinding>>();

			PresentationOfPresentationType = new Dictionary<CommandPresentationType, PresentationTypeScope>();
			Commands = new Dictionary<string, SollavoCommandViewCollection>();

			_defaults = new Dictionary<string, DefaultItem<IList<SollavoCommandView>, SollavoCommandView>>();
		}

		#region Events

		public event RoutedEventHandler PresentationBindingsUpdated;
		private void OnPresentationBindingsUpdated(SollavoCommandView presentationBinding)
		{
			if (PresentationBindingsUpdated != null)
			{
				PresentationBindingsUpdated(null, new ValueRoutedEventArgs<SollavoCommandView>(presentationBinding));
			}
		}

		public event RoutedEventHandler PresentationBindingsRemoved;
		private void OnPresentationBindingsRemoved(SollavoCommandView presentationBinding)
		{
			if (PresentationBindingsRemoved != null)
			{
				PresentationBindingsRemoved(null, new ValueRoutedEventArgs<SollavoCommandView>(presentationBinding));
			}
		}

		public event RoutedEventHandler InputBindingsUpdated;
		private void OnInputBindingsUpdated(InputBinding inputBinding)
		{
			if (InputBindingsUpdated != null)
			{
				InputBindingsUpdated(null, new ValueRoutedEventArgs<InputBinding>(inputBinding));
			}
		}

		public event RoutedEventHandler BucketInputBindingsUpdated;
		private void OnBucketInputBindingsUpdated(string bucket)
		{
			if (BucketInputBindingsUpdated != null)
			{
				BucketInputBindingsUpdated(null, new ValueRoutedEventArgs<string>(bucket));
			}
		}

		#endregion

		#region Properties

		public string              BucketDelimiter          { get; set; }

		public ICommandResourceResolver ResourceResolver    { get;set;}

		/// <summary>
		/// Maps the top-level bucket segment to its list of views; deeper levels live in each
		/// view's Items, not as further keys here.
		/// </summary>
		public IDictionary<string, IEnumerable<SollavoCommandView>>       Presentation			{ get; private set; }
		public IDictionary<string, IEnumerable<InputBinding>>          InputBindings           { get; private set; }
		
		public IDictionary<CommandPresentationType, PresentationTypeScope>   PresentationOfPresentationType { get; private set; }
		/// <summary>
		/// Filled only by BindCommand, keyed by the full unsplit bucket string and kept apart from
		/// the Presentation tree.
		/// </summary>
		public IDictionary<string, SollavoCommandViewCollection>                Commands                        { get; private set; }

		/// <summary>
		/// Counts every view at every depth; for example, two top-level views, one holding three
		/// leaf children, give 2 + 3 = 5.
		/// </summary>
		public int TotalPresentationCount
		{
			get { return GetTotalCount(Presentation, PurgeOption.None); }
		}

		#endregion

		#region Management Methods

		#region Presentation

		/// <summary>
		/// Ensures the top-level bucket exists, finds or creates the nested level the path names,
		/// then adds a view built from the presentation whose Bucket is the full path.
		/// </summary>
		public SollavoCommandView BindPresentation(string bucket, SollavoCommand command, ICommandPresentation presentation)
		{
			if (command == null && string.IsNullOrEmpty(bucket))
			{
				throw new ArgumentNullException("Command and bucket parameters can not be null");
			}

			var buckets = GetBuckets(bucket);

			//check to see if the target presentation, given the bucket exists
			CreateBucket(buckets);

			//Then add it to the target bucket
			return AddCommandView(GetParentItemsList(buckets), ResolveCommandView(bucket, command, presentation));
		}

		/// <summary>
		/// Adds an already built view without running the resource resolver or changing its Bucket;
		/// priority resolution, sorting, the default snapshot and the event still apply.
		/// </summary>
		public SollavoCommandView BindPresentation(string bucket, SollavoCommandView commandView)
		{
			var buckets = GetBuckets(bucket);
			CreateBucket(buckets);
			return AddCommandView(GetParentItemsList(buckets), commandView);
		}

		private string[] GetBuckets(string bucket)
		{
			return bucket.Split(BucketDelimiter.ToCharArray());
		}

		private IList<SollavoCommandView> GetParentItemsList(string bucket)
		{
			string[] buckets = GetBuckets(bucket);
			return GetParentItemsList(buckets);
		}

		/// <summary>
		/// The first segment selects the top-level list, each later segment selects the child view
		/// with that name (creating it if absent), and the result is that child's Items;
		/// "Main.File" gives the Items of the view named File under Presentation["Main"]. Returns
		/// null when the top-level bucket is missing.
		/// </summary>
		private IList<SollavoCommandView> GetParentItemsList(string[] buckets)
		{
			IEnumerable<SollavoCommandView> list;

			Presentation.TryGetValue(buckets[0], out list);

			for (int i = 1; list != null && i < buckets.Length; i++)
			{
				int localI = i;
				var item = list.FirstOrDefault(c => c.Name == buckets[localI]) ?? EnsurePresentationExists(buckets, buckets[i], list as IList<SollavoCommandView>);
				list = item.Items;
			}

			return list as IList<SollavoCommandView>;
		}

		/// <summary>
		/// Builds a placeholder group view with no command, its caption set to its name and Bucket
		/// set to the full path; it is added like any other view, so it gets a priority, a snapshot
		/// and an update event.
		/// </summary>
		private SollavoCommandView EnsurePresentationExists(string[] buckets, string name, IList<SollavoCommandView> list)
		{
			string normalizedBucket = NormalizeToBucketsString(buckets);
			return AddCommandView(list, ResolveCommandView(normalizedBucket, null, new SollavoCommandPresentation(name) { Caption = name }));
		}

		private string NormalizeToBucketsString(string[] buckets)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < buckets.Length; i++)
			{
				sb.Append(buckets[i]);
				if (i < buckets.Length - 1)
				{
					sb.Append(BucketDelimiter);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Only the top level is created here; deeper levels appear on demand in
		/// GetParentItemsList.
		/// </summary>
		private void CreateBucket(string[] buckets)
		{
			// Top level bucket
			if (!Presentation.ContainsKey(buckets[0]))
			{
				Presentation[buckets[0]] = CreateBucketList();
			}
		}

		private static IEnumerable<SollavoCommandView> CreateBucketList()
		{
			return new SortableObservableCollection<SollavoCommandView>();
		}

		private static IList<InputBinding> CreateInputBindingList()
		{
			return new SortableObservableCollection<InputBinding>();
		}

		private static SollavoCommandViewCollection CreateCommandList()
		{
			return new SollavoCommandViewCollection();
		}

		/// <summary>
		/// Copies display fields from the presentation, which must not be null; Checkable, Checked
		/// and Visible are not copied, so Visible keeps the view's default of true.
		/// ResourceResolver.Fill runs last and may overwrite any of these.
		/// </summary>
		private SollavoCommandView ResolveCommandView(string bucket, SollavoCommand command, ICommandPresentation presentation)
		{
			var buckets = GetBuckets(bucket);

			var cmdView = new SollavoCommandView
			{
				Name = presentation.Name,
				Command = command,
				Caption = presentation.Caption,
				Priority = presentation.Priority,
				IsSeparator = presentation.IsSeparator,
				Icon = presentation.Icon,
				Bucket = bucket,
				ShowCaption = presentation.ShowCaption,
				ShowIcon = presentation.ShowIcon,
				ToolTip = presentation.ToolTip
			};

			if (ResourceResolver != null)
			{
				ResourceResolver.Fill(cmdView);
			}

			return cmdView;
		}

		/// <summary>
		/// A negative priority (the SollavoCommandPresentation default) becomes the view's index at
		/// append time, e.g. adding to a list of 3 gives priority 3. This runs before AddToDefaults
		/// so the snapshot holds the resolved priority, not -1.
		/// </summary>
		private SollavoCommandView AddCommandView(IList<SollavoCommandView> list, SollavoCommandView cmdView)
		{
			list.Add(cmdView);

			if (cmdView.Priority < 0)
			{
				cmdView.Priority = list.Count - 1;
			}

			Sort(list);

			AddToDefaults(list, cmdView);

			// Raised last, so handlers see the view at its sorted position with its final
			// priority.
			OnPresentationBindingsUpdated(cmdView);

			return cmdView;
		}

		/// <summary>
		/// Removes the view from its level if present, raises no event and keeps its default
		/// snapshot; resolving the path can create missing intermediate levels.
		/// </summary>
		public void UnBindPresentation(SollavoCommandView cmdView, string bucket)
		{
			if (cmdView == null || string.IsNullOrEmpty(bucket))
			{
				throw new ArgumentNullException("The command view and/or bucket it is in is not specified.");
			}

			RemoveCommandView(GetParentItemsList(bucket), cmdView);
		}

		private static void RemoveCommandView(IList<SollavoCommandView> list, SollavoCommandView cmdView)
		{
			if (list.Contains(cmdView))
			{
				list.Remove(cmdView);
			}
		}

		public void UnBindPresentation(SollavoCommand command, string bucket)
		{
			if (command == null || string.IsNullOrEmpty(bucket))
			{
				throw new ArgumentNullException("The command and/or bucket it is in is not specified.");
			}

			RemoveCommandView(GetParentItemsList(bucket), command);
		}

		/// <summary>
		/// Removes only the first view on that level whose Command equals the given command.
		/// </summary>
		private static void RemoveCommandView(IList<SollavoCommandView> list, SollavoCommand command)
		{
			var cmdView = list.FirstOrDefault(cv => cv.Command == command);
			if (cmdView != null)
			{
				list.Remove(cmdView);
			}
		}

		#endregion

		#region Input

		/// <summary>
		/// Appends a binding of the gesture to the command in the bucket's list, created on first
		/// use, then raises the binding event before the bucket event.
		/// </summary>
		public void BindInput(string bucket, SollavoCommand command, InputGesture gesture)
		{
			if (string.IsNullOrEmpty(bucket))
			{
				throw new ArgumentNullException("The bucket parameter can not be null or an empty string.");
			}

			IList<InputBinding> bindings;
			if (!InputBindings.ContainsKey(bucket))
			{
				bindings = CreateInputBindingList();
				InputBindings[bucket] = bindings;
			}
			else
			{
				bindings = InputBindings[bucket] as IList<InputBinding>;
			}

			// Reached when the stored value for the bucket is not an IList, because the cast above
			// then yields null.
			if (bindings == null)
			{
				throw new Exception("Unable to resolve list of IntputBinding during CommandManager.BindInput operation.");
			}

			var inputBinding = new InputBinding(command, gesture);
			bindings.Add(inputBinding);

			OnInputBindingsUpdated(inputBinding);

			OnBucketInputBindingsUpdated(bucket);
		}

		#endregion

		/// <summary>
		/// Uses the whole scope string as a top-level key without splitting it, so "A.B" creates
		/// the key "A.B", not "A".
		/// </summary>
		public IEnumerable<SollavoCommandView> EnsurePresentationExists(string scope)
		{
			if (string.IsNullOrEmpty(scope))
			{
				throw new ArgumentNullException("Presentation scope can not be empty or null.");
			}

			// Can we resolve the current scope's presentation configuration?
			if (!Presentation.ContainsKey(scope))
			{
				Presentation[scope] = CreateBucketList();
			}

			// return presentation configuration from current scope
			return Presentation[scope];
		}

		/// <summary>
		/// Creates the scope for a type on first request, also replacing a stored null, and returns
		/// the stored instance.
		/// </summary>
		public PresentationTypeScope EnsurePresentationOfPresentationTypeExists(CommandPresentationType type)
		{
			PresentationTypeScope typePresentationScope;
			PresentationOfPresentationType.TryGetValue(type, out typePresentationScope);

			if (typePresentationScope == null)
			{
				PresentationOfPresentationType[type] = new PresentationTypeScope(type);
			}

			return PresentationOfPresentationType[type];
		}

		/// <summary>
		/// Links only the top-level bucket list to the type scope, once per key; it does nothing if
		/// that bucket does not exist yet, so presentations must be bound first.
		/// </summary>
		public void BindPresentationToType(string bucket, CommandPresentationType commandPresentaionType)
		{
			string bucketKey = GetBuckets(bucket)[0];

			var typeScope = EnsurePresentationOfPresentationTypeExists(commandPresentaionType);

			if (Presentation.ContainsKey(bucketKey) && !typeScope.ContainsCommandViewKey(bucketKey))
			{
				typeScope.AddCommandView(bucketKey, commandPresentaionType, Presentation[bucketKey]);
			}
		}

		/// <summary>
		/// Unlike BindPresentation, resolves no priority and does no sorting, snapshotting or event
		/// raising.
		/// </summary>
		public void BindCommand(string bucket, SollavoCommand cmd, ICommandPresentation presentation)
		{
			if (string.IsNullOrEmpty(bucket))
			{
				throw new ArgumentNullException("The bucket parameter can not be null or an empty string.");
			}

			SollavoCommandViewCollection cmdViews;
			if (!Commands.ContainsKey(bucket))
			{
				cmdViews = CreateCommandList();
				Commands[bucket] = cmdViews;
			}
			else
			{
				cmdViews = Commands[bucket];
			}

			var cmdView = ResolveCommandView(bucket, cmd, presentation);
			cmdViews.Add(cmdView);
		}

		/// <summary>
		/// Re-sorts only the level the path names; child levels keep their order.
		/// </summary>
		public void Sort(string bucket)
		{
			if (string.IsNullOrEmpty(bucket))
			{
				return;
			}

			Sort(GetParentItemsList(bucket));
		}

		/// <summary>
		/// Only SortableObservableCollection lists are reordered, keyed by Priority; any other list
		/// type is left as it is.
		/// </summary>
		private static void Sort(IEnumerable<SollavoCommandView> list)
		{
			var soc = list as SortableObservableCollection<SollavoCommandView>;

			//If the current list is a sortable collection, then let's sort it now.
			if (soc != null && soc.Count > 0)
			{
				soc.Sort(a => a.Priority);
			}
		}

		/// <summary>
		/// Unlike UnBindPresentation, raises PresentationBindingsRemoved, even when the path
		/// resolves to no list.
		/// </summary>
		public void DeleteBinding(string bucket, SollavoCommandView item)
		{
			if (string.IsNullOrEmpty(bucket))
			{
				return;
			}

			var list = GetParentItemsList(bucket);
			if (list != null)
			{
				list.Remove(item);
			}

			OnPresentationBindingsRemoved(item);
		}

		#endregion

		public void PurgePresentation(PurgeOption option)
		{
			if (option == PurgeOption.None || Presentation.Count == 0)	return;

			foreach (var item in Presentation.Values)
			{
				Purge(item as IList<SollavoCommandView>, option);
			}
		}

		/// <summary>
		/// Filters this level before recursing into the survivors, so NoChildItems sees children
		/// before they are purged: a group whose only child is a leaf loses that leaf but stays
		/// itself, now empty.
		/// </summary>
		private static void Purge(IList<SollavoCommandView> list, PurgeOption option)
		{
			if (list == null || list.Count == 0 || option == PurgeOption.None)	return;

			IEnumerable<SollavoCommandView> itemsToRemove = null;

			switch (option)
			{
				case PurgeOption.Defaults:
					itemsToRemove = list.Where(c => c.IsDefault);
					break;
				case PurgeOption.NonDefaults:
					itemsToRemove = list.Where(c => !c.IsDefault);
					break;
				case PurgeOption.NoChildItems:
					itemsToRemove = list.Where(c => c.Items == null || c.Items.Count() == 0);
					break;
				case PurgeOption.NoCommands:
					itemsToRemove = list.Where(c => c.Command == null);
					break;
			}

			//remove the items that need purging
			if (itemsToRemove != null)
			{
				// The query is lazy over this same list, so it is copied into a new List before
				// anything is removed.
				foreach (var item in new List<SollavoCommandView>(itemsToRemove))
				{
					list.Remove(item);
				}
			}

			//recursive iteration
			foreach (var item in list)
			{
				Purge(item.Items as IList<SollavoCommandView>, option);
			}
		}

		/// <summary>
		/// Maps a view name to the list the view was added to and a clone taken at that moment; a
		/// later view with the same name replaces the earlier entry.
		/// </summary>
		private readonly IDictionary<string, DefaultItem<IList<SollavoCommandView>, SollavoCommandView>> _defaults;

		private void AddToDefaults(IList<SollavoCommandView> list, SollavoCommandView cmdView)
		{
			if (cmdView == null) return;

			if (_defaults.ContainsKey(cmdView.Name))
			{
				Trace.TraceWarning("An existing command view command exists that has the same name!");
			}

			// Stores a clone so that later edits to the live view leave its recorded default
			// unchanged.
			_defaults[cmdView.Name] = new DefaultItem<IList<SollavoCommandView>, SollavoCommandView>(list, cmdView.ShallowClone());
		}

		/// <summary>
		/// Returns a fresh clone of the snapshot, or null when none is recorded, so callers cannot
		/// alter the stored default.
		/// </summary>
		public SollavoCommandView GetDefault(SollavoCommandView cmdView)
		{
			if (cmdView == null || !_defaults.ContainsKey(cmdView.Name))
			{
				return null;
			}

			var kvPair = _defaults[cmdView.Name];
			if (kvPair == null) return null;

			var result = kvPair.Source2;
			if (result == null) return null;

			return result.ShallowClone();
		}

		/// <summary>
		/// First removes views whose IsDefault is false, then restores every remaining view and
		/// re-sorts each level.
		/// </summary>
		public void ResetAllPresentation()
		{
			PurgePresentation(PurgeOption.NonDefaults);

			foreach (var list in Presentation.Values)
			{
				Reset(list as IList<SollavoCommandView>, true);
			}
		}
		
		/// <summary>
		/// Looks the snapshot up by Name, which must not be null; a view with no snapshot is left
		/// unchanged, and so are its children.
		/// </summary>
		public void Reset(SollavoCommandView item, bool sort)
		{
			if (!_defaults.ContainsKey(item.Name)) return;

			var defaultItem = _defaults[item.Name].Source2;
			// Overwrites Priority among other fields, which is why the list overload sorts
			// afterwards.
			item.ShallowCopy(defaultItem);

			Reset(item.Items as IList<SollavoCommandView>, sort);
		}

		private void Reset(IList<SollavoCommandView> list, bool sort)
		{
			if (list == null || list.Count == 0)
			{
				return;
			}

			foreach (var item in list)
			{
				Reset(item, sort);
			}

			//Sort...
			if (sort)
			{
				Sort(list);
			}
		}

		/// <summary>
		/// Sums over every top-level list; each list counts its matching views plus all matching
		/// views in nested levels.
		/// </summary>
		public int GetTotalCount(IDictionary<string, IEnumerable<SollavoCommandView>> dictionary, PurgeOption purgeOption)
		{
			return dictionary.Values.Sum(list => GetTotalCount(list, purgeOption));
		}

		private static int GetTotalCount(IEnumerable<SollavoCommandView> list, PurgeOption purgeOption)
		{
			int result = 0;
			switch (purgeOption)
			{
				case PurgeOption.Defaults:
					result = list.Count(c => c.IsDefault);
					break;
				case PurgeOption.NonDefaults:
					result = list.Count(c => !c.IsDefault);
					break;
				case PurgeOption.NoChildItems:
					result = list.Count(c => c.Items == null || c.Items.Count() == 0);
					break;
				case PurgeOption.NoCommands:
					result = list.Count(c => c.Command == null);
					break;
				case PurgeOption.None:
					result = list.Count();
					break;
			}

			// Recurses into every child list, whether or not the parent matched the option.
			result += list.Sum(item => GetTotalCount(item.Items, purgeOption));

			return result;
		}
	}
}
