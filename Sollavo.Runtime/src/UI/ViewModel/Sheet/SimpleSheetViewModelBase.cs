/*
 * Abstract base for sheet view models that fixes each instance's identity, holds the view info and
 * navigation context passed to the constructor, and tracks index, visibility, editability and a
 * render lock, raising property-change notifications for each. Subclasses supply refresh, layout,
 * presentation, data source and viewport mapping. Becoming visible calls Refresh when
 * RefreshWhenVisible is set, which the constructor turns on. Releasing the render lock also calls
 * Refresh.
 */
using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Core.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public abstract class SimpleSheetViewModelBase : SheetViewModelElementBase, ISimpleSheetViewModel, IInternalViewModel, IIdentifiable<Guid>
    {
        private readonly INavigableByUniformId _viewContext;
        private readonly ISheetViewInfo _viewInfo;

        private readonly Guid _viewInstanceId;
        private int _index;
        private bool _isVisible;
        private bool _lockRender;

        public abstract IViewportMapping ViewportMapping { get; set; }

        public abstract ISheetViewDataSourceContext DataSourceContext { get; }

        /// <summary>
        /// Implemented by subclasses; IsVisible passes false explicitly, while LockRender relies on
        /// the default value.
        /// </summary>
        public abstract void Refresh(bool forceRefresh = false);

        public abstract ISheetPresentation Presentation { get; }

        public abstract ISheetLayout SheetLayout { get; }

        private bool _isEditable = true;
        /// <summary>
        /// Constructor.
        /// </summary>
        protected SimpleSheetViewModelBase(ISheetViewInfo viewInfo, INavigableByUniformId viewContext)
            : base(null)
        {
            // A fresh Guid per instance, so two view models built from the same view info still
            // have different Id values.
            _viewInstanceId = Guid.NewGuid();
            _viewContext = viewContext;
            _viewInfo = viewInfo;
            // On by default, so showing a sheet refreshes it unless a subclass turns this off.
            RefreshWhenVisible = true;
        }

        public int Index
        {
            get { return _index; }
        }

        public Guid Id
        {
            get { return ViewInstanceId; }
        }

        public virtual void InternalClose()
        {
        }

        /// <summary>
        /// Index has no setter, so this method is its only writer; it raises the notification even
        /// when the value is unchanged.
        /// </summary>
        public void SetIndex(int idx)
        {
            _index = idx;
            OnPropertyChanged("Index");
        }

        public virtual bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                OnPropertyChanged("IsEditable");
            }
        }

        public Guid ViewInstanceId
        {
            get { return _viewInstanceId; }
        }

        public INavigableByUniformId ViewContext
        {
            get { return _viewContext; }
        }

        /// <summary>
        /// Info about the view that this form should open..
        /// </summary>
        public ISheetViewInfo ViewInfo
        {
            get { return _viewInfo; }
        }

        /// <summary>
        /// When true, whenever a sheet is set visible it will trigger a refresh of its content.
        /// </summary>
        protected bool RefreshWhenVisible { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Returning early on an unchanged value avoids a redundant refresh and
                // notification.
                if (_isVisible == value)
                {
                    return;
                }
                _isVisible = value;

                // Refresh runs before the notification, so listeners see refreshed content; hiding
                // a sheet never refreshes it.
                if (_isVisible && RefreshWhenVisible)
                {
                    Refresh(false);
                }

                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// When set back to false, the content of the sheet is refreshed.
        /// </summary>
        public bool LockRender
        {
            get { return _lockRender; }
            set
            {
                if (_lockRender == value)
                {
                    return;
                }

                // Refresh runs while _lockRender is still true, before the flag is cleared, the
                // notification is raised and OnLockRenderChanged runs; taking the lock does not
                // refresh.
                if (value == false)
                {
                    Refresh();
                }

                _lockRender = value;

                OnPropertyChanged("LockRender");
                OnLockRenderChanged();
            }
        }

        /// <summary>
        /// Hook for subclasses, called after the LockRender notification on each real change of the
        /// value.
        /// </summary>
        protected virtual void OnLockRenderChanged()
        {
        }

        public IFormsetViewModel FormsetViewModel { get; set; }
    }
}
