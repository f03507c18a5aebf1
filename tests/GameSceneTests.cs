/*
 * Game-scene tests. The Play helper builds the scene on one of day 1's missions and can swap the
 * mission data, the equipped item and the spawn list before the first frame. Each test then runs
 * frames and checks the map, timer, mission text, music clips, spawning, win and loss handling,
 * saves, combo, result counting, skill board and the first-play tutorial. Win saving is checked by
 * reading LevelDbs.xml from the save folder, so only what was actually written counts. The
 * tutorial tests build the overlay and its controls by hand and follow the Time.timeScale pauses
 * it makes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest {
    // The game scene on day 1's mission n as the menu's mission list sets it, with the skill board;
    // p_set changes the loaded data before the first frame.
    static LoadMissionController Play(int n, MissionDb db = null, int item = 0, System.Action p_set = null) {
        // Reset first, so several Play calls in one test each start from an empty scene at time 0.
        Host.Reset();
        LoadMissionController m = SceneBuilder.GameScene();
        ChooseMission(n);
        // A null db keeps the mission data that ChooseMission picked.
        ThroughSceneVariables.g_dbMissionDb = db ?? ThroughSceneVariables.g_dbMissionDb;
        ThroughSceneVariables.g_nIDItemEquiped = item;
        // Set to 7, so the map test's check for 0 shows that the scene clears collected gold on
        // start.
        ThroughSceneVariables.g_nGoldCollect = 7;
        SkillBoardController oBoard = SceneBuilder.Make("SkillBoard", GameObject.Find("Canvas"), typeof(SkillBoardController)).GetComponent<SkillBoardController>();
        // Twelve sprites named Item0 to Item11, so a sprite's name shows which item index the
        // board picked.
        oBoard.g_arIconItemList = SceneBuilder.Sprites("Item", 12);
        oBoard.g_goButtonItem = GameObject.Find("ItemSupport");
        p_set?.Invoke();
        Host.Step();
        return m;
    }

    /// <summary>
    /// Returns a setter for the chosen mission's monster list, for use as p_set.
    /// </summary>
    static System.Action Spawns(params Monster[] ar) => () => ThroughSceneVariables.g_oMission.MonsterList = ar;
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static AudioSource Music(LoadMissionController m) => m.g_asAudioBackground;
    static string Info(LoadMissionController m) => m.g_goMissionName.GetComponent<Text>().text + " " + m.g_goMissionInfo.GetComponent<Text>().text;
    /// <summary>
    /// The x positions of the direct children whose names start with name, in child order.
    /// </summary>
    static float[] Xs(GameObject go, string name) => go.transform.Cast<Transform>().Where(t => t.name.StartsWith(name)).Select(t => t.position.x).ToArray();

    static bool Saved(int nMission) {
        // Reads the saved file, so true means the win was written to disk and not only held in
        // memory; mission n sits at index n - 1 of day 1.
        return DbFile.Load<LevelDbs>("LevelDbs.xml").LevelDbList[0].MissionList[nMission - 1].MissionStatus == 1;
    }

    [Fact]
    public void GameSceneLoadsAMapTheCharacterAndADefenseMission() {
        LoadMissionController m = Play(5, p_set: () => ThroughSceneVariables.g_nIDMC = 2);
        GameObject goCamera = GameObject.Find("Main Camera");
        // Single fails unless exactly one of BGMap1 to BGMap3 is active; background i is paired
        // with the Ground(i - 1) tiles below.
        int nBG = Enumerable.Range(1, 3).Single(i => goCamera.transform.Find("BGMap" + i).gameObject.activeSelf);
        GameObject goMap = GameObject.Find("Map");
        Assert.Equal(new[] { -20f, 0f, 20f }, Xs(goMap, "Ground" + (nBG - 1)));
        Assert.Equal(3, goMap.transform.childCount);
        Assert.Equal(0, ThroughSceneVariables.g_nGoldCollect);
        Assert.Equal("MC2(Clone)", Player.name);
        Assert.Equal(new Vector3(10, 0, 0), Player.transform.position);
        Assert.Equal("LV : 1", m.g_goDayLevel.GetComponent<Text>().text);
        Assert.Equal(new[] { 0f, 100f }, Xs(m.gameObject, "MapLimit"));
        Assert.Equal(new Vector3(5, 0.5f, 0), GameObject.FindGameObjectWithTag("Gate").transform.position);
        Assert.Equal("IconGoal3", m.g_goMissionIcon.GetComponent<Image>().sprite.name);
        Assert.Equal("Defence", Music(m).playedClips.Single().name);
        Assert.False(m.g_bMonsterTarget);
    }

    [Fact]
    public void DifficultyScalesAndTruncatesTimeAndLivesAndARoadMissionHasNoRightLimit() {
        // Mission level 3 with PassIncrease 10 is expected to turn TimeEnd 45 into 54 s and
        // WrongDefense 5 into 6 lives. The nonzero RoadCount makes it a road mission, so the map
        // gets only the left limit.
        MissionDb db = new MissionDb { IDMission = 1, LevelMission = 3, PassIncrease = 10, SizeMap = 50, TimeEnd = 45, RoadCount = 10, CollectCount = 3, WrongDefense = 5, MonsterTarget = 1 };
        LoadMissionController m = Play(1, db);
        // Compared to three decimals.
        Assert.Equal(54f - 0.02f, m.g_fTimeLeft, 3);
        Assert.Equal(6, m.g_nWrongCount);
        Assert.Equal(new[] { 0f }, Xs(m.gameObject, "MapLimit"));
        Assert.Equal("IconGoal3", m.g_goMissionIcon.GetComponent<Image>().sprite.name);
        Assert.Equal("Defence", Music(m).playedClips.Single().name);
        Assert.True(m.g_bMonsterTarget);
    }

    /// <summary>
    /// A spawn-list entry for Spawns. With left 1 the monster is expected behind the player; with
    /// random 1 on either side.
    /// </summary>
    static Monster Mon(int id, float delay, int random = 0, int left = 0) => new Monster { IDMonster = id, BornDelay = delay, SideRandom = random, SideLeft = left };
    static string[] Names(GameObject go) => go.transform.Cast<Transform>().Select(t => t.name).ToArray();

    [Fact]
    public void EachMissionMonsterSpawnsEveryBornDelayAheadOrBehindWhileThePlayerLives() {
        // Monster 1 spawns every 0.3 s ahead of the player, and monster 2 every 0.5 s behind.
        Play(1, p_set: Spawns(Mon(1, 0.3f), Mon(2, 0.5f, left: 1)));
        GameObject goEnemy = GameObject.Find("Enemy");
        Host.Run(0.28f);
        Assert.Equal(19.556f, Assert.Single(Xs(goEnemy, "Monster1(")), 3);
        Host.Run(0.2f);
        Assert.Equal(-19.556f, Assert.Single(Xs(goEnemy, "Monster2(")), 3);
        Host.Run(0.1f);
        // Three monsters in all by 0.58 s.
        Assert.Equal(3, goEnemy.transform.childCount);
        Player.GetComponent<MCController>().TakeDamage(1e6f);
        // Half a second passes after the player's death, longer than either delay, without a new
        // spawn: spawning stops with the player.
        Host.Run(0.5f);
        Assert.Equal(3, goEnemy.transform.childCount);
    }

    [Fact]
    public void SpawningStopsAtTwentyEnemiesAndResumesAtOneButIDs13To15AlwaysSpawn() {
        Play(3, p_set: Spawns(Mon(1, 0.5f, random: 1), Mon(4, 0.5f), Mon(13, 0.5f)));
        GameObject goEnemy = GameObject.Find("Enemy");
        // The shipped data has no monster 13: its prefab plays monster 1.
        goEnemy.GetComponent<LoadEnemyController>().g_arEnemyList[4].g_goEnemyPrefab.GetComponent<EnemyController>().g_nID = 1;
        // Twenty filler children reach the enemy cap before any spawn.
        for (int i = 0; i < 20; i++) SceneBuilder.Make("E", goEnemy);
        Host.Run(0.48f);
        // At the cap only the monster-13 entry spawns; monsters 1 and 4 do not.
        Assert.Equal(1, Names(goEnemy).Count(s => s.StartsWith("Monster")));
        Assert.Contains("Monster13(Clone)", Names(goEnemy));
        // Destroys every child but the first two fillers, the spawned monster 13 included; with
        // two enemies left only a new monster 13 appears.
        foreach (Transform t in goEnemy.transform.Cast<Transform>().Skip(2)) Object.Destroy(t.gameObject);
        Host.Run(0.5f);
        Assert.Equal(new[] { "E", "E", "Monster13(Clone)" }, Names(goEnemy));
        // With both fillers gone the one remaining enemy lets normal spawning resume, so monster 1
        // appears next to monster 13.
        Object.Destroy(goEnemy.transform.GetChild(0).gameObject);
        Object.Destroy(goEnemy.transform.GetChild(1).gameObject);
        Host.Run(0.5f);
        Assert.Equal(new[] { "Monster13(Clone)", "Monster1(Clone)", "Monster13(Clone)" }, Names(goEnemy));
        // With random 1, monster 1 may appear on either side, so only its distance is checked.
        Assert.Equal(19.556f, Mathf.Abs(Xs(goEnemy, "Monster1(")[0]), 3);
    }

    static string Timer(LoadMissionController m) => m.g_goTimeleft.GetComponent<Text>().text;
    /// <summary>
    /// GameObject.Find only returns active objects, and a Unity object converts to true when it is
    /// not null.
    /// </summary>
    static bool Shown(string s) => GameObject.Find(s);
    /// <summary>
    /// The null-conditional skips null entries in the played list instead of throwing.
    /// </summary>
    static int Played(LoadMissionController m, string s) => Music(m).playedClips.Count(c => c?.name == s);

    [Fact]
    public void RoadMissionIsWonAndSavedWhenThePlayerHasDrivenTheDistance() {
        LoadMissionController m = Play(1);
        Assert.Equal("Road Count 0/20", Info(m));
        Assert.Equal("01:00", Timer(m));
        Assert.Equal("RoadCount", Music(m).playedClips.Single().name);
        Assert.Equal(1f, GameObject.Find("Go").GetComponent<Spine.Unity.SkeletonAnimation>().timeScale);
        // At x 19.5 the info reads 19 of 20, so the distance is truncated; only x 20 completes the
        // road.
        Player.transform.position = new Vector3(19.5f, 0, 0);
        Host.Run(0.04f);
        Assert.Equal("Road Count 19/20", Info(m));
        Assert.False(Shown("CanvasResult"));
        Player.transform.position = new Vector3(20f, 0, 0);
        Host.Run(0.1f);
        Assert.True(ThroughSceneVariables.g_bMissionCompleted);
        Assert.True(Saved(1));
        Assert.Equal(1, Played(m, "Complete"));
        Assert.False(Music(m).loop);
        Assert.False(Shown("Enemy"));
        Assert.Equal("complete_idle", GameObject.Find("Effect").GetComponent<Spine.Unity.SkeletonAnimation>().state.current);
    }

    [Fact]
    public void TimerShowsTheSecondsRoundedUpOrInfiniteAndEachGoalItsCount() {
        LoadMissionController m = Play(3);
        // The timer rounds the remaining seconds up to 00:45, while the info text truncates them
        // to 44.
        Assert.Equal("00:45", Timer(m));
        Assert.Equal("Survive 44s left", Info(m));
        // 59.42 rounds up to 60 and shows as 01:00; 58.42 rounds up to 59 and shows as 00:59.
        m.g_fTimeLeft = 59.42f;
        Host.Step();
        Assert.Equal("01:00", Timer(m));
        m.g_fTimeLeft = 58.42f;
        Host.Step();
        Assert.Equal("00:59", Timer(m));
        // This data has no TimeEnd, so the timer reads Infinite; completion waits until both goals
        // are met, kills 2 of 2 and collection 5 of 5.
        m = Play(4, new MissionDb { IDMission = 4, LevelMission = 1, SizeMap = 100, CollectCount = 5, KillCount = 2 });
        m.g_nCollectCount = 2;
        Host.Step();
        Assert.Equal("Infinite", Timer(m));
        Assert.Equal("Collect Count 2/5", Info(m));
        m.g_nKillCount = 2;
        m.g_nCollectCount = 5;
        Host.Step();
        Assert.True(ThroughSceneVariables.g_bMissionCompleted);
    }

    [Fact]
    public void WhenTimeRunsOutASurviveMissionIsWonAndAnyOtherLost() {
        LoadMissionController m = Play(3);
        // 0.01 s left runs out within the next 0.1 s.
        m.g_fTimeLeft = 0.01f;
        Host.Run(0.1f);
        Assert.Equal("00:00", Timer(m));
        Assert.True(ThroughSceneVariables.g_bMissionCompleted);
        Assert.True(Saved(3));
        Assert.Equal(1, Played(m, "Complete"));
        // A survive mission won on time also leaves the player marked dead.
        Assert.True(Player.GetComponent<MCController>().m_bIsDead);
        m = Play(2);
        // Nine kills fall short of mission 2's 10-kill goal, so running out of time loses it.
        m.g_nKillCount = 9;
        m.g_fTimeLeft = 0.01f;
        Host.Run(0.1f);
        Assert.True(Shown("CanvasResult"));
        Assert.False(ThroughSceneVariables.g_bMissionCompleted || Saved(2));
        Assert.Equal(1, Played(m, "Fail"));
    }

    [Fact]
    public void MissionIsLostOnceWhenTheGateLivesAreGoneOrThePlayerDies() {
        LoadMissionController m = Play(5, p_set: Spawns(Mon(1, 0.1f)));
        // One gate life left, so a single monster reaching the gate loses the mission.
        m.g_nWrongCount = 1;
        Host.Run(0.1f);
        // Hands the monster's collider to the gate trigger directly instead of walking it there.
        GameObject.FindGameObjectWithTag("Gate").SendMessage("OnTriggerEnter2D", GameObject.Find("Monster1(Clone)").GetComponent<BoxCollider2D>());
        Host.Run(0.1f);
        Assert.Equal("Defense 0/5", Info(m));
        Assert.True(Shown("CanvasResult"));
        Assert.Equal(1, Played(m, "Fail"));
        m = Play(3);
        // Set first, so the test shows that the player's death clears an earlier completed flag
        // and blocks the save.
        ThroughSceneVariables.g_bMissionCompleted = true;
        Player.GetComponent<MCController>().TakeDamage(1e6f);
        Host.Run(0.1f);
        Assert.True(Shown("CanvasResult"));
        Assert.False(ThroughSceneVariables.g_bMissionCompleted || Saved(3));
        Assert.Equal(1, Played(m, "Fail"));
    }

    [Fact]
    public void EachKillWithinASecondOfTheLastRaisesTheComboShownFromX2() {
        // Monster 1 spawns every 0.25 s, so a fresh one is there to kill after each 0.9 s wait.
        LoadMissionController m = Play(2, p_set: Spawns(Mon(1, 0.25f)));
        Host.Run(0.28f);
        Text txtCombo = GameObject.Find("ComboValue").GetComponent<Text>();
        // The first kill shows no combo; a second kill within a second of it shows x2.
        foreach (string s in new[] { "", "x2" }) {
            GameObject.Find("Monster1(Clone)").GetComponent<EnemyController>().TakeDamage(1e6f);
            Host.Run(0.9f);
            Assert.Equal(s, txtCombo.text);
        }
        Assert.Equal("Kill Count 2/10", Info(m));
        // After 0.2 s more, over a second has passed since the last kill, so the combo is back to
        // 0 and the text is cleared.
        Host.Run(0.2f);
        Assert.Equal(0, m.g_nCombo);
        Assert.Equal("", txtCombo.text);
    }

    /// <summary>
    /// The Value texts of the result's five collection rows, in this order.
    /// </summary>
    static string[] Collection() => new[] { "Gold", "IAP", "Core1", "Core2", "Core3" }.Select(s => TextOf(GameObject.Find("Collection"), s, "Value")).ToArray();

    [Fact]
    public void EndOfTheGameOpensTheResultWhichCountsTheCollectionUpToTheTotals() {
        Play(3);
        ThroughSceneVariables.g_nGoldCollect = 100;
        ThroughSceneVariables.g_nCore2Collect = 5;
        Player.GetComponent<MCController>().TakeDamage(1e6f);
        // Counting starts from 0. At 0.04 s gold reads 14 while Core2 already shows its full 5; by
        // 0.44 s gold has reached 100.
        Host.Run(0.04f);
        Assert.Equal("fail_idle", GameObject.Find("Effect").GetComponent<Spine.Unity.SkeletonAnimation>().state.current);
        Assert.Equal(new[] { "14", "0", "0", "5", "0" }, Collection());
        Host.Run(0.4f);
        Assert.Equal(new[] { "100", "0", "0", "5", "0" }, Collection());
    }

    [Fact]
    public void ResultCountsOnlyAtFullScaleAndAFrameStopsAtALabelThatIsNotANumber() {
        LoadMissionController m = Play(3);
        ThroughSceneVariables.g_nGoldCollect = 100;
        ThroughSceneVariables.g_nCore1Collect = 20;
        GameObject goZone = Child(m.GetComponent<GameInterruptController>().g_goResultDialog, "Blur", "ResultBoard", "Collection");
        // At 0.99 scale the counters stay at 0; only full scale starts the count.
        goZone.transform.localScale = new Vector3(0.99f, 0.99f, 1);
        m.GetComponent<GameInterruptController>().EndGame(true);
        Host.Run(0.1f);
        Assert.Equal("0", Collection()[0]);
        goZone.transform.localScale = Vector3.one;
        // A non-numeric IAP label stops that frame's counting after gold, so Core1 stays at 0.
        // Once the label is a number again, gold goes on to 26 and Core1 starts at 2.
        Child(goZone, "IAP", "Value").GetComponent<Text>().text = "-";
        Host.Step();
        Assert.Equal(new[] { "14", "-", "0", "0", "0" }, Collection());
        Child(goZone, "IAP", "Value").GetComponent<Text>().text = "0";
        Host.Step();
        Assert.Equal(new[] { "26", "0", "2", "0", "0" }, Collection());
    }

    [Fact]
    public void SkillBoardShowsTheEquippedItemAndItsCountUntilItIsUsedUp() {
        // Item 4 is equipped with one in stock; the same sprite shows on the button, the frame and
        // the highlight.
        Play(3, item: 4);
        foreach (string s in new[] { "ItemSupport", "ItemFrame", "HighLightItemUsed" }) {
            Assert.Equal("Item4", GameObject.Find(s).GetComponent<Image>().sprite.name);
        }
        Text txtCount = GameObject.Find("ItemCount").GetComponent<Text>();
        Assert.Equal("1", txtCount.text);
        // Using the item drops the count to 0 and disables the button.
        Player.GetComponent<MCController>().UseItem();
        Host.Step();
        Assert.Equal("0", txtCount.text);
        Assert.False(GameObject.Find("ItemSupport").GetComponent<Button>().interactable);
    }

    [Fact]
    public void NothingEquippedHidesTheItemButtonAndAnItemOutOfStockLocksIt() {
        Play(3);
        GameObject goFrame = Child(GameObject.Find("Canvas"), "ItemFrame");
        Assert.False(goFrame.activeSelf || Child(goFrame, "ItemSupport").activeSelf);
        Assert.False(Child(goFrame, "ItemSupport").GetComponent<Button>().interactable);
        // Stock set to 0 before the first frame locks the button. Setting it back to 3 later
        // leaves the shown count at 0, so the board does not read the stock again afterwards.
        Play(3, item: 8, p_set: () => Db<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList[1].Count = 0);
        Text txtCount = GameObject.Find("ItemCount").GetComponent<Text>();
        Assert.Equal("0", txtCount.text);
        Assert.False(GameObject.Find("ItemSupport").GetComponent<Button>().interactable);
        Db<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList[1].Count = 3;
        Host.Step();
        Assert.Equal("0", txtCount.text);
    }

    // The in-game tutorial overlay and the controls it copies.
    static TutorialGamePlay Tutorial() {
        // The Image is the dimming overlay, which the tests check is enabled while a step shows.
        GameObject go = SceneBuilder.Make("Tutorial", null, typeof(Image), typeof(TutorialGamePlay));
        TutorialGamePlay t = go.GetComponent<TutorialGamePlay>();
        GameObject goGuide = SceneBuilder.Label("Guide", go).gameObject;
        // The guide's own button advances the tutorial; the PowerHub step is passed through it.
        SceneBuilder.Make("Button", goGuide, typeof(Button)).GetComponent<Button>().onClick.AddListener(t.NextTutorial);
        // Each step puts a copy of its control under Buttons; Copy reads the first child there.
        t.g_goButtons = SceneBuilder.Make("Buttons", go);
        t.g_goMovehub = SceneBuilder.Make("Movehub", null);
        SceneBuilder.Make("MoveLeft", t.g_goMovehub, typeof(Button));
        SceneBuilder.Make("MoveRight", t.g_goMovehub, typeof(Button));
        t.g_goPowerHub = SceneBuilder.Make("PowerHub", null);
        t.g_goButtonFire = SceneBuilder.Make("Attack", null, typeof(Button));
        t.g_goButtonSkillDamage = SceneBuilder.Make("SkillDamage", null, typeof(Button));
        t.g_goButtonSkillSpeed = SceneBuilder.Make("SkillSpeed", null, typeof(Button));
        t.g_goButtonSkillArmor = SceneBuilder.Make("SkillArmor", null, typeof(Button));
        return t;
    }

    /// <summary>
    /// The copied control, or a named child of it such as one of the movehub's arrows.
    /// </summary>
    static Button Copy(TutorialGamePlay t, string s = null) {
        GameObject go = t.g_goButtons.transform.GetChild(0).gameObject;
        return (s == null ? go : Child(go, s)).GetComponent<Button>();
    }

    [Fact]
    public void FirstPlayTutorialPausesOnEachControlUntilItIsPressed() {
        TutorialGamePlay t = Tutorial();
        // The overlay and guide appear between 1.9 and 2.1 s after the tutorial is created.
        Host.Run(1.9f);
        Assert.False(t.GetComponent<Image>().enabled || Child(t.gameObject, "Guide").activeSelf);
        Host.Run(0.2f);
        Assert.True(t.GetComponent<Image>().enabled && Child(t.gameObject, "Guide").activeSelf);
        Assert.Equal("Press and hold to move", TextOf(t.gameObject, "Guide"));
        // Time.timeScale 0 pauses the game until the copied control is pressed, and pressing it
        // restores 1.
        Assert.Equal(0, Time.timeScale);
        Copy(t, "MoveRight").onClick.Invoke();
        Assert.Equal(1, Time.timeScale);
        // Each later step shows about a second after the last. PowerHub is passed through the
        // guide button and every other step through its copied control.
        foreach (string s in new[] { "Attack", "PowerHub", "SkillDamage", "SkillSpeed", "SkillArmor" }) {
            Host.Run(1.1f);
            Assert.Equal(s + "(Clone)", t.g_goButtons.transform.GetChild(0).name);
            Assert.Equal(0, Time.timeScale);
            (s == "PowerHub" ? Child(t.gameObject, "Guide", "Button").GetComponent<Button>() : Copy(t)).onClick.Invoke();
        }
        Host.Step();
        // After the last step the tutorial destroys itself and stores IngameTutorial as 1.
        Assert.False(t);
        Assert.Equal(1, PlayerPrefs.GetInt("IngameTutorial"));
    }

    [Fact]
    public void ClicksBetweenTutorialStepsDoNothingAndLaterPlaysRemoveTheTutorial() {
        TutorialGamePlay t = Tutorial();
        Host.Run(2.1f);
        // Pressing the copy ends the step and hides the overlay.
        Copy(t, "MoveLeft").onClick.Invoke();
        Host.Step();
        Assert.False(t.GetComponent<Image>().enabled);
        // A stray NextTutorial call between steps must not skip ahead, so the next step shown is
        // still the fire guide.
        t.NextTutorial();
        Host.Run(1.1f);
        Assert.Equal("Press, hold and parole to fire", TextOf(t.gameObject, "Guide"));
        // With IngameTutorial already stored, a new tutorial removes itself on its first frame.
        PlayerPrefs.SetInt("IngameTutorial", 1);
        t = Tutorial();
        Host.Step();
        Assert.False(t);
    }
}
