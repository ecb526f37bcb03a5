/*
 * Holds a list of renderables and draws them in order, timing the pass and logging the item count
 * and elapsed milliseconds. Queries for regions and bindable controls search the top-level
 * renderables together with the direct children of any renderable groups among them. Until
 * GetRegionsInside is replaced, calling it throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.Controls.Primitives
{
    public class RenderContext : RenderableObject
    {
        private readonly ILog _log = LogFactory.Create<RenderContext>();
        private readonly List<IRenderable> _renderables = new List<IRenderable>();

        protected internal Func<Rect, IEnumerable<IRegion>> GetRegionsInside;

        public RenderContext()
        {
            GetRegionsInside = r =>
            {
                throw new InvalidOperationException();
            };
        }
        public override void Render(DrawingContext dc)
        {
            // Any visibility other than Visible, such as Hidden or Collapsed, skips drawing
            // entirely.
            if (Visibility != Visibility.Visible)
                return;

            // items is kept only for the log count. The draw calls GetItemsForRendering again, so
            // an override runs twice per render.
            var items = GetItemsForRendering();
            Measure.Time(() =>
            {
                GetItemsForRendering().ForEach(r => r.Render(dc));
            }, sw => _log.Info("Rendering {0} items took {1} ms", items.Count(), sw.ElapsedMilliseconds));
        }

        protected virtual IEnumerable<IRenderable> GetItemsForRendering()
        {
            return _renderables;
        }

        public virtual void Clear()
        {
            _renderables.Clear();
        }

        public void Add(IRenderable obj)
        {
            _renderables.Add(obj);
        }
        public void AddRange(IEnumerable<IRenderable> objects)
        {
            _renderables.AddRange(objects);
        }

        public virtual IEnumerable<IRegion> GetIndexableRegions()
        {
            return GetIndexableRegions(GetObjectsOfType<IRegion>());
        }
        public virtual IEnumerable<IRegion> GetIndexableRegions(IEnumerable<IRegion> source)
        {
            // Keeps only regions whose IndexForSelection is set.
            return source.Where(r => r.IndexForSelection);
        }

        public virtual IEnumerable<IBindableControl> GetBindableObjects()
        {
            return GetObjectsOfType<IBindableControl>();
        }

        protected IEnumerable<T> GetObjectsOfType<T>(Func<T, bool> filter = null)
        {
            return GetObjectsOfType(GetAllRenderables(), filter);
        }

        protected IEnumerable<T> GetObjectsOfType<T>(IEnumerable<IRenderable> source, Func<T, bool> filter = null)
        {
            return filter == null ? source.OfType<T>() : source.OfType<T>().Where(filter);
        }
        
        protected IEnumerable<IRenderable> GetAllRenderables()
        {
            // Union drops duplicates, so an object that is both top-level and a group child is
            // returned once. Groups are flattened one level only, so children of nested groups are
            // not included.
            return _renderables.Union(GetFlattenedGroupItems());
        }

        private IEnumerable<IRenderable> GetFlattenedGroupItems()
        {
            return _renderables.OfType<IRenderableGroup>().SelectMany(g => g.Children);
        }
    }
}
