namespace Sollavo.IntelliForms.BaseModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reactive.Subjects;

    using Sollavo.IntelliForms.BaseModels.Interfaces;

    /// <summary>
    /// The managers that share the shell window, one of them selected. The shell shows Managers as
    /// tabs and the selected one's menu, toolbar and bindings. The default manager is the first one
    /// added; it is selected again when a tax manager view closes.
    /// </summary>
    public class TopLevelRegionManager : BaseModel, ITopLevelRegionManager
    {
        private readonly ObservableCollection<ITopLevelManager> _managers = new ObservableCollection<ITopLevelManager>();
        private readonly Subject<ITopLevelManager> _selectedManagerChanged = new Subject<ITopLevelManager>();
        private ITopLevelManager _selectedManager;

        public ITopLevelManager SelectedManager
        {
            get { return _selectedManager; }
            set
            {
                if (ReferenceEquals(_selectedManager, value))
                    return;

                _selectedManager = value;
                OnPropertyChanged("SelectedManager");
                _selectedManagerChanged.OnNext(value);
            }
        }

        public IObservable<ITopLevelManager> SelectedManagerChanged
        {
            get { return _selectedManagerChanged; }
        }

        public IEnumerable<ITopLevelManager> Managers
        {
            get { return _managers; }
        }

        /// <summary>
        /// A manager already present is not added twice (an open client's view is added again
        /// each time more of its forms are opened).
        /// </summary>
        public void AddManager(ITopLevelManager manager)
        {
            if (!_managers.Contains(manager))
                _managers.Add(manager);
        }

        public bool RemoveManager(ITopLevelManager manager)
        {
            return _managers.Remove(manager);
        }

        public void SelectDefaultManager()
        {
            SelectedManager = _managers.FirstOrDefault();
        }
    }
}
