/*
 * Play-mode tests for the player vehicle. PlayTest builds the game scene, lets a test edit
 * database rows before the first Step, then finds the vehicle and names its sound clips so the
 * sounds it plays can be checked as a comma-joined list. VehicleTests drive the vehicle with
 * simulated keys and timed Run calls, or call its damage, effect, skill and item methods directly.
 * They then check velocities, HP, UI fills and notifications against worked numbers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Host;
using static ThroughSceneVariables;

/// <summary>The game scene as the menu leaves it, and ways into it.</summary>
public abstract class PlayTest : GameTest {
    protected static MonsterDb Mon(int id) => Db<MonsterDbLoader>().m_oMonsterDbList.MonsterDbList.First(m => m.IDMonster == id);
    protected static GameObject Go(string name) => GameObject.Find(name);
    protected static int Count(string name) => SceneObjects().Count(go => go.name == name);
    protected static float Fill(string name) => Go(name).GetComponent<Image>().fillAmount;
    /// <summary>
    /// Rounding to two decimals lets computed floats be compared exactly inside tuple asserts.
    /// </summary>
    protected static float R(float f) => (float)System.Math.Round(f, 2);
    /// <summary>
    /// Accepts either a GameObject or any Component; any other Object fails the cast and throws.
    /// </summary>
    protected static GameObject G(Object o) => o as GameObject ?? ((Component)o).gameObject;
    protected static Vector2 V(Object o) => G(o).GetComponent<Rigidbody2D>().velocity;
    protected static bool Trig(Object o, string name) => G(o).GetComponent<Animator>().GetTrigger(name);
    protected static bool On(Component c, string name) => c.transform.Find(name).gameObject.activeSelf;
    protected static bool Able(string name) => Go(name).GetComponent<Button>().interactable;
    protected static int Notes => Go("NotificationList").transform.childCount;
    protected static LoadMissionController Mission => Go("Mission").GetComponent<LoadMissionController>();

    /// <summary>Mission n of level 1 and character nMC chosen; enemies spawn only if bSpawn.</summary>
    protected static void Scene(int n = 3, int nMC = 1, bool bSpawn = false) {
        SceneBuilder.GameScene();
        ChooseMission(n);
        g_nIDMC = nMC;
        // With the loader disabled no enemies appear on their own, so only those made by Spawn are
        // in play.
        Go("Enemy").GetComponent<LoadEnemyController>().enabled = bSpawn;
    }

    protected static MCController Play(int n = 3, int nMC = 1) {
        Scene(n, nMC);
        Step();
        return Player();
    }

    /// <summary>The vehicle, its sounds given clips named after their fields.</summary>
    protected static MCController Player() {
        MCController mc = GameObject.FindGameObjectWithTag("Player").GetComponent<MCController>();
        Clips(mc.GetComponentInChildren<MCSoundController>());
        return mc;
    }

    /// <summary>
    /// Each public AudioClip field gets a clip named after the field with its first four characters
    /// dropped, which is what Played later reports.
    /// </summary>
    static void Clips(Component c) {
        foreach (var f in c.GetType().GetFields().Where(f => f.FieldType == typeof(AudioClip))) {
            f.SetValue(c, new AudioClip { name = f.Name[4..] });
        }
    }

    protected static string Played(Component c) => string.Join(",", c.GetComponentInChildren<AudioSource>().playedClips.Select(a => a.name));

    protected static EnemyController Spawn(int id, float x) {
        Transform tf = Go("Enemy").transform;
        // First throws if no enemy entry has the id; the copy is placed at height 0 and parented
        // under the Enemy object.
        GameObject go = Object.Instantiate(tf.GetComponent<LoadEnemyController>().g_arEnemyList.First(e => e.g_nIDEnemy == id).g_goEnemyPrefab, new Vector3(x, 0, 0), Quaternion.identity, tf);
        Clips(go.GetComponentInChildren<EnemySoundController>());
        return go.GetComponent<EnemyController>();
    }

    /// <summary>
    /// The handlers are invoked by message, so no physics contact or frame is needed for a hit to
    /// register.
    /// </summary>
    protected static void Hit(Object o, Object other) => G(o).SendMessage("OnCollisionEnter2D", new Collision2D(G(other)));
    protected static void Touch(Object o, Object other) => G(o).SendMessage("OnTriggerEnter2D", G(other).GetComponent<BoxCollider2D>());
}

public class VehicleTests : PlayTest {
    static float Icon(string s) => Child(Go(s), "Image").GetComponent<Image>().fillAmount;

    [Fact]
    public void KeysDriveAndTurnTheVehicleAndSpaceChargesAShotFiredAt60DegreesWithItsAmmoEffect() {
        Scene();
        AmmoFXDb[] ammo = Db<AmmoFXDbLoader>().m_oAmmoFXDbList.AmmoFXDbList;
        (ammo[0].Status, ammo[2].Status, g_fPowerHold) = (0, 1, 25);
        Step();
        MCController mc = Player();
        PressKey(KeyCode.D);
        Run(0.1f);
        Assert.Equal(10f, V(mc).x, 3);
        ReleaseKey(KeyCode.D);
        Step();
        PressKey(KeyCode.A);
        Run(0.04f);
        Assert.Equal((-1, -1f, -10f), (mc.g_nFaceDirection, mc.transform.localScale.x, V(mc).x));
        PressKey(KeyCode.Space);
        Run(0.5f);
        Assert.Equal((0.6f, 0f), (R(Fill("PowerBar")), Go("PowerLight").transform.localScale.x));
        Run(0.6f);
        Assert.Equal((1f, 1f), (Fill("PowerBar"), Go("PowerLight").transform.localScale.x));
        ReleaseKey(KeyCode.Space);
        Step();
        GameObject shot = Go("Bullet(Clone)");
        // This is the launch speed for a range of 20 at 60 degrees under gravity 9.81, from range
        // = v² × sin(120°) / g.
        float v = Mathf.Sqrt(20 * 9.81f / Mathf.Sin(120 * Mathf.Deg2Rad));
        // Facing left, the horizontal part is -v × cos 60° = -v/2, plus the vehicle's own -10; the
        // vertical part is v × sin 60°.
        Assert.Equal(("PlayerBullet", R(-v / 2 - 10), R(v * Mathf.Sqrt(3) / 2)), (shot.tag, R(V(shot).x), R(V(shot).y)));
        PressKey(KeyCode.Space);
        Step();
        ReleaseKey(KeyCode.Space);
        Step();
        Assert.Equal((2, "AmmoHarras,Shoot"), (Count("Bullet(Clone)"), Played(mc)));
    }

    [Fact]
    public void StatsAddTheRowToTheLastGearOfEachTypeCompoundedByItsUpLevel() {
        Scene(nMC: 2);
        ItemDb[] items = Db<ItemDbLoader>().m_oItemDbList.ItemDbList;
        items[0].UpLevel = 2;
        (items[3].TypeItem, items[3].Speed, items[3].UpLevel, items[3].UpIncrease) = (3, 50, 1, 100);
        Step();
        MCController mc = Player();
        PressKey(KeyCode.D);
        Run(0.04f);
        mc.TakeDamage(20);
        // Expected damage is 25 + 10 + 12.1 = 47.1, HP is 113 of 120 after a 20-point hit, and
        // speed is (320 + 50 + 100) × 0.02 = 9.4.
        Assert.Equal((R(25 + 10 + 12.1f), 120, 113f, R((320 + 50 + 100) * 0.02f)), (R(mc.g_fDamage), mc.g_nMaxHP, mc.g_fCurrentHP, R(V(mc).x)));
    }

    [Fact]
    public void ArmorThenAShieldSoakHitsUntilDeathHidesTheGearAndRebornRevivesItTwoSecondsLater() {
        MCController mc = Play(nMC: 3);
        mc.TakeDamage(30);
        mc.TakeDamage(10);
        mc.g_fCurrentShield = 40;
        // With 40 shield, this 35-point hit leaves 20 shield and 135 HP.
        mc.TakeDamage(35);
        Assert.Equal((20f, 135f), (mc.g_fCurrentShield, mc.g_fCurrentHP));
        mc.g_fCurrentShield = 0;
        mc.TakeDamage(1000);
        Assert.Equal((true, "GetHit,GetHit,GetHit,Die"), (mc.m_bIsDead, Played(mc)));
        string[] gear = { "Gun", "Wheels", "Saw" };
        Assert.All(gear, s => Assert.False(On(mc, s)));
        mc.Reborn();
        // Still dead at 1.9 seconds and alive by 2.1, which brackets the two-second revival delay.
        Run(1.9f);
        Assert.True(mc.m_bIsDead);
        Run(0.2f);
        Assert.Equal((false, 150f), (mc.m_bIsDead, mc.g_fCurrentHP));
        Assert.All(gear, s => Assert.True(On(mc, s)));
    }

    [Fact]
    public void AMonsterEffectSlowsPushesAwayAndHarassesForItsDurationWithoutStackingUntilDeath() {
        MCController mc = Play();
        PressKey(KeyCode.D);
        Run(0.04f);
        MonsterFXDb fx = new MonsterFXDb { Slow = 30, Knock = 1, Harras = 5, Duration = 2 };
        mc.TakeMonsterFX(fx, true);
        // A push with true adds 200 to the 10 driving speed, giving 210.
        Assert.Equal(210f, V(mc).x, 3);
        Run(0.04f);
        mc.TakeMonsterFX(fx, false);
        Run(0.04f);
        Transform list = Go("NotificationList").transform;
        // The second call during the effect does not stack: speed is 10 × (1 − 0.3) = 7.
        Assert.Equal(7f, V(mc).x, 3);
        Assert.Equal("FXSlow,FXHarras", string.Join(",", list.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name)));
        Run(2f);
        Assert.Equal((10f, 0), (V(mc).x, list.childCount));
        // After the two-second duration, speed returns to 10, the notifications are gone, and
        // harassment has left 90 HP.
        Assert.Equal(90f, mc.g_fCurrentHP, 0);
        mc.TakeMonsterFX(new MonsterFXDb { Knock = 1, Harras = 1000, Duration = 1 }, false);
        // With false the push is −200, so 10 − 200 = −190; harassment of 1000 then kills within
        // 0.2 seconds.
        Assert.Equal(-190f, V(mc).x, 3);
        Run(0.2f);
        Assert.Equal((0f, true, "Die"), (mc.g_fCurrentHP, mc.m_bIsDead, Played(mc)));
    }

    [Fact]
    public void SkillKeysRainShotsSpeedUpAndArmorUpForTheirDurationWithNotificationsSoundsAndCooldownFills() {
        Scene();
        foreach (SkillDb k in Db<SkillDbLoader>().m_oSkillDbList.SkillDbList) {
            k.Duration = 1;
        }
        Step();
        MCController mc = Player();
        PressKey(KeyCode.D);
        // Skills fire on key release, so releasing I, O and P triggers all three at once.
        ReleaseKey(KeyCode.I);
        ReleaseKey(KeyCode.O);
        ReleaseKey(KeyCode.P);
        Run(0.1f);
        mc.TakeDamage(30);
        // Eight shots so far, attack disabled while raining, speed 14 instead of 10, and a
        // 30-point hit costs only 8 HP under the armor skill.
        Assert.Equal((8, false, 14f, 92f), (Count("Bullet(Clone)"), Able("Attack"), V(mc).x, mc.g_fCurrentHP));
        Assert.True(Count("SpeedBlur(Clone)") > 0 && On(mc, "Shield"));
        Assert.Equal((3, "SkillDamage,SkillSpeed,SkillArmor,Shoot,GetHit"), (Notes, Played(mc)));
        string[] skills = { "SkillDamage", "SkillSpeed", "SkillArmor" };
        Assert.All(skills, s => Assert.Equal((0f, false), (Icon(s), Able(s))));
        Run(0.5f);
        // The rain doubles to 16 shots by 0.6 seconds and adds none after the one-second duration
        // ends.
        Assert.Equal(16, Count("Bullet(Clone)"));
        Run(1f);
        Assert.Equal((16, true, 10f), (Count("Bullet(Clone)"), Able("Attack"), V(mc).x));
        Assert.False(On(mc, "Shield") || On(mc, "Blur"));
        // Cooldowns start at 0 and have only partly refilled 1.6 seconds after use.
        Assert.All(skills, s => Assert.InRange(Icon(s), 0.01f, 0.05f));
    }

    [Fact]
    public void UsingTheLastStatItemSavesItUnequippedAndBoostsHealDamageArmorAndSpeedForItsDuration() {
        Scene();
        g_nIDItemEquiped = 4;
        Step();
        MCController mc = Player();
        // Enemy 5 is placed at x = 15 so the later shot has a target for the boss HP bar.
        EnemyController boss = Spawn(5, 15);
        PressKey(KeyCode.D);
        mc.TakeDamage(52);
        mc.UseItem();
        Run(1f);
        InventoryDb saved = DbFile.Load<InventoryDbs>("InventoryDbs.xml").InventoryDbList[0];
        // The inventory file shows the item used up and unequipped, matching the count of 0 shown
        // in the UI.
        Assert.Equal((0, 0, "0"), (saved.Count, saved.Equipt, Go("ItemCount").GetComponent<Text>().text));
        Assert.Equal((false, true), (Able("ItemSupport"), Trig(Go("HighLightItemUsed"), "tShow")));
        Assert.Equal(0.1f, Fill("ItemSupport"), 2);
        // The boost raises speed to 11.
        Assert.Equal((11f, 65f), (R(V(mc).x), R(mc.g_fCurrentHP)));
        mc.TakeDamage(20);
        // While boosted, a 20-point hit removes only 3 HP.
        Assert.Equal(62f, mc.g_fCurrentHP, 0);
        mc.Attack(false);
        Hit(Go("Bullet(Clone)"), boss);
        Run(4.1f);
        // One shot takes 4.5% off the boss bar, and after 4.1 seconds the speed boost has ended.
        Assert.Equal((0.955f, 10f), (Fill("BossHPBar"), V(mc).x));
        float hp = mc.g_fCurrentHP;
        mc.TakeDamage(20);
        // Once the boost has expired, the same 20-point hit costs 8 HP.
        Assert.Equal(hp - 8, mc.g_fCurrentHP);
    }
}
