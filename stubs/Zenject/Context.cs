// Stand-in for Zenject's project and scene contexts and kernel: installs installers into one container, injects scene objects, ticks ILateTickable, disposes IDisposable.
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

        public static ProjectContext Instance { get; private set; }

        /// <summary>
        /// Installs its own MonoInstallers, then the given ones, in order; injects the objects under the context,
        /// makes the NonLazy objects and collects what the kernel runs.
        /// </summary>
        public void Install(IEnumerable<IInstaller> installers)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            Container.Bind<ProjectContext>().FromInstance(this);
            Container.DefaultParent = transform;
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
            if (Instance == this)
            {
                Instance = null;
            }
            foreach (IDisposable disposable in _disposables.AsEnumerable().Reverse())
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// A scene's context: put first on a scene's root object, its Awake injects every object of the scene from the
    /// project context's container before their own Awake runs.
    /// </summary>
    public class SceneContext : MonoBehaviour
    {
        private void Awake()
        {
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                ProjectContext.Instance.Container.InjectGameObject(root);
            }
        }
    }
}
