/*
 * Play tests of enemy behaviour, built on PlayTest's scene and spawn helpers. Each test edits
 * monster attack, drop or ammo-effect data before its first Step, then drives frames and compares
 * animator flags, positions, velocities, hit points and mission counters. Together they cover the
 * approach and ranged attack, the choice between the hero and a supporter as target, passing
 * through the hero to the gate, melee explosions, hit stun with ammo effects, and the kill path
 * with combo, sound, loot and death explosions.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using static ThroughSceneVariables;

public class EnemyTests : PlayTest {
    [Fact]
    public void ASpawnedEnemyWalksInRangeStopsAndLobsItsPickedAttackWithItsEffectEveryDelay() {
        Scene(bSpawn: true);
        // Only the rank-3 attack keeps a chance to be picked, with 42 damage; every other attack
        // gets rate 0 and damage 0.
        foreach (Atk a in Mon(2).AttackList) {
            (a.Rate, a.Damage) = a.Rank == 3 ? (100, 42) : (0, 0);
        }
        Step();
        MCController mc = Player();
        Run(4.5f);
        EnemyController e = Go("Enemy").GetComponentInChildren<EnemyController>();
        Animator anim = e.GetComponent<Animator>();
        Assert.Equal((true, 3f), (anim.GetBool("bIsAbleToMove"), V(e).x));
        // Bounded at 300 frames, so an attack flag that never rises ends in a failed assertion
        // rather than an endless loop.
        for (int i = 0; i < 300 && !anim.GetBool("bIsAbleToAttack"); i++) {
            Step();
        }
        Assert.InRange(e.transform.position.x, -8f, -6.4f);
        Assert.Equal((3, 0f), (anim.GetInteger("nAttackCounter"), V(e).x));
        // Fired twice by hand, and each shot is delivered to the hero before EndAttack clears the
        // attack.
        e.SendMessage("FireBullet");
        GameObject shot = Go("Bullet(Clone)");
        // The shot must carry the enemy-bullet tag and rise at 60 degrees: vertical over
        // horizontal velocity is the square root of 3, the tangent of 60°.
        Assert.Equal(("EnemyBullet", R(Mathf.Sqrt(3))), (shot.tag, R(V(shot).y / V(shot).x)));
        Hit(shot, mc);
        e.SendMessage("FireBullet");
        Hit(Go("Bullet(Clone)"), mc);
        e.SendMessage("EndAttack");
        Step();
        Assert.Equal((40f, 1, false), (mc.g_fCurrentHP, Notes, anim.GetBool("bIsAbleToAttack")));
    }

    [Fact]
    public void TheTargetIsTheNearestLiveSupporterOnTheHerosSideElseTheHero() {
        Scene();
        foreach (Atk a in Mon(2).AttackList) {
            // With range 5 on every attack, a supporter at x 15 lies behind the enemy spawned at
            // 12, so the enemy keeps walking. Moved to x 8, the supporter is ahead of the enemy
            // and within range, so the enemy should stop and attack.
            a.Ranger = 5;
        }
        Step();
        EnemyController e = Spawn(2, 12);
        GameObject gun = Object.Instantiate(Player().g_arSupporters[0], new Vector3(15, 0, 0), Quaternion.identity);
        gun.GetComponent<SupporterMachineGunController>().SetupMachineGun(Mon(16), 99);
        Run(0.1f);
        Assert.Equal(-3f, V(e).x);
        gun.transform.position = new Vector3(8, 0, 0);
        Run(0.1f);
        Assert.True(e.GetComponent<Animator>().GetBool("bIsAbleToAttack"));
        // Once the supporter takes this damage, the enemy is expected to walk on toward the hero
        // again.
        gun.GetComponent<SupporterMachineGunController>().TakeDamage(100);
        Run(0.1f);
        Assert.Equal(-3f, V(e).x);
    }

    [Fact]
    public void WhenTheMissionSparesTheHeroEnemiesPassThroughHimToTheGateWhichTheyCostALife() {
        Play(5);
        GateController gate = Go("Mission").GetComponentInChildren<GateController>();
        EnemyController e = Spawn(1, 7), dead = Spawn(1, 6);
        Run(0.1f);
        Assert.Equal((LayerMask.NameToLayer("ThroughPlayer"), -4f), (e.gameObject.layer, V(e).x));
        // Marked dead by hand, so its touch on the gate must not cost a life; only the live
        // enemy's touch counts.
        dead.m_bIsDead = true;
        Touch(gate, dead);
        Touch(gate, e);
        Step();
        // Casting a Unity object to bool gives false once it is destroyed, so the live enemy must
        // be gone after reaching the gate.
        Assert.Equal((false, 4), ((bool)e, Mission.g_nWrongCount));
    }

    [Fact]
    public void AMeleeEnemyExplodesOnTouchingTheHeroWithoutKillOrLootAndARangedOneDoesNot() {
        Scene();
        foreach (Atk a in Mon(1).AttackList.Concat(Mon(2).AttackList)) {
            a.Damage = 40;
        }
        Step();
        MCController mc = Player();
        // Both enemies are spawned at the same x, so their touches on the hero are compared under
        // equal conditions.
        EnemyController ranged = Spawn(2, 3), melee = Spawn(1, 3);
        Step();
        Touch(ranged, mc);
        Touch(melee, mc);
        // A second touch by the melee enemy must not explode it again: exactly one explosion and
        // no kill, gold or dropped item.
        Touch(melee, mc);
        Step();
        Assert.Equal((72f, false, true), (mc.g_fCurrentHP, (bool)melee, (bool)ranged));
        Assert.Equal((1, 0, 0), (Count("Explosion(Clone)"), Mission.g_nKillCount, g_nGoldCollect));
        Assert.DoesNotContain(SceneObjects(), go => go.GetComponent<ItemPrefabController>() != null);
    }

    [Fact]
    public void AHitHoldsTheEnemyASecondAndTheAmmoEffectSlowsHarassesAndStunsForItsDurationOnce() {
        Play();
        // Slow 50 is expected to halve the animator speed, and Stun with Duration 2 to hold the
        // boss still until the effects clear.
        g_dbAmmoFXDb = new AmmoFXDb { Slow = 50, Harras = 100, Stun = 1, Duration = 2 };
        EnemyController boss = Spawn(5, 20);
        Animator anim = boss.GetComponent<Animator>();
        Run(0.1f);
        boss.TakeDamage(100);
        Step();
        Assert.Equal((true, false, RigidbodyType2D.Static), (anim.GetBool("bGotHit"), anim.GetBool("bIsAbleToMove"), boss.GetComponent<Rigidbody2D>().bodyType));
        // The hit hold lifts about one second after the damage: movement is still blocked at 0.9 s
        // and allowed by 1.0 s.
        Run(0.9f);
        Assert.False(anim.GetBool("bIsAbleToMove"));
        Run(0.1f);
        Assert.True(anim.GetBool("bIsAbleToMove"));
        boss.TakeAmmoFX();
        Step();
        // Applied a second time within the duration, yet only one object of each effect appears
        // under Effect.
        boss.TakeAmmoFX();
        Run(1f);
        Transform fx = boss.transform.Find("Effect");
        Assert.Equal("Slow(Clone),Harras(Clone),Stun(Clone)", string.Join(",", fx.Cast<Transform>().Select(t => t.name)));
        // The HP bar falls from 0.8 to 0.7 between this check and the next while the harass effect
        // runs; by the second check all effects are cleared and the speed is back to 1.
        Assert.Equal((0.5f, false, "crit", 0.8f), (anim.speed, anim.GetBool("bIsAbleToMove"), Go("Crit").GetComponent<SkeletonAnimation>().state.current, R(Fill("BossHPBar"))));
        Run(1.1f);
        Assert.Equal((0, 1f, true, 0.7f), (fx.childCount, anim.speed, anim.GetBool("bIsAbleToMove"), R(Fill("BossHPBar"))));
    }

    [Fact]
    public void AKilledEnemyCountsTowardTheComboSoundsDropsItsLootAndExplodesByKind() {
        Scene();
        Mon(1).DropRate = 1;
        // Drop rate 1 with two packs at rate 100 and one with no rate. The expected result is 7
        // gold collected (1000 to 1007 in total), two Item1 pickups and no Item2.
        Mon(1).DropList = new[] { new DropPack { IDItem = 12, Rate = 100, Count = 7 }, new DropPack { IDItem = 13, Rate = 100, Count = 2 }, new DropPack { IDItem = 14 } };
        Mon(3).DropRate = Mon(5).DropRate = -1;
        Step();
        // Each kind is placed at its own x, so its explosion and its loot can be told apart.
        EnemyController ground = Spawn(1, 5), flying = Spawn(3, 6), boss = Spawn(5, 8), fallen = Spawn(1, 4);
        Transform sound = ground.transform.Find("AudioController");
        Step();
        Assert.InRange(flying.transform.position.y, 2.7f, 3.3f);
        Assert.Equal((RigidbodyType2D.Kinematic, true), (flying.GetComponent<Rigidbody2D>().bodyType, Trig(Go("BossHPBarFrame"), "tShow")));
        ground.TakeDamage(50);
        flying.TakeDamage(30);
        boss.TakeDamage(1000);
        // Moved far below the ground, so this enemy should be gone after one frame without taking
        // damage.
        fallen.transform.position = new Vector3(4, -4, 0);
        Step();
        Assert.Equal((3, "x3", 0f), (Mission.g_nKillCount, TextOf(Go("Combo"), "ComboValue"), Fill("BossHPBar")));
        // sound.parent is null, so the AudioController was detached from the ground enemy and
        // survives it, which lets its played clip still be read.
        Assert.False(ground || flying || fallen || sound.parent);
        Assert.Matches("^AudioDie[123]$", Played(sound));
        Assert.Equal((7, 1007, "+7", 2, 0), (g_nGoldCollect, g_nGold, TextOf(Go("Item0(Clone)"), "Canvas", "Value"), Count("Item1(Clone)"), Count("Item2(Clone)")));
        var booms = SceneObjects().Where(go => go.name == "Explosion(Clone)").Select(go => go.GetComponent<MonsterDieFX>()).ToList();
        // The ground enemy's explosion uses a bang_ground animation, and the flying one's a
        // bang_fly animation.
        Assert.Matches("^bang_ground.*,bang_fly", string.Join(",", booms.Select(b => b.GetComponent<SkeletonAnimation>().AnimationName)));
        Assert.Equal((2, 2f, RigidbodyType2D.Kinematic), (booms.Count, booms[0].transform.localScale.x, booms[1].GetComponent<Rigidbody2D>().bodyType));
        Assert.True(Trig(boss, "tDie"));
        // The boss leaves no explosion here; it waits on its tDie trigger until DestroyMonster is
        // sent, and five seconds later it is gone along with the first explosion.
        boss.SendMessage("DestroyMonster");
        Run(5f);
        Assert.False(boss || booms[0]);
    }
}
