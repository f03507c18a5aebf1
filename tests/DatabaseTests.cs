/*
 * Round-trip tests for the database loaders. The first test edits the loaded item, inventory,
 * level and player data and saves each one. It then destroys the database object and checks that a
 * newly built one reads every edit back, while the shipped ItemDbs.xml under streaming assets
 * stays as it was. The second test checks that, with an empty save folder, the shipped data fills
 * the player fields of ThroughSceneVariables.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DatabaseTests : GameTest {
    [Fact]
    public void ChangesSavedThroughEachLoaderAreReadBackByAFreshDatabase() {
        GameObject goDatabase = SceneBuilder.Database();
        // Read before any save, so the last assertion can show that saving leaves the shipped file
        // unchanged.
        string sShipped = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ItemDbs.xml"));
        goDatabase.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList[0].UpLevel = 4;
        goDatabase.GetComponent<ItemDbLoader>().Save();
        goDatabase.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList[0].Count = 3;
        goDatabase.GetComponent<InventoryDbLoader>().Save();
        goDatabase.GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList[0].MissionList[1].MissionStatus = 1;
        goDatabase.GetComponent<LevelDbLoader>().Save();
        ThroughSceneVariables.g_nGold = 4321;
        SceneBuilder.Make("GameInterupt", null, typeof(GameInterruptController)).GetComponent<GameInterruptController>().SavePlayerDb();
        // Zeroed after the save, so a later 4321 can only come from loading PlayerDb and not from
        // the value left in memory.
        ThroughSceneVariables.g_nGold = 0;
        Object.Destroy(goDatabase);
        // Unity defers Destroy, so a step runs first and the old Database object is gone before
        // the fresh one is looked up by name.
        Host.Step();

        GameObject goFresh = SceneBuilder.Database();
        Assert.Equal(4, goFresh.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList[0].UpLevel);
        Assert.Equal(3, goFresh.GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList[0].Count);
        Assert.Equal(1, goFresh.GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList[0].MissionList[1].MissionStatus);
        Assert.Equal(4321, goFresh.GetComponent<PlayerDbLoader>().m_oPlayerDb.Gold);
        Assert.Equal(4321, ThroughSceneVariables.g_nGold);
        Assert.Equal(sShipped, File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ItemDbs.xml")));
    }

    [Fact]
    public void WithoutASaveTheShippedDataLoadsIntoThePlayerState() {
        GameObject goDatabase = SceneBuilder.Database();
        // The temporary save folder is still empty, so every value the loaders hold here must come
        // from the shipped data.
        Assert.Empty(Directory.GetFiles(m_sSaveFolder));
        Assert.Equal(goDatabase.GetComponent<PlayerDbLoader>().m_oPlayerDb.Gold, ThroughSceneVariables.g_nGold);
        Assert.Equal(1, ThroughSceneVariables.g_nIDLevel);
        Assert.True(ThroughSceneVariables.g_fPowerFull > 0 && ThroughSceneVariables.g_fPowerHold > 0);
    }
}
