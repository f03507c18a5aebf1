/*
 * Tests of the ad controllers, run against the host's frame loop. A scene is built with the
 * SceneBuilder helpers, frames are advanced with Host.Step or Host.Run, and results are read from
 * the game's objects, from PlayerPrefs and from the static counters on the ad classes. Game
 * prepares the game scene. Dead kills the player and attaches an AdController whose two flags
 * decide what the ad grants. The counters are static, so tests that check one take a snapshot
 * first and assert only the change.
 */
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static SceneBuilder;

public class AdTests : GameTest {
    /// <summary>The day's mission preselected in the menu, then the game scene started.</summary>
    static GameObject Game() {
        Database();
        MissionList();
        // One frame lets the menu's mission list run before Host.Clear, so its preselection is in
        // place when the game scene is built.
        Host.Step();
        Host.Clear();
        GameScene();
        Host.Step();
        return GameObject.Find("Canvas");
    }

    /// <summary>Kills the player, then adds an AdController.</summary>
    static AdController Dead(string sAdHolder, bool bReborn) {
        // One hit of 1e6 kills the player in these scenes, as the reborn test confirms through
        // m_bIsDead. The step that follows lets the result canvas appear for the callers to look
        // up.
        GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>().TakeDamage(1e6f);
        Host.Step();
        AdController oAd = GameObject.Find(sAdHolder).AddComponent<AdController>();
        // Exactly one of the two flags is set, and both are set before any frame runs the new
        // controller.
        oAd.g_bAdForReborn = bReborn;
        oAd.g_bAdForDouble = !bReborn;
        return oAd;
    }

    [Fact]
    public void VideoButtonShowsUntilAnAdIsShownAndForTheDailyVideoOnlyWhileItIsOffered() {
        GameObject goButton = Child(Game(), "ButtonVideoAd");
        AdController oAd = GameObject.Find("Canvas").AddComponent<AdController>();
        Host.Step();
        // Neither the DailyVideo key nor a reward flag is set yet, so the button stays hidden.
        Assert.False(goButton.activeSelf);
        PlayerPrefs.SetInt("DailyVideo", 1);
        Host.Step();
        Assert.True(goButton.activeSelf);
        PlayerPrefs.SetInt("DailyVideo", 0);
        // DailyVideo is back at 0, so from here the button shows only because of the reborn flag.
        // Showing the ad then hides it within a tenth of a second.
        oAd.g_bAdForReborn = true;
        Host.Step();
        Assert.True(goButton.activeSelf);
        oAd.ShowAd();
        Host.Run(0.1f);
        Assert.False(goButton.activeSelf);
    }

    [Fact]
    public void RebornAdClosesTheResultDialogAndRevivesThePlayerTwoSecondsLaterForTheMissionToRunOn() {
        Game();
        AdController oAd = Dead("Canvas", true);
        MCController oMC = GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>();
        GameObject goResult = GameObject.Find("CanvasResult");
        Assert.True(goResult && oMC.m_bIsDead);
        // A snapshot is needed because showCount is static and keeps the counts from earlier
        // tests.
        int nShows = Advertisement.showCount;
        oAd.ShowAd();
        Host.Step();
        // Two frames are enough for the ad to close the result dialog.
        Host.Step();
        Assert.False(goResult.activeSelf);
        // This brackets the revival delay. After 1.9 s more the player is still dead, and after
        // another 0.2 s (2.1 s in all) the player is alive with full HP.
        Host.Run(1.9f);
        Assert.True(oMC.m_bIsDead);
        Host.Run(0.2f);
        Assert.False(oMC.m_bIsDead);
        Assert.Equal(oMC.g_nMaxHP, oMC.g_fCurrentHP);
        Assert.Equal(nShows + 1, Advertisement.showCount);
        LoadMissionController oMission = GameObject.Find("Mission").GetComponent<LoadMissionController>();
        float fLeft = oMission.g_fTimeLeft;
        // One more frame lowers g_fTimeLeft, which shows the mission timer runs again after the
        // revival.
        Host.Step();
        Assert.True(oMission.g_fTimeLeft < fLeft);
        // Moving the player 30 units along x finishes the mission: the result canvas comes back
        // and the effect plays complete_idle.
        oMC.transform.position += new Vector3(30, 0, 0);
        Host.Step();
        Assert.True(goResult.activeSelf);
        Assert.Equal("complete_idle", GameObject.Find("Effect").GetComponent<Spine.Unity.SkeletonAnimation>().state.current);
    }

    [Fact]
    public void DoubleAdOnTheResultBoardAddsTheCollectionOnceMoreAndMarksNonzeroValues() {
        Game();
        ThroughSceneVariables.g_nGoldCollect = 120;
        ThroughSceneVariables.g_nCore2Collect = 3;
        AdController oAd = Dead("CanvasResult", false);
        GameObject goBoard = GameObject.Find("ResultBoard");
        // The totals are read after the death, so the checks below count only what the ad adds:
        // 120 gold and 3 Core2 once more.
        int nGold = ThroughSceneVariables.g_nGold, nCore2 = ThroughSceneVariables.g_nCore2;
        // The board's video button is checked after one second.
        Host.Run(1f);
        Assert.True(Child(goBoard, "ButtonVideoAd").activeSelf);
        oAd.ShowAd();
        Host.Run(1f);
        Assert.Equal(nGold + 120, ThroughSceneVariables.g_nGold);
        Assert.Equal(nCore2 + 3, ThroughSceneVariables.g_nCore2);
        // Nonzero values get an "x2" mark, while the IAP value, with nothing collected, stays "0".
        Assert.Equal("120x2", TextOf(goBoard, "Collection", "Gold", "Value"));
        Assert.Equal("3x2", TextOf(goBoard, "Collection", "Core2", "Value"));
        Assert.Equal("0", TextOf(goBoard, "Collection", "IAP", "Value"));
    }

    [Fact]
    public void DailyVideoRewardShowsOnlyForAFinishedAd() {
        GameObject goCanvas = Game();
        AdController oAd = goCanvas.AddComponent<AdController>();
        GameObject goReward = Child(goCanvas, "BlurDailyVideoReward");
        int nShows = Advertisement.showCount;
        // Advertisement.result sets the outcome each show reports, so one controller is tried with
        // each outcome in turn. Only Finished opens the reward, yet every attempt is counted,
        // three in all.
        foreach (ShowResult eResult in new[] { ShowResult.Skipped, ShowResult.Failed, ShowResult.Finished }) {
            Advertisement.result = eResult;
            oAd.ShowAd();
            Host.Run(0.1f);
            Assert.Equal(eResult == ShowResult.Finished, goReward.activeSelf);
        }
        Assert.Equal(nShows + 3, Advertisement.showCount);
    }

    [Fact]
    public void DailyVideoRewardGoldIsSaved() {
        GameObject goCanvas = Game();
        int nGold = ThroughSceneVariables.g_nGold;
        PlayerPrefs.SetInt("DailyVideo", 1);
        goCanvas.AddComponent<AdController>().AddDailyVideoRewardGold();
        // A default of 9 tells a key set to 0 apart from a missing key, so the check proves the
        // reward clears the offer rather than deleting it.
        Assert.Equal(0, PlayerPrefs.GetInt("DailyVideo", 9));
        // The Database object is destroyed and reloaded with g_nGold zeroed in between. This
        // proves the 5000 gold comes from the saved data and not from the static variable.
        Object.Destroy(GameObject.Find("Database"));
        Host.Step();
        ThroughSceneVariables.g_nGold = 0;
        Database();
        Assert.Equal(nGold + 5000, ThroughSceneVariables.g_nGold);
    }

    [Fact]
    public void BannerLoadsHiddenAndInterstitialsAreShownAndReloaded() {
        BannerAdController oBanner = Make("BannerAd", null, typeof(BannerAdController)).GetComponent<BannerAdController>();
        // The banner is loaded on creation but stays hidden until ShowBannerAd is called.
        Assert.True(BannerView.last.loaded && !BannerView.last.visible);
        oBanner.ShowBannerAd();
        Assert.True(BannerView.last.visible);
        int nLoads = InterstitialAd.loadCount, nShows = InterstitialAd.showCount;
        oBanner.ShowInterstitialAd();
        // A loaded interstitial is shown and a new one loaded within the same call.
        Assert.Equal((nLoads + 1, nShows + 1), (InterstitialAd.loadCount, InterstitialAd.showCount));
        // One still loading (the stand-in's loads complete at once).
        typeof(BannerAdController).GetField("m_oInterstitialAd", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(oBanner, new InterstitialAd(""));
        // Fifty frames of calls while the replaced ad is still loading start no load. One more
        // load is counted only by the second call after them, and the call after that shows it.
        for (int i = 0; i < 50; i++) {
            Host.Step();
            oBanner.ShowInterstitialAd();
        }
        Assert.Equal(nLoads + 1, InterstitialAd.loadCount);
        Host.Step();
        oBanner.ShowInterstitialAd();
        Host.Step();
        oBanner.ShowInterstitialAd();
        Assert.Equal(nLoads + 2, InterstitialAd.loadCount);
        oBanner.ShowInterstitialAd();
        Assert.Equal(nShows + 2, InterstitialAd.showCount);
    }
}
