// Stand-in for the Unity 2 container API (Microsoft.Practices.Unity) that Prism 4.1 code calls.
// Only the members the project calls; the work is handed on to the served Unity 5.11.10 package.
using System;

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// Marks a registration as one shared instance for the container's lifetime.
    /// </summary>
    public class ContainerControlledLifetimeManager
    {
    }

    /// <summary>
    /// The container as the project calls it.
    /// </summary>
    public interface IUnityContainer
    {
        IUnityContainer RegisterType<TFrom, TTo>(ContainerControlledLifetimeManager lifetimeManager = null) where TTo : TFrom;
        IUnityContainer RegisterType<T>(ContainerControlledLifetimeManager lifetimeManager = null);
        IUnityContainer RegisterType(Type from, Type to, string name, ContainerControlledLifetimeManager lifetimeManager = null);
        IUnityContainer RegisterInstance<T>(T instance);
        bool IsRegistered(Type type);
        T Resolve<T>();
        object Resolve(Type type, string name = null);
    }

    /// <summary>
    /// Hands every call on to a Unity 5 container, which also resolves this interface itself.
    /// </summary>
    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer _inner = new global::Unity.UnityContainer();

        public UnityContainer()
        {
            global::Unity.UnityContainerExtensions.RegisterInstance<IUnityContainer>(_inner, this);
        }

        public IUnityContainer RegisterType<TFrom, TTo>(ContainerControlledLifetimeManager lifetimeManager = null) where TTo : TFrom
        {
            return RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager);
        }

        public IUnityContainer RegisterType<T>(ContainerControlledLifetimeManager lifetimeManager = null)
        {
            return RegisterType(typeof(T), typeof(T), null, lifetimeManager);
        }

        public IUnityContainer RegisterType(Type from, Type to, string name, ContainerControlledLifetimeManager lifetimeManager = null)
        {
            var lifetime = lifetimeManager == null ? null : new global::Unity.Lifetime.ContainerControlledLifetimeManager();
            _inner.RegisterType(from, to, name, lifetime);
            return this;
        }

        public IUnityContainer RegisterInstance<T>(T instance)
        {
            global::Unity.UnityContainerExtensions.RegisterInstance(_inner, instance);
            return this;
        }

        public bool IsRegistered(Type type)
        {
            return _inner.IsRegistered(type, null);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type, string name = null)
        {
            return _inner.Resolve(type, name);
        }
    }
}
