/*
 * Checks the content layer from repository sync to image download. ContentManager syncs the
 * repositories from the answers World.Serve gives, and keeps local copies and sync stamps under
 * the content folder of persistentDataPath. ContentLookup names content by id and type over those
 * repositories. Images pass through downloaders with in-memory and disk caches. Tests edit or
 * delete local files between syncs to steer the comparison of stamps and the offline path, and
 * they run outside Serve to make every download fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Content;
using Common.Download;
using Common.Repositories;
using GalnoRex.Content;
using Temple;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;
using static World;

public class ContentTests
{
    /// <summary>
    /// The game's container on a fresh start over the data folder (the root installer, then the installers in
    /// Resources).
    /// </summary>
    private static DiContainer Install(string dataFolder = null)
    {
        DiContainer container = World.Start(dataFolder);
        // Clearing Debug.Lines after the start leaves only this test's log lines.
        Debug.Lines.Clear();
        // en-US is set so the names below compare in English.
        Localizer.SetLanguage("en-US", false);
        return container;
    }

    /// <summary>The repositories of every content type.</summary>
    private static readonly Type[] Repositories =
    {
        typeof(AchievementRepository), typeof(AcrEpisodeRepository), typeof(AdventureJobRepository), typeof(CharacterRepository),
        typeof(CommunityGameRepository), typeof(DailyRewardRepository), typeof(GamesRepository), typeof(MapLocationItemRepository),
        typeof(MapLocationRepository), typeof(PlayerJobRepository), typeof(RewardCollectionRepository),
        typeof(RewardCollectionSkinRepository), typeof(RewardCollectionUpgradeRepository), typeof(SwordRepository), typeof(TrophyRepository),
        typeof(TutorialDialogueRepository), typeof(TutorialVideoRepository), typeof(VideoRepository), typeof(VlogRepository),
    };

    /// <summary>Syncs the content from the server stand-in, for the repositories resolved so far.</summary>
    private static void SyncOnline(DiContainer container)
    {
        using (World.Serve())
        {
            Settle(container.Resolve<ContentManager>().SyncAllContent());
        }
    }

    private static uint[] Ids(CharacterRepository characters)
    {
        // Sorted, so comparisons do not depend on the order the repository keeps.
        return characters.GetAllCharacters().Select(c => c.Id).OrderBy(id => id).ToArray();
    }

    private static string LocalFile(string name)
    {
        return Path.Combine(Application.persistentDataPath, "content", name);
    }

    [Fact]
    public void EachRepositorySyncsItsTypeKeepingWhatIsPublishedForThePlayersCountry()
    {
        DiContainer container = Install();
        // Every repository is resolved before syncing so that each one takes part.
        List<IContentContainer> repositories = Repositories.Select(type => (IContentContainer)container.Resolve(type)).ToList();
        SyncOnline(container);

        Assert.All(repositories, repository => Assert.NotEmpty(repository.GetAllContent()));
        CharacterRepository characters = container.Resolve<CharacterRepository>();
        // Character 202 is stored but left out of the valid list, and 205 reports as unavailable.
        Assert.Equal(new uint[] { 201, 202, 206, 207 }, Ids(characters));
        Assert.Equal(new uint[] { 201, 206, 207 }, characters.GetAllValidCharacters().Select(c => c.Id).OrderBy(id => id));
        Assert.True(container.Resolve<IContentAvailability>().IsAvailable(1701));
        Assert.False(container.Resolve<IContentAvailability>().IsAvailable(205));
        Assert.Equal(new uint[] { 101, 102 }, container.Resolve<VideoRepository>().GetEpisodeById(1501).RelatedSwords);
        Assert.Equal(601u, container.Resolve<AcrEpisodeRepository>().GetEpisodeFromAcrCode("EP1-HD").Id);
        Assert.Equal(901u, container.Resolve<PlayerJobRepository>().TutorialJob.Id);
        Assert.Equal(401u, container.Resolve<CommunityGameRepository>().GetCurrentGameId());
    }

    [Fact]
    public void TheShopOffersFiveOpenSwordsAndTheAdsFourForTheDayAndSwordsWithoutAnImageAreDropped()
    {
        DiContainer container = Install();
        SwordRepository swords = container.Resolve<SwordRepository>();
        SyncOnline(container);

        List<Common.Content.Sword> shop = swords.GetShoppableSwords().ToList();
        // Five distinct ids, and a second call below must return the same list.
        Assert.Equal(5, shop.Select(sword => sword.Id).Distinct().Count());
        Assert.All(shop, sword => Assert.True(sword.Shop && sword.Common));
        Assert.Equal(shop, swords.GetShoppableSwords());
        // Four distinct ad swords for the day.
        Assert.Equal(4, swords.GetAdSwords().Where(sword => sword.IsAd).Select(sword => sword.Id).Distinct().Count());
        // The sword without an image was dropped at sync, so its slug finds nothing.
        Assert.Null(swords.GetSwordBySlug("nameless"));
        // The upper-case filter STORM still matches Stormcaller.
        Assert.Equal("Stormcaller", swords.GetFilteredSwords("STORM").Single().Name);
    }

    [Fact]
    public void TheLookupNamesSwordsCharactersAndStoriesAndFallsBackToTheTypeName()
    {
        DiContainer container = Install();
        ContentLookup lookup = container.Resolve<ContentLookup>();
        SyncOnline(container);

        Assert.Equal("Dawnblade", lookup.GetNameForContent(101, ContentType.sword));
        Assert.Equal("swords/dawnblade.png", lookup.GetImageUrlForContent(101, ContentType.sword));
        Assert.Equal("Galno", lookup.GetNameForContent(201, ContentType.character));
        Assert.Equal("The first duel", lookup.GetNameForContent(1501, ContentType.story));
        // A job has no name of its own, so the lookup falls back to the type name and gives no
        // image.
        Assert.Equal("job", lookup.GetNameForContent(901, ContentType.job));
        Assert.Null(lookup.GetImageUrlForContent(901, ContentType.job));
    }

    [Fact]
    public void AnEqualStampReadsTheLocalCopyWhileANewerOneOrAnEmptyFileDownloadsAgain()
    {
        DiContainer container = Install();
        CharacterRepository characters = container.Resolve<CharacterRepository>();
        ContentManager manager = container.Resolve<ContentManager>();
        const string local = "[{\"id\": 299, \"name\": \"Only here\"}]";
        using (World.Serve())
        {
            Settle(manager.SyncAllContent());
            // After a full sync the local character file is replaced. The stamp is unchanged, so
            // the next sync reads this file instead of downloading.
            File.WriteAllText(LocalFile("character"), local);
            Settle(manager.SyncAllContent());
            Assert.Equal(new uint[] { 299 }, Ids(characters));

            // An empty local file is downloaded again.
            File.WriteAllText(LocalFile("character"), string.Empty);
            Settle(manager.SyncAllContent());
            Assert.Equal(new uint[] { 201, 202, 206, 207 }, Ids(characters));

            File.WriteAllText(LocalFile("character"), local);
            // A local stamp of 1 makes the server's stamp newer, so the sync downloads even though
            // the local file is valid.
            File.WriteAllText(LocalFile("character_sync"), "{\"last_updated\": 1}");
            Settle(manager.SyncAllContent());
            Assert.Equal(new uint[] { 201, 202, 206, 207 }, Ids(characters));
        }
    }

    [Fact]
    public void ANewerStampWhoseContentFailsToDownloadIsNotKeptSoTheNextSyncDownloadsIt()
    {
        DiContainer container = Install();
        CharacterRepository characters = container.Resolve<CharacterRepository>();
        ContentManager manager = container.Resolve<ContentManager>();
        SyncOnline(container);
        File.WriteAllText(LocalFile("character"), "[{\"id\": 299, \"name\": \"Only here\"}]");
        // The local stamp of 1 makes the next sync see a newer stamp on the server.
        File.WriteAllText(LocalFile("character_sync"), "{\"last_updated\": 1}");

        // The content host answers the stamps, but each content file fails.
        Server.ContentHost host = new Server.ContentHost();
        // Only paths ending in _sync get their stamp; every content file answers 500.
        Server.Route content = new Server.Route("GET", "/cdn/content-api/*",
            request => request.Path.EndsWith("_sync") ? host.Content(request) : new Server.Answer(System.Net.HttpStatusCode.InternalServerError, null));
        using (new Server.Listener(World.Port, new[] { content }))
        {
            // This sync sees the newer stamp but fails to get the content. The stamp must not be
            // saved, or the next sync would compare equal and keep the local file.
            Settle(manager.SyncAllContent());
        }
        SyncOnline(container);

        Assert.Equal(new uint[] { 201, 202, 206, 207 }, Ids(characters));
    }

    [Fact]
    public void OfflineTheLocalCopiesAreReadAndAMissingOneIsLoggedWithoutStoppingTheRest()
    {
        // A shared data folder lets the second container read the files the first one wrote.
        string dataFolder = World.NewDataFolder();
        DiContainer online = Install(dataFolder);
        online.Resolve<CharacterRepository>();
        SyncOnline(online);
        // Deleting the trophy copy makes one local read fail.
        File.Delete(LocalFile("trophy"));

        DiContainer offline = Install(dataFolder);
        TrophyRepository trophies = offline.Resolve<TrophyRepository>();
        CharacterRepository characters = offline.Resolve<CharacterRepository>();
        // No Serve scope: every download fails and the local copies are read instead.
        Settle(offline.Resolve<ContentManager>().SyncAllContent());

        Assert.Empty(trophies.GetAllTrophies());
        Assert.Contains(Debug.Lines, line => line.StartsWith("Error: Error while downloading content trophy"));
        Assert.Equal(new uint[] { 201, 202, 206, 207 }, Ids(characters));
    }

    [Fact]
    public void AnImageAskedForTwiceAtOnceDownloadsOnceAndIsReadFromTheDiskCacheNextTime()
    {
        DiContainer container = Install();
        IAssetDownloader<Texture2D> downloader = container.Resolve<IAssetDownloader<Texture2D>>();
        RawImage image = new GameObject("Image").AddComponent<RawImage>();
        Texture2D downloaded;
        using (World.Serve())
        {
            // The spinner hides the image and shows a Spinner child until the texture arrives.
            container.Resolve<ImageDownloadSpinner>().DownloadTo("swords/dawnblade.png", image);
            Assert.False(image.enabled);
            Assert.NotNull(image.GetComponentInChildren<Spinner>());
            // A second request for the same path while the first is still running. The texture
            // must be the same instance the image receives.
            downloaded = Settle(downloader.Download("swords/dawnblade.png"));
            // One frame lets the spinner apply the texture.
            EngineHost.Frame();
        }

        Assert.Same(downloaded, image.texture);
        Assert.True(image.enabled);
        Assert.Null(image.GetComponentInChildren<Spinner>());
        Assert.Equal(64, downloaded.width);
        Uri uri = new Uri("http://127.0.0.1:5080/cdn/swords/dawnblade.png");
        // The disk write finishes later, so it is polled for.
        Assert.True(EngineHost.RunUntil(() => container.Resolve<DiskCache>().HasItem(uri), 10f));
        Texture2D fromDisk = Settle(downloader.Download("swords/dawnblade.png"));
        // Read from disk, the texture is a new instance, not the one held in memory.
        Assert.NotSame(downloaded, fromDisk);
        Assert.Equal(64, fromDisk.width);
    }

    [Fact]
    public void AnEmptyPathOrAFailedDownloadGivesTheFallbackAndCachesNothing()
    {
        DiContainer container = Install();
        IAssetDownloader<Texture2D> downloader = container.Resolve<IAssetDownloader<Texture2D>>();
        // An empty path settles to the fallback even with nothing serving.
        Texture2D fallback = Settle(downloader.Download(string.Empty));
        Assert.Equal("Fallback", fallback.name);
        using (World.Serve())
        {
            // A path the server does not have gives the same fallback instance.
            Assert.Same(fallback, Settle(downloader.Download("swords/missing.txt")));
            EngineHost.Frame();
        }

        // Neither failure leaves any file in the cache folder.
        Assert.Empty(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "cache")));
    }

    [Fact]
    public void ASpriteOrPreCacheDownloadThatFailsOfflineSettlesAndTheSpriteIsFetchedAgainOnline()
    {
        DiContainer container = Install();
        IFileDownloader files = container.Resolve<IFileDownloader>();
        // Built directly over the container's file downloader, with a fresh in-memory cache of
        // promises.
        SpriteDownloader sprites = new SpriteDownloader(new UriAssetCache<RSG.Promise<Sprite>>(), files);
        PreCacheDownloader preCache = new PreCacheDownloader(files, container.Resolve<DiskCache>(), container.Resolve<GalnoRex.BackendService>());
        Uri uri = new Uri("http://127.0.0.1:5080/cdn/swords/dawnblade.png");
        bool failed = false;
        // Outside Serve the download rejects, and Catch records it so the wait can end.
        sprites.Download(uri).Catch(e => failed = true);
        Assert.True(EngineHost.RunUntil(() => failed, 5f));
        // A failed pre-cache download settles to null instead of rejecting.
        Assert.Null(Settle(preCache.Download(uri)));

        using (World.Serve())
        {
            // The failed sprite was not kept, so online it downloads again.
            Assert.Equal(64, Settle(sprites.Download(uri)).texture.width);
        }
        // The cache's writer runs on a pool thread: a write of the failed download would be logged by now.
        EngineHost.RunUntil(() => false, 1f);
        World.NoExceptions();
    }

    [Fact]
    public void TheCachePurgesTheLeastRecentlyReadPastItsLimitAndCachesAgainOnceCleared()
    {
        DiskCache cache = Install().Resolve<DiskCache>();
        string folder = Path.Combine(Application.persistentDataPath, "cache");
        string old = Path.Combine(folder, "_old.png");
        string recent = Path.Combine(folder, "_recent.png");
        // Two files of 60 and 50 MB, 110 MB in all. Backdating the access time of the 60 MB file
        // makes it the least recently read, so the purge removes it and keeps the 50 MB one.
        foreach ((string file, int megabytes) in new[] { (old, 60), (recent, 50) })
        {
            using (FileStream stream = File.Create(file))
            {
                // SetLength sizes the file without writing data, and 1024L keeps the product in
                // long.
                stream.SetLength(megabytes * 1024L * 1024L);
            }
        }
        File.SetLastAccessTimeUtc(old, DateTime.UtcNow.AddDays(-2));

        cache.PurgeCache();
        Assert.False(File.Exists(old));
        Assert.True(File.Exists(recent));

        // Clearing empties the folder, and an item added afterwards is still written, though
        // asynchronously.
        cache.ClearDiskCache();
        Assert.False(File.Exists(recent));
        Uri uri = new Uri("http://127.0.0.1:5080/cdn/swords/frostfang.png");
        cache.AddItem(uri, new byte[] { 1, 2, 3 });
        Assert.True(EngineHost.RunUntil(() => cache.HasItem(uri), 10f));
    }
}
