/*
 * Prism module whose only work is registering LibraryService in the Unity container as
 * ILibraryService.
 */
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.Services
{
    /// <summary>
    /// Registers the library service, one instance shared by the library and its items.
    /// </summary>
    public class ServicesModule : ModuleBase
    {
        public ServicesModule(IUnityContainer container, IRegionManager manager, IEventAggregator eventAggregator)
            : base(container, manager, eventAggregator)
        {
        }

        protected override void RegisterTypes()
        {
            // ContainerControlledLifetimeManager gives one instance per container, so every
            // resolver shares its pending image-write count. A transient registration would give
            // each resolver its own counter.
            Container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
        }

        protected override void InitializeModule()
        {
        }
    }
}
