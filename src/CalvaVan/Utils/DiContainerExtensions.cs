using System;
using Zenject;

namespace CalvaVan.Utils
{
    /// <summary>
    /// Binding shortcuts for the installers.
    /// </summary>
    public static class DiContainerExtensions
    {
        /// <summary>
        /// Binds T under its own type and under every interface it implements, so IDisposable and
        /// ILateTickable reach the context too; all of them share the one instance.
        /// </summary>
        public static ConditionBinder BindAllAsSingle<T>(this DiContainer container)
        {
            foreach (Type contract in typeof(T).GetInterfaces())
            {
                container.Bind(contract).To(typeof(T)).AsSingle();
            }
            return container.Bind<T>().AsSingle();
        }
    }
}
