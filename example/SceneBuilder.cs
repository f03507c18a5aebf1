/*
 * Builds, in code, the objects that the game's scripts expect in the menu and game scenes: named
 * GameObjects with components, laid out as parents and children, with prefab references put into
 * the scripts' public fields. Make is the basic step: create the object, parent it, then add its
 * components. Prefab does the same on an object from Host.Prefab, Label adds a Text, and Sprites
 * fills icon arrays. Database comes first in each scene, because GameInterruptController finds the
 * player loader through the "Database" name. MissionList and GameScene each build one scene and
 * return its main script, and GameScene passes the prefabs from Character and Monster to the
 * character and enemy loaders.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The host's part: builds what the game's scenes would hold (scenes are not written), the objects
/// under the names the scripts look up, with their components and prefabs. Holds no game rule.
/// </summary>
public static class SceneBuilder {
    /// <summary>
    /// Adds the listed components in the order given. With no parent (null, or a destroyed object
    /// under Unity's bool test), the object stays at the root. SetParent with false keeps the local
    /// transform, so a new child starts at its parent's origin.
    /// </summary>
    public static GameObject Make(string p_sName, GameObject p_goParent, params Type[] p_arComponents) {
        GameObject go = new GameObject(p_sName);
        if (p_goParent) {
            go.transform.SetParent(p_goParent.transform, false);
        }
        foreach (Type tComponent in p_arComponents) {
            go.AddComponent(tComponent);
        }
        return go;
    }

    /// <summary>
    /// Works like Make but starts from the object that Host.Prefab returns and takes no parent.
    /// </summary>
    public static GameObject Prefab(string p_sName, params Type[] p_arComponents) {
        GameObject go = Host.Prefab(p_sName);
        foreach (Type tComponent in p_arComponents) {
            go.AddComponent(tComponent);
        }
        return go;
    }

    /// <summary>
    /// Adds a child with a Text component and sets its text, which is empty by default.
    /// </summary>
    public static Text Label(string p_sName, GameObject p_goParent, string p_sText = "") {
        Text txtLabel = Make(p_sName, p_goParent, typeof(Text)).GetComponent<Text>();
        txtLabel.text = p_sText;
        return txtLabel;
    }

    /// <summary>
    /// Each sprite's name is p_sName with its index appended, so Sprites("IconMission", 5) gives
    /// IconMission0 to IconMission4. A count of 0 gives an empty array, and a negative count throws
    /// when the array is created.
    /// </summary>
    public static Sprite[] Sprites(string p_sName, int p_nCount) {
        Sprite[] arSprites = new Sprite[p_nCount];
        for (int i = 0; i < p_nCount; i++) {
            arSprites[i] = new Sprite { name = p_sName + i };
        }
        return arSprites;
    }

    /// <summary>
    /// One root object named "Database" carries every loader, and each loader reads its XML list in
    /// Awake. SavePlayerDb finds the player loader through this name, so the name must stay as it
    /// is.
    /// </summary>
    public static GameObject Database() {
        return Make("Database", null, typeof(ItemDbLoader), typeof(InventoryDbLoader), typeof(CraftDbLoader), typeof(AmmoFXDbLoader),
            typeof(DailyRewardDbLoader), typeof(MonsterDbLoader), typeof(MonsterFXDbLoader), typeof(MCDbLoader), typeof(SkillDbLoader),
            typeof(LevelDbLoader), typeof(MissionDbLoader), typeof(GuideTipDbLoader), typeof(CashDbLoader), typeof(PlayerDbLoader));
    }

    /// <summary>The menu's mission list with its scroll view, title, entry prefab, start button,
    /// "GameInterupt" and "BannerAd".</summary>
    public static MissionListLoader MissionList() {
        Make("GameInterupt", null, typeof(GameInterruptController));
        Make("BannerAd", null, typeof(BannerAdController));
        GameObject goButtonStart = Make("ButtonStart", null, typeof(Button));
        Label("Text", goButtonStart);

        // Program reads the "Name" and "Description" children of each entry under the scroll view,
        // which are the children this entry prefab carries.
        GameObject goMission = Prefab("Mission", typeof(Button), typeof(MissionPrefabController));
        goMission.GetComponent<MissionPrefabController>().g_arIconMissionList = Sprites("IconMission", 5);
        Make("Icon", goMission, typeof(Image));
        Label("Name", goMission);
        Label("Description", goMission);
        Make("Completed", goMission).SetActive(false);
        Make("Selected", goMission).SetActive(false);

        // The list object holds the loader, with its scroll view and title as children. The
        // level-up blur starts hidden.
        GameObject goList = Make("MissionList", null, typeof(Animator));
        Make("LevelUpBlur", goList, typeof(Animator)).SetActive(false);
        MissionListLoader oLoader = goList.AddComponent<MissionListLoader>();
        oLoader.g_goMission = goMission;
        oLoader.g_goScrollView = Make("ScrollView", goList);
        oLoader.g_goTitle = Label("Title", goList).gameObject;
        return oLoader;
    }

    /// <summary>What the game scene holds: the ammo dialog, "Mission", the map and camera, the
    /// character loader, "Enemy", the HUD under "Canvas" and the result dialog.</summary>
    public static LoadMissionController GameScene() {
        // The game scene gets its own Database, because Program clears the menu scene with
        // Host.Clear before calling this.
        Database();
        // The HUD: one Canvas carries a GameInterruptController, whose result dialog is set below.
        // Under the Canvas sit the power bar, attack button, skill buttons (each with an Image
        // child), item frame, Spine effects and boss bar.
        GameObject goCanvas = Make("Canvas", null, typeof(GameInterruptController));
        Make("PowerBar", goCanvas, typeof(Image));
        Make("PowerLight", goCanvas);
        Make("Attack", goCanvas, typeof(Button), typeof(EventTrigger));
        Make("NotificationList", goCanvas);
        foreach (string sSkill in new[] { "SkillDamage", "SkillSpeed", "SkillArmor" }) {
            Make("Image", Make(sSkill, goCanvas, typeof(Image), typeof(Button), typeof(EventTrigger)), typeof(Image));
        }
        GameObject goItemFrame = Make("ItemFrame", goCanvas, typeof(Image));
        Make("ItemSupport", goItemFrame, typeof(Image), typeof(Button));
        Make("HighLightItemUsed", goCanvas, typeof(Image), typeof(Animator));
        Label("ItemCount", goCanvas);
        Make("ButtonVideoAd", goCanvas).SetActive(false);
        Make("BlurDailyVideoReward", goCanvas).SetActive(false);
        Make("Go", goCanvas, typeof(Spine.Unity.SkeletonAnimation));
        Label("ComboValue", Make("Combo", goCanvas, typeof(Spine.Unity.SkeletonAnimation)));
        Make("Crit", goCanvas, typeof(Spine.Unity.SkeletonAnimation));
        Make("BossHPBar", Make("BossHPBarFrame", goCanvas, typeof(Animator)), typeof(Image));

        // The result dialog starts hidden. Program's loop stops once
        // GameObject.Find("CanvasResult") finds it, and Find sees only active objects, so the
        // mission runs until EndGame activates the dialog.
        GameObject goResult = Make("CanvasResult", null, typeof(GameInterruptController));
        GameObject goBoard = Make("ResultBoard", Make("Blur", goResult));
        Make("Effect", goBoard, typeof(Spine.Unity.SkeletonAnimation));
        GameObject goCollection = Make("Collection", goBoard);
        // Each collected value (Gold, IAP, Core1 to Core3) gets a child "Value" label that starts
        // at "0".
        foreach (string sValue in new[] { "Gold", "IAP", "Core1", "Core2", "Core3" }) {
            Label("Value", Make(sValue, goCollection), "0");
        }
        Make("ButtonVideoAd", goBoard).SetActive(false);
        goBoard.AddComponent<ResultDialogController>();
        goResult.SetActive(false);
        goCanvas.GetComponent<GameInterruptController>().g_goResultDialog = goResult;

        // The ammo dialog starts hidden. The GameInterruptController on AmmoFXScene holds it, and
        // its ShowAmmoFXDialog activates it.
        GameObject goAmmoDialog = Make("AmmoFXDialog", null);
        goAmmoDialog.SetActive(false);
        AmmoListLoader oAmmoList = goAmmoDialog.AddComponent<AmmoListLoader>();
        oAmmoList.g_goScrollView = Make("ScrollView", goAmmoDialog);
        oAmmoList.g_goAmmoFX = Prefab("AmmoFX", typeof(AmmoFXPrefabController));
        Label("Name", oAmmoList.g_goAmmoFX);
        Label("Description", oAmmoList.g_goAmmoFX);
        foreach (string sIcon in new[] { "IconSlow", "IconHarras", "IconStun", "IconPinball", "Selected" }) {
            Make(sIcon, oAmmoList.g_goAmmoFX).SetActive(false);
        }
        GameObject goAmmoScene = Make("AmmoFXScene", null, typeof(GameInterruptController));
        goAmmoScene.GetComponent<GameInterruptController>().g_goAmmoFXDialog = goAmmoDialog;
        goAmmoScene.AddComponent<LoadAmmoFXController>();

        // The mission object's GameInterruptController ends the game on the same result dialog as
        // the Canvas one. Its LoadMissionController gets the audio, the gate and map-limit
        // prefabs, the goal icons IconGoal0 to IconGoal3 and the HUD labels that Program prints.
        GameObject goMission = Make("Mission", null, typeof(AudioSource), typeof(GameInterruptController));
        goMission.GetComponent<GameInterruptController>().g_goResultDialog = goResult;
        LoadMissionController oMission = goMission.AddComponent<LoadMissionController>();
        oMission.g_asAudioBackground = goMission.GetComponent<AudioSource>();
        oMission.g_acRoadCount = new AudioClip { name = "RoadCount" };
        oMission.g_acDefence = new AudioClip { name = "Defence" };
        oMission.g_acComplete = new AudioClip { name = "Complete" };
        oMission.g_acFail = new AudioClip { name = "Fail" };
        oMission.g_goGate = Prefab("Gate", typeof(BoxCollider2D), typeof(GateController));
        oMission.g_goGate.tag = "Gate";
        oMission.g_goMapLimit = Prefab("MapLimit", typeof(BoxCollider2D));
        oMission.g_goTimeleft = Label("Timeleft", goCanvas).gameObject;
        oMission.g_arMissionIcon = Sprites("IconGoal", 4);
        oMission.g_goMissionIcon = Make("MissionIcon", goCanvas, typeof(Image));
        oMission.g_goMissionName = Label("MissionName", goCanvas).gameObject;
        oMission.g_goMissionInfo = Label("MissionInfo", goCanvas).gameObject;
        oMission.g_goDayLevel = Label("DayLevel", goCanvas).gameObject;

        // The camera is tagged MainCamera, and its Rigidbody2D is kinematic, so gravity and forces
        // do not move it. The three background layers are children and move with it.
        GameObject goCamera = Make("Main Camera", null, typeof(Camera), typeof(Rigidbody2D), typeof(FollowCharacterController));
        goCamera.tag = "MainCamera";
        goCamera.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Make("BGMap1", goCamera);
        Make("BGMap2", goCamera);
        Make("BGMap3", goCamera);
        LoadMapController oMap = Make("Map", null).AddComponent<LoadMapController>();
        // Three maps, with IDs 0 to 2. Each is a Ground-tagged prefab with a Sprite child whose
        // renderer bounds are set here.
        oMap.g_arMapList = new Map[3];
        for (int i = 0; i < 3; i++) {
            GameObject goGround = Prefab("Ground" + i, typeof(BoxCollider2D));
            goGround.tag = "Ground";
            Make("Sprite", goGround, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().bounds = new Bounds(new Vector3(20, 2, 0));
            oMap.g_arMapList[i] = new Map { g_nIDMap = i, g_oGround = goGround };
        }

        // Character IDs run from 1 to 3 (i + 1), and each character gets its own prefab from
        // Character.
        LoadMCController oMCLoader = Make("MCLoader", null).AddComponent<LoadMCController>();
        oMCLoader.g_arMCList = new MC[3];
        for (int i = 0; i < 3; i++) {
            oMCLoader.g_arMCList[i] = new MC { g_nIDMC = i + 1, g_goMCPrefab = Character(i + 1) };
        }

        GameObject goItemPool = Make("ItemPool", null, typeof(ItemPoolController));
        GameObject[] arItemPool = new GameObject[6];
        for (int i = 0; i < 6; i++) {
            arItemPool[i] = Prefab("Item" + i, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(ItemPrefabController));
            // IDs are shifted by one and wrap around: Item0 to Item4 get 1 to 5, and Item5 gets (5
            // + 1) % 6 = 0.
            arItemPool[i].GetComponent<ItemPrefabController>().g_nID = (i + 1) % 6;
        }
        // Only Item0 carries a Canvas with a "Value" label.
        Label("Value", Make("Canvas", arItemPool[0]));
        goItemPool.GetComponent<ItemPoolController>().g_goItemPool = arItemPool;

        LoadEnemyController oEnemyLoader = Make("Enemy", null).AddComponent<LoadEnemyController>();
        // The enemy IDs are not consecutive. The list length follows this array, here five
        // entries, and each entry gets a Monster prefab with the same ID.
        int[] arEnemyIDs = { 1, 2, 3, 5, 13 };
        oEnemyLoader.g_arEnemyList = new Enemy[arEnemyIDs.Length];
        for (int i = 0; i < arEnemyIDs.Length; i++) {
            oEnemyLoader.g_arEnemyList[i] = new Enemy { g_nIDEnemy = arEnemyIDs[i], g_goEnemyPrefab = Monster(arEnemyIDs[i]) };
        }
        return oMission;
    }

    public static GameObject Bullet() {
        // No tag is set here. BulletController acts only on a PlayerBullet or EnemyBullet tag, and
        // with neither tag the bullet is simply destroyed on contact.
        return Prefab("Bullet", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(BulletController));
    }

    public static GameObject Explosion() {
        // Character and Monster each call this, so every character and every monster has its own
        // explosion prefab.
        return Prefab("Explosion", typeof(Rigidbody2D), typeof(Spine.Unity.SkeletonAnimation), typeof(MonsterDieFX));
    }

    /// <summary>A character prefab: body, gun with its bullet point, wheels, sounds, blur, shield,
    /// blink and, for character 3, a saw; its bullets, notifications and supporters.</summary>
    public static GameObject Character(int p_nID) {
        // Tagged Player, the tag that BulletController and GameInterruptController.RebornMC look
        // for.
        GameObject goMC = Prefab("MC" + p_nID, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(MCController));
        goMC.tag = "Player";
        Make("BulletPoint", Make("Gun", goMC, typeof(Animator)));
        Make("Wheels", goMC);
        Make("Shield", goMC).SetActive(false);
        Make("Blink", Make("Canvas", goMC)).SetActive(false);
        Make("AudioController", goMC, typeof(AudioSource), typeof(MCSoundController));
        MakeBlurOnSpeed oBlur = Make("Blur", goMC).AddComponent<MakeBlurOnSpeed>();
        oBlur.g_goBlur = Prefab("SpeedBlur", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(SkillSpeedBlurController));
        // Only character 3 gets the saw, with a damaging Blade child.
        if (p_nID == 3) {
            Make("Blade", Make("Saw", goMC, typeof(Animator), typeof(SawRadaController)), typeof(BoxCollider2D), typeof(SawDamageController));
        }
        MCController oMC = goMC.GetComponent<MCController>();
        oMC.m_nID = p_nID;
        // Each character makes its own bullet and explosion prefabs. The supporters below reuse
        // them, except the trap, which takes only the explosion.
        oMC.g_goBullet = Bullet();
        oMC.g_goExplosion = Explosion();
        oMC.g_goIconNotification = Prefab("IconNotification", typeof(Image), typeof(IconNotificationController));
        Make("IconNotification", oMC.g_goIconNotification, typeof(Image));
        oMC.g_goIconFXSlow = new Sprite { name = "FXSlow" };
        oMC.g_goIconFXBlink = new Sprite { name = "FXBlink" };
        oMC.g_goIconFXHarras = new Sprite { name = "FXHarras" };

        // The machine gun and the inner Wall are tagged Supporter, the tag BulletController checks
        // before it damages a SupporterMachineGunController or SupporterWallController. The heli
        // and trap get no tag, and the Wall sits under WallCrank and starts hidden.
        GameObject goMachineGun = Prefab("MachineGun", typeof(Animator), typeof(BoxCollider2D), typeof(SupporterMachineGunController));
        goMachineGun.tag = "Supporter";
        Make("BulletPoint", goMachineGun);
        goMachineGun.GetComponent<SupporterMachineGunController>().g_goBullet = oMC.g_goBullet;
        goMachineGun.GetComponent<SupporterMachineGunController>().g_goExplose = oMC.g_goExplosion;
        GameObject goHeli = Prefab("Heli", typeof(Rigidbody2D), typeof(Animator), typeof(SupporterHeliotController));
        Make("BulletPoint", goHeli);
        goHeli.GetComponent<SupporterHeliotController>().g_goBullet = oMC.g_goBullet;
        goHeli.GetComponent<SupporterHeliotController>().g_goExplose = oMC.g_goExplosion;
        GameObject goTrap = Prefab("Trap", typeof(Animator), typeof(BoxCollider2D), typeof(SupporterTrapController));
        goTrap.GetComponent<SupporterTrapController>().g_goExplose = oMC.g_goExplosion;
        GameObject goWall = Prefab("WallCrank", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(EdgeCollider2D), typeof(SupporterWallController));
        Make("Crank", goWall);
        GameObject goWallBody = Make("Wall", goWall, typeof(Animator), typeof(BoxCollider2D), typeof(SupporterWallController));
        goWallBody.tag = "Supporter";
        goWallBody.SetActive(false);
        oMC.g_arSupporters = new[] { goMachineGun, goHeli, goTrap, goWall };
        return goMC;
    }

    /// <summary>An enemy prefab: body, weapon, sounds, shield and effect point, with its explosion,
    /// bullet and ammo effect objects.</summary>
    public static GameObject Monster(int p_nID) {
        // Tagged Enemy for BulletController's hit test, and put on the layer named Enemy.
        GameObject goMonster = Prefab("Monster" + p_nID, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(EnemyController));
        goMonster.tag = "Enemy";
        goMonster.layer = LayerMask.NameToLayer("Enemy");
        Make("Weapon", goMonster, typeof(BoxCollider2D), typeof(MonsterWeaponController));
        Make("AudioController", goMonster, typeof(AudioSource), typeof(EnemySoundController));
        Make("Shield", goMonster);
        Make("Effect", goMonster);
        EnemyController oEnemy = goMonster.GetComponent<EnemyController>();
        oEnemy.g_nID = p_nID;
        // Every monster gets size 1 and its own explosion and bullet prefabs. The slow, harras and
        // stun effect objects are prefabs with no added components.
        oEnemy.g_fMonsterSize = 1f;
        oEnemy.g_goExplosion = Explosion();
        oEnemy.g_goBullet = Bullet();
        oEnemy.g_goSlow = Prefab("Slow");
        oEnemy.g_goHarras = Prefab("Harras");
        oEnemy.g_goStun = Prefab("Stun");
        return goMonster;
    }
}
