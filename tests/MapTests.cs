/*
 * Tests of MapDataController as it stands after World.Start: encounter results and their effect on
 * position, difficulty and party, a reset, a duplicate controller, and loading an archive that
 * lacks positions. Each test works on the shared MapDataController.Instance and Player.Instance.
 */
using SyradexSword;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void ADefeatSendsThePlayerBackToTownAndLowersTheWaveBudgetAWinCountsTheStreak()
    {
        World.Start();
        MapDataController map = MapDataController.Instance;
        Difficulty difficulty = Player.Instance.Difficulty;
        map.PlayerCubePosition = new CubeIndex(1, 2, -3);
        difficulty.WaveBudget = 12;
        Player.Instance.Party.Heroes[0].HitPoints.Current = 0f;

        map.SetEncounterResult(EncounterResult.Succes);
        // Two wins in a row leave one stored state: GetMapState returns Succes once and None after
        // that, so reading it clears it.
        map.SetEncounterResult(EncounterResult.Succes);
        Assert.Equal(EncounterResult.Succes, map.GetMapState());
        Assert.Equal(EncounterResult.None, map.GetMapState());
        // A defeat moves the player to the last visited town, cuts WaveBudget from 12 to 7 and
        // brings the knocked-out hero back; a second defeat stops at MinWaveBudget.
        map.SetEncounterResult(EncounterResult.Fail);

        Assert.Equal(map.LastVisitedTown, map.PlayerCubePosition);
        Assert.Equal(7, difficulty.WaveBudget);
        Assert.True(Player.Instance.Party.Heroes[0].HitPoints.Current > 0f);
        map.SetEncounterResult(EncounterResult.Fail);
        Assert.Equal(difficulty.MinWaveBudget, difficulty.WaveBudget);
    }

    [Fact]
    public void AResetPutsThePlayerBackAtTheStartingTown()
    {
        World.Start();
        MapDataController map = MapDataController.Instance;
        map.SetPlayerPosition(Kingdom.KeelhaulCove, new CubeIndex(4, -4, 0), UnityEngine.Vector3.one);
        MapDataController.ActiveQuestTiles.Add(new CubeIndex(1, -1, 0));

        map.Reset();

        Assert.Equal(Kingdom.Rhyboflaven, map.LastVisitedKingdom);
        Assert.Equal(new CubeIndex(18, -1, -17), map.LastVisitedTown);
        Assert.Empty(MapDataController.ActiveQuestTiles);
    }

    [Fact]
    public void ASecondMapControllerGoingLeavesTheFirstInPlace()
    {
        World.Start();
        MapDataController map = MapDataController.Instance;
        GameObject second = new GameObject("MapData");
        second.AddComponent<MapDataController>();

        // Destroying the extra controller must not clear or replace the Instance held by the
        // first.
        Object.Destroy(second);
        EngineHost.Frame();

        Assert.Same(map, MapDataController.Instance);
    }

    [Fact]
    public void AMapArchiveWithoutItsPositionsLoadsThemAtTheOrigin()
    {
        World.Start();
        MapDataController map = MapDataController.Instance;
        map.SetPlayerPosition(Kingdom.KeelhaulCove, new CubeIndex(4, -4, 0), Vector3.one);

        // An empty Archive gives the default CubeIndex for both positions and a zero world
        // position, replacing the KeelhaulCove position set above.
        map.Load(new Archive());

        Assert.Equal(new CubeIndex(), map.LastVisitedTown);
        Assert.Equal(new CubeIndex(), map.PlayerCubePosition);
        Assert.Equal(Vector3.zero, map.PlayerWorldPosition);
    }
}
