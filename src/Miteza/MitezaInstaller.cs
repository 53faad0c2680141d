/*
 * Binds the ad controller, built from a prefab as one object named "[AdController]", and a single
 * AnalyticsController. NonLazy has both created when the container is built, so the analytics
 * signal handlers are attached from startup.
 */
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace Miteza
{
    [CreateAssetMenu(fileName = "MitezaInstaller", menuName = "Installers/MitezaInstaller")]
    public class MitezaInstaller : ScriptableObjectInstaller
    {
        [SerializeField]
        private AdController _adController;

        public override void InstallBindings()
        {
            Container.Bind<AdController>()
                .FromPrefab(_adController)
                .WithGameObjectName("[AdController]")
                .AsSingle()
                .NonLazy();

            Container.BindAllAsSingle<Analytics.AnalyticsController>().NonLazy();
        }
    }
}
