/*
 * Exercises the gear shop, the gear preview, the support shop, the craft factory and the cash shop
 * by building bare scenes with SceneBuilder helpers, stepping the host so the loaders fill their
 * lists, and then calling the screens' select, buy, use, equip and craft methods directly. Results
 * are read back from three places: child objects and texts in the scene, ThroughSceneVariables
 * statics, and the PlayerDb, InventoryDbs and MCDbs XML files loaded through DbFile. Most
 * assertions pack several readings into one string or tuple. A change to any single field
 * therefore fails the whole line.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;
using TSV = ThroughSceneVariables;

public class ShopTests : MenuTest {
    /// <summary>
    /// Builds an MCPreview parent with children MC1, MC2 and MC3. The children are numbered from
    /// one, so the expected preview strings read MC1 to MC3 while the list icons read MC0 to MC2.
    /// </summary>
    static GameObject Preview() {
        GameObject preview = Make("MCPreview", null);
        foreach (char c in "123") Make("MC" + c, preview, typeof(Rigidbody2D));
        return preview;
    }

    /// <summary>
    /// Writes "x" for each entry whose child named by mark is active and "-" otherwise. Three
    /// entries with only the first marked give "x--".
    /// </summary>
    static string Marked(GameObject[] entries, string mark = "Selected") => string.Concat(entries.Select(e => Child(e, mark).activeSelf ? "x" : "-"));

    [Fact]
    public void GearShopListsTheCharactersAndSelectingOneShowsItsPriceAndPreview() {
        // Takes the loaded character array itself, not a saved copy, so that the change below
        // reaches the shop. The third character's GoldPrice is set to 7, yet Pick(2) later still
        // expects an IAP price of 50.
        MCDb[] mcs = Database().GetComponent<MCDbLoader>().m_oMCDbList.MCDbList;
        mcs[2].GoldPrice = 7;
        Make("GameInterupt", null, typeof(GameInterruptController));
        GameObject preview = Preview();
        GameObject price = Kids(Make("ButtonMCPrice", null, typeof(Button)), "NotSelect -Unlocked -Value -IconGold -IconIAP");
        GameObject select = Kids(Make("ButtonMCSelect", null), "-Selected");
        GearShopLoader shop = Make("GearShop", null).AddComponent<GearShopLoader>();
        shop.g_goMC = Kids(Prefab("MC", typeof(MCPrefabController)), "Name Icon -Selected");
        shop.g_goScrollView = Make("List", null);
        shop.g_srIconMCList = Sprites("MC", 3);
        // A single step lets the shop build its entries from g_goMC under g_goScrollView before
        // any entry is read.
        Host.Step();
        GameObject[] mc = Entries(shop.g_goScrollView);
        // Entry i gets icon sprite MCi. After loading, the first character is marked and the
        // preview shows MC1.
        Assert.Equal("Rookie MC0,Ranger MC1,Titan MC2 x-- MC1", string.Join(",", mc.Select(e => TextOf(e, "Name") + " " + Icon(e))) + $" {Marked(mc)} {On(preview)}");

        string Pick(int i) {
            mc[i].GetComponent<MCPrefabController>().SelectMC();
            return $"{Usable("ButtonMCPrice")} {On(price)} {TextOf(price, "Value")} {On(select)} {Marked(mc)} {On(preview)}";
        }
        string Saved() {
            PlayerDb p = DbFile.Load<PlayerDb>("PlayerDb.xml");
            return $"{p.Gold} {p.IAP} {p.IDMC} {On(preview)} " + string.Concat(DbFile.Load<MCDbs>("MCDbs.xml").MCDbList.Select(m => m.UnlockStatus));
        }
        // Picking Ranger enables the price button, shows a gold price of 5000, hides the select
        // button's Selected child, moves the mark to the second entry and shows preview MC2.
        Assert.Equal("True Value,IconGold 5000  -x- MC2", Pick(1));
        shop.BuyMC();
        shop.UseMC();
        // Gold ends at 1000 after the 5000 purchase. Ranger's UnlockStatus is expected to be 0
        // here, and UseMC sets g_nIDMC to 1, Ranger's position in the list.
        Assert.Equal((1000, 0, 1), (TSV.g_nGold, mcs[1].UnlockStatus, TSV.g_nIDMC));
        Assert.Equal("True Value,IconIAP 50  --x MC3", Pick(2));
        // Two buys with 115 IAP leave 65 saved, so the 50 price is charged only once. The second
        // BuyMC on the same character takes nothing.
        TSV.g_nIAP = 115;
        shop.BuyMC();
        shop.BuyMC();
        Assert.Equal("1000 65 3 MC3 101", Saved());
        // Rookie shows Unlocked, while the Value text still reads 50 from the previous pick.
        Assert.Equal("True Unlocked 50  x-- MC1", Pick(0));
        shop.UseMC();
        // Using Rookie changes only the saved IDMC and the preview. Gold, IAP and the UnlockStatus
        // string 101 stay as they were.
        Assert.Equal("1000 65 1 MC1 101", Saved());
    }

    [Fact]
    public void GearPreviewWrapsThroughTheCharactersAndUsesOrPricesEach() {
        Database();
        Make("GameInterupt", null, typeof(GameInterruptController));
        Preview();
        // The preview widget holds two arrow buttons, the name and count texts, and the price
        // children. Its own Button stays non-interactable unless the shown price can be paid.
        GameObject gear = Kids(Make("GearPreview", null, typeof(Button)), "ButtonPreviewMC ButtonNextMC MCName MCCount -Unlocked -Value -IconGold -IconIAP");
        GearPreviewController oGear = gear.AddComponent<GearPreviewController>();
        // Joins the name and count texts, the expected visible-child list, the Button's
        // interactable state and, only while Value is active, its text and its colour from Col.
        string Shown() {
            Text value = Child(gear, "Value").GetComponent<Text>();
            return $"{Texts(gear, "MCName MCCount")} {On(gear, 4)} {gear.GetComponent<Button>().interactable}" + (value.gameObject.activeSelf ? $" {value.text} {Col(value)}" : "");
        }
        Host.Step();
        // The preview starts on the first of three characters, which is already unlocked, so no
        // price is shown.
        Assert.Equal("Rookie|1/3 Unlocked False", Shown());
        oGear.NextMC();
        // With the starting gold and IAP, both the 5000 gold price and the 50 IAP price are drawn
        // red.
        Assert.Equal("Ranger|2/3 Value,IconGold False 5000 red", Shown());
        oGear.NextMC();
        Assert.Equal("Titan|3/3 Value,IconIAP False 50 red", Shown());
        // NextMC from 3/3 wraps back to 1/3. PreviewMC below wraps the other way, from 1/3 to 3/3.
        oGear.NextMC();
        Assert.Equal("Rookie|1/3 Unlocked False", Shown());
        oGear.PreviewMC();
        Assert.Equal("Titan|3/3 Value,IconIAP False 50 red", Shown());
        // Raising gold to exactly 5000 is enough: Ranger's price turns white and the Button
        // becomes interactable.
        TSV.g_nGold = 5000;
        oGear.PreviewMC();
        Assert.Equal("Ranger|2/3 Value,IconGold True 5000 white", Shown());
        // Moving the preview onto Ranger already sets g_nIDMC to 1, before anything is bought.
        Assert.Equal(1, TSV.g_nIDMC);

        oGear.BuyMC();
        Assert.Equal("Ranger|2/3 Unlocked False", Shown());
        PlayerDb p = DbFile.Load<PlayerDb>("PlayerDb.xml");
        // Buying spends all 5000 gold, stores UnlockStatus 1 for Ranger, and sets both g_nIDMC and
        // the saved IDMC to 2.
        Assert.Equal((2, 2, 0, 1), (TSV.g_nIDMC, p.IDMC, p.Gold, DbFile.Load<MCDbs>("MCDbs.xml").MCDbList[1].UnlockStatus));
        // Both arrows are switched off by hand so the next checks can observe when the controller
        // turns them back on.
        Child(gear, "ButtonPreviewMC").GetComponent<Button>().interactable = Child(gear, "ButtonNextMC").GetComponent<Button>().interactable = false;
        string Arrows() => $"{Usable("ButtonPreviewMC")} {Usable("ButtonNextMC")}";
        // They are still off after 0.68 s of play and are back on after one more frame.
        Host.Run(0.68f);
        Assert.Equal("False False", Arrows());
        Host.Step();
        Assert.Equal("True True", Arrows());
    }

    /// <summary>
    /// Builds the support shop scene: a Buy button with a Text label, an equip button with a hidden
    /// Selected child, the inventory prefab, and twelve item sprites named Item0 to Item11. It
    /// steps once so the entries exist before the loader is returned.
    /// </summary>
    static SupportShopLoader SupportShop() {
        Make("GameInterupt", null, typeof(GameInterruptController));
        Make("ButtonBuy", null, typeof(Button));
        Label("Text", GameObject.Find("ButtonBuy"));
        Kids(Make("ButtonEquipItem", null, typeof(Button)), "-Selected");
        SupportShopLoader shop = Make("SupportShop", null).AddComponent<SupportShopLoader>();
        shop.g_goInventory = Kids(Prefab("Inventory", typeof(InventoryPrefabController)), "Count ItemName ItemDescription IconItem -IconSelected");
        shop.g_goScrollView = Make("List", null);
        shop.g_srIconItemList = Sprites("Item", 12);
        Host.Step();
        return shop;
    }

    [Fact]
    public void SupportShopListsSupportItemsMendsTheirInventoryAndRebuildsOnShow() {
        GameObject db = Database();
        InventoryDbs inventory = db.GetComponent<InventoryDbLoader>().m_oInventoryDbList;
        // A count of 9 is set above the maximum of 5. The listing shows it as 5/5 and the saved
        // file holds 8:5, so loading both clamps the count and writes it back.
        inventory.InventoryDbList[1].Count = 9;
        SupportShopLoader shop = SupportShop();
        int[] counts = { 1, 5, 0, 0, 0 };
        // Entries follow the order of the TypeItem 4 items in the item list, and counts[n] is
        // paired with them by position.
        Assert.Equal(db.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList.Where(i => i.TypeItem == 4).Select((i, n) => $"{counts[n]}/5|{i.NameItem}|{i.Description} Item{i.IDItem}"),
            Entries(shop.g_goScrollView).Select(e => Texts(e, "Count ItemName ItemDescription") + " " + Icon(e, "IconItem")));
        // The inventory file keeps its own order, 4, 8, 10, 9, 11, which differs from the list
        // order.
        Assert.Equal("4:1 8:5 10:0 9:0 11:0", string.Join(" ", DbFile.Load<InventoryDbs>("InventoryDbs.xml").InventoryDbList.Select(r => $"{r.IDItem}:{r.Count}")));

        TSV.g_nIDItemSelected = 9;
        // Inventory slot 3 is item 9, the third entry in the list. After Show and a step, that
        // entry reads 2/5 and carries the selection mark.
        inventory.InventoryDbList[3].Count = 2;
        shop.Show();
        Host.Step();
        GameObject[] items = Entries(shop.g_goScrollView);
        Assert.Equal("2/5 --x--", TextOf(items[2], "Count") + " " + Marked(items, "IconSelected"));
        // With item 9 selected, the Buy label shows 400 and the equip button is usable.
        Assert.Equal("400 True", TextOf(GameObject.Find("ButtonBuy"), "Text") + " " + Usable("ButtonEquipItem"));
    }

    [Fact]
    public void SupportItemSelectionPricesBuyingAndEquipping() {
        InventoryDb[] inventory = Database().GetComponent<InventoryDbLoader>().m_oInventoryDbList.InventoryDbList;
        // Item 4 is set to the maximum of 5 and item 8 is marked as equipped. With 350 gold, the
        // 400 item cannot be afforded but the 300 item can.
        inventory[0].Count = 5;
        inventory[1].Equipt = 1;
        TSV.g_nGold = 350;
        SupportShopLoader shop = SupportShop();
        Text buy = Child(GameObject.Find("ButtonBuy"), "Text").GetComponent<Text>();
        string Pick(int i) {
            GameObject[] items = Entries(shop.g_goScrollView);
            items[i].GetComponent<InventoryPrefabController>().SelectInventory();
            return $"{buy.text} {Col(buy)} {Usable("ButtonBuy")} {Usable("ButtonEquipItem")} {On(GameObject.Find("ButtonEquipItem"))} {Marked(items, "IconSelected")}";
        }
        // The unaffordable item shows a red price, and both buttons are off.
        Assert.Equal("400 red False False  --x--", Pick(2));
        // Item 8 is priced yellow and can be bought. Its equip button shows Selected because it is
        // already equipped, so equipping it again is disabled.
        Assert.Equal("300 yellow True False Selected -x---", Pick(1));
        shop.BuyItem();
        Host.Step();
        // 350 minus 300 leaves 50 gold, and item 8's saved count becomes 3.
        Assert.Equal((50, 3), (DbFile.Load<PlayerDb>("PlayerDb.xml").Gold, DbFile.Load<InventoryDbs>("InventoryDbs.xml").InventoryDbList[1].Count));
        // An item at its maximum shows Max in red and cannot be bought, but it can be equipped.
        Assert.Equal("Max red False True  x----", Pick(0));
        shop.EquipItem();
        GameObject[] items = Entries(shop.g_goScrollView);
        // Equipping item 4 moves the Equipt flag from item 8 to item 4, both in the statics and in
        // the saved files.
        Assert.Equal("4 x---- 3/5 4 4:1 8:0 10:0 9:0 11:0", $"{TSV.g_nIDItemEquiped} {Marked(items, "IconSelected")} {TextOf(items[1], "Count")} {DbFile.Load<PlayerDb>("PlayerDb.xml").IDItemEquiped} "
            + string.Join(" ", DbFile.Load<InventoryDbs>("InventoryDbs.xml").InventoryDbList.Select(r => $"{r.IDItem}:{r.Equipt}")));
    }

    [Fact]
    public void CraftFactoryListsRecipesAndAllowsCraftingOnlyWithEveryCore() {
        GameObject db = Database();
        CraftDbs crafts = db.GetComponent<CraftDbLoader>().m_oCraftDbList;
        // A third recipe with result item 99 is appended. The listing below still holds only two
        // recipes.
        crafts.CraftDbList = crafts.CraftDbList.Append(new CraftDb { IDCraft = 3, IDItemResult = 99 }).ToArray();
        (TSV.g_nCore1, TSV.g_nCore2, TSV.g_nCore3) = (2, 1, 0);
        Make("GameInterupt", null, typeof(GameInterruptController));
        Make("ButtonCraft", null, typeof(Button));
        Kids(Make("ButtonEquipItemByCraft", null, typeof(Button)), "-Selected");
        GameObject factory = Make("Factory", null);
        const string N = "NumberCore1 NumberCore2 NumberCore3";
        GameObject cores = Kids(Make("NumberCore", factory), N);
        CraftFactoryLoader loader = factory.AddComponent<CraftFactoryLoader>();
        loader.g_goCraft = Kids(Prefab("Craft", typeof(CraftPrefabController)), "CountResult CurrentCount NameItem " + N + " IconItem -IconSelected");
        loader.g_goScrollView = Make("List", null);
        loader.g_srIconItemList = Sprites("Item", 12);
        Host.Step();
        GameObject[] recipes = Entries(loader.g_goScrollView);
        // Each recipe shows +1, the current count out of 5, the item name, and the cores needed of
        // each kind. Repair Kit needs 2, 1, 0 and Trap needs 1, 1, 1.
        Assert.Equal(new[] { "+1|1/5|Repair Kit|2|1|0 Item4", "+1|0/5|Trap|1|1|1 Item10" }, recipes.Select(e => Texts(e, "CountResult CurrentCount NameItem " + N) + " " + Icon(e, "IconItem")));
        Assert.Equal("2|1|0", Texts(cores, N));

        string Pick(int i) {
            recipes[i].GetComponent<CraftPrefabController>().SelectCraft();
            return $"{Usable("ButtonCraft")} {Usable("ButtonEquipItemByCraft")} {On(GameObject.Find("ButtonEquipItemByCraft"))} {Marked(recipes, "IconSelected")}";
        }
        // The cores 2, 1, 0 exactly meet Repair Kit's needs, so crafting is allowed. Equipping is
        // also allowed before anything is equipped.
        Assert.Equal("True True  x-", Pick(0));
        loader.EquipItem();
        // With no third core and none of the item held, Trap can be neither crafted nor equipped.
        Assert.Equal("False False  -x", Pick(1));
        // Each case with one core kind at zero blocks crafting. Only one core of every kind
        // enables it.
        foreach ((int, int, int, bool) c in new[] { (0, 1, 1, false), (1, 0, 1, false), (1, 1, 0, false), (1, 1, 1, true) }) {
            (TSV.g_nCore1, TSV.g_nCore2, TSV.g_nCore3) = (c.Item1, c.Item2, c.Item3);
            Assert.StartsWith(c.Item4 + " ", Pick(1));
        }
        loader.Craft();
        PlayerDb p = DbFile.Load<PlayerDb>("PlayerDb.xml");
        InventoryDb[] saved = DbFile.Load<InventoryDbs>("InventoryDbs.xml").InventoryDbList;
        // Crafting Trap with 1, 1, 1 spends every core, raises Trap to 1/5, and saves its count of
        // 1 while item 4 stays equipped.
        Assert.Equal("0|0|0 False 1/5 0/0/0 4 1 1", $"{Texts(cores, N)} {Usable("ButtonCraft")} {TextOf(recipes[1], "CurrentCount")} {p.Core1}/{p.Core2}/{p.Core3} {p.IDItemEquiped} {saved[2].Count} {saved[0].Equipt}");
        (TSV.g_nCore1, TSV.g_nCore2) = (2, 1);
        // With cores back at 2 and 1, Repair Kit is craftable again. Because it is equipped, its
        // equip button is off but shows Selected.
        Assert.Equal("True False Selected x-", Pick(0));
    }

    /// <summary>
    /// Produces remote pack XML under the root named list, with Price and Count both set to each
    /// number. Packs("GoldDbs", 1, 2, 3) gives three packs.
    /// </summary>
    static string Packs(string list, params int[] counts) =>
        $"<{list}><PackDbList>{string.Concat(counts.Select(n => $"<PackDb><Price>{n}</Price><Count>{n}</Count></PackDb>"))}</PackDbList></{list}>";

    [Fact]
    public void CashShopShowsBothZonesTakesRemotePacksOnceAndPricesTheChosenPack() {
        Database();
        Make("GameInterupt", null, typeof(GameInterruptController));
        GameObject view = Kids(Make("ScrollView", null), "GoldPackZone IAPPackZone");
        CashShopLoaded shop = Make("CashShop", null).AddComponent<CashShopLoaded>();
        shop.g_goScrollView = view;
        shop.g_goPack = Kids(Prefab("Pack", typeof(PackPrefabController)), "Icon Value -Selected");
        shop.g_arIconGoldPackList = Sprites("G", 2);
        shop.g_arIconIAPPackList = Sprites("I", 1);
        string Zones() => string.Join(" ", Entries(view).Select(z => string.Join(",", Entries(z).Select(p => TextOf(p, "Value") + Icon(p)))));
        Host.Step();
        // The defaults are two gold packs with icons G0 and G1, and two IAP packs that both use
        // the single sprite I0.
        Assert.Equal("+1000G0,+6000G1 +10I0,+60I0", Zones());
        shop.g_sDataFromRemoteGold = Packs("GoldDbs", 1, 2, 3);
        Host.Step();
        // There are three gold packs but only two gold sprites, so the third pack reuses G1.
        Assert.Equal("+1G0,+2G1,+3G1 +10I0,+60I0", Zones());
        shop.g_sDataFromRemoteGold = Packs("GoldDbs", 4);
        shop.g_sDataFromRemoteIAP = Packs("IAPDbs", 7);
        Host.Step();
        // The second gold string is ignored while the first IAP string is applied, so each zone
        // takes remote data only once.
        Assert.Equal("+1G0,+2G1,+3G1 +7I0", Zones());

        GameObject buy = Kids(Make("ButtonBuyPack", null, typeof(Button)), "NotSelect -Value -IconIAP -IconDollar");
        buy.GetComponent<Button>().interactable = false;
        GameObject[] packs = Entries(Child(view, "GoldPackZone")).Concat(Entries(Child(view, "IAPPackZone"))).ToArray();
        string Pick(int i) {
            packs[i].GetComponent<PackPrefabController>().SelectPack();
            return $"{Usable("ButtonBuyPack")} {On(buy)} {TextOf(buy, "Value")} {Marked(packs)}";
        }
        // Gold packs are priced in IAP and IAP packs in dollars. Picks index across both zones,
        // gold first.
        Assert.Equal("True Value,IconIAP 2 -x--", Pick(1));
        Assert.Equal("True Value,IconDollar 7 ---x", Pick(3));

        GameObject confirm = Kids(Make("ButtonConfirm", null, typeof(Button)), "Text -IconDollar -IconIAP");
        confirm.GetComponent<Button>().interactable = false;
        BuyPackDialogController dialog = Make("BuyPackDialog", null, typeof(BuyPackDialogController)).GetComponent<BuyPackDialogController>();
        string Shown() => $"{TextOf(confirm, "Text")} {On(confirm)} {Usable("ButtonConfirm")}";
        // Turning the dialog off and on, then stepping, makes it refresh the confirm button for
        // the current pick.
        string Dialog() {
            dialog.gameObject.SetActive(false);
            dialog.gameObject.SetActive(true);
            Host.Step();
            return Shown();
        }
        (int, int) Saved() => (DbFile.Load<PlayerDb>("PlayerDb.xml").Gold, DbFile.Load<PlayerDb>("PlayerDb.xml").IAP);
        Assert.Equal("7$ Text,IconDollar True", Dialog());
        // Without a completed payment, IAP stays at 10. After billing succeeds, buying the 7 pack
        // gives 10 + 7 = 17.
        dialog.BuyPack();
        Assert.Equal((1000, 10), Saved());
        UnityEngine.Purchasing.Billing.paid = true;
        dialog.BuyPack();
        Assert.Equal((1000, 17), Saved());
        Pick(1);
        TSV.g_nIAP = 1;
        // The gold pack costs 2 IAP, so 1 IAP leaves confirm disabled and 3 enables it.
        Assert.Equal("2 Text,IconIAP False", Dialog());
        TSV.g_nIAP = 3;
        Assert.Equal("2 Text,IconIAP True", Dialog());
        dialog.BuyPack();
        // The purchase adds the pack's 2 to gold (1002) and takes 2 IAP (leaving 1). Since 1 is
        // below the price of 2, the dialog at once disables confirm.
        Assert.Equal(((1002, 1), "2 Text,IconIAP False"), (Saved(), Shown()));
    }
}
