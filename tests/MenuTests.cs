/*
 * Menu-scene tests on hand-built UI. MenuTest adds helpers that create named child controls and
 * read back their texts, icons, colours and active states as strings, and each test drives a menu
 * controller through SceneBuilder objects and Host frames. The tests cover the day's mission list
 * and the move to the next day, the ammo-effect dialog with its first-run tutorial, item upgrades
 * with gold and saves, volume settings and icons, the loading and intro timing, and small counters
 * and controls. Saved values are read back from the XML files with DbFile.Load.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;
using TSV = ThroughSceneVariables;

public abstract class MenuTest : GameTest {
    /// <summary>
    /// Each space-separated name in spec becomes a child with Text, Image and Button, and a leading
    /// '-' makes it inactive. For example "-Selected" gives an inactive child named Selected.
    /// </summary>
    protected static GameObject Kids(GameObject go, string spec) {
        foreach (string s in spec.Split(' ')) {
            Make(s.TrimStart('-'), go, typeof(Text), typeof(Image), typeof(Button)).SetActive(s[0] != '-');
        }
        return go;
    }

    protected static GameObject[] Entries(GameObject list) => list.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();

    /// <summary>
    /// The comma-joined names of the active children after the first skip; used to compare which
    /// flags are shown.
    /// </summary>
    protected static string On(GameObject go, int skip = 0) => string.Join(",", Entries(go).Skip(skip).Where(c => c.activeSelf).Select(c => c.name));

    protected static string Texts(GameObject go, string names) => string.Join("|", names.Split(' ').Select(n => TextOf(go, n)));

    /// <summary>
    /// Returns null when the Image has no sprite.
    /// </summary>
    protected static string Icon(GameObject go, string child = "Icon") => Child(go, child).GetComponent<Image>().sprite?.name;

    /// <summary>
    /// Maps exact red, yellow or white to a word, and any other colour to "?".
    /// </summary>
    protected static string Col(Text t) => t.color.Equals(Color.red) ? "red" : t.color.Equals(Color.yellow) ? "yellow" : t.color.Equals(Color.white) ? "white" : "?";

    protected static bool Usable(string name) => GameObject.Find(name).GetComponent<Button>().interactable;
}

public class MenuTests : MenuTest {
    [Fact]
    public void MissionListShowsTheDayAndPreselectsTheFirstOpenMission() {
        GameObject db = Database();
        // Mission 1 is marked done before the list is built.
        db.GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList[0].MissionList[0].MissionStatus = 1;
        MissionDb[] missions = db.GetComponent<MissionDbLoader>().m_oMissionDbList.MissionDbList;
        missions[1].LevelMission = 3;
        missions[3].LevelMission = 2;
        MissionListLoader list = MissionList();
        GameObject start = GameObject.Find("ButtonStart");
        // Disabled first, so the assertion shows that building the list enables the start button
        // again.
        start.GetComponent<Button>().interactable = false;
        Host.Step();

        // Open missions come first in mission order and the completed one comes last,
        // unselectable. Every entry but the selected one is scaled to 0.95; the first open mission
        // is selected at full scale.
        Assert.Equal(new[] {
            "Kill Zone|Kill 12 monsters IconMission1 True Selected 1",
            "Survive|Survive after 45 seconds IconMission4 True  0.95",
            "Treasure Item|Collect 5 module IconMission0 True  0.95",
            "Defence|Defence the gate IconMission3 True  0.95",
            "Go to the finish|Go 20 km IconMission2 False Completed 0.95" },
            Entries(list.g_goScrollView).Select(e => $"{Texts(e, "Name Description")} {Icon(e)} {e.GetComponent<Button>().interactable} {On(e, 3)} {e.transform.localScale.x}"));
        Assert.Equal("Day 1 True Start", $"{TextOf(list.gameObject, "Title")} {Usable("ButtonStart")} {TextOf(start, "Text")}");
        // Choosing that first open mission also sets it as the current mission and mission data.
        Assert.Same(missions[1], TSV.g_dbMissionDb);
        Assert.Equal(2, TSV.g_oMission.IDMission);
    }

    [Fact]
    public void CompletingEveryMissionOfTheDayMovesToTheNextDayAndRebuildsTheList() {
        LevelDb[] levels = Database().GetComponent<LevelDbLoader>().m_oLevelDbList.LevelDbList;
        // Every day-1 mission is complete, so the list is expected to move on to day 2.
        foreach (Mission m in levels[0].MissionList) m.MissionStatus = 1;
        MissionListLoader list = MissionList();
        Animator anim = list.GetComponent<Animator>();
        anim.SetBool("bIsShow", true);
        GameObject blur = Child(list.gameObject, "LevelUpBlur");
        Text title = list.g_goTitle.GetComponent<Text>();
        // The ad count before the sequence, so the test can show that exactly one interstitial
        // follows.
        int ads = InterstitialAd.showCount;

        // By 1.98 s the level is 2 both in memory and in PlayerDb.xml, and the level-up blur is
        // showing; one frame later the list starts hiding.
        Host.Run(1.98f);
        Assert.Equal((2, 2), (TSV.g_nIDLevel, DbFile.Load<PlayerDb>("PlayerDb.xml").IDLevel));
        Assert.True(blur.activeSelf && blur.GetComponent<Animator>().GetTrigger("tShow") && anim.GetBool("bIsShow"));
        Host.Step();
        Assert.False(anim.GetBool("bIsShow"));
        // About 0.4 s later the title switches to Day 2, five day-2 missions are open, and the
        // first of them is chosen.
        Host.Run(0.38f);
        Assert.Equal("Day 1", title.text);
        Host.Step();
        Assert.Equal("Day 2", title.text);
        Assert.Equal(5, Entries(list.g_goScrollView).Count(e => e.GetComponent<Button>().interactable));
        Assert.Same(levels[1].MissionList[0], TSV.g_oMission);
        // About 0.08 s after that the blur closes, the list shows again, and one ad is counted.
        Host.Run(0.08f);
        Assert.True(blur.activeSelf && !anim.GetBool("bIsShow") && ads == InterstitialAd.showCount);
        Host.Step();
        Assert.True(!blur.activeSelf && anim.GetBool("bIsShow") && ads + 1 == InterstitialAd.showCount);
    }

    /// <summary>
    /// Builds the ammo scene: database, tutorial blur with its inactive guide, the hidden dialog
    /// with its list and entry prefab, and the controller that opens the dialog. It returns the
    /// list's scroll view after one frame.
    /// </summary>
    GameObject AmmoScene() {
        Database();
        GameObject blur = Make("BlurTutorial", null, typeof(Image), typeof(TutorialSelectAmmoScene));
        blur.GetComponent<Image>().enabled = false;
        Make("Guide", blur).SetActive(false);
        GameObject dialog = Make("AmmoFXDialog", null);
        dialog.SetActive(false);
        AmmoListLoader list = dialog.AddComponent<AmmoListLoader>();
        list.g_goScrollView = Make("ScrollView", dialog);
        // Each entry gets Name and Description texts, plus inactive icon flags and a Selected
        // flag.
        list.g_goAmmoFX = Kids(Prefab("AmmoFX", typeof(AmmoFXPrefabController)), "Name Description -IconSlow -IconHarras -IconStun -IconPinball -Selected");
        GameObject scene = Make("AmmoFXScene", null, typeof(GameInterruptController));
        scene.GetComponent<GameInterruptController>().g_goAmmoFXDialog = dialog;
        scene.AddComponent<LoadAmmoFXController>();
        Host.Step();
        return list.g_goScrollView;
    }

    [Fact]
    public void AmmoDialogOpensAtTheStartAndSavesTheChosenEffect() {
        GameObject[] fx = Entries(AmmoScene());
        // On a fresh save, Normal (with the Pinball icon) starts selected, and the menu tutorial
        // opens and stores MenuTutorial as 1.
        Assert.Equal("Normal IconPinball,Selected|Slow IconSlow|Harass IconHarras|Stun IconStun", string.Join("|", fx.Select(e => TextOf(e, "Name") + " " + On(e, 2))));
        Assert.Equal("Hits slow the enemy down.", TextOf(fx[1], "Description"));
        Assert.Equal(1, TSV.g_dbAmmoFXDb.IDFX);
        Assert.True(GameObject.Find("Guide") && GameObject.Find("BlurTutorial").GetComponent<Image>().enabled && PlayerPrefs.GetInt("MenuTutorial") == 1);

        fx[3].GetComponent<AmmoFXPrefabController>().SelectAmmoFX();
        Assert.Equal("Stun", TSV.g_dbAmmoFXDb.NameFX);
        Assert.Equal(new[] { false, false, false, true }, fx.Select(e => Child(e, "Selected").activeSelf));
        // In the saved file Status 1 marks the chosen effect and 0 every other.
        Assert.Equal(new[] { 0, 0, 0, 1 }, DbFile.Load<AmmoFXDbs>("AmmoFXDbs.xml").AmmoFXDbList.Select(a => a.Status));

        // Rebuilt after clearing the scene, the dialog reloads Stun from the save folder, and the
        // guide does not come back.
        Host.Clear();
        fx = Entries(AmmoScene());
        Assert.Equal("Stun", TSV.g_dbAmmoFXDb.NameFX);
        Assert.True(Child(fx[3], "Selected").activeSelf);
        Assert.False(GameObject.Find("Guide"));
    }

    /// <summary>
    /// Builds the upgrade dialog under an inactive parent with its named texts and icon flags.
    /// Activating the parent is what loads it, as the reopen in a later test also shows.
    /// </summary>
    static UpgradeItemDialogController UpgradeDialog() {
        GameObject shown = Make("UpgradeDialog", null);
        shown.SetActive(false);
        GameObject dialog = Kids(Make("Dialog", shown, typeof(AudioSource)),
            "ItemUpNum AbilityItem AbilitySkill AbilitySkillUpNum DurationSkillUpNum ButtonAccept IconItem IconSkill");
        Kids(Child(dialog, "ButtonAccept"), "Price");
        Kids(Child(dialog, "IconItem"), "Damage Speed Armor");
        Kids(Child(dialog, "IconSkill"), "Damage Speed Armor");
        UpgradeItemDialogController oDialog = dialog.AddComponent<UpgradeItemDialogController>();
        // Skill ability labels in this index order.
        oDialog.m_arTextAbilitySkillList = new[] { "Damage +", "Armor +", "Speed +" };
        shown.SetActive(true);
        Host.Step();
        return oDialog;
    }

    /// <summary>
    /// Reads the dialog as one line: five texts, the price, its colour, whether Accept is usable,
    /// and the active IconItem flags.
    /// </summary>
    static string Shown(UpgradeItemDialogController d) {
        GameObject g = d.gameObject;
        Text price = Child(g, "ButtonAccept", "Price").GetComponent<Text>();
        return $"{Texts(g, "ItemUpNum AbilityItem AbilitySkill AbilitySkillUpNum DurationSkillUpNum")} {price.text} {Col(price)} "
            + $"{Child(g, "ButtonAccept").GetComponent<Button>().interactable} {On(Child(g, "IconItem"))}";
    }

    [Fact]
    public void UpgradingAnItemRaisesItAndItsSkillChargesTheGoldAndSaves() {
        Database();
        GameObject info = Kids(Make("ItemInfo", null), "LevelDamage ValueDamage LevelArmor ValueHP LevelSpeed ValueSpeed");
        info.AddComponent<ItemInfoController>();
        UpgradeItemPrefabController gun = Make("Gun", null).AddComponent<UpgradeItemPrefabController>();
        gun.m_nIDItem = 1;
        // Selecting item 1 before the dialog exists picks the item the dialog opens on.
        gun.SelectItemUpgrading();
        UpgradeItemDialogController dialog = UpgradeDialog();
        // At level 0 of 10 the next level is +1 for 100 gold, and the item view still shows level
        // 0.
        Assert.Equal("+1/10|Damage +1.0|Damage +|+3.0|+0.3 100 white True Damage", Shown(dialog));
        Assert.Equal("Lv. 0/10|+0.0", Texts(info, "LevelDamage ValueDamage"));

        // After the upgrade the next level is +2 for 110 gold; gold falls from 1000 to 900, and
        // the item and skill levels are saved as 1.
        dialog.UpgradeItem();
        Host.Step();
        Assert.Equal("+2/10|Damage +2.1|Damage +|+6.3|+0.6 110 white True Damage", Shown(dialog));
        Assert.Equal("Lv. 1/10|+1.0|Lv. 0/10|+0.0", Texts(info, "LevelDamage ValueDamage LevelArmor ValueHP"));
        Assert.Equal((900, 900), (TSV.g_nGold, DbFile.Load<PlayerDb>("PlayerDb.xml").Gold));
        Assert.Equal(1, DbFile.Load<ItemDbs>("ItemDbs.xml").ItemDbList[0].UpLevel);
        Assert.Equal(1, DbFile.Load<SkillDbs>("SkillDbs.xml").SkillDbList[0].UpLevel);
        // The upgrade plays exactly one sound.
        Assert.Single(dialog.GetComponent<AudioSource>().playedClips);
        dialog.CloseUpgradeDialog();
        Assert.False(dialog.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void UpgradeDialogRefusesShortGoldStopsAtTheMaximumAndReloadsWhenReopened() {
        GameObject db = Database();
        ItemDb[] items = db.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
        // Item 2 is at level 2 and item 3 at the maximum of 10, with only 120 gold.
        items[1].UpLevel = 2;
        items[2].UpLevel = 10;
        db.GetComponent<PlayerDbLoader>().m_oPlayerDb.Gold = 120;
        TSV.g_nIDItemUpgrading = 3;
        UpgradeItemDialogController dialog = UpgradeDialog();
        // At level 10 the price reads Max Upgrade and Accept is hidden.
        Assert.Equal("+10/10|Speed +159.4|Speed +|+0.0|+0.0 Max Upgrade white True Speed", Shown(dialog));
        Assert.False(Child(dialog.gameObject, "ButtonAccept").activeSelf);
        dialog.CloseUpgradeDialog();
        TSV.g_nIDItemUpgrading = 2;
        dialog.transform.parent.gameObject.SetActive(true);
        // Item 2's next level costs 121, one more than the 120 gold, so the price turns red and
        // Accept stays shown but disabled.
        Assert.EndsWith(" 121 red False Armor", Shown(dialog));
        Assert.True(Child(dialog.gameObject, "ButtonAccept").activeSelf);
    }

    [Fact]
    public void SettingsAndSoundFollowTheStoredVolumes() {
        Database();
        Make("GameInterupt", null, typeof(GameInterruptController));
        // Stored volumes are set before the settings exist, so the first frame must pull the
        // sliders and sources from 1.0 to 0.3 and 0.7.
        TSV.g_fSoundVolume = 0.3f;
        TSV.g_fSoundFXVolume = 0.7f;
        GameObject setting = Make("Setting", null, typeof(SettingSceneController));
        SettingSceneController oSetting = setting.GetComponent<SettingSceneController>();
        Slider sound = Make("Sound", setting, typeof(Slider)).GetComponent<Slider>(), fx = Make("SoundFX", setting, typeof(Slider)).GetComponent<Slider>();
        (sound.value, fx.value) = (1f, 1f);
        sound.onValueChanged.AddListener(oSetting.ChangeSoundVolume);
        fx.onValueChanged.AddListener(oSetting.ChangeSoundFXVolume);
        AudioSource music = Make("Music", null, typeof(AudioSource), typeof(SoundVolumeController)).GetComponent<AudioSource>();
        AudioSource effects = Make("Effects", null, typeof(AudioSource), typeof(SoundFXVolumeController)).GetComponent<AudioSource>();
        Host.Step();
        PlayerDb Saved() => DbFile.Load<PlayerDb>("PlayerDb.xml");
        Assert.Equal((0.3f, 0.7f, 0.3f, 0.7f, 0.7f), (sound.value, fx.value, music.volume, effects.volume, Saved().SoundFXVolume));
        (sound.value, fx.value) = (0.6f, 0f);
        Host.Step();
        Assert.Equal((0.6f, 0f, 0.6f, 0f), (music.volume, effects.volume, Saved().SoundVolume, Saved().SoundFXVolume));

        SoundIconController icon = Make("Icon", null, typeof(Image), typeof(SoundIconController)).GetComponent<SoundIconController>();
        Sprite[] sprites = Sprites("Icon", 3);
        (icon.g_imgIconMute, icon.g_imgIconLow, icon.g_imgIconHigh) = (sprites[0], sprites[1], sprites[2]);
        // 0 mutes, up to 0.5 is low, and above 0.5 is high.
        Assert.Equal(new[] { "Icon0", "Icon1", "Icon1", "Icon2" },
            new[] { 0f, 0.01f, 0.5f, 0.51f }.Select(v => { icon.UpdateIcon(v); return icon.GetComponent<Image>().sprite.name; }));
    }

    [Fact]
    public void LoadingAndIntroScreensOpenTheirScenesOnTime() {
        Database();
        Text tip = Label("GameTip", null);
        Image bar = Make("LoadingProcessBar", null, typeof(Image)).GetComponent<Image>();
        Make("Loading", null, typeof(LoadingSceneController));
        // By 0.8 s a tip from GuideTipDbs.xml is shown and the bar is half full.
        Host.Run(0.8f);
        Assert.Contains(tip.text, DbFile.Load<GuideTipDbs>("GuideTipDbs.xml").GuideTipDbList.Select(g => g.Description));
        Assert.Equal(0.5f, bar.fillAmount, 3);
        // GameScene opens between 1.48 and 1.58 s, with the bar near 0.94.
        Host.Run(0.68f);
        Assert.NotEqual("GameScene", SceneManager.GetActiveScene().name);
        Host.Run(0.1f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(0.94f, bar.fillAmount, 0.02f);

        Host.Clear();
        Make("Intro", null, typeof(IntroSceneController));
        // The intro loads MenuScene between 6.5 and 6.6 s; until then the active scene is still
        // the GameScene loaded earlier.
        Host.Run(6.5f);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Host.Run(0.1f);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CountersStepTowardTheTotalsAndSmallControlsAct() {
        (TSV.g_nGold, TSV.g_nIAP) = (70, 5);
        // Gold counts up from 0 toward 70: 10 after one frame, 18 after the next, 70 within a
        // second. IAP is not flagged as gold and goes from 12 to 5 in one frame.
        Text gold = Label("Gold", null, "0");
        gold.gameObject.AddComponent<GoldAndIAPDisplay>().g_bGold = true;
        Text iap = Label("IAP", null, "12");
        iap.gameObject.AddComponent<GoldAndIAPDisplay>();
        Host.Step();
        Assert.Equal("10 5", gold.text + " " + iap.text);
        Host.Step();
        Assert.Equal("18", gold.text);
        Host.Run(1);
        Assert.Equal("70", gold.text);

        ButtonBouncingController button = Make("Button", null).AddComponent<ButtonBouncingController>();
        // ZoomDown scales x and y to 0.9 and ZoomUp sets the scale back to 1.
        button.ZoomDown();
        Assert.Equal(new Vector3(0.9f, 0.9f, 1), button.transform.localScale);
        button.ZoomUp();
        Assert.Equal(Vector3.one, button.transform.localScale);

        GameObject scroll = Kids(Make("Scroll", null, typeof(ScrollHandleArrowController)), "ArrowTop ArrowBottom");
        // Near 0 only the top arrow shows, near 1 only the bottom one, and both show in between.
        Assert.Equal(new[] { "ArrowTop", "ArrowTop,ArrowBottom", "ArrowBottom" },
            new[] { 0.05f, 0.5f, 0.95f }.Select(v => { scroll.GetComponent<ScrollHandleArrowController>().UpdateArrow(v); return On(scroll); }));

        LinkCompanyController link = Make("Link", null).AddComponent<LinkCompanyController>();
        (link.g_sAndroidLink, link.g_sIOSLink) = ("market://a", "ios://b");
        // The iPhone platform opens the iOS link and Android opens the market link.
        Assert.Equal(new[] { "ios://b", "market://a" }, new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.Android }.Select(p => {
            Application.platform = p;
            link.GoToLinkCompany();
            return Application.openedURL;
        }));
    }
}
