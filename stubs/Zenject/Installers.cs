// Stand-in for Zenject's installers (4.x): IInstaller, Installer, MonoInstaller and ScriptableObjectInstaller, with the container injected.
using UnityEngine;

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
    }

    public abstract class InstallerBase : IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class Installer : InstallerBase
    {
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public abstract void InstallBindings();
    }
}
