using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.Infrastructure
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Registers T under its full type name, the name that navigation asks for.
        /// </summary>
        public static IUnityContainer RegisterTypeForNavigation<T>(this IUnityContainer container)
        {
            return container.RegisterType(typeof(object), typeof(T), typeof(T).FullName);
        }
    }
}
