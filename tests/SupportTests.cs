/*
 * Plays scenes to check support items and in-game effects: bullets, pickups, the machine gun,
 * heli, trap and wall supporters, the HUD and camera, parallax backgrounds, blur copies, the saw
 * and a monster weapon. Scenes come from PlayTest helpers and are advanced with Step and Run.
 * Methods that normally run from animation events, such as Attack, Explose or EndDie, are invoked
 * through SendMessage. Checks read animator triggers, HP values, HUD fills, counts of cloned
 * objects and the saved inventory.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Host;
using static ThroughSceneVariables;

public class SupportTests : PlayTest {
    /// <summary>Support item nItem held, equipped and used, lasting fDuration.</summary>
    static GameObject Use(int nItem, string sName, float fDuration = 0) {
        Scene();
        // The chained assignment puts nItem both into inventory slot 1's IDItem and into the
        // equipped item ID.
        Db<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList[1].IDItem = g_nIDItemEquiped = nItem;
        Db<ItemDbLoader>().m_oItemDbList.ItemDbList.First(i => i.IDItem == nItem).Duration = fDuration;
        // The first step starts the scene before UseItem is called. The step afterwards lets the
        // spawned supporter appear before it is looked up by clone name.
        Step();
        Player().UseItem();
        Step();
        return Go(sName);
    }

    /// <summary>
    /// Clones the player's bullet prefab and retags it, so the same bullet can act as either side's
    /// shot with the given damage.
    /// </summary>
    static GameObject Shot(string sTag, float fDamage) {
        GameObject shot = Object.Instantiate(Player().g_goBullet);
        shot.tag = sTag;
        shot.GetComponent<BulletController>().SetupBullet(fDamage);
        return shot;
    }

    [Fact]
    public void BulletsHurtWhatTheirSideAimsAtAndAreGoneOnAnyContact() {
        MCController mc = Play();
        EnemyController boss = Spawn(5, 15);
        Step();
        mc.Attack(false);
        // A player bullet hurts the boss, but an enemy bullet, even at 500 damage, does not: the
        // bar stays at 0.96 and the boss plays crit.
        Hit(Go("Bullet(Clone)"), boss);
        Hit(Shot("EnemyBullet", 500), boss);
        Step();
        Assert.Equal((0.96f, "crit"), (Fill("BossHPBar"), Go("Crit").GetComponent<SkeletonAnimation>().state.current));
        GameObject shot = Shot("EnemyBullet", 42);
        shot.transform.position = new Vector3(-1, 0, 0);
        shot.GetComponent<BulletController>().SetupMonsterFX(new MonsterFXDb { Knock = 1, Duration = 1 });
        // An enemy shot with a knock effect hits the player, but a player shot does not. The
        // machine gun loses exactly 42 of its 100 HP.
        Hit(shot, mc);
        Hit(Shot("PlayerBullet", 500), mc);
        GameObject gun = Object.Instantiate(mc.g_arSupporters[0]);
        gun.GetComponent<SupporterMachineGunController>().SetupMachineGun(Mon(16), 99);
        Hit(Shot("EnemyBullet", 42), gun);
        Assert.Equal((70f, 200f, 58f), (mc.g_fCurrentHP, V(mc).x, gun.GetComponent<SupporterMachineGunController>().g_fCurrentHP));
        boss.TakeDamage(1000);
        Step();
        Hit(Shot("PlayerBullet", 500), boss);
        // After the boss dies, bullets hitting the dead boss or the ground are still removed,
        // which leaves no bullet clones.
        Hit(Shot("PlayerBullet", 500), GameObject.FindGameObjectWithTag("Ground"));
        Step();
        Assert.Equal(0, Count("Bullet(Clone)"));
    }

    [Fact]
    public void PickupsCountTowardTheGoalOrTheCurrenciesThenFloatUpAndFadeAndGoldFadesByItself() {
        MCController mc = Play();
        GameObject[] pool = Go("ItemPool").GetComponent<ItemPoolController>().g_goItemPool;
        int gold = g_nGold, iap = g_nIAP;
        GameObject[] items = pool.Select(p => Object.Instantiate(p)).ToArray();
        foreach (GameObject item in items) {
            // Each pool item is touched once by the player. The checks below expect the goal
            // count, gold, IAP, the three core counts and the five collect counters each to rise
            // by one.
            Hit(item, mc);
        }
        // These two copies are never touched. After 0.55 s the untouched gold copy is gone, while
        // the copy of pool[1] remains.
        GameObject lying = Object.Instantiate(pool[1]), coin = Object.Instantiate(pool[0]);
        Step();
        Assert.Equal((1, gold + 1, iap + 1), (Mission.g_nCollectCount, g_nGold, g_nIAP));
        Assert.Equal("1,1,1,1,1,1,1,1", string.Join(",", g_nCore1, g_nCore2, g_nCore3, g_nGoldCollect, g_nIAPCollect, g_nCore1Collect, g_nCore2Collect, g_nCore3Collect));
        // Collected items lose their BoxCollider2D and move upward.
        Assert.All(items, i => Assert.True(!i.GetComponent<BoxCollider2D>() && V(i).y >= 2));
        Run(0.25f);
        // At 0.25 s the untouched coin is still fully opaque. By 0.55 s it and every collected
        // item have been destroyed.
        Assert.Equal(1f, coin.GetComponent<SpriteRenderer>().color.a);
        Run(0.3f);
        Assert.False(items.Any(i => i) || coin);
        Assert.True(lying);
    }

    [Fact]
    public void AMachineGunFiresBothWaysWhileEnemiesLiveAndDiesAtZeroHPOrAfterItsDuration() {
        // With a duration of 1, the gun is checked for HP 100, the item count label 1, a disabled
        // support button and a saved count of 1.
        GameObject go = Use(8, "MachineGun(Clone)", 1);
        SupporterMachineGunController gun = go.GetComponent<SupporterMachineGunController>();
        Assert.Equal((100f, "1", false), (gun.g_fCurrentHP, Go("ItemCount").GetComponent<Text>().text, Able("ItemSupport")));
        Assert.Equal((1, false), (DbFile.Load<InventoryDbs>("InventoryDbs.xml").InventoryDbList[1].Count, Trig(gun, "tAttack")));
        Spawn(1, 8);
        Step();
        // The attack trigger is set only once a live enemy exists.
        Assert.True(Trig(gun, "tAttack"));
        go.SendMessage("Attack");
        Run(0.52f);
        go.SendMessage("Attack");
        // Two attacks 0.52 s apart produce bullets at x speeds of -10 and 10, one in each
        // direction.
        Assert.Equal(new[] { -10f, 10f }, SceneObjects().Where(b => b.CompareTag("PlayerBullet")).Select(b => V(b).x));
        Assert.False(Trig(gun, "tDie"));
        Run(0.5f);
        // Just over one second after use, the duration has run out and tDie is set.
        Assert.True(Trig(gun, "tDie"));
        go.GetComponent<Animator>().ResetTrigger("tDie");
        gun.TakeDamage(60);
        Assert.False(Trig(gun, "tDie"));
        gun.TakeDamage(60);
        // Two hits of 60 take 100 HP below zero, yet HP is expected to stop at 0 with tDie set.
        Assert.Equal((0f, true), (gun.g_fCurrentHP, Trig(gun, "tDie")));
        go.SendMessage("DestroyMachineGun");
        Step();
        Assert.False(go);
    }

    [Fact]
    public void AHeliFollowsThePlayerAtItsHeightFiresAtTheEnemyNearestHimInRangeAndExplodesAfterItsDuration() {
        Transform heli = Use(9, "Heli(Clone)", 2).transform;
        Run(0.5f);
        // Half a second after use, with no enemies, the heli has set no attack trigger.
        Assert.Equal((6f, R(-3 / 7f), false), (R(V(heli).magnitude), R(V(heli).y / V(heli).x), Trig(heli, "tAttack")));
        EnemyController far = Spawn(1, 12), near = Spawn(1, 6);
        Step();
        heli.SendMessage("Attack");
        Vector3 aim = near.transform.position - heli.Find("BulletPoint").position;
        Vector2 v = V(Go("Bullet(Clone)"));
        // The heli aims at the nearer enemy (at 6, not 12), and its bullet flies at speed 15 along
        // the line to that enemy.
        Assert.Equal((true, "PlayerBullet", 15f, R(aim.y / aim.x)), (Trig(heli, "tAttack"), Go("Bullet(Clone)").tag, R(v.magnitude), R(v.y / v.x)));
        near.transform.position = far.transform.position = new Vector3(25, 0, 0);
        heli.SendMessage("Attack");
        // With both enemies moved to x = 25, Attack fires no new bullet.
        Assert.Equal((1, false), (Count("Bullet(Clone)"), Trig(heli, "tDie")));
        Run(1.5f);
        // After the two-second duration, tDie is set and the heli's height rounds to 4.
        Assert.Equal((true, 4f), (Trig(heli, "tDie"), (float)System.Math.Round(heli.position.y, 1)));
        heli.SendMessage("DestroyHeli");
        Step();
        Assert.False(heli);
    }

    [Fact]
    public void ATrapDeals1000ToTheFirstLiveEnemyThenExplodes() {
        GameObject trap = Use(10, "Trap(Clone)");
        EnemyController boss = Spawn(5, 1);
        Step();
        Hit(trap, boss);
        Step();
        // A single trap contact takes the boss bar to 0 and sets tExplose.
        Assert.Equal((0f, true), (Fill("BossHPBar"), Trig(trap, "tExplose")));
        trap.SendMessage("EffectExplose");
        trap.SendMessage("Explose");
        Step();
        // The explosion events destroy the trap and leave exactly one Explosion clone.
        Assert.Equal((false, 1), ((bool)trap, Count("Explosion(Clone)")));
    }

    [Fact]
    public void AThrownWallLandsAsAWallThatTakesDamageForBothAndDiesAtZero() {
        GameObject crank = Use(11, "WallCrank(Clone)");
        // The crank is thrown with a velocity of 5, 5.
        Assert.Equal(new Vector2(5, 5), V(crank));
        Hit(crank, GameObject.FindGameObjectWithTag("Ground"));
        SupporterWallController wall = Child(crank, "Wall").GetComponent<SupporterWallController>();
        // On hitting the ground, the crank hides its Crank child, shows Wall, becomes kinematic,
        // stops, and disables both of its colliders.
        Assert.Equal((false, true, RigidbodyType2D.Kinematic, 0f), (Child(crank, "Crank").activeSelf, wall.gameObject.activeSelf, crank.GetComponent<Rigidbody2D>().bodyType, V(crank).x));
        Assert.False(crank.GetComponent<BoxCollider2D>().enabled || crank.GetComponent<EdgeCollider2D>().enabled);
        wall.TakeDamage(100);
        // The wall and the crank's own SupporterWallController both report 200 after a hit of 100,
        // so they share one HP value.
        Assert.Equal((200f, 200f, false), (wall.g_fCurrentHP, crank.GetComponent<SupporterWallController>().g_fCurrentHP, Trig(wall, "tDie")));
        wall.TakeDamage(200);
        // A further 200 damage brings it to zero, which sets tDie and disables the wall's
        // collider. EndDie then destroys the whole crank.
        Assert.Equal((true, false), (Trig(wall, "tDie"), wall.GetComponent<BoxCollider2D>().enabled));
        wall.SendMessage("EndDie");
        Step();
        Assert.False(crank);
    }

    [Fact]
    public void TheHudFollowsHPShieldAndNotificationsAndTheCameraEasesAheadOfTheFacing() {
        MCController mc = Play();
        GameObject bar = SceneBuilder.Make("HPBar", null, typeof(HPBarController));
        SceneBuilder.Make("HP", bar, typeof(Image));
        SceneBuilder.Make("Armor", bar, typeof(Image));
        mc.TakeDamage(37);
        mc.g_fCurrentShield = 250;
        mc.TakeMonsterFX(new MonsterFXDb { Slow = 1, Duration = 4 }, true);
        Run(2f);
        Transform cam = Camera.main.transform;
        // After 2 s of a 4 s slow, the notification icon is half filled. A shield of 250 is
        // expected to fill the armor bar to 0.5.
        Assert.Equal((0.75f, 0.5f, 0.5f), (Fill("HP"), Fill("Armor"), R(Fill("IconNotification"))));
        Run(2.1f);
        // Once the 4 s slow ends, the notification clone is gone. The camera has eased to 4.92,
        // ahead of the player who faces right.
        Assert.Equal((0, 4.92f), (Count("IconNotification(Clone)"), R(cam.position.x)));
        mc.Move(-1);
        mc.Move(0);
        Run(4f);
        // A move left followed by a stop turns the facing, and over 4 s the camera eases to -4.83.
        Assert.Equal(-4.83f, R(cam.position.x));
    }

    [Fact]
    public void BackgroundsFitTheScreenAndScrollByDepthAndGroundJumpsAheadAndMovesWithThePlayer() {
        Play();
        GameObject bg = SceneBuilder.Make("BG", Camera.main.gameObject, typeof(SpriteRenderer));
        bg.GetComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(new Vector3(10, 10)) };
        GameObject layer = SceneBuilder.Make("Layer", bg, typeof(MeshRenderer));
        layer.transform.localPosition = new Vector3(0, 0, 5);
        bg.AddComponent<ParallaxController>();
        GameObject ground = SceneBuilder.Make("Piece", null, typeof(Rigidbody2D), typeof(InferniteController));
        SceneBuilder.Make("Sprite", ground, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().bounds = new Bounds(new Vector3(20, 2));
        ground.GetComponent<InferniteController>().g_fSpeed = 0.5f;
        ground.transform.position = new Vector3(-40, 0, 0);
        PressKey(KeyCode.D);
        Run(1f);
        Assert.Equal((1.78f, 3.89f), (R(bg.transform.localScale.x), R(bg.transform.position.y)));
        // The layer's texture offset follows the camera's x times the layer's depth of 5, divided
        // by 1000.
        Assert.Equal(Camera.main.transform.position.x * -5 / 1000, layer.GetComponent<MeshRenderer>().material.mainTextureOffset.x, 5);
        // While D is held, the ground piece moves with a horizontal value of 5 and is placed ahead
        // at 24.8 instead of staying at -40.
        Assert.Equal((5f, 24.8f), (V(ground).x, R(ground.transform.position.x)));
    }

    [Fact]
    public void BlurCopiesDriftAndFadeWhileMovingAndTheSawAndAMonsterWeaponPassTheirHits() {
        Scene(nMC: 3);
        // Every attack of monster 2 is given 40 damage before the scene starts.
        foreach (Atk a in Mon(2).AttackList) {
            a.Damage = 40;
        }
        Step();
        MCController mc = Player();
        MakeBlurOnSpeed blur = mc.GetComponentInChildren<MakeBlurOnSpeed>();
        // The first MakeBlur is called before any movement and is expected to leave no copy. Only
        // the call made while moving right produces one, drifting at -4.
        blur.MakeBlur();
        PressKey(KeyCode.D);
        Run(0.04f);
        blur.MakeBlur();
        Step();
        Assert.Equal((1, -4f), (Count("SpeedBlur(Clone)"), V(Go("SpeedBlur(Clone)")).x));
        Run(0.2f);
        EnemyController e = Spawn(1, 3), ranged = Spawn(2, 3);
        Step();
        Transform saw = mc.transform.Find("Saw");
        // An enemy staying in the saw's trigger sets tAttack. ResetTrigger clears it before the
        // blade touch.
        saw.SendMessage("OnTriggerStay2D", e.GetComponent<BoxCollider2D>());
        Assert.True(Trig(saw, "tAttack"));
        saw.SendMessage("ResetTrigger");
        Touch(saw.Find("Blade"), e);
        Touch(ranged.transform.Find("Weapon"), mc);
        Touch(ranged.transform.Find("Weapon"), ranged);
        Step();
        // Once the blur copy has faded, the blade's kill raises the kill count to 1. The ranged
        // weapon's touch leaves the player at 125 HP, and the weapon touching its own monster is
        // also sent.
        Assert.Equal((0, false, 1, 125f, 1), (Count("SpeedBlur(Clone)"), Trig(saw, "tAttack"), Mission.g_nKillCount, mc.g_fCurrentHP, Notes));
    }
}
