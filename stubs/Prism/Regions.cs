// Stand-in for Prism 4.1's regions (Microsoft.Practices.Prism.Regions): named regions hosted by
// ContentControls through the RegionName attached property, views registered with a region, and
// navigation by the name a view was registered under in the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A view or view model that takes part in navigation.
    /// </summary>
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedTo(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>
    /// The target of a navigation and its query parameters.
    /// </summary>
    public class NavigationContext
    {
        public NavigationContext(Uri uri)
        {
            Uri = uri;
            var query = uri.OriginalString.Split(new[] { '?' }, 2);
            Parameters = new UriQuery(query.Length > 1 ? query[1] : string.Empty);
        }

        public Uri Uri { get; private set; }
        public UriQuery Parameters { get; private set; }
    }

    /// <summary>
    /// The views of one region; the active one is shown by its host.
    /// </summary>
    public class Region
    {
        private readonly List<object> _views = new List<object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public IEnumerable<object> Views { get { return _views; } }
        public object ActiveView { get; private set; }
        internal Action<object> Show { get; set; }

        public void Add(object view)
        {
            _views.Add(view);
            if (ActiveView == null) Activate(view);
        }

        public void Activate(object view)
        {
            ActiveView = view;
            if (Show != null) Show(view);
        }
    }

    public interface IRegionCollection
    {
        bool ContainsRegionWithName(string regionName);
        Region this[string regionName] { get; }
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
        void RequestNavigate(string regionName, string source);
    }

    /// <summary>
    /// Keeps the regions, their registered views and navigation. Regions are created by their
    /// hosts; the manager most recently created receives the hosts that XAML declares.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        private static RegionManager _hostManager;

        private readonly IUnityContainer _container;
        private readonly RegionCollection _regions = new RegionCollection();
        private readonly Dictionary<string, List<Func<object>>> _registeredViews = new Dictionary<string, List<Func<object>>>();

        public RegionManager(IUnityContainer container)
        {
            _container = container;
            _hostManager = this;
        }

        public IRegionCollection Regions { get { return _regions; } }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = (ContentControl)d;
            _hostManager.AddRegion((string)e.NewValue, view => host.Content = view);
        }

        /// <summary>
        /// Creates the region with the given way of showing its active view, and adds the views
        /// already registered with it.
        /// </summary>
        private void AddRegion(string regionName, Action<object> show)
        {
            var region = new Region(regionName) { Show = show };
            _regions.Items[regionName] = region;
            List<Func<object>> views;
            if (_registeredViews.TryGetValue(regionName, out views))
                foreach (var view in views) region.Add(view());
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            Func<object> getContentDelegate = () => _container.Resolve(viewType);
            List<Func<object>> views;
            if (!_registeredViews.TryGetValue(regionName, out views))
                _registeredViews[regionName] = views = new List<Func<object>>();
            views.Add(getContentDelegate);

            if (_regions.ContainsRegionWithName(regionName))
                _regions[regionName].Add(getContentDelegate());
            return this;
        }

        /// <summary>
        /// Shows the view named by the source's path (the name it was registered under). A view of
        /// the region is reused when its type's full name is that name and it, or its DataContext, accepts
        /// the navigation; otherwise a new one is resolved. Nothing happens without the region.
        /// </summary>
        public void RequestNavigate(string regionName, string source)
        {
            if (!_regions.ContainsRegionWithName(regionName)) return;

            var region = _regions[regionName];
            var context = new NavigationContext(new Uri(source, UriKind.RelativeOrAbsolute));
            var target = source.Split('?')[0];

            var view = region.Views.FirstOrDefault(v =>
            {
                if (v.GetType().FullName != target) return false;
                var aware = NavigationAware(v);
                return aware == null || aware.IsNavigationTarget(context);
            });

            if (view == null)
            {
                view = _container.Resolve(typeof(object), target);
                region.Add(view);
            }

            var previous = region.ActiveView == null ? null : NavigationAware(region.ActiveView);
            if (previous != null) previous.OnNavigatedFrom(context);

            region.Activate(view);

            var next = NavigationAware(view);
            if (next != null) next.OnNavigatedTo(context);
        }

        private static INavigationAware NavigationAware(object view)
        {
            var aware = view as INavigationAware;
            if (aware != null) return aware;
            var dataContext = view.GetType().GetProperty("DataContext");
            return dataContext == null ? null : dataContext.GetValue(view, null) as INavigationAware;
        }

        private class RegionCollection : IRegionCollection
        {
            public readonly Dictionary<string, Region> Items = new Dictionary<string, Region>();

            public bool ContainsRegionWithName(string regionName)
            {
                return Items.ContainsKey(regionName);
            }

            public Region this[string regionName] { get { return Items[regionName]; } }
        }
    }
}
