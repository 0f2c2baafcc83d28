/*
 * Tests drive the running game with simulated clicks and frames, then check component state (bag
 * cells, body slots, floor loot, gold, stash, merchant stock) and the text lines of the last drawn
 * GUI frame. The helpers build items with fixed stats, find a button's rectangle by parsing the
 * "button [x,y,w,h]" lines in GUI.lastFrame, and click its centre. Most item actions follow a
 * select-then-act pattern: the first Press on an item selects it and shows its info, and the
 * second equips, unequips, stores, sells or buys it. Each test begins with StartGame, and the
 * inventory, loot and item controllers are looked up through InstanceFinder whenever they are
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Floor loot and picking it up, the inventory with the worn items, item info, identify, the
// stash, the merchant, the shop's treasure in the next hub; their rules.
public class InventoryTests : Game
{
    /// <summary>
    /// Screen point of the HUD button that opens and closes the inventory; the same click toggles
    /// the window in both directions.
    /// </summary>
    static readonly Vector2 inventoryButton = new Vector2(1852, 1012);
    /// <summary>
    /// Hub tiles: hubEntry plus one step right serves as a reachable floor tile, and the stash and
    /// merchant tiles are clicked to open those windows.
    /// </summary>
    static readonly Vector2Int hubEntry = new Vector2Int(10, 3), stashTile = new Vector2Int(3, 17), merchantTile = new Vector2Int(15, 17);

    /// <summary>
    /// Each of these properties calls InstanceFinder.Find on every use rather than keeping a
    /// reference, so a use after the restart in the stash test looks the component up again.
    /// </summary>
    static GUI_Inventory Inventory => InstanceFinder.Find<GUI_Inventory>();
    static floorLoot Loot => InstanceFinder.Find<floorLoot>();
    static item_control Items => InstanceFinder.Find<item_control>();

    /// <summary>
    /// Identified sword with damage 4 to 8, durability 20, sell 40 and buy 80; later tests rely on
    /// these numbers (damMax 8 once worn, 40 gold from the merchant, durability 20 after a reload,
    /// 19 after wear).
    /// </summary>
    static ItemClass Sword(string name = "Sword", int reqStr = 0, float ice = 0, bool twoHand = false)
    {
        return new ItemClass { nameID = name, key_nameID = name, type = eItemType.melee, wType = eWeaponType.sword, twoHand = twoHand, damMin = 4, damMax = 8, attSpeed = 1, attackRange = 1.5f,
            iceDamage = ice, reqStrength = reqStr, identified = true, maxDurability = 20, durability = 20, quality = eItemQuality.normalQ, qLvl = 1, priceSell = 40, priceBuy = 80 };
    }

    /// <summary>
    /// Identified armour with durability 10 and the given defense; the tests expect it to be worn
    /// in body slot 6.
    /// </summary>
    static ItemClass Armor(string name, int defense, int reqStr = 0)
    {
        return new ItemClass { nameID = name, key_nameID = name, type = eItemType.armor, defense = defense, reqStrength = reqStr, identified = true, maxDurability = 10, durability = 10, quality = eItemQuality.normalQ, qLvl = 1, priceSell = 30, priceBuy = 60 };
    }

    static void Click(Vector2 point) => Click(point.x, point.y);

    // the middle of the button drawn with this text in the last frame
    static Vector2 Button(string text)
    {
        // The quoted text must match exactly, so "Sword" does not find a "Long Sword" button, and
        // Find returns the first match when several lines carry the same text.
        string line = GUI.lastFrame.Find(l => l.StartsWith("button [") && l.Contains("\"" + text + "\""));
        Assert.True(line != null, text + " is not drawn as a button");
        // Substring(8) skips the eight characters of "button [". The centre is x + w/2 and y +
        // h/2: for [100,200,50,20] it gives (125,210).
        int[] r = Array.ConvertAll(line.Substring(8, line.IndexOf(']') - 8).Split(','), int.Parse);
        return new Vector2(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
    }

    // a click on it, and a frame to draw what it did
    static void Press(string text)
    {
        // This frame makes lastFrame show the current state before the button is looked up. The
        // frame after the click draws the result, so Drawn assertions see it.
        PlayerLoop.Frame();
        Click(Button(text));
        PlayerLoop.Frame();
    }

    /// <summary>
    /// An empty kind matches every line. The numbers are read between the first '[' and the first
    /// ']' of each matching line.
    /// </summary>
    static Rect[] Rects(string kind, string content)
    {
        return GUI.lastFrame.Where(l => l.StartsWith(kind) && l.Contains(content)).Select(l =>
        {
            int[] r = Array.ConvertAll(l.Substring(l.IndexOf('[') + 1, l.IndexOf(']') - l.IndexOf('[') - 1).Split(','), int.Parse);
            return new Rect(r[0], r[1], r[2], r[3]);
        }).ToArray();
    }

    // a click on a cell of the shown bag
    static void PressCell(int cell)
    {
        PlayerLoop.Frame();
        // The bag grid has 5 columns of 135 px cells starting at (1245,540), and the click lands
        // 67 px into the cell. Cell 7 is column 2, row 1, so the click goes to (1582,742).
        Click(1245 + cell % 5 * 135 + 67, 540 + cell / 5 * 135 + 67);
        PlayerLoop.Frame();
    }

    static void Give(params ItemClass[] items)
    {
        // The test fails as soon as AddToBag refuses an item, so callers never give more items
        // than the bags can hold.
        foreach (ItemClass item in items) Assert.True(Inventory.AddToBag(item));
    }

    static void OpenInventory()
    {
        // The same button closes an open inventory, so this helper only works while the window is
        // closed.
        Click(inventoryButton);
        Assert.True(Inventory.guiActive);
    }

    [Fact]
    public void ADropLiesAtItsTileAndAroundItIsListedAndAClickWalksThereAndPicksItUp()
    {
        Player_Control player = StartGame();
        Vector2Int tile = new Vector2Int(12, 8);
        ItemClass sword = Sword("Long Sword"), armor = Armor("Leather Armor", 5);
        ItemClass gold = new ItemClass { nameID = "Gold", type = eItemType.gold, priceSell = 37, identified = true };
        // The first item is placed on the given tile, and the others land on distinct neighbouring
        // tiles. A distance below 1.5 allows only the tile itself and its eight neighbours.
        Loot.DropItems(new List<ItemClass> { sword, armor, gold }, tile);

        Assert.Equal(tile, Loot.GetLoot(tile).tile);
        Assert.Same(sword, Loot.GetLoot(tile).item);
        Assert.All(Loot.loot, l => Assert.True(Vector2Int.Distance(l.tile, tile) < 1.5f));
        Assert.Equal(3, Loot.loot.Select(l => l.tile).Distinct().Count());
        // A world line for a loot item carries its name, quality, tile and screen position.
        Assert.Contains(Scenes.World(), line => line.StartsWith("loot Long Sword normalQ tile 12,8 at 1068 270"));
        Assert.Contains(Scenes.World(), line => line.StartsWith("loot 37 Gold"));

        // Clicking a tile that holds loot shows the "On the floor" list and starts walking there.
        // Pickup happens on arrival, which is why the test waits.
        ClickTile(tile);
        Assert.True(Drawn("\"On the floor\" header_center"));
        Assert.Equal(ePlayerState.walk, player.AI.state);
        Wait(3f);
        Assert.Equal(tile, player.movement.tile);
        // A picked-up item goes to the first free cell of bag 0.
        Assert.Same(sword, Inventory.bag[0][0]);
        Assert.Null(Loot.GetLoot(tile));
        Assert.DoesNotContain(Scenes.World(), line => line.Contains("Long Sword"));

        // The loop iterates over a copy because each pickup removes an entry from Loot.loot.
        foreach (floorLoot.LootClass l in Loot.loot.ToList()) {
            ClickTile(l.tile);
            Wait(1f);
        }
        Assert.Empty(Loot.loot);
        Assert.Same(armor, Inventory.bag[0][1]);
        // The armour takes cell 1 because the sword already holds cell 0. The gold item adds its
        // priceSell of 37 to Inventory.gold instead of taking a bag cell.
        Assert.Equal(37, Inventory.gold);
        Assert.Contains(Scenes.World(), line => line.Contains("gold 37"));
    }

    [Fact]
    public void WithFullBagsTheLootStaysOnTheFloor()
    {
        Player_Control player = StartGame();
        // Fifteen swords fill the one bag, so each cell is taken before the drop is tried.
        for (int i = 0; i < 15; i++) Give(Sword("Sword " + i));
        Loot.DropItems(new List<ItemClass> { Armor("Leather Armor", 5) }, hubEntry + Vector2Int.right);
        ClickTile(hubEntry + Vector2Int.right);
        Wait(1f);

        // The player still walks onto the tile, but the pickup is refused and the item stays in
        // the loot list.
        Assert.Equal(hubEntry + Vector2Int.right, player.movement.tile);
        Assert.Single(Loot.loot);
        Assert.True(Drawn("\"The bags are full\""));
        Assert.DoesNotContain(Inventory.bag[0], item => item.nameID == "Leather Armor");
    }

    [Fact]
    public void TheInventoryButtonShowsBodyAndBagsASecondClickPutsOnAndTakesOff()
    {
        Player_Control player = StartGame();
        ItemClass sword = Sword("Long Sword");
        Give(sword);
        // The melee damage without a weapon is recorded here so it can be compared after the sword
        // is worn.
        float fist = player.attack[(int)eAttackMode.melee].damMax;
        OpenInventory();
        foreach (string text in new[] { "\"Inventory\" header_center", "\"melee weapon\"", "\"0 gold\"", "\"Long Sword\" button", "\"1\" button" })
            Assert.True(Drawn(text), text);
        // HUD buttons use textures named texBt. The expected 27 window rectangles are every
        // texSlot line plus the Long Sword button.
        Rect[] hud = Rects("button", "\"texBt"), window = Rects("", "texSlot").Concat(Rects("button", "\"Long Sword\"")).ToArray();
        Assert.Equal(27, window.Length);
        // Standard axis-aligned overlap test: no window rectangle may intersect any HUD button on
        // either axis.
        Assert.All(window, r => Assert.DoesNotContain(hud, h => h.xMin < r.xMax && r.xMin < h.xMax && h.yMin < r.yMax && r.yMin < h.yMax));

        // The first press only selects the item, so it stays in bag cell 0. The second press moves
        // it to body slot 5 and replaces the fist values with the sword's damMax of 8.
        Press("Long Sword");
        Assert.Same(sword, Inventory.bag[0][0]);
        Press("Long Sword");
        Assert.Same(sword, Inventory.body[5]);
        Assert.Null(Inventory.bag[0][0]);
        Assert.True(player.attEquip[(int)eAttackMode.melee].weapon);
        Assert.Equal(8f, player.attEquip[(int)eAttackMode.melee].damMax);
        Assert.NotEqual(fist, player.attack[(int)eAttackMode.melee].damMax);

        // Two presses on the worn sword take it off, and it returns to the now free bag cell 0.
        Press("Long Sword");
        Press("Long Sword");
        Assert.Null(Inventory.body[5]);
        Assert.Same(sword, Inventory.bag[0][0]);
        Assert.False(player.attEquip[(int)eAttackMode.melee].weapon);
    }

    [Fact]
    public void ASelectedItemShowsItsInfoBesideTheWornOneAndClosingTheInventoryHidesIt()
    {
        StartGame();
        Give(Sword("Short Sword"), Sword("Long Sword"));
        OpenInventory();
        // Two presses wear the Short Sword, and a single press on the Long Sword then selects it,
        // so its info is compared with the worn one.
        Press("Short Sword");
        Press("Short Sword");
        Press("Long Sword");

        Assert.True(Drawn("\"Inventory\" header_center"));
        Assert.True(Drawn("\"Worn\" header_center"));
        // The compare panel spans x 0 to 675 and the info panel 675 to 1245, which is where the
        // bag grid starts.
        Assert.True(Drawn("texture [675,0,570,1080] texInfo"));
        Assert.True(Drawn("texture [0,0,675,1080] texCompare"));
        Click(inventoryButton);
        // The frame redraws the screen after the inventory closes, so the check sees the info
        // panel gone.
        PlayerLoop.Frame();
        Assert.False(Drawn("texInfo"));
    }

    [Fact]
    public void RemovingAWeaponTakesItsIceDamageTypeAndTwoHandsWithIt()
    {
        Player_Control player = StartGame();
        ItemClass axe = Sword("Great Axe", ice: 6, twoHand: true);
        // The weapon type is changed after building, so the axe must drop its own weaponType when
        // removed rather than fall back to the sword's.
        axe.wType = eWeaponType.axe;
        Give(axe);
        OpenInventory();
        Press("Great Axe");
        Press("Great Axe");
        Assert.Equal(6f, player.attEquip[(int)eAttackMode.melee].damIce);
        Press("Great Axe");
        Press("Great Axe");

        // After removal the ice damage is gone from both the equipment value and the final attack,
        // along with twoHand and the axe type.
        Assert.Equal(0f, player.attEquip[(int)eAttackMode.melee].damIce);
        Assert.Equal(0f, player.attack[(int)eAttackMode.melee].damIce);
        Assert.False(player.attEquip[(int)eAttackMode.melee].twoHand);
        Assert.NotEqual(eWeaponType.axe, player.attEquip[(int)eAttackMode.melee].weaponType);
    }

    [Fact]
    public void TheHubStashOpensTakesAndGivesItemsAndKeepsThemOverARestart()
    {
        Player_Control player = StartGame();
        ItemClass sword = Sword("Long Sword"), armor = Armor("Leather Armor", 5), visor = Items.GetItem(eItemType.helm, eItemQuality.set, 5);
        Give(visor, sword, armor);
        OpenInventory();
        // The set helm is worn once and taken off again before the stash is visited.
        Press(visor.nameID);
        Press(visor.nameID);
        Press(visor.nameID);
        Press(visor.nameID);
        Click(inventoryButton);
        ClickTile(new Vector2Int(5, 12));
        Wait(4f);
        ClickTile(stashTile);
        Wait(2f);
        GUI_stash stash = InstanceFinder.Find<GUI_stash>();
        Assert.True(stash.guiActive);
        Assert.True(Inventory.guiActive);
        Assert.True(Drawn("\"Stash\" header_center"));
        // With the inventory and stash both open, the "1" and "2" buttons number three in total.
        Assert.Equal(2, Rects("button", "\"1\"").Length + Rects("button", "\"2\"").Length - 1);

        // While the stash is open, the first press on a bag item selects it under the Inventory
        // header. The second press moves it into the stash's first free cell, so the sword, armour
        // and helm fill stash cells 0, 1 and 2.
        Press("Long Sword");
        Assert.True(Drawn("\"Inventory\" header_center"));
        Press("Long Sword");
        Press("Leather Armor");
        Press("Leather Armor");
        Press(visor.nameID);
        Press(visor.nameID);
        Assert.Same(sword, stash.bag[0][0]);
        Assert.Same(armor, stash.bag[0][1]);
        Assert.Same(visor, stash.bag[0][2]);
        // A stash item is selected the same way under the Stash header, and it returns to the now
        // empty inventory bag cell 0.
        Press("Leather Armor");
        Assert.True(Drawn("\"Stash\" header_center"));
        Press("Leather Armor");
        Assert.Null(stash.bag[0][1]);
        Assert.Same(armor, Inventory.bag[0][0]);
        // The close button shuts the stash and the inventory together.
        Press("texBtClose");
        Assert.False(stash.guiActive || Inventory.guiActive);
        OpenInventory();
        Press("Leather Armor");
        Press("Leather Armor");
        // Defense is recorded with the armour worn so it can be compared after the reload.
        float defense = player.defense.rating;

        Click(1852, 67);
        Wait(1f);
        // The loop is reset and the scenes are rebuilt from save, so everything asserted
        // afterwards has to come from persisted data. Two items remain in the stash because the
        // armour was taken back.
        PlayerLoop.Reset();
        Scenes.Setup(save);
        List<string> log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        OpenMenu();
        Assert.Contains("localStash: 2 Items)", log);
        Click(1515, 430);
        Wait(0.5f);

        // The stash is looked up again because the earlier reference belongs to the scene from
        // before the restart.
        stash = InstanceFinder.Find<GUI_stash>();
        Assert.Equal("Long Sword", stash.bag[0][0].nameID);
        Assert.Equal(20, stash.bag[0][0].maxDurability);
        Assert.Equal(visor.nameID, stash.bag[0][2].nameID);
        // The restored helm's set data must have the same type as the loaded warden set asset.
        Assert.Same(Resources.Load<SetItemClass>("Data/SetData/warden").GetType(), stash.bag[0][2].setData.GetType());
        Assert.Equal(new List<string> { visor.key_nameID }, Items.foundSetItems);
        Assert.Equal("Leather Armor", Inventory.body[6].nameID);
        Assert.Equal(5, Inventory.body[6].defense);
        // The restored worn armour gives the player the same defense rating as before the restart.
        Assert.Equal(defense, InstanceFinder.Find<Player_Control>().defense.rating);
    }

    [Fact]
    public void TheMerchantIsGreetedOpensHisStoreBuysWhatHeIsSoldAndSellsAtThePriceShown()
    {
        Player_Control player = StartGame();
        List<string> log = new List<string>();
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        Give(Sword("Long Sword"));
        ClickTile(new Vector2Int(13, 12));
        Wait(3f);
        ClickTile(merchantTile);
        // Clicking the merchant's tile puts the player in gotoNPC, and arrival opens the merchant
        // and inventory windows and logs the greeting as a quest event.
        Assert.Equal(ePlayerState.gotoNPC, player.AI.state);
        Wait(3f);

        GUI_merchant merchant = InstanceFinder.Find<GUI_merchant>();
        Assert.True(merchant.guiActive);
        Assert.True(Inventory.guiActive);
        Assert.Contains("quest event dungeonNPCTriggered merchant in hub", log);
        Assert.True(Drawn("\"Merchant\" header_center"));

        Press("Long Sword");
        // Selecting the sword shows its sell price of 40. The second press sells it, raising gold
        // from 0 to 40 and emptying the cell.
        Assert.True(Drawn(">40</color> gold"));
        Press("Long Sword");
        Assert.Equal(40, Inventory.gold);
        Assert.Null(Inventory.bag[0][0]);

        // The merchant's stock is read by field name. Null entries are empty slots and are
        // skipped.
        ItemClass[] stock = Get<ItemClass[]>(merchant, "stock");
        Assert.All(stock.Where(item => item != null), item => Assert.True(item.identified && item.priceBuy > 0 && item.durability == item.maxDurability));
        Assert.Contains(stock, item => item != null && item.type == eItemType.armor);
        Assert.Contains(stock, item => item != null && item.type == eItemType.melee);
        ItemClass ware = stock.First(item => item != null && item.type == eItemType.armor);
        // The buy price is priceBuy times barter, cut to an int: 60 at a barter of 1.25 gives 75.
        int price = (int)(ware.priceBuy * player.barter);
        // Gold is set one short of the price so the purchase must be refused and the ware stays in
        // stock.
        Inventory.gold = price - 1;
        Press(ware.nameID);
        // The price is shown with thousands separators in the "n0" format.
        Assert.True(Drawn(">" + price.ToString("n0") + "</color> gold"));
        Press(ware.nameID);
        Assert.True(Drawn("\"Not enough gold\""));
        Assert.Contains(ware, stock);

        // Five gold above the price leaves exactly 5 after buying. The ware goes to bag cell 0,
        // which the earlier sale freed, and leaves the stock.
        Inventory.gold = price + 5;
        Press(ware.nameID);
        Assert.Equal(5, Inventory.gold);
        Assert.Same(ware, Inventory.bag[0][0]);
        Assert.DoesNotContain(ware, stock);
    }

    [Fact]
    public void WhatThePlayerMayNotWearIsRefusedOrFittedWithStatPointsAndTakenOffWhenStrengthGoes()
    {
        Player_Control player = StartGame();
        Game_Control game = InstanceFinder.Find<Game_Control>();
        // Plate Mail needs 3 more strength than the player has, and Full Plate needs 100 more.
        ItemClass heavy = Armor("Plate Mail", 20, player.str + 3), heavier = Armor("Full Plate", 30, player.str + 100);
        Give(heavy, heavier);
        OpenInventory();
        // With stat adjustment off, a missing requirement simply refuses the item.
        game.gameSettings.adjustStatsForItems = false;
        Press("Plate Mail");
        Press("Plate Mail");
        Assert.Null(Inventory.body[6]);
        Assert.True(Drawn("\"You cannot wear that\""));

        // With adjustment on and 5 free points, Full Plate (100 short) is refused. Plate Mail
        // takes 3 points into strength, leaving 2.
        game.gameSettings.adjustStatsForItems = true;
        player.statPoints.avaliable = 5;
        Press("Full Plate");
        Press("Full Plate");
        Assert.Null(Inventory.body[6]);
        Press("Plate Mail");
        Press("Plate Mail");
        Assert.Same(heavy, Inventory.body[6]);
        Assert.Equal(3, player.statPoints.str);
        Assert.Equal(2, player.statPoints.avaliable);

        // Removing those points and recalculating stats makes CheckEquipRequirements move the
        // armour back to the bag.
        player.statPoints.str = 0;
        player.UpdateStats();
        Inventory.CheckEquipRequirements();
        Assert.Null(Inventory.body[6]);
        Assert.Contains(heavy, Inventory.bag[0]);
    }

    [Fact]
    public void ASetBonusComesWithTheSecondPieceAndGoesWithIt()
    {
        Player_Control player = StartGame();
        PropertyClass life = ScriptableObject.CreateInstance<PropertyClass>();
        life.execMode = ePropExecMode.startTrigger;
        life.modType = ePropModType.add;
        life.totalComponent = new List<eCompType> { eCompType.lifeAdd };
        life.description = "+{0} life";
        SetItemClass set = ScriptableObject.CreateInstance<SetItemClass>();
        set.setName = "Twins";
        // The set has three pieces, the third without a name, and four bonus entries of 10 to 40
        // life.
        set.items = new List<SetItemClass.strItems> { new SetItemClass.strItems { itemID = 1, itemName = "Twin Mail" }, new SetItemClass.strItems { itemID = 2, itemName = "Twin Plate" }, new SetItemClass.strItems { itemID = 3 } };
        set.bonusProp = new List<PropertyValue> { new PropertyValue { property = life, value = 10 }, new PropertyValue { property = life, value = 20 }, new PropertyValue { property = life, value = 30 }, new PropertyValue { property = life, value = 40 } };
        ItemClass mail = Armor("Twin Mail", 5), plate = Armor("Twin Plate", 5);
        // The second piece is made a shield so the two pieces go to different body slots.
        plate.type = eItemType.shield;
        foreach (ItemClass piece in new[] { mail, plate }) {
            piece.quality = eItemQuality.set;
            piece.setData = set;
        }
        mail.setItemID = 1;
        plate.setItemID = 2;
        Give(mail, plate);
        float lifeMax = player.lifeMax;
        OpenInventory();

        Press("Twin Mail");
        Press("Twin Mail");
        // One worn piece gives no set bonus.
        Assert.Equal(lifeMax, player.lifeMax);
        Press("Twin Plate");
        Press("Twin Plate");
        // With both pieces worn, lifeMax rises by exactly 30, and equipedSets holds one entry
        // listing ids 1 and 2.
        Assert.Equal(lifeMax + 30, player.lifeMax);
        Assert.Equal(new List<int> { 1, 2 }, Inventory.equipedSets.Single().setItemID);
        // A single press on the worn plate only selects it. Its info lists a "+20 life" bonus line
        // and the other piece's name in colour.
        Press("Twin Plate");
        Assert.True(Drawn("+20 life"));
        Assert.True(Drawn("Twin Mail</color>"));
        // Taking off the plate removes the bonus, but the set entry stays with only id 1.
        Press("Twin Plate");
        Assert.Equal(lifeMax, player.lifeMax);
        Assert.Equal(new List<int> { 1 }, Inventory.equipedSets.Single().setItemID);
    }

    [Fact]
    public void ASetPiecesInfoListsItsSetWithNoPieceWorn()
    {
        StartGame();
        ItemClass visor = Items.GetItem(eItemType.helm, eItemQuality.set, 5);
        Give(visor);
        OpenInventory();
        // One press selects the helm, and its info shows the set name and another piece while no
        // piece is worn.
        Press(visor.nameID);

        Assert.False(Drawn("Set Error"));
        Assert.True(Drawn("• " + visor.setData.setName + " •"));
        Assert.True(Drawn(visor.setData.items[1].itemName + "</color>"));
    }

    [Fact]
    public void HitsWearTheArmourAndAttacksTheWeaponUntilTheyBreakAndComeOff()
    {
        Player_Control player = StartGame();
        ItemClass armor = Armor("Leather Armor", 5), sword = Sword("Long Sword");
        armor.durability = 2;
        Give(armor, sword);
        OpenInventory();
        Press("Leather Armor");
        Press("Leather Armor");
        Press("Long Sword");
        Press("Long Sword");
        float defense = player.defense.rating;

        // Life is refilled before each hit so the damage never kills. The hit size is a share of
        // the defense rating.
        void Hit(float share)
        {
            player.life = player.lifeMax;
            player.GetDamage(new List<DamageClass> { new DamageClass(eDamageType.physic, defense * share, 0, 0) });
        }
        // A hit equal to the rating wears one point, two quarter hits wear none, and a half hit
        // wears the last point.
        Hit(1);
        Assert.Equal(1, armor.durability);
        Hit(0.25f);
        Hit(0.25f);
        Assert.Equal(1, armor.durability);
        Hit(0.5f);
        Assert.Equal(0, armor.durability);
        // At durability 0 the armour moves to the bag, and the rating drops by its defense of 5.
        Assert.Null(Inventory.body[6]);
        Assert.Contains(armor, Inventory.bag[0]);
        Assert.Equal(defense - 5, player.defense.rating);

        // Ten melee durability updates with 0 wear the sword by only one point, from 20 to 19.
        for (int i = 0; i < 10; i++) Inventory.UpdateDurability(eAttackMode.melee, 0);
        Assert.Equal(19, sword.durability);
        Press("Leather Armor");
        Press("Leather Armor");
        // A broken item is refused when the player tries to wear it again.
        Assert.True(Drawn("\"You cannot wear that\""));
    }

    [Fact]
    public void ABagLostWithItsInventoryGrowItemFallsToTheFloorAroundThePlayer()
    {
        Player_Control player = StartGame();
        // The armour carries a startTrigger property that adds 1 to inventoryGrow.
        PropertyClassNew grow = new PropertyClassNew { execMode = ePropExecMode.startTrigger, modType = ePropModType.add, totalComponent = new List<eCompType> { eCompType.inventoryGrow }, value = 1, itemComponent = new List<eItemCompType>() };
        ItemClass belt = Armor("Pouch Armor", 2);
        belt.property.Add(grow);
        Give(belt);
        OpenInventory();
        Press("Pouch Armor");
        Press("Pouch Armor");
        // A frame passes before bagNumberMax is read so the equipped property can take effect.
        PlayerLoop.Frame();
        Assert.Equal(2, Inventory.bagNumberMax);
        // The armour has left bag 0 for the body, so fifteen swords fill bag 0 and the sixteenth
        // lands in bag 1, cell 0.
        for (int i = 0; i < 16; i++) Give(Sword("Sword " + i));
        Assert.Equal("Sword 15", Inventory.bag[1][0].nameID);
        Assert.True(Drawn("\"2\" button"));

        Press("Pouch Armor");
        Press("Pouch Armor");
        PlayerLoop.Frame();
        Assert.Equal(1, Inventory.bagNumberMax);
        Assert.All(Inventory.bag[1], Assert.Null);
        // Without the second bag, bag 1 is cleared and two items end up on the floor beside the
        // player.
        Assert.Equal(2, Loot.loot.Count);
        Assert.All(Loot.loot, l => Assert.True(Vector2Int.Distance(l.tile, player.movement.tile) < 1.5f));
    }

    [Fact]
    public void AnUnidentifiedItemIsIdentifiedByASecondClickWhenTheCooldownAllows()
    {
        Player_Control player = StartGame();
        // The seed makes both rare melee drops repeat from run to run.
        UnityEngine.Random.InitState(1);
        ItemClass first = Items.ItemDrop(Items.treasureType[(int)eLootType.rareMelee][0], 12).Single();
        ItemClass second = Items.ItemDrop(Items.treasureType[(int)eLootType.rareMelee][0], 12).Single();
        Assert.False(first.identified || second.identified);
        // The onItem durability percent and flat ice values are summed here to predict the stats
        // after identify.
        int durability = first.property.Where(p => p.execMode == ePropExecMode.onItem && p.itemComponent.Contains(eItemCompType.Item_durability)).Sum(p => p.value);
        int ice = first.property.Where(p => p.execMode == ePropExecMode.onItem && p.itemComponent.Contains(eItemCompType.Item_damIce)).Sum(p => p.value);
        int maxDurability = first.maxDurability;
        float iceDamage = first.iceDamage;
        Give(first, second);
        OpenInventory();

        PressCell(0);
        Assert.True(Drawn("\"click again to identify\""));
        Assert.True(Drawn("not identified"));
        PressCell(0);
        Assert.True(first.identified);
        // maxDurability is scaled by (percent + 100) / 100 and rounded: 20 with +30 gives 26. Ice
        // damage is added flat.
        Assert.Equal(Mathf.RoundToInt(maxDurability * (durability + 100) / 100f), first.maxDurability);
        Assert.Equal(iceDamage + ice, first.iceDamage);
        Assert.False(Drawn("not identified"));

        PressCell(1);
        // Right after the first identify, the cooldown refuses the second item and shows the
        // seconds left.
        PressCell(1);
        Assert.False(second.identified);
        Assert.True(Drawn("\"Identify in 10 s\""));
        // One second short of the cooldown still refuses, and the next second allows it.
        Wait(player.cooldownIdentify - 1);
        PressCell(1);
        Assert.False(second.identified);
        Wait(1);
        PressCell(1);
        Assert.True(second.identified);
    }

    [Fact]
    public void TheShopsFreeTreasureLiesInTheNextHubAndIsPickedUp()
    {
        Player_Control player = StartGame();
        // The shop is opened as from the menu, and the free treasure is queued in
        // itemsToDropInNextHUB instead of going to the bag.
        InstanceFinder.Find<GUI_shop>().InitShop(eShopFrom.menue, 0f);
        Wait(1.5f);
        Press("texFreeTreasure");
        ItemClass gift = InstanceFinder.Find<GUI_DungeonReward>().itemsToDropInNextHUB.Single();
        Assert.True(Drawn("Dropped to Floor"));
        Press("texBtContinue");
        // After continuing and the click at this point, the next hub drains the queue and places
        // the item on the player's tile.
        Click(1700, 930);
        Wait(1.5f);

        floorLoot.LootClass lying = Loot.loot.Single();
        Assert.Same(gift, lying.item);
        Assert.Equal(player.movement.tile, lying.tile);
        Assert.Empty(InstanceFinder.Find<GUI_DungeonReward>().itemsToDropInNextHUB);
        Assert.Contains(Scenes.World(), line => line.StartsWith("loot " + gift.nameID));
        // The item lies on the player's own tile, so clicking it picks it up without any wait.
        ClickTile(lying.tile);
        Assert.Same(gift, Inventory.bag[0][0]);
        Assert.Empty(Loot.loot);
    }
}
