// Stand-in for Zenject's project context and kernel: installs installers into one container, ticks ILateTickable, disposes IDisposable.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface ILateTickable
    {
        void LateTick();
    }

    public class ProjectContext : MonoBehaviour
    {
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IDisposable> _disposables = new List<IDisposable>();

        public DiContainer Container { get; } = new DiContainer();

        /// <summary>
        /// Installs its own MonoInstallers, then the given ones, in order; injects the objects under the context,
        /// makes the NonLazy objects and collects what the kernel runs.
        /// </summary>
        public void Install(IEnumerable<IInstaller> installers)
        {
            DontDestroyOnLoad(gameObject);
            Container.Bind<ProjectContext>().FromInstance(this);
            foreach (IInstaller installer in GetComponentsInChildren<MonoInstaller>(true).Concat(installers))
            {
                Container.Install(installer);
            }
            Container.InjectGameObject(gameObject);
            Container.ResolveDependencyRoots();
            _lateTickables = Container.ResolveAll<ILateTickable>();
            _disposables = Container.ResolveAll<IDisposable>();
        }

        private void LateUpdate()
        {
            foreach (ILateTickable tickable in _lateTickables)
            {
                tickable.LateTick();
            }
        }

        private void OnDestroy()
        {
            foreach (IDisposable disposable in _disposables.AsEnumerable().Reverse())
            {
                disposable.Dispose();
            }
        }
    }
}
