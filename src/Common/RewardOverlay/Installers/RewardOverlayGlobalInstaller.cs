/*
 * Binds RewardController as a singleton, together with the Settings instance edited on this asset.
 */
using Common.RewardOverlay;
using UnityEngine;
using Zenject;
using CalvaVan.Utils;

namespace Common.RewardOverlay.Installers
{
    [CreateAssetMenu(fileName = "RewardOverlayGlobalInstaller", menuName = "Installers/RewardOverlayGlobalInstaller")]
    public class RewardOverlayGlobalInstaller : ScriptableObjectInstaller
    {
        [SerializeField]
        private RewardController.Settings _rewardSettings = null;

        public override void InstallBindings()
        {
            // NonLazy builds the controller when the container starts, so its constructor hooks
            // the app-start and logout signals even if nothing injects it.
            Container.BindAllAsSingle<RewardController>().NonLazy();
            Container.BindInstance(_rewardSettings);
        }
    }
}
