/*
 * Builds a tree of plugin commands keyed by path segments, where each node holds a command and a
 * rank, and its children are listed in ascending rank. Add walks the path one segment at a time,
 * creating placeholder nodes where needed, and stores the command and rank on the node at the end
 * of the path. The disposable it returns removes the child entries that the call created, and each
 * level raises a change notification for OrderedChildren.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using Sollavo.IntelliForms.BaseModels.Interfaces;

namespace Sollavo.IntelliForms.BaseModels.Plugins
{
    public class PluginCommandNode : IEnumerable<PluginCommandNode>, INotifyPropertyChanged
    {
        #region Constructors

        public PluginCommandNode()
        {
            Children = new Dictionary<string, PluginCommandNode>();
        }

        #endregion Constructors

        #region Properties

        public IDictionary<string, PluginCommandNode> Children { get; set; }
        public string Key { get; set; }
        public Interfaces.IPluginCommand Data { get; set; }
        public double Rank { get; set; }

        public PluginCommandNode this[string key]
        {
            // Returns null for an unknown key instead of throwing.
            get { return Children.ContainsKey(key) ? Children[key] : null; }
        }

        #endregion Properties

        #region Methods

        public IDisposable Add(Interfaces.IPluginCommand command, double rank, params string[] path)
        {
            // With no segments left this node is the target, and nothing was created, so there is
            // nothing to undo.
            if(path.IsEmpty())
            {
                Data = command;
                Rank = rank;
                return Disposable.Empty;
            }

            var key = path.First();
            PluginCommandNode child;
            var disposables = new CompositeDisposable();

            // Add the node if it doesn't exist
            if(!Children.TryGetValue(key, out child))
            {
                // Intermediate nodes get an empty PluginCommand and the default rank 0 until a
                // later Add targets them directly.
                child = new PluginCommandNode() { Data = new PluginCommand(), Key = key };
                Children.Add(key, child);
                // For example, Add(cmd, 1, "File", "Open") on an empty tree creates File and Open,
                // and disposing the result removes both.
                disposables.Add(Disposable.Create(() => Children.Remove(key)));
            }

            // Recurses with the remaining segments and folds the child's undo into this level's
            // composite.
            disposables.Add(child.Add(command, rank, path.Skip(1).ToArray()));
            OnPropertyChanged("OrderedChildren");
            return disposables;
        }

        public IEnumerator<PluginCommandNode> GetEnumerator()
        {
            // Uses the same ascending-rank order as OrderedChildren.
            return (from node in Children select node.Value).OrderBy(n => n.Rank).GetEnumerator();
        }

        public IEnumerable<PluginCommandNode> OrderedChildren
        {
            get { return (from node in Children select node.Value).OrderBy(n => n.Rank); }
        }

        #endregion Methods

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion Events
    }
}
