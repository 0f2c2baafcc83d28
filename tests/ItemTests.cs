/*
 * Tests item_control's and item_info's logic without a running game. The constructor loads English
 * localization, creates an item_control, configures it through Scenes.SetupItemControl and
 * initializes it. Tests seed UnityEngine.Random so drop, quality and affix rolls repeat, and reach
 * private members with Call and Get by name. The last two tests build a minimal item_info with an
 * inventory, player and game control to read its detail lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Item data and loot: drops from treasure classes, the quality roll, gold, affixes, cost and
// identify; item_control's and item_info's mended slips.
public class ItemTests : Game
{
    /// <summary>
    /// xUnit creates a new test class instance for each test, so each test gets its own
    /// item_control and its own found-unique and found-set lists.
    /// </summary>
    readonly item_control items;

    public ItemTests()
    {
        Localization.ParseLocalization(File.ReadAllLines(Localization.GetLanguagePath(SystemLanguage.English)));
        items = new GameObject("item_control").AddComponent<item_control>();
        Scenes.SetupItemControl(items);
        items.Initialize();
    }

    /// <summary>
    /// Builds a treasure class with no children that drops one auto-typed item at the given level,
    /// with the given unique chance.
    /// </summary>
    static TreasureClass Leaf(eItemType type, int qlvl, float chanceUnique = 0)
    {
        TreasureClass tc = ScriptableObject.CreateInstance<TreasureClass>();
        tc.autoTcType = type;
        tc.Qlvl = qlvl;
        tc.chanceUnique = chanceUnique;
        return tc;
    }

    /// <summary>
    /// Copies the loaded PropertyClass asset's fields into a PropertyClassNew carrying the given
    /// value.
    /// </summary>
    static PropertyClassNew Property(string name, int value)
    {
        PropertyClass p = Resources.Load<PropertyClass>("Data/PropertyClass/" + name);
        return new PropertyClassNew { key_description = p.keyName, description = p.description, execMode = p.execMode, modType = p.modType,
            itemComponent = p.itemComponent, totalComponent = p.totalComponent, costMultiplier = p.costMultiplier, value = value };
    }

    [Fact]
    public void AMonsterDropsGoldAndItemsOfEveryQualityFromItsLevelBand()
    {
        var seen = new HashSet<string>();
        // Seeds are tried until all eight categories have been seen, or up to 1000 seeds. The seed
        // is reset for each treasure class, so every class rolls the same sequence.
        for (int seed = 0; seen.Count < 8 && seed < 1000; seed++)
        {
            foreach (TreasureClass tc in items.treasureType[(int)eLootType.rare])
            {
                UnityEngine.Random.InitState(seed);
                foreach (ItemClass item in items.ItemDrop(tc, tc.Qlvl))
                {
                    seen.Add(item.type == eItemType.gold ? "gold" : item.quality.ToString());
                    if (item.type == eItemType.gold) { Assert.True(item.priceSell > 0); continue; }
                    // Unique and set items keep a low fixed level of at most 3, while other items
                    // roll between 2 below the class level and the level itself.
                    if (item.quality == eItemQuality.unique || item.quality == eItemQuality.set) Assert.True(item.qLvl <= 3);
                    else Assert.InRange(item.qLvl, tc.Qlvl - 2, tc.Qlvl);
                    // An item is identified exactly when it has no properties.
                    Assert.Equal(item.property.Count == 0, item.identified);
                }
            }
        }
        Assert.Equal(new[] { "gold", "highQ", "lowQ", "magic", "normalQ", "rare", "set", "unique" }, seen.OrderBy(q => q, StringComparer.Ordinal));
    }

    [Fact]
    public void AMerchantsTreasureClassesSellNormalAndMagicItemsOfTheirKind()
    {
        var qualities = new HashSet<eItemQuality>();
        UnityEngine.Random.InitState(3);
        for (int i = 0; i < 20; i++)
        {
            foreach (ItemClass item in items.ItemDrop(items.treasureType[(int)eLootType.merchantArmor][0], 3))
            {
                Assert.Equal(eItemType.armor, item.type);
                qualities.Add(item.quality);
            }
        }
        // Twenty merchant armour drops produce only armour, and only normal and magic qualities.
        Assert.Equal(new[] { eItemQuality.magic, eItemQuality.normalQ }, qualities.OrderBy(q => q));
    }

    [Fact]
    public void AUniqueRollFallsToSetThenRareOnceItsItemHasDropped()
    {
        // A unique chance of 1024 forces the unique roll. Once Stormcrown is found, the next roll
        // falls to the set helm, and once that is found, to rare.
        TreasureClass helm = Leaf(eItemType.helm, 3, 1024);
        ItemClass[] drops = Enumerable.Range(0, 3).Select(i => items.ItemDrop(helm, 3).Single()).ToArray();

        Assert.Equal(new[] { eItemQuality.unique, eItemQuality.set, eItemQuality.rare }, drops.Select(item => item.quality));
        Assert.Equal("Stormcrown", drops[0].nameID);
        Assert.Equal("Warden's Visor", drops[1].nameID);
        Assert.Equal("Warden's Vigil", drops[1].setData.setName);
        Assert.Equal(new[] { "unique.stormcrown" }, items.foundUniqueItems);
        Assert.Equal(new[] { "set.wardenVisor" }, items.foundSetItems);
    }

    [Fact]
    public void GoldComesInTheStackOfItsAmount()
    {
        items.findGold = 1;
        ItemClass gold = items.ItemDrop(Leaf(eItemType.gold, 100), 13).Single();

        // 10 * 1.15^13 + 1 = 62.5 gold is 13 steps of 1.15 above goldBase: stack 13 / 4 = 3
        Assert.InRange(gold.priceSell, 62, 63);
        Assert.Equal("Icons/gold4", gold.iconTexturePath);
        Assert.Equal(eItemQuality.normalQ, gold.quality);
    }

    [Fact]
    public void AffixesOfOneGroupNeverRollTogether()
    {
        // A strength-weighted two-handed sword at level 12 is the base that affixes are rolled
        // for.
        ItemClass greatSword = new ItemClass { type = eItemType.melee, wType = eWeaponType.sword, twoHand = true, weight = eWeightClass.strength, qLvl = 12 };
        string[] damage = { "affix.sharp", "affix.cruel" }, element = { "affix.burning", "affix.freezing", "affix.venomous" };
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // GetAffix is private and called by name. Over twenty seeds it yields three prefixes:
            // one from the damage group, one element, plus heavy.
            var prefixes = (List<AffixClass>)Call(items, "GetAffix", "prefix", 6, greatSword, 40f, false);
            string[] keys = prefixes.Select(a => a.keyName).ToArray();

            Assert.Equal(3, keys.Length);
            Assert.Single(keys, damage.Contains);
            Assert.Single(keys, element.Contains);
            Assert.Contains("affix.heavy", keys);
        }
    }

    [Fact]
    public void TheCostIsTheTypesBaseTimesLevelSquaredAndQualityPlusTheProperties()
    {
        ItemClass sword = new ItemClass { type = eItemType.melee, wType = eWeaponType.sword, qLvl = 10, quality = eItemQuality.magic };
        sword.property.Add(new PropertyClassNew { value = 5, affixFrequency = 3, costMultiplier = 2 });
        sword.property.Add(new PropertyClassNew { value = 3, costMultiplier = 1 });
        items.CalculateItemCost(sword);

        // 2.5 * 10^2 * 1.5 = 375; properties (11-3)*2*5 + (11-0)*1*5 = 135
        Assert.Equal(380, sword.priceUnidentified);
        Assert.Equal(520, sword.priceSell);
        Assert.Equal(1050, sword.priceBuy);
        Assert.Equal(1300, sword.priceGambler);

        // The two-handed sword and the spear, both normal quality, get different sell prices. An
        // item without properties comes out identified.
        ItemClass claymore = new ItemClass { type = eItemType.melee, wType = eWeaponType.sword, twoHand = true, qLvl = 10, quality = eItemQuality.normalQ };
        ItemClass pike = new ItemClass { type = eItemType.melee, wType = eWeaponType.spear, twoHand = true, qLvl = 10, quality = eItemQuality.normalQ };
        Assert.Equal(380, items.CalculateItemCost(claymore).priceSell);
        Assert.Equal(210, items.CalculateItemCost(pike).priceSell);
        Assert.True(pike.identified);

        // A negative property drops the sell price to 12 to 19, while the buy price stays 1050.
        sword.property[1].value = -3;
        Assert.InRange(items.CalculateItemCost(sword).priceSell, 12, 19);
        Assert.Equal(1050, sword.priceBuy);
    }

    [Fact]
    public void IdentifyAppliesTheOnItemPropertiesOnce()
    {
        ItemClass armor = new ItemClass { type = eItemType.armor, defense = 50, maxDurability = 20, durability = 20 };
        armor.component = new List<ItemComponent> { new ItemComponent(eItemCompType.Item_durability, 0), new ItemComponent(eItemCompType.Item_defAdd, 0), new ItemComponent(eItemCompType.Item_defProc, 0) };
        armor.property = new List<PropertyClassNew> { Property("defProc", 20), Property("defAdd", 5), Property("durability", 50), Property("strength", 3) };

        // The second call changes nothing. Defense becomes 50 × 1.2 = 60 + 5 = 65, so the percent
        // applies before the flat add (adding first would give 66), and durability becomes 20 ×
        // 1.5 = 30.
        items.IdentifyItem(armor);
        items.IdentifyItem(armor);

        Assert.True(armor.identified);
        Assert.Equal(65, armor.defense);
        Assert.Equal(30, armor.maxDurability);

        armor.identified = false;
        // The indestructible property sets maxDurability to 0.
        armor.property = new List<PropertyClassNew> { Property("indestructible", 1000) };
        items.IdentifyItem(armor);
        Assert.Equal(0, armor.maxDurability);
    }

    [Fact]
    public void AxesSoundLikeBladesAndDaggersBlockWithTheStabSound()
    {
        ItemClass axe = items.AddAudioClips(new ItemClass { type = eItemType.melee, wType = eWeaponType.axe });
        ItemClass dagger = items.AddAudioClips(new ItemClass { type = eItemType.melee, wType = eWeaponType.dagger });

        // The axe uses the blade block and impact sounds, and the dagger uses the stab sound for
        // blocking.
        Assert.Same(items.sfxBlockBlade, axe.sfxBlock);
        Assert.Same(items.sfxImpactBlade, axe.sfxImpact);
        Assert.Same(items.sfxBlockStab, dagger.sfxBlock);
    }

    [Fact]
    public void UpdatingAUniqueKeepsItsMaximumDurability()
    {
        UnityEngine.Random.InitState(1);
        ItemClass emberfang = items.GetItem(eItemType.melee, eItemQuality.unique, 3, eWeaponType.sword);
        // Version 0 makes the item out of date. The update brings it to version 1 and keeps both
        // its maximum and its current durability of 5.
        emberfang.version = 0;
        emberfang.durability = 5;

        ItemClass updated = items.UpdateUniqueItem(emberfang);

        Assert.Equal("unique.emberfang", updated.key_nameID);
        Assert.Equal(1, updated.version);
        Assert.Equal(emberfang.maxDurability, updated.maxDurability);
        Assert.Equal(5, updated.durability);
    }

    [Fact]
    public void GetItemTakesTheHighestBaseNotAboveTheLevel()
    {
        // At level 5 and at level 12, each call picks the highest base armour whose level does not
        // exceed the given one.
        Assert.Equal("item.quiltedArmor", items.GetItem(eItemType.armor, eItemQuality.normalQ, 5).key_nameID);
        Assert.Equal("item.chainMail", items.GetItem(eItemType.armor, eItemQuality.normalQ, 12).key_nameID);
    }

    // item_info over a worn item, the way the inventory shows a bag item
    static List<string> InfoLines(ItemClass shown, ItemClass worn, int slot)
    {
        new GameObject("Game_Control").AddComponent<Game_Control>();
        GUI_Inventory inventory = new GameObject("GUI_Inventory").AddComponent<GUI_Inventory>();
        new GameObject("Player").AddComponent<Player_Control>();
        item_info info = new GameObject("item_info").AddComponent<item_info>();
        // Eight quality colours and six damage-type colours are set before Initialize. The worn
        // item is put in the given body slot to be compared against.
        info.colorItemQuality = new Color[8];
        info.colorDamageType = new[] { Color.white, Color.red, Color.green, Color.blue, Color.gray, Color.magenta };
        info.Initialize();
        inventory.body[slot] = worn;
        info.ShowItemInfo(shown, eItemFrom.inventory);
        return Get<List<string>[]>(info, "details")[0];
    }

    [Fact]
    public void AShorterCastTimeThanTheWornRelicsIsShownAsBetter()
    {
        ItemClass fast = new ItemClass { type = eItemType.relic, identified = true, force = 10, castSpeed = 0.8f };
        ItemClass slow = new ItemClass { type = eItemType.relic, identified = true, force = 10, castSpeed = 1.2f };

        // Relics are compared in slot 0. The lower castSpeed, 0.8 against 1.2, ends the cast time
        // line with a green up arrow.
        string line = InfoLines(fast, slow, 0).Single(l => l.StartsWith("cast time"));

        Assert.EndsWith("<color=green>▲</color>", line);
    }

    [Fact]
    public void IceAffixLinesAreInTheIceColour()
    {
        ItemClass sword = new ItemClass { type = eItemType.melee, wType = eWeaponType.sword, identified = true, damMin = 2, damMax = 5, attSpeed = 1 };
        sword.property.Add(Property("damIce", 3));

        // The ice line uses colorDamageType index 3, which is Color.blue and is written as
        // #0000ffff.
        Assert.Contains("<color=#0000ffff>+3 ice damage</color>", InfoLines(sword, null, 5));
    }
}
