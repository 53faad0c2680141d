/*
 * Registers the content filter, the content usage tracker and the content repositories as
 * singletons in the Zenject container. The class is an asset created from the Installers menu, and
 * InstallBindings runs when the container installs it. Repositories marked NonLazy are built
 * during installation rather than on first request.
 */
using Common.Content;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace Common.Repositories
{
    /// <summary>
    /// ScriptableObjectInstaller that installs repositories to the DI container
    /// </summary>
    [CreateAssetMenu(fileName = "RepositoryInstaller", menuName = "Installers/RepositoryInstaller")]
    public class RepositoryInstaller : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            // BasicFilter is bound both concretely and through IContentItemFilter; AsSingle of one
            // concrete type makes one instance for both.
            Container.Bind<BasicFilter>().AsSingle();
            Container.Bind<IContentItemFilter>().To<BasicFilter>().AsSingle();

            //Content availability bindings
            Container.Bind<ContentUsageTracker>().AsSingle();
            // Binding the interface to the same concrete type with AsSingle shares one tracker, so
            // the tracker given to every repository constructor is the one resolved as
            // IContentAvailability.
            Container.Bind<IContentAvailability>().To<ContentUsageTracker>().AsSingle();

            //Repository bindings
            Container.Bind<SwordRepository>().AsSingle().NonLazy();
            Container.BindAllAsSingle<MapLocationRepository>().NonLazy();
            Container.Bind<CharacterRepository>().AsSingle().NonLazy();
            Container.BindAllAsSingle<RewardCollectionRepository>().NonLazy();
            Container.BindAllAsSingle<RewardCollectionUpgradeRepository>().NonLazy();
            Container.BindAllAsSingle<RewardCollectionSkinRepository>().NonLazy();
            Container.BindAllAsSingle<DailyRewardRepository>().NonLazy();
            Container.Bind<PlayerJobRepository>().AsSingle().NonLazy();
            Container.Bind<AdventureJobRepository>().AsSingle().NonLazy();
            Container.Bind<CommunityGameRepository>().AsSingle().NonLazy();
            Container.Bind<VideoRepository>().AsSingle().NonLazy();
            Container.BindAllAsSingle<VlogRepository>().NonLazy();
            Container.BindAllAsSingle<AcrEpisodeRepository>().NonLazy();
            // These two have no NonLazy, so they are created only when something first injects
            // them.
            Container.Bind<TutorialDialogueRepository>().AsSingle();
            Container.Bind<TutorialVideoRepository>().AsSingle();
            Container.Bind<GamesRepository>().AsSingle().NonLazy();
            Container.BindAllAsSingle<MapLocationItemRepository>().NonLazy();
            Container.Bind<TrophyRepository>().AsSingle().NonLazy();
            Container.Bind<AchievementRepository>().AsSingle().NonLazy();
        }
    }
}
