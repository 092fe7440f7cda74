// Stand-in for Prism 4.1's modularity (Microsoft.Practices.Prism.Modularity): a catalogue of
// modules, created through the container and initialised once.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public enum InitializationMode
    {
        WhenAvailable,
        OnDemand
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public InitializationMode InitializationMode { get; set; }
    }

    /// <summary>
    /// The modules in the order they were added.
    /// </summary>
    public class ModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules { get { return _modules; } }

        public ModuleCatalog AddModule(ModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
            return this;
        }
    }

    public interface IModuleManager
    {
        void Run();
        void LoadModule(string moduleName);
    }

    /// <summary>
    /// Starts the WhenAvailable modules in catalogue order, and OnDemand ones by name.
    /// </summary>
    public class ModuleManager : IModuleManager
    {
        private readonly IUnityContainer _container;
        private readonly ModuleCatalog _catalog;
        private readonly HashSet<string> _initialized = new HashSet<string>();

        public ModuleManager(IUnityContainer container, ModuleCatalog catalog)
        {
            _container = container;
            _catalog = catalog;
        }

        public void Run()
        {
            // Modules start in the order they were added, and dependencies between modules are not
            // considered, unlike Prism.
            foreach (var module in _catalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
                LoadModule(module.ModuleName);
        }

        public void LoadModule(string moduleName)
        {
            var info = _catalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            // An unknown name throws InvalidOperationException here, where Prism throws its
            // ModuleNotFoundException.
            if (info == null) throw new InvalidOperationException("Module not in the catalogue: " + moduleName);
            if (!_initialized.Add(moduleName)) return;

            var module = (IModule)_container.Resolve(Type.GetType(info.ModuleType, true));
            module.Initialize();
        }
    }
}
