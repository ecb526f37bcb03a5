/*
 * Keeps a linear back-and-forward navigation history as a linked list of HistoryPoint entries with
 * one current node. Adding a point drops everything after the current node, appends the new one
 * and merges neighbouring entries with equal data. Removing stale points first moves the current
 * node to a surviving neighbour. Every change of current node goes through SetCurrentNode. It
 * keeps IsCurrent flags in step, raises PropertyChanged, and raises Navigated only for Backward,
 * Forward and Direct moves.
 */
using Sollavo.Core.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Taxes
{
    public class History<T> : System.ComponentModel.INotifyPropertyChanged
        where T : IEquatable<T>
    {
        /// <summary>
        /// Holds the entries from oldest to newest. currentNode is null or one of these nodes, and
        /// only its point has IsCurrent set.
        /// </summary>
        System.Collections.Generic.LinkedList<HistoryPoint<T>> list = new System.Collections.Generic.LinkedList<HistoryPoint<T>>();
        private System.Collections.Generic.LinkedListNode<HistoryPoint<T>> currentNode;

        /// <summary>
        /// Null when there is no current point or when the current point is the oldest.
        /// </summary>
        public HistoryPoint<T> PreviousHistoryPoint
        {
            get
            {
                if (CanNavigateBackward)
                {
                    return currentNode.Previous.Value;
                }
                else
                {
                    return null;
                }
            }
        }
        public HistoryPoint<T> CurrentHistoryPoint
        {
            get
            {
                return (currentNode == null) ? (null) : (currentNode.Value);
            }
        }
        public HistoryPoint<T> NextHistoryPoint
        {
            get
            {
                if (CanNavigateForward)
                {
                    return currentNode.Next.Value;
                }
                else
                {
                    return null;
                }
            }
        }

        public System.Collections.Generic.IEnumerable<HistoryPoint<T>> HistoryPoints
        {
            get
            {
                return GetHistoryPoints();
            }
        }


        public bool CanNavigateBackward
        {
            get
            {
                return (currentNode != null) && currentNode.Previous != null;
            }
        }

        public bool CanNavigateForward
        {
            get
            {
                return (currentNode != null) && currentNode.Next != null;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<HistoryNavigatedEventArgs<T>> Navigated;

        public HistoryPoint<T> AddHistoryPoint(T data)
        {
            // Removed nodes forward of the current node. (Overwrite the history)
            if (currentNode != null)
            {
                // With points A, B, C and B current, this removes C, so adding D leaves A, B, D.
                // When there is no current point, nothing is removed and the new point goes after
                // all of them.
                while (currentNode.Next != null)
                {
                    list.RemoveLast(); // removing from the end is much more effecient.
                }
            }

            // Create the new history point
            var historyPoint = new HistoryPoint<T>()
            {
                 Data = data
            };

            // Add it to the end of the list.
            var node = list.AddLast(historyPoint);

            // Runs before the new node becomes current. Of each equal pair the later node is kept,
            // so the new last node always survives.
            CollapseAdjacentDuplicates();

            ViewModelHelpers.Notify(PropertyChanged, this, "HistoryPoints");

            // A null direction means adding a point raises PropertyChanged but never Navigated.
            return SetCurrentNode(node, null);
        }

        private void CollapseAdjacentDuplicates()
        {
            if (!list.Any())
            {
                return;
            }

            var first = list.First;
            var second = first.Next;

            // Of each adjacent pair with equal Data, the earlier node is removed and the later one
            // kept. The current mark moves forward first when needed, so three equal points in a
            // row reduce to the last one.
            while (first.Next != null)
            {
                if (first.Value.Data.Equals(second.Value.Data))
                {
                    if (first == currentNode)
                    {
                        SetCurrentNode(second, null);
                    }

                    list.Remove(first);
                    first = second;
                }

                first = second;
                second = first.Next;
            }
        }

        public HistoryPoint<T> NavigateBackward()
        {
            if (!CanNavigateBackward)
            {
                throw new InvalidOperationException("Unable to navigate backward.");
            }

            return SetCurrentNode(currentNode.Previous, HistoryNavigateDirection.Backward);
        }

        public HistoryPoint<T> NavigateForward()
        {
            if (!CanNavigateForward)
            {
                throw new InvalidOperationException("Unable to navigate forward.");
            }

            return SetCurrentNode(currentNode.Next, HistoryNavigateDirection.Forward);
        }

        public HistoryPoint<T> NavigateTo(HistoryPoint<T> point)
        {
            // Find uses default equality, and HistoryPoint declares no Equals override, so point
            // must be an instance held by this history. Navigating to the current point still
            // raises Navigated with Direct.
            var nextNode = list.Find(point);
            if (nextNode == null)
            {
                throw new InvalidOperationException("Unable to find the specified navigation point");
            }

            return SetCurrentNode(nextNode, HistoryNavigateDirection.Direct);
        }

        /// <summary>
        /// node may be null, which leaves no current point. currentNode is updated before Navigated
        /// is raised, so handlers already see the new position. The four navigation properties are
        /// announced only after the handlers return.
        /// </summary>
        private HistoryPoint<T> SetCurrentNode(System.Collections.Generic.LinkedListNode<HistoryPoint<T>> node, HistoryNavigateDirection? direction)
        {
            // Remove current state from the old node.
            var old = currentNode;
            if (old != null)
            {
                old.Value.IsCurrent = false;
            }

            // Set the current state on the new node.
            if (node != null)
            {
                node.Value.IsCurrent = true;
            }

            // Save the current node
            currentNode = node;

            // Notify of property changes that resulted.
            ViewModelHelpers.Notify(PropertyChanged, this, "CurrentHistoryPoint");

            // Raise the navigate event.
            if (direction.HasValue && (node != null))
            {
                OnNavigated(node.Value, direction.Value);
            }

            ViewModelHelpers.Notify(PropertyChanged, this, "CanNavigateBackward");
            ViewModelHelpers.Notify(PropertyChanged, this, "CanNavigateForward");
            ViewModelHelpers.Notify(PropertyChanged, this, "PreviousHistoryPoint");
            ViewModelHelpers.Notify(PropertyChanged, this, "NextHistoryPoint");

            return (node == null) ? (null) : (node.Value);
        }

        /// <summary>
        /// Yields straight from the live list, so adding or removing points while HistoryPoints is
        /// being enumerated makes the enumerator throw InvalidOperationException.
        /// </summary>
        private System.Collections.Generic.IEnumerable<HistoryPoint<T>> GetHistoryPoints()
        {
            foreach (var item in list)
            {
                yield return item;
            }
        }

        protected void OnNavigated(HistoryPoint<T> historyPoint, HistoryNavigateDirection direction)
        {
            if (Navigated != null)
            {
                Navigated(this, new HistoryNavigatedEventArgs<T>()
                    {
                        Direction = direction,
                        HistoryPoint = historyPoint
                    });
            }
        }

        public void RemoveStaleHistoryPoints(Func<T, bool> staleSelector)
        {
            // Clear als stale points.
            var removed = false;
            // Iterates over a copy, so points can be removed from the list inside the loop.
            foreach (var point in list.ToArray())
            {
                if (staleSelector(point.Data))
                {
                    if (point.IsCurrent)
                    {
                        // Earlier stale points are already gone, so a remaining previous node is
                        // never stale. Only the immediate next node is tested. For a current stale
                        // A followed by a stale B and a valid C, the history ends with no current
                        // point although C remains.
                        if (CanNavigateForward && currentNode.Next.Value != null && staleSelector(currentNode.Next.Value.Data) == false)
                        {
                            // Moving through NavigateForward or NavigateBackward means listeners
                            // get Navigated events during cleanup.
                            NavigateForward();
                        }
                        else if (CanNavigateBackward && currentNode.Previous.Value != null && staleSelector(currentNode.Previous.Value.Data) == false)
                        {
                            NavigateBackward();
                        }
                        else
                        {
                            // There arn't any other valid nodes?!   Remove the current node.
                            SetCurrentNode(null, null);
                        }
                    }
                    list.Remove(point);
                    removed = true;
                }
                
            }

            if (removed)
            {
                // Removal can leave equal points side by side, so A, B, A with B stale becomes the
                // later A alone. Properties are announced once after all removals, and not at all
                // when nothing was stale.
                CollapseAdjacentDuplicates();

                ViewModelHelpers.Notify(PropertyChanged, this, "CurrentHistoryPoint");
                ViewModelHelpers.Notify(PropertyChanged, this, "CanNavigateBackward");
                ViewModelHelpers.Notify(PropertyChanged, this, "CanNavigateForward");
                ViewModelHelpers.Notify(PropertyChanged, this, "PreviousHistoryPoint");
                ViewModelHelpers.Notify(PropertyChanged, this, "NextHistoryPoint");
                ViewModelHelpers.Notify(PropertyChanged, this, "HistoryPoints");

            }

        }
    }
}
