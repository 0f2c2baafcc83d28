/*
 * Builds, prices, identifies and refreshes game items from ScriptableObject data loaded through
 * Resources. Initialize has to run first, because it fills the treasure-class table and the base,
 * unique, set, gold, affix and property arrays that the generators read. ItemDrop hands each
 * treasure class to GetItemFromTC, while GetItem builds a requested type directly. Both choose a
 * base item by quality level, fall back from unique to set to rare, then run SetupNewItem,
 * AdjustItemStats, AdjustSockets, AddRandomProperties and CalculateItemCost in that order.
 * foundUniqueItems and foundSetItems stop a unique or set item from being generated twice, and
 * IdentifyItem folds rolled properties into final stats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class item_control : MonoBehaviour {
    /// <summary>
    /// Player magic-find value. RollItemQualityFromTC turns it into a diminishing modifier,
    /// findMagic * EMF / (findMagic + EMF), which shrinks the roll range and so raises the chance
    /// of unique, set, rare and magic results.
    /// </summary>
    public float findMagic = 0;
    /// <summary>
    /// Multiplier on the gold roll. The other bound of a gold drop is 1 + minGold * findGold, so at
    /// 0 that bound is 1 and the roll falls between 1 and minGold.
    /// </summary>
    public float findGold = 0;

    /// <summary>
    /// AddAudioClips assigns these clip arrays by reference to weapon items. Block and impact clips
    /// are chosen by weapon class (blunt, blade, stab, arrow), and attack clips by ranged, dagger
    /// or two-hand.
    /// </summary>
    [Header("Audio Files")]
    public AudioClip[] sfxBlockArrow;
    public AudioClip[] sfxBlockBlade;
    public AudioClip[] sfxBlockBlunt;
    public AudioClip[] sfxBlockStab;
    public AudioClip[] sfxImpactArrow;
    public AudioClip[] sfxImpactBlade;
    public AudioClip[] sfxImpactBlunt;
    public AudioClip[] sfxImpactStab;
    public AudioClip[] sfxAttackArrow;
    public AudioClip[] sfxAttackSmall;
    public AudioClip[] sfxAttackMedium;
    public AudioClip[] sfxAttackLarge;

    /// <summary>
    /// Scale for gold drops: minGold grows from it by a factor of 1.15 per monster level, and the
    /// ratio of the rolled amount to it picks the goldStack entry.
    /// </summary>
    [Header("max. Gold on Level 1")]
    public float goldBase;

    /// <summary>
    /// Quality roll parameters. Entries 0 to 3 serve unique, set, rare and magic in
    /// RollItemQualityFromTC, and entries 4 and 5 serve the base-quality roll in
    /// SetBaseQualityValues, so the array needs at least six entries.
    /// </summary>
    [Header("Item Quality")]
    public ItemRatio[] itemRatio;

    /// <summary>
    /// Price inputs for CalculateItemCost. qualityCostFactor, itemTypeBaseCost and
    /// weaponTypeBaseCost are indexed by the integer value of eItemQuality, eItemType and
    /// eWeaponType, so each needs an entry for every value that reaches pricing.
    /// </summary>
    [Header("ItemCost")]
    public float propertyBaseCost;
    public float[] qualityCostFactor;
    public float[] itemTypeBaseCost;
    public float[] weaponTypeBaseCost;
    public float twoHandMultiplier;
    public float overallScaleFactor;
    public float merchantCharge;
    public float GamblerCharge;

    /// <summary>
    /// Keys of unique and set items already in play. The AlreadyDroped checks both search and
    /// append to these lists, and GetAllUniqueItems and GetAllSetItems replace them with what the
    /// inventory and stash hold.
    /// </summary>
    public List<string> foundUniqueItems;
    public List<string> foundSetItems;

    /// <summary>
    /// One array of TreasureClass assets per eLootType, indexed by the enum's integer value and
    /// filled in Initialize.
    /// </summary>
    public TreasureClass[][] treasureType;

    /// <summary>
    /// Data tables loaded by Initialize. They start as empty arrays, so the base-item searches find
    /// no candidates and return null if they run before Initialize.
    /// </summary>
    private BaseItemClass[] baseItem = new BaseItemClass[0];
    private BaseItemClass[] uniqueItem = new BaseItemClass[0];
    private BaseItemClass[] setItem = new BaseItemClass[0];
    private BaseItemClass[] goldStack = new BaseItemClass[0];
    private PropertyClass[] propertyClass = new PropertyClass[0];
    private AffixClass[] listPrefix = new AffixClass[0];
    private AffixClass[] listSuffix = new AffixClass[0];

    /// <summary>
    /// Cached once. Its length sizes treasureType, so a loot type without a load line in Initialize
    /// keeps a null slot.
    /// </summary>
    private static readonly string[] eLootTypeNames = Enum.GetNames(typeof(eLootType));

    /// <summary>
    /// Loads every data table from Resources and translates display names through Localization.
    /// Each loot type maps to one folder of TreasureClass assets, and the slot comes from the enum
    /// value, so the order of these lines does not matter.
    /// </summary>
    public void Initialize() {
        //TC
        treasureType = new TreasureClass[eLootTypeNames.Length][];
        treasureType[(int)eLootType.standard] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Standard");
        treasureType[(int)eLootType.champ] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Champ");
        treasureType[(int)eLootType.rare] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Rare");
        treasureType[(int)eLootType.boss] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/03_Mon_Super");
        treasureType[(int)eLootType.chest] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/02_Chest_Standard");
        treasureType[(int)eLootType.chestGood] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/02_Chest_Good");
        treasureType[(int)eLootType.jeweler] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/04_Jeweler");
        treasureType[(int)eLootType.chestUnique] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/02_Chest_Unique");
        treasureType[(int)eLootType.rareMelee] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Melee");
        treasureType[(int)eLootType.rareRanged] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Ranged");
        treasureType[(int)eLootType.rarePotion] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Potion");
        treasureType[(int)eLootType.rareArmor] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Armor");
        treasureType[(int)eLootType.rareHelm] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Helm");
        treasureType[(int)eLootType.rareShield] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Shield");
        treasureType[(int)eLootType.rareGloves] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Gloves");
        treasureType[(int)eLootType.rareBoots] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Boots");
        treasureType[(int)eLootType.rareJewelry] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/05_Rare_Jewelry");
        treasureType[(int)eLootType.merchantArmor] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Armor");
        treasureType[(int)eLootType.merchantBoots] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Boots");
        treasureType[(int)eLootType.merchantGloves] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Gloves");
        treasureType[(int)eLootType.merchantHelm] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Helm");
        treasureType[(int)eLootType.merchantMelee] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Melee");
        treasureType[(int)eLootType.merchantPotion] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Potion");
        treasureType[(int)eLootType.merchantRanged] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Ranged");
        treasureType[(int)eLootType.merchantShield] = Resources.LoadAll<TreasureClass>("Data/TreasureClass/06_Merchant_Shield");
        

        //Item
        baseItem = LoadBaseItemClasses("Data/BaseItem");
        uniqueItem = LoadBaseItemClasses("Data/BaseItemUnique");
        setItem = LoadBaseItemClasses("Data/SetItem");
        goldStack = LoadBaseItemClasses("Data/Gold");

        //Affixe
        listSuffix = LoadAffixClasses("Data/Affix/Suffix");
        listPrefix = LoadAffixClasses("Data/Affix/Prefix");

        //Property
        propertyClass = LoadPropertyClasses("Data/PropertyClass");
        // The returned array is not stored. The call is kept for its side effect of writing
        // translated set and item names onto the loaded SetItemClass assets.
        LoadSetClasses("Data/SetData");
    }

    /// <summary>
    /// Translates each set's name and each named entry of its items list. Entries with an empty
    /// key_itemName keep their current itemName.
    /// </summary>
    private static SetItemClass[] LoadSetClasses(string pathToLoad) {
        SetItemClass[] objectsToLoad = Resources.LoadAll<SetItemClass>(pathToLoad);
        foreach (SetItemClass objectToLoad in objectsToLoad) {
            objectToLoad.setName = Localization.Translate(objectToLoad.key_setName);
            if (objectToLoad.items != null && objectToLoad.items.Count > 0) {
                for (int m = 0; m < objectToLoad.items.Count; m++) {
                    if (!string.IsNullOrEmpty(objectToLoad.items[m].key_itemName)) {
                        SetItemClass.strItems q = objectToLoad.items[m]; // get an updatable copy
                        q.itemName = Localization.Translate(q.key_itemName);   // make any change(s) to local variables ...
                        objectToLoad.items[m] = q; // put the updated copy back - thus updating the array's entry
                    }
                }
            }
        }
        return objectsToLoad;
    }
    /// <summary>
    /// Writes the translation of keyName into description on each loaded asset and returns the same
    /// array.
    /// </summary>
    private static PropertyClass[] LoadPropertyClasses(string pathToLoad) {
        PropertyClass[] objectsToLoad = Resources.LoadAll<PropertyClass>(pathToLoad);
        foreach (PropertyClass objectToLoad in objectsToLoad) {
            objectToLoad.description = Localization.Translate(objectToLoad.keyName);
        }
        return objectsToLoad;
    }
    /// <summary>
    /// The affix and base-item loaders both store the translated keyName in nameID, which later
    /// becomes the item name or the affix part of a name.
    /// </summary>
    private static AffixClass[] LoadAffixClasses(string pathToLoad) {
        AffixClass[] objectsToLoad = Resources.LoadAll<AffixClass>(pathToLoad);
        foreach (AffixClass objectToLoad in objectsToLoad) {
            objectToLoad.nameID = Localization.Translate(objectToLoad.keyName);
        }
        return objectsToLoad;
    }
    private static BaseItemClass[] LoadBaseItemClasses(string pathToLoad) {
        BaseItemClass[] objectsToLoad = Resources.LoadAll<BaseItemClass>(pathToLoad);
        foreach (BaseItemClass objectToLoad in objectsToLoad) {
            objectToLoad.nameID = Localization.Translate(objectToLoad.keyName);
        }
        return objectsToLoad;
    }

    /// <summary>
    /// Rebuilds a stored unique or set item from the current asset when the asset's version differs
    /// from the item's. A match needs the same key or the same translated name, and the first
    /// mismatching candidate wins. Returns null when the quality is neither unique nor set, when no
    /// candidate matches, or when the versions agree.
    /// </summary>
    public ItemClass UpdateUniqueItem(ItemClass oldItem) {
        bool update = false;
        BaseItemClass item = ScriptableObject.CreateInstance("BaseItemClass") as BaseItemClass;

        if (oldItem.quality == eItemQuality.unique) {
            foreach (BaseItemClass candidate in uniqueItem) {
                if (candidate.keyName == oldItem.key_nameID || candidate.nameID == oldItem.nameID) {
                    if (candidate.version != oldItem.version) {
                        update = true;
                        item = candidate;
                        break;
                    }
                }
            }
        }
        else if (oldItem.quality == eItemQuality.set) {
            foreach (BaseItemClass candidate in setItem) {
                if (candidate.keyName == oldItem.key_nameID || candidate.nameID == oldItem.nameID) {
                    if (candidate.version != oldItem.version) {
                        update = true;
                        item = candidate;
                        break;
                    }
                }
            }
        }

        // The keyName test skips a candidate with an empty key, and null is then returned, so the
        // caller keeps the old item.
        if (update && item != null && !string.IsNullOrEmpty(item.keyName)) {
            Debug.Log("Update Item: " + oldItem.key_nameID + ", version: " + oldItem.version + " (current version: " + item.version);

            ItemClass newItem = new ItemClass();
            
            // Example: with maxDurability 40 the limit is 38, so durability 39 counts as full and
            // comes back as the new maximum.
            bool isFull = false;
            // An item within 5% of full durability stays full after the update.
            if (oldItem.durability > (oldItem.maxDurability * 0.95f) ) {isFull = true;}
            
            // The rebuild repeats the generation pipeline with the old quality and takes fixed
            // properties from the current asset. Sockets are copied from the old item instead of
            // being rolled again, because AdjustSockets is not called here.
            newItem.quality = oldItem.quality;
            newItem.property = GetFixedProperties(item);
            newItem.component = GetComponents(item);
            newItem = SetupNewItem(newItem, item);
            newItem.socketCount = oldItem.socketCount;
            
            newItem.examined = true;
            // The unique or set quality gives a fresh modifier of 1.2 to 1.4 on defense or weapon
            // damage, so these stats are rerolled rather than carried over.
            newItem = AdjustItemStats(newItem, item);
            newItem = CalculateItemCost(newItem);
            if (!newItem.identified) { newItem = IdentifyItem(newItem); }
            // The old maxDurability overwrites whatever IdentifyItem computed from durability
            // properties, so the item keeps its prior maximum.
            newItem.maxDurability = oldItem.maxDurability;

            if (isFull) {newItem.durability = newItem.maxDurability;}
            else { newItem.durability = oldItem.durability; }

            return newItem;
        } else { return null; }
    }

    /// <summary>
    /// Produces one item for each TreasureClass that Get returns for the given class, and skips
    /// null results where no base item was in range. With analize set, each entry gets only a
    /// quality roll and type data through GetItemStatistics instead of a full item.
    /// </summary>
    public List<ItemClass> ItemDrop(TreasureClass treasureClass, int mLvl, bool noCrap = false, bool analize = false) {
        List<ItemClass> itemList = new List<ItemClass>();
        List<TreasureClass> tcList = treasureClass.Get(treasureClass);
        foreach (TreasureClass tc in tcList) {
            ItemClass tmpItem = new ItemClass();
            if (!analize) { tmpItem = GetItemFromTC(tc, mLvl, noCrap); }
            else { tmpItem = GetItemStatistics(tc, mLvl, noCrap); }
            if (tmpItem != null) { itemList.Add(tmpItem); }
        }

        return itemList;
    }

    /// <summary>
    /// Builds an item of a requested type and quality. The base is the highest qLvl not above lvl.
    /// For melee and ranged items it must also match weaponType and twoHand. On equal qLvl the
    /// earlier array entry is kept, because the test is strictly greater. The item is flagged
    /// fromMerchant and identified before it is returned, which also fills durability to the
    /// maximum.
    /// </summary>
    public ItemClass GetItem(eItemType itemType, eItemQuality quality, int lvl, eWeaponType weaponType = eWeaponType.all, bool twoHand = false, int monLvl = 0, bool noCrap = false) {
        if (monLvl == 0) { monLvl = lvl; } //no monLvl? then this item was paid, max Affix-lvl = item-Lvl

        BaseItemClass baseItemLvl = ScriptableObject.CreateInstance("BaseItemClass") as BaseItemClass;
        int itemBaseIndex = -1;

        //find basePoint of type
        for (int i = 0; i < baseItem.Length; i++) {
            // Weapons must match type, weapon class and hand count, while other types match on
            // type alone. Example: lvl 12 with bases at qLvl 5, 10 and 15 selects the qLvl 10
            // entry.
            if (baseItem[i].type == eItemType.melee || baseItem[i].type == eItemType.ranged) {
                if (baseItem[i].type == itemType && baseItem[i].wType == weaponType && baseItem[i].twoHand == twoHand) {
                    if (itemBaseIndex >= 0) {
                        if (baseItem[i].qLvl <= lvl && baseItem[i].qLvl > baseItem[itemBaseIndex].qLvl) {
                            itemBaseIndex = i;
                        }
                    }
                    else if (baseItem[i].qLvl <= lvl) {
                        itemBaseIndex = i;
                    }
                }
            }
            else {
                if (baseItem[i].type == itemType) {
                    if (itemBaseIndex >= 0) {
                        if (baseItem[i].qLvl <= lvl && baseItem[i].qLvl > baseItem[itemBaseIndex].qLvl) {
                            itemBaseIndex = i;
                        }
                    }
                    else if (baseItem[i].qLvl <= lvl) {
                        itemBaseIndex = i;
                    }
                }
            }
        }

        // No base at or below lvl means no item.
        if (itemBaseIndex < 0) { return null; }

        baseItemLvl = baseItem[itemBaseIndex];

        //New Item
        ItemClass newItem = new ItemClass();
        newItem.quality = quality;
        newItem.property = new List<PropertyClassNew>();

        // Unique falls back to set, and set falls back to rare, when no candidate of that type and
        // level exists or the chosen one is already in play. When the AlreadyDroped check returns
        // false, it has also recorded the key as in play.
        if (newItem.quality == eItemQuality.unique) {
            BaseItemClass uItem = CheckForUnique(baseItemLvl);
            if (uItem != null && !UniqueItemAlreadyDroped(uItem.keyName)) {
                baseItemLvl = uItem;
                newItem.property = GetFixedProperties(baseItemLvl);
            }
            else { newItem.quality = eItemQuality.set; }
        }
        if (newItem.quality == eItemQuality.set) {
            BaseItemClass sItem = CheckForSetItem(baseItemLvl);
            if (sItem != null && !SetItemAlreadyDroped(sItem.keyName)) {
                baseItemLvl = sItem;
                newItem.property = GetFixedProperties(baseItemLvl);
            }
            else { newItem.quality = eItemQuality.rare; }
        }

        // Components start at zero for the item type. They must exist before IdentifyItem, which
        // reads and writes them by type.
        newItem.component = GetComponents(baseItemLvl);
        newItem = SetupNewItem(newItem, baseItemLvl);
        newItem.examined = false;
        newItem = AdjustItemStats(newItem, baseItemLvl);
        newItem = AdjustSockets(newItem);
        // Random affixes roll against monLvl, which equals lvl when no monster level was given.
        if (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare) {
            newItem = AddRandomProperties(monLvl, newItem, noCrap);
        }
        newItem = CalculateItemCost(newItem);

        newItem.fromMerchant = true;

        if (!newItem.identified) { newItem = IdentifyItem(newItem); }

        return newItem;
    }

    /// <summary>
    /// Turns one treasure class into a dropped item, or returns null when no base item is in range.
    /// Gold classes roll an amount and a stack model. Other classes pick a random base near
    /// TC.Qlvl, roll quality, resolve unique and set, and run the full pipeline. The result stays
    /// unidentified when it carries properties.
    /// </summary>
    private ItemClass GetItemFromTC(TreasureClass TC, int mLvl, bool noCrap = false) {
        BaseItemClass baseItemLvl = null;

        //Autogen?
        if (TC.autoTcType == eItemType.gold) {
            //Calculating Gold
            float minGold = goldBase * Mathf.Pow(1.15f, mLvl) * TC.Qlvl / 100 + 1;
            // Example: goldBase 10, mLvl 0 and Qlvl 100 give minGold 11. With findGold 0 the other
            // bound is 1, so the roll falls between 1 and 11.
            float maxGold = 1 + minGold * findGold;
            float rndGold = UnityEngine.Random.Range(maxGold, minGold);
            // The base-1.15 log of the amount over goldBase is divided by 4 in integer math and
            // clamped to 0..8. It picks one of nine goldStack entries, so Data/Gold needs at least
            // nine assets. Example: 40 gold with goldBase 10 gives a log of 9.9, truncated to 9,
            // then 2.
            int rndInterval = (int)(Mathf.Log(rndGold / goldBase, 1.15f));
            rndInterval = Mathf.FloorToInt(rndInterval / 4);
            if (rndInterval > 8) { rndInterval = 8; }
            if (rndInterval < 0) { rndInterval = 0; }
            baseItemLvl = goldStack[rndInterval]; //convert int in Stack size
            // goldValue is written onto the shared goldStack asset. SetupNewItem then copies it
            // into priceSell, and the next gold drop overwrites it.
            baseItemLvl.goldValue = (int)rndGold;

        }
        else {
            //find item(s)
            List<BaseItemClass> listItem = new List<BaseItemClass>();
            // Searches windows of three quality levels downward from Qlvl until one holds a
            // candidate. Example: Qlvl 10 tries qLvl 8 to 10, then 5 to 7, then 2 to 4, then -1 to
            // 1, and stops once the level reaches -2.
            int tempItemLvl = TC.Qlvl;
            do {
                for (int i = 0; i < baseItem.Length; i++) {
                    if (baseItem[i].type == eItemType.melee || baseItem[i].type == eItemType.ranged) {
                        if (baseItem[i].type == TC.autoTcType && baseItem[i].wType == TC.weaponType && baseItem[i].twoHand == TC.twoHand) {
                            //qLvl?
                            if (baseItem[i].qLvl <= tempItemLvl && baseItem[i].qLvl > tempItemLvl - 3) {
                                listItem.Add(baseItem[i]);
                            }
                        }
                    }
                    else {
                        if (baseItem[i].type == TC.autoTcType) {
                            //qLvl?
                            if (baseItem[i].qLvl <= tempItemLvl && baseItem[i].qLvl > tempItemLvl - 3) {
                                listItem.Add(baseItem[i]);
                            }
                        }
                    }
                }
                // The int overload of Random.Range excludes the top, so the index stays below Count.
                if (listItem.Count > 0) { baseItemLvl = listItem[UnityEngine.Random.Range(0, listItem.Count)]; break; }
                tempItemLvl -= 3;
            }
            while (tempItemLvl > 0);
            // This is reached with an empty list only when every window failed, because a found
            // candidate breaks out of the loop above.
            if (listItem.Count == 0) { return null; }
        }

        //New Item
        ItemClass newItem = new ItemClass();
        //SetBase_quality (TC: m_4Unique, m_3Set, m_2Rare, m_1Magic) - BEFORE AdjustBaseType
        newItem.property = new List<PropertyClassNew>();
        // Gold keeps the default quality here and is set to normalQ after setup. For other items
        // the roll weighs the monster level against the base's qLvl.
        if (baseItemLvl.type != eItemType.gold) { newItem.quality = RollItemQualityFromTC(TC, mLvl, baseItemLvl.qLvl); }
        if (newItem.quality == eItemQuality.unique) {
            BaseItemClass newBase = CheckForUnique(baseItemLvl);
            if (newBase != null && !UniqueItemAlreadyDroped(newBase.keyName)) {
                baseItemLvl = newBase;
                newItem.property = GetFixedProperties(baseItemLvl);
            }
            else { newItem.quality = eItemQuality.set; }
        }
        if (newItem.quality == eItemQuality.set) {
            BaseItemClass newBase = CheckForSetItem(baseItemLvl);
            if (newBase != null && !SetItemAlreadyDroped(newBase.keyName)) {
                baseItemLvl = newBase;
                newItem.property = GetFixedProperties(baseItemLvl);
            }
            else { newItem.quality = eItemQuality.rare; }
        }

        newItem.component = GetComponents(baseItemLvl);
        newItem = SetupNewItem(newItem, baseItemLvl);
        // Gold returns before stats, sockets, affixes and cost, so its priceSell is the rolled
        // amount.
        if (newItem.type == eItemType.gold) {
            newItem.quality = eItemQuality.normalQ;
            return newItem; //no time for the rest
        }

        newItem.examined = false;

        //only if no end-item drops LowQ
        if (newItem.quality == eItemQuality.lowQ && TC.fromStore) { newItem.quality = eItemQuality.normalQ; }
        // Only items still lowQ after the store check get the base-quality roll, which can lift
        // them to one of two better base tiers.
        if (newItem.quality == eItemQuality.lowQ) { newItem = SetBaseQualityValues(mLvl, newItem); }
        newItem = AdjustItemStats (newItem, baseItemLvl); 
        newItem = AdjustSockets(newItem);
        if (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare) {
            newItem = AddRandomProperties(mLvl, newItem, noCrap);
        }
        newItem = CalculateItemCost(newItem);

        // CalculateItemCost has already marked property-less items identified. Items with
        // properties are left for IdentifyItem to apply them.
        if (newItem.property.Count > 0) { newItem.identified = false; }
        else { newItem.identified = true; }

        return newItem;
    }

    /// <summary>
    /// Repeats the base selection and quality roll of GetItemFromTC for statistics, without unique
    /// or set resolution, stats or cost. The returned item carries only quality, type, weapon class
    /// and hand count, and is marked identified.
    /// </summary>
    private ItemClass GetItemStatistics(TreasureClass TC, int mLvl, bool noCrap = false) {//for Analizing-Mode only
        BaseItemClass baseItemLvl = null;

        //Autogen?
        if (TC.autoTcType == eItemType.gold) {
            //Calculating Gold
            float minGold = goldBase * Mathf.Pow(1.15f, mLvl) * TC.Qlvl / 100 + 1;
            float maxGold = 1 + minGold * findGold;
            float rndGold = UnityEngine.Random.Range(maxGold, minGold);
            int rndInterval = (int)(Mathf.Log(rndGold / goldBase, 1.15f));
            rndInterval = Mathf.FloorToInt(rndInterval / 4);
            if (rndInterval > 8) { rndInterval = 8; }
            if (rndInterval < 0) { rndInterval = 0; }
            baseItemLvl = goldStack[rndInterval]; //convert int in Stack size
            baseItemLvl.goldValue = (int)rndGold;

        }
        else {
            //find item(s)
            List<BaseItemClass> listItem = new List<BaseItemClass>();
            int tempItemLvl = TC.Qlvl;
            do {
                for (int i = 0; i < baseItem.Length; i++) {
                    if (baseItem[i].type == eItemType.melee || baseItem[i].type == eItemType.ranged) {
                        if (baseItem[i].type == TC.autoTcType && baseItem[i].wType == TC.weaponType && baseItem[i].twoHand == TC.twoHand) {
                            //qLvl?
                            if (baseItem[i].qLvl <= tempItemLvl && baseItem[i].qLvl > tempItemLvl - 3) {
                                listItem.Add(baseItem[i]);
                            }
                        }
                    }
                    else {
                        if (baseItem[i].type == TC.autoTcType) {
                            //qLvl?
                            if (baseItem[i].qLvl <= tempItemLvl && baseItem[i].qLvl > tempItemLvl - 3) {
                                listItem.Add(baseItem[i]);
                            }
                        }
                    }
                }
                if (listItem.Count > 0) { baseItemLvl = listItem[UnityEngine.Random.Range(0, listItem.Count)]; break; }
                tempItemLvl -= 3;
            }
            while (tempItemLvl > 0);
            if (listItem.Count == 0) { return null; }
        }

        //New Item
        ItemClass newItem = new ItemClass();
        //SetBase_quality (TC: m_4Unique, m_3Set, m_2Rare, m_1Magic) - BEFORE AdjustBaseType
        if (baseItemLvl.type != eItemType.gold) { newItem.quality = RollItemQualityFromTC(TC, mLvl, baseItemLvl.qLvl); }

        newItem.type = baseItemLvl.type;
        newItem.wType = baseItemLvl.wType;
        newItem.twoHand = baseItemLvl.twoHand;

        newItem.identified = true;//Analyze
        
        return newItem;
    }

    /// <summary>
    /// Copies each fixed property of a unique or set asset into a new PropertyClassNew. The value
    /// comes from the asset entry and the other fields from its PropertyClass. Returns null, with a
    /// log, when the asset lists none.
    /// </summary>
    List<PropertyClassNew> GetFixedProperties(BaseItemClass item) {
        if (item.tempProp.Count > 0) {
            List<PropertyClassNew> tempPropertyClassNew = new List<PropertyClassNew>();
            foreach (var p in item.tempProp) {
                PropertyClassNew newItemProperty = new PropertyClassNew();
                newItemProperty.description = p.property.description;
                newItemProperty.key_description = p.property.keyName;
                newItemProperty.execMode = p.property.execMode;
                newItemProperty.itemComponent = p.property.itemComponent;
                newItemProperty.modType = p.property.modType;
                newItemProperty.value = p.value;
                newItemProperty.costMultiplier = p.property.costMultiplier;
                newItemProperty.totalComponent = p.property.totalComponent;
                tempPropertyClassNew.Add(newItemProperty);
            }
            return tempPropertyClassNew;
        }
        else { Debug.Log("no unique-properties found in " + item.keyName); }
        return null;
    }

    /// <summary>
    /// Tries unique, set, rare and magic in that order and returns the first success, so a rarer
    /// tier that hits hides the others. lowQ comes back when all fail or every chance is 0. A
    /// success at index i returns eItemQuality value i + 1, which ties this roll to the enum's
    /// order.
    /// </summary>
    eItemQuality RollItemQualityFromTC(TreasureClass TC, int mLvl, int qLvl) {
        eItemQuality randomQ = eItemQuality.lowQ;

        //testing 4,3,2,1, if quality is 0 then next testet
        float[] qualityArray = new float[] { TC.chanceUnique, TC.chanceSet, TC.chanceRare, TC.chanceMagic };
        for (int i = 0; i < 4; i++) {
            if (qualityArray[i] > 0) {
                float randMax = itemRatio[i].quality;
                // A monster level above the base's qLvl lowers the range and raises the odds.
                // Example: quality 400, divisor 10, mLvl 30 and qLvl 10 give 398, and times 128
                // that is 50944.
                randMax -= (mLvl - qLvl) / itemRatio[i].divisor;
                randMax *= 128;
                // Magic find has diminishing returns. findMagic 100 with EMF 100 gives 50, so the
                // range shrinks by 100/150 to two thirds.
                float playerModifikator = findMagic * itemRatio[i].EMF / (findMagic + itemRatio[i].EMF);
                randMax *= (100 / (100 + playerModifikator));
                if (randMax < itemRatio[i].min) { randMax = itemRatio[i].min; }
                // A higher TC chance removes more of the range, and chance 512 halves it. Success
                // needs a draw from 0 to randMax below 128, so the odds are about 128 / randMax,
                // for example 1 in 200 for randMax 25600.
                float remineder = (randMax * qualityArray[i] / 1024);
                randMax -= remineder;
                if (UnityEngine.Random.Range(0.0f, randMax) < 128) { i++; randomQ = (eItemQuality)i; break; }
                
            }
        }
        return randomQ;
    }

    /// <summary>
    /// Picks uniformly among unique assets of the same item type whose qLvl is at or below the
    /// base's qLvl, or returns null with a log.
    /// </summary>
    BaseItemClass CheckForUnique(BaseItemClass item) {
        List<BaseItemClass> tempBaseItem = new List<BaseItemClass>();
        for (int i = 0; i < uniqueItem.Length; i++) {
            if (uniqueItem[i].qLvl <= item.qLvl && uniqueItem[i].type == item.type) {
                tempBaseItem.Add(uniqueItem[i]);
            }
        }
        if (tempBaseItem.Count > 0) { return tempBaseItem[UnityEngine.Random.Range(0, tempBaseItem.Count)]; }
        Debug.Log("Cannot find proper UniqueItem for " + item.type.ToString() + " QualityLevel:" + item.qLvl);
        return null;
    }

    /// <summary>
    /// Uses the same selection as CheckForUnique, over the set item table.
    /// </summary>
    BaseItemClass CheckForSetItem(BaseItemClass item) {
        List<BaseItemClass> tempBaseItem = new List<BaseItemClass>();
        for (int i = 0; i < setItem.Length; i++) {
            if (setItem[i].qLvl <= item.qLvl && setItem[i].type == item.type) {
                tempBaseItem.Add(setItem[i]);
            }
        }
        if (tempBaseItem.Count > 0) { return tempBaseItem[UnityEngine.Random.Range(0, tempBaseItem.Count)]; }
        Debug.Log("Cannot find proper SetItem for " + item.type.ToString() + " QualityLevel:" + item.qLvl);
        return null;
    }

    /// <summary>
    /// Creates zero-valued component slots for each item type. IdentifyItem reads only the slots
    /// that its branch for that type expects. Types not listed here, such as gold, get an empty
    /// list.
    /// </summary>
    List<ItemComponent> GetComponents(BaseItemClass item) {
        List<ItemComponent> tempComponent = new List<ItemComponent>();
        switch (item.type) {
            case eItemType.armor:
            case eItemType.helm:
            case eItemType.gloves:
            case eItemType.boots:
                tempComponent.Add(new ItemComponent(eItemCompType.Item_durability, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_defAdd, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_defProc, 0));
                break;
            case eItemType.shield:
                tempComponent.Add(new ItemComponent(eItemCompType.Item_durability, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_defAdd, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_defProc, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_blockChance, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_blockRate, 0));
                break;
            case eItemType.potion:
                tempComponent.Add(new ItemComponent(eItemCompType.Item_potionMax, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_PotionReg, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_PotionPort, 0));
                break;
            case eItemType.melee:
            case eItemType.ranged:
                tempComponent.Add(new ItemComponent(eItemCompType.Item_durability, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_damMinAdd, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_damMaxAdd, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_damAdd, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_damProc, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_aSpeed, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_damFire, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_DamPoison, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_bleedChance, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_damIce, 0));
                break;
            case eItemType.relic:
                tempComponent.Add(new ItemComponent(eItemCompType.Item_forceAdd, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.Item_forceProc, 0));
                tempComponent.Add(new ItemComponent(eItemCompType.ItemCastSpeed, 0));
                break;
        }

        return tempComponent;
    }

    /// <summary>
    /// Copies base asset data onto the item and loads models, icon, set data and drop sound by
    /// path, leaving each null when its path is empty. Durability starts at 0 and is rolled later
    /// by AdjustItemStats, and priceSell starts from the asset's goldValue.
    /// </summary>
    ItemClass SetupNewItem (ItemClass newItem, BaseItemClass item) {
        newItem.version = item.version;
        newItem.nameID = item.nameID;
        newItem.key_nameID = item.keyName;
        newItem.armorSlot = item.armorSlot;
        newItem.modelBodyPath = item.modelBodyPath;
        if (string.IsNullOrEmpty(newItem.modelBodyPath)) { newItem.modelBody = null; } else { newItem.modelBody = Resources.Load<GameObject>(newItem.modelBodyPath); }
        newItem.modelDropPath = item.modelDropPath;
        if (string.IsNullOrEmpty(newItem.modelDropPath)) { newItem.modelDrop = null; } else { newItem.modelDrop = Resources.Load<GameObject>(newItem.modelDropPath); }
        newItem.iconTexturePath = item.iconTexturePath;
        if (string.IsNullOrEmpty(newItem.iconTexturePath)) { newItem.icon = null; } else { newItem.icon = Resources.Load<Texture2D>(newItem.iconTexturePath); }
        newItem.iconSize = item.iconSize;
        newItem.invBig = item.invBig;
        newItem.maxDurability = item.maxDurability;
        newItem.durability = 0;
        newItem.setDataPath = item.setDataPath;
        if (string.IsNullOrEmpty(newItem.setDataPath)) { newItem.setData = null; } else { newItem.setData = Resources.Load<SetItemClass>(newItem.setDataPath); }
        newItem.setItemID = item.setItemID;
        newItem.qLvl = item.qLvl;
        newItem.type = item.type;
        newItem.weight = item.weight;
        newItem.reqStrength = item.reqStrength;
        newItem.reqDexterity = item.reqDexterity;
        newItem.reqVitality = item.reqVitality;
        newItem.reqSpirituality = item.reqSpirituality;
        newItem.reqLevel = item.reqLevel;
        newItem.priceSell = item.goldValue;
        newItem.weight = item.weight;
        // unique wtype and two hand
        newItem.wType = item.wType;
        newItem.twoHand = item.twoHand;
        //Weapons //Armor
        newItem.attSpeed = item.attSpeed;
        newItem.fireDamage = item.fireDamage;
        newItem.iceDamage = item.iceDamage;
        newItem.bleedChance = item.bleedChance;
        newItem.poisonDamage = item.poisonDamage;
        newItem.strDamBonus = item.strDamBonus;
        newItem.dexDamBonus = item.dexDamBonus;
        //Armor
        newItem.defense = UnityEngine.Random.Range(item.minDefense, item.maxDefense + 1);
        newItem.blockChance = item.blockChance;
        newItem.blockRate = item.blockRate;
        // new Damage
        newItem.attackRange = item.attackRange;
        //relic
        newItem.force = item.force;
        newItem.castSpeed = item.castSpeed;
        //potion
        newItem.potionLifeMax = item.potionLifeMax;
        // A potion starts full at its base maximum.
        newItem.potionLife = item.potionLifeMax;
        newItem.potionLifeReg = item.potionLifeReg;
        newItem.potionPullSize = item.potionPullSize;
        //sonstiges
        newItem.dropSoundPath = item.dropSoundPath;
        if (string.IsNullOrEmpty(newItem.dropSoundPath)) { newItem.sfxDrop = null; } else { newItem.sfxDrop = Resources.Load<AudioClip>(newItem.dropSoundPath); }
        // Audio assignment depends on type, wType and twoHand, so it runs after those fields are
        // copied.
        newItem = AddAudioClips(newItem);

        return newItem;
    }

    /// <summary>
    /// Runs only for lowQ drops, before AdjustItemStats, because the stat modifier and name prefix
    /// depend on the final base quality.
    /// </summary>
    ItemClass SetBaseQualityValues (int mLvl, ItemClass newItem) {
        newItem.quality = eItemQuality.lowQ;
        // itemRatio entries 4 and 5 cover the base-quality tiers. After i++ the result is enum
        // 5 or 6, so it depends on the highQ and normalQ positions in eItemQuality. If neither
        // roll succeeds, the item stays lowQ.
        for (int i = 4; i < 6; i++) {
            // Uses the same range formula as RollItemQualityFromTC but without magic find or a TC
            // chance. Example: quality 3, divisor 10 and mLvl equal to qLvl give 384, so a draw
            // below 128 has one chance in three.
            float randMax = (itemRatio[i].quality - (mLvl - newItem.qLvl) / itemRatio[i].divisor) * 128;
            if (randMax < itemRatio[i].min) { randMax = itemRatio[i].min; }
            float randVal = UnityEngine.Random.Range(0.0f, randMax);
            if (randVal < 128) { i++; newItem.quality = (eItemQuality)i; break; }
        }
        return newItem;
    }

    /// <summary>
    /// Rolls sockets only for base-quality items of socketable types. Gloves, boots, potions, and
    /// magic or better items keep socketCount unchanged.
    /// </summary>
    ItemClass AdjustSockets(ItemClass newItem) {
        if (newItem.type == eItemType.armor || newItem.type == eItemType.helm || newItem.type == eItemType.shield ||
            newItem.type == eItemType.melee || newItem.type == eItemType.ranged || newItem.type == eItemType.relic) {
            if (newItem.quality == eItemQuality.highQ || newItem.quality == eItemQuality.lowQ || newItem.quality == eItemQuality.normalQ) {
                // The cap starts at 4, or at 6 for large items, and drops by one for each qLvl
                // threshold the item falls below. Example: a large item at qLvl 20 goes 6, 5, 4, 3
                // and stops. A small item at qLvl 10 reaches 1, and the last step never takes it
                // below 1.
                int socketBaseCount = 4;
                if (newItem.invBig) { socketBaseCount = 6; }
                if (newItem.qLvl < 41) { socketBaseCount--; }
                if (newItem.qLvl < 33) { socketBaseCount--; }
                if (newItem.qLvl < 25) { socketBaseCount--; }
                if (newItem.qLvl < 15) { if (socketBaseCount > 1) socketBaseCount--; }

                int rSocket = 0;
                // 70% of rolls give no socket, and each 5% band above that adds one, up to 6 above
                // 0.95. The cap then applies.
                float rnd = UnityEngine.Random.value;
                if (rnd > 0.95f) { rSocket = 6; }
                else if (rnd > 0.90f) { rSocket = 5; }
                else if (rnd > 0.85f) { rSocket = 4; }
                else if (rnd > 0.80f) { rSocket = 3; }
                else if (rnd > 0.75f) { rSocket = 2; }
                else if (rnd > 0.70f) { rSocket = 1; }
                if (rSocket > socketBaseCount) { rSocket = socketBaseCount; }

                newItem.socketCount = rSocket;
            }
        }
        
        return newItem;
    }

    /// <summary>
    /// Scales type-specific stats by a random factor chosen by quality, and puts a random word
    /// before the name for highQ and lowQ. Unique and set get 1.2 to 1.4, rare 1.1 to 1.2, magic
    /// 1.0 to 1.1, highQ exactly 1, normalQ 0.8 to 0.9 and lowQ 0.5 to 0.6.
    /// </summary>
    ItemClass AdjustItemStats(ItemClass newItem, BaseItemClass item) {
        float modificator = 0.0f;

        if (newItem.type == eItemType.armor || newItem.type == eItemType.helm || newItem.type == eItemType.shield || newItem.type == eItemType.gloves || newItem.type == eItemType.boots) {
            //Adjust def with new Modificator
            switch (newItem.quality) {
                case eItemQuality.unique:
                case eItemQuality.set: modificator = UnityEngine.Random.Range(1.200f, 1.400f); break;
                case eItemQuality.rare: modificator = UnityEngine.Random.Range(1.100f, 1.200f); break;
                case eItemQuality.magic: modificator = UnityEngine.Random.Range(1.000f, 1.100f); break;
                case eItemQuality.highQ:
                    if (newItem.quality == eItemQuality.highQ) {
                        string[] pFix = new string[] { "Good ", "Noble ", "Refined ", "Splendid " };
                        newItem.nameID = pFix[UnityEngine.Random.Range(0, pFix.Length)] + newItem.nameID;
                    }
                    modificator = 1.0f; break;
                case eItemQuality.normalQ: modificator = UnityEngine.Random.Range(0.800f, 0.900f); break;
                case eItemQuality.lowQ:
                    string[] pFix0 = new string[] { "Worn ", "Shabby ", "Seedy ", "Ablated ", "Raddled ", "Scuffed ", "Tatty ", "Torn " };
                    newItem.nameID = pFix0[UnityEngine.Random.Range(0, pFix0.Length)] + newItem.nameID;
                    modificator = UnityEngine.Random.Range(0.500f, 0.600f); break;
            }
            // Example: defense 50 at factor 1.3 becomes 65. The cast truncates, so 50 at 0.55
            // becomes 27.
            newItem.defense = (int)(newItem.defense * modificator);
            newItem.blockChance = (int)(newItem.blockChance * modificator);
            newItem.maxDurability = (int)(newItem.maxDurability * modificator);
            // Current durability is a random int from 3 up to one below the scaled maximum.
            newItem.durability = UnityEngine.Random.Range(3, newItem.maxDurability);
            newItem.priceSell = (int)(newItem.priceSell * modificator);
        }
        else if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged) {
            //Adjust damage with new Modificator
            switch (newItem.quality) {
                case eItemQuality.unique:
                case eItemQuality.set: modificator = UnityEngine.Random.Range(1.200f, 1.400f); break;
                case eItemQuality.rare: modificator = UnityEngine.Random.Range(1.100f, 1.200f); break;
                case eItemQuality.magic: modificator = UnityEngine.Random.Range(1.000f, 1.100f); break;
                case eItemQuality.highQ:
                    if (newItem.quality == eItemQuality.highQ) {
                        string[] pFix = new string[] { "Good ", "Edged ", "Hardened ", "Burnished ", "Polished " };
                        newItem.nameID = pFix[UnityEngine.Random.Range(0, pFix.Length)] + newItem.nameID;
                    }
                    modificator = 1.0f; break;
                case eItemQuality.normalQ: modificator = UnityEngine.Random.Range(0.800f, 0.900f); break;
                case eItemQuality.lowQ:
                    string[] pFix0 = new string[] { "Shoddy ", "Cracked ", "Battered ", "Worn ", "Dull ", "Aged ", "Brittle " };
                    newItem.nameID = pFix0[UnityEngine.Random.Range(0, pFix0.Length)] + newItem.nameID;
                    modificator = UnityEngine.Random.Range(0.500f, 0.600f); break;
            }
            // Weapon damage starts again from the base asset's range rather than from any earlier
            // value on the item.
            newItem.damMin = item.minDamage * modificator;
            newItem.damMax = item.maxDamage * modificator;
            newItem.maxDurability = (int)(newItem.maxDurability * modificator);
            newItem.durability = UnityEngine.Random.Range(3, newItem.maxDurability);
            newItem.priceSell = (int)(newItem.priceSell * modificator);
        }
        else if (newItem.type == eItemType.potion) {
            switch (newItem.quality) {
                case eItemQuality.unique:
                case eItemQuality.set: modificator = UnityEngine.Random.Range(1.200f, 1.400f); break;
                case eItemQuality.rare: modificator = UnityEngine.Random.Range(1.100f, 1.200f); break;
                case eItemQuality.magic: modificator = UnityEngine.Random.Range(1.000f, 1.100f); break;
                case eItemQuality.highQ:
                    if (newItem.quality == eItemQuality.highQ) {
                        string[] pFix = new string[] { "Good ", "Bulging ", "Fine ", "Fertile " };
                        newItem.nameID = pFix[UnityEngine.Random.Range(0, pFix.Length)] + newItem.nameID;
                    }
                    modificator = 1.0f; break;
                case eItemQuality.normalQ: modificator = UnityEngine.Random.Range(0.800f, 0.900f); break;
                case eItemQuality.lowQ:
                    string[] pFix0 = new string[] { "Shoddy ", "Flawed ", "Aged ", "Moldy " };
                    newItem.nameID = pFix0[UnityEngine.Random.Range(0, pFix0.Length)] + newItem.nameID;
                    modificator = UnityEngine.Random.Range(0.500f, 0.600f); break;
            }
            newItem.potionLifeMax *= modificator;
            newItem.priceSell = (int)(newItem.priceSell * modificator);
        }

        return newItem;
    }

    /// <summary>
    /// Replaces the property list with random affix properties for magic and rare items. Magic
    /// items get one prefix and one suffix half the time, and otherwise two prefixes or two
    /// suffixes at 25% each. Rare items get 2+4 at 25%, 1+4 at 37.5% and 1+3 at 37.5%. Each
    /// Random.value call is a fresh draw, which produces these splits.
    /// </summary>
    ItemClass AddRandomProperties(int mLvl, ItemClass newItem, bool noCrap = false) {
        newItem.property = new List<PropertyClassNew>();
        if (newItem.quality == eItemQuality.magic || newItem.quality == eItemQuality.rare) {
            int prefixCount = 0;
            int suffixCount = 0;
            if (newItem.quality == eItemQuality.magic) {
                if (UnityEngine.Random.value < 0.5f) { prefixCount = 1; suffixCount = 1; }
                else if (UnityEngine.Random.value < 0.5f) { prefixCount = 2; }
                else { suffixCount = 2; }
            }
            else if (newItem.quality == eItemQuality.rare) {
                if (UnityEngine.Random.value < 0.25f) { prefixCount = 2; suffixCount = 4;}
                else if (UnityEngine.Random.value < 0.5f) { prefixCount = 1; suffixCount = 4; }
                else { prefixCount = 1; suffixCount = 3; }
            }

            //prefix
            if (prefixCount > 0) {
                // GetAffix may return fewer affixes than requested, or null, when the filtered
                // pool runs out.
                List<AffixClass> affix = GetAffix("prefix", prefixCount, newItem, mLvl, noCrap);
                if (affix != null && affix.Count > 0) {
                    SortAffixLvl(affix);
                    newItem.strPrefix = affix[affix.Count - 1].nameID;  //highest Lvl first
                    newItem.key_prefix = affix[affix.Count - 1].keyName;
                    for (int i = 0; i < affix.Count; i++) {
                        // The item's required level rises to the highest reqLvl among its affixes.
                        if (affix[i].reqLvl > newItem.reqLevel) { newItem.reqLevel = affix[i].reqLvl; }
                        for (int j = 0; j < affix[i].prop.Length; j++) {
                            newItem.property.Add(new PropertyClassNew());
                            // Each entry of an affix's prop array becomes one property, with min
                            // and max read at the same index. The + 1 makes max reachable under
                            // the int overload.
                            newItem.property[newItem.property.Count - 1].value = UnityEngine.Random.Range(affix[i].min[j], affix[i].max[j] + 1);
                            newItem.property[newItem.property.Count - 1].modType = affix[i].prop[j].modType;
                            newItem.property[newItem.property.Count - 1].itemComponent = affix[i].prop[j].itemComponent;
                            newItem.property[newItem.property.Count - 1].totalComponent = affix[i].prop[j].totalComponent;
                            newItem.property[newItem.property.Count - 1].execMode = affix[i].prop[j].execMode;
                            newItem.property[newItem.property.Count - 1].description = affix[i].prop[j].description;
                            newItem.property[newItem.property.Count - 1].key_description = affix[i].prop[j].keyName;
                            newItem.property[newItem.property.Count - 1].costMultiplier = affix[i].prop[j].costMultiplier;
                            // CalculateItemCost prices each affix property by 11 - frequency.
                            newItem.property[newItem.property.Count - 1].affixFrequency = affix[i].frequency;
                        }
                    }
                }
            }

            //suffix
            if (suffixCount > 0) {
                List<AffixClass> affix = GetAffix("suffix", suffixCount, newItem, mLvl, noCrap);
                if (affix != null && affix.Count > 0) {
                    //special for the minus suffix first
                    string temp = string.Empty;
                    string tempKey = string.Empty;
                    // When any suffix has a negative first minimum, the title uses it. With
                    // several such suffixes, the first one found is kept, and each later one
                    // replaces it on a coin flip.
                    foreach (AffixClass p in affix) { if (p.min[0] < 0) { if (string.IsNullOrEmpty(temp) || UnityEngine.Random.value < 0.5f) { temp = p.nameID; tempKey = p.keyName; } } }
                    if (string.IsNullOrEmpty(temp)) {
                        SortAffixLvl(affix);
                        // Without such a suffix, a random one names the item, and the sort before
                        // the pick does not change the odds of a uniform pick.
                        int suffixIndex = UnityEngine.Random.Range(0, affix.Count);
                        newItem.strSuffix = affix[suffixIndex].nameID;
                        newItem.key_suffix = affix[suffixIndex].keyName;
                    }
                    else { newItem.strSuffix = temp; newItem.key_suffix = tempKey; }

                    for (int i = 0; i < affix.Count; i++) {
                        if (affix[i].reqLvl > newItem.reqLevel) { newItem.reqLevel = affix[i].reqLvl; }
                        for (int j = 0; j < affix[i].prop.Length; j++) {
                            newItem.property.Add(new PropertyClassNew());
                            newItem.property[newItem.property.Count - 1].value = UnityEngine.Random.Range(affix[i].min[j], affix[i].max[j] + 1);
                            newItem.property[newItem.property.Count - 1].modType = affix[i].prop[j].modType;
                            newItem.property[newItem.property.Count - 1].itemComponent = affix[i].prop[j].itemComponent;
                            newItem.property[newItem.property.Count - 1].totalComponent = affix[i].prop[j].totalComponent;
                            newItem.property[newItem.property.Count - 1].execMode = affix[i].prop[j].execMode;
                            newItem.property[newItem.property.Count - 1].description = affix[i].prop[j].description;
                            newItem.property[newItem.property.Count - 1].key_description = affix[i].prop[j].keyName;
                            newItem.property[newItem.property.Count - 1].costMultiplier = affix[i].prop[j].costMultiplier;
                            newItem.property[newItem.property.Count - 1].affixFrequency = affix[i].frequency;
                        }
                    }
                }
            }
        }
        return newItem;
    }

    /// <summary>
    /// Counts list items that share type, weapon class, quality level, quality and hand count with
    /// newItem. Names and rolled stats are ignored.
    /// </summary>
    public int CountItemInList(ItemClass newItem, List<ItemClass> itemList) {
        int count = 0;
        foreach (ItemClass item in itemList) {
            if (item.type == newItem.type && item.wType == newItem.wType && item.qLvl == newItem.qLvl && item.quality == newItem.quality && item.twoHand == newItem.twoHand) { count++; }
        }
        return count;
    }

    /// <summary>
    /// Moves to the next multiple of ten above the value. Example: 23 becomes 30, and 20 also
    /// becomes 30, because a remainder of 0 still adds 10.
    /// </summary>
    int RoundUp10(int toRound) {
        return 10 - toRound % 10 + toRound;
    }

    /// <summary>
    /// Prices an item from its base cost, qLvl squared and quality factor, then adds property
    /// costs. Example: weapon base 2, two-handed with multiplier 1.5, qLvl 10 and quality factor 2
    /// give 600. With overallScaleFactor 0.1 that is 60, which rounds to 70. This replaces the
    /// priceSell set earlier by SetupNewItem and AdjustItemStats.
    /// </summary>
    public ItemClass CalculateItemCost(ItemClass newItem) {
        float valSell = 0.0f;
        float valProp = 0.0f;

        //base_cost
        if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged) {
            valSell = weaponTypeBaseCost[(int)newItem.wType];
            // Bows, crossbows and spears keep the one-hand price even when two-handed.
            if (newItem.twoHand && newItem.wType != eWeaponType.bow && newItem.wType != eWeaponType.xbow && newItem.wType != eWeaponType.spear) { valSell *= twoHandMultiplier; }
        }
        else {
            // Non-weapon items use their type's base cost.
            valSell = itemTypeBaseCost[(int)newItem.type];
        }

        //qLvl
        valSell *= newItem.qLvl * newItem.qLvl;

        //quality
        valSell *= qualityCostFactor[(int)newItem.quality];

        //for unidentified items
        newItem.priceUnidentified = RoundUp10((int)((valSell) * overallScaleFactor));
        // priceUnidentified above is taken before property costs are added, so it reflects only
        // base, level and quality.
        bool isMinus = false;

        //Property
        if (newItem.property.Count > 0) {
            float tempCost = 0;
            for (int i = 0; i < newItem.property.Count; i++) {
                // Affix frequency 10 weighs a property once and frequency 1 weighs it ten times,
                // so rarer affixes cost more.
                tempCost += (11 - newItem.property[i].affixFrequency) * newItem.property[i].costMultiplier * propertyBaseCost;
                if (newItem.property[i].value < 0) { isMinus = true; }
            }
            valSell += tempCost;
            // valProp is the base cost plus the property cost counted twice. Example: base 600 and
            // properties 200 give valSell 800 and valProp 1000. With no properties valProp stays
            // 0, and priceGambler becomes 10 after rounding.
            valProp = valSell + (tempCost);
        }
        else { newItem.identified = true; }

        //prices
        newItem.priceSell = RoundUp10((int)((valSell) * overallScaleFactor));
        // The merchant price builds on the already rounded sell price.
        newItem.priceBuy = RoundUp10((int)(newItem.priceSell * merchantCharge));
        newItem.priceGambler = RoundUp10((int)((valProp) * overallScaleFactor * merchantCharge));

        // Any negative property replaces the sell price with a random 12 to 19, while priceBuy and
        // priceGambler keep the values computed above.
        if (isMinus) { newItem.priceSell = UnityEngine.Random.Range(12, 20); }

        return newItem;
    }

    /// <summary>
    /// Applies onItem properties to the item's components, then turns the components into final
    /// stats. It returns at once if the item is already identified, so properties are never applied
    /// twice. Stats change only when properties exist. The durability cap and the merchant refill
    /// run either way, and the item always leaves identified.
    /// </summary>
    public ItemClass IdentifyItem(ItemClass newItem) {
        if (newItem.identified) { return newItem; }
        //own property

        if (newItem.property.Count > 0) {
            for (int i = 0; i < newItem.property.Count; i++) {
                if (newItem.property[i].execMode == ePropExecMode.onItem) {
                    // assign writes the value into every listed component. add puts the value on
                    // the first component that matches any listed type and stops there.
                    if (newItem.property[i].modType == ePropModType.assign) {
                        for (int j = 0; j < newItem.property[i].itemComponent.Count; j++) {
                            SetComp(newItem.component, newItem.property[i].itemComponent[j], newItem.property[i].value);
                        }
                    }
                    else if (newItem.property[i].modType == ePropModType.add) {
                        AddProp(newItem.component, newItem.property[i]);
                    }
                }
            }

            if (newItem.type == eItemType.armor || newItem.type == eItemType.helm || newItem.type == eItemType.shield || newItem.type == eItemType.gloves || newItem.type == eItemType.boots) {
                // The percentage applies first, then the flat bonus. Example: defense 100 with
                // defProc 20 and defAdd 5 gives 120, then 125.
                newItem.defense = (int)(newItem.defense * (GetComp(newItem.component, eItemCompType.Item_defProc) + 100) / 100f);
                newItem.defense += GetComp(newItem.component, eItemCompType.Item_defAdd);
                if (newItem.type == eItemType.shield) {
                    newItem.blockChance += GetComp(newItem.component, eItemCompType.Item_blockChance);
                    // blockRate falls by the given percent, so 20 turns 2.0 into 1.6.
                    newItem.blockRate -= newItem.blockRate * GetComp(newItem.component, eItemCompType.Item_blockRate) / 100f;
                }
                // A durability component of exactly 1000 sets maxDurability to 0. Other values
                // scale it by percent, so 50 turns 40 into 60.
                if (GetComp(newItem.component, eItemCompType.Item_durability) == 1000) { newItem.maxDurability = 0; }
                else { newItem.maxDurability = Mathf.RoundToInt(newItem.maxDurability * (GetComp(newItem.component, eItemCompType.Item_durability) + 100f) / 100f); }
            }
            else if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged) {
                // Both damage ends get the same percentage and the shared flat bonus, plus their
                // own min or max bonus. min is then clamped so it never exceeds max.
                newItem.damMin = Mathf.RoundToInt(newItem.damMin * (GetComp(newItem.component, eItemCompType.Item_damProc) + 100) / 100f);
                newItem.damMin += GetComp(newItem.component, eItemCompType.Item_damAdd) + GetComp(newItem.component, eItemCompType.Item_damMinAdd);
                newItem.damMax = Mathf.RoundToInt(newItem.damMax * (GetComp(newItem.component, eItemCompType.Item_damProc) + 100) / 100f);
                newItem.damMax += GetComp(newItem.component, eItemCompType.Item_damAdd) + GetComp(newItem.component, eItemCompType.Item_damMaxAdd);
                if (newItem.damMin > newItem.damMax) { newItem.damMin = newItem.damMax; }
                newItem.fireDamage += GetComp(newItem.component, eItemCompType.Item_damFire);
                newItem.iceDamage += GetComp(newItem.component, eItemCompType.Item_damIce);
                newItem.poisonDamage += GetComp(newItem.component, eItemCompType.Item_DamPoison);
                // Attack speed drops by the given percent, in the same way as blockRate and
                // castSpeed.
                newItem.attSpeed = newItem.attSpeed - (newItem.attSpeed * (GetComp(newItem.component, eItemCompType.Item_aSpeed)) / 100f);
                if (GetComp(newItem.component, eItemCompType.Item_durability) == 1000) { newItem.maxDurability = 0; }
                else { newItem.maxDurability = Mathf.RoundToInt(newItem.maxDurability * (GetComp(newItem.component, eItemCompType.Item_durability) + 100f) / 100f); }
            }
            else if (newItem.type == eItemType.potion) {
                // The potion charge is refilled to the new maximum.
                newItem.potionLifeMax = newItem.potionLifeMax * (GetComp(newItem.component, eItemCompType.Item_potionMax) + 100) / 100f;
                newItem.potionLifeReg += GetComp(newItem.component, eItemCompType.Item_PotionReg);
                newItem.potionLife = newItem.potionLifeMax;
                newItem.potionPullSize += GetComp(newItem.component, eItemCompType.Item_PotionPort);
            }
            else if(newItem.type == eItemType.relic) {
                newItem.force = newItem.force * (GetComp(newItem.component, eItemCompType.Item_forceProc) + 100) / 100f + (GetComp(newItem.component, eItemCompType.Item_forceAdd));
                newItem.castSpeed = newItem.castSpeed - (newItem.castSpeed * (GetComp(newItem.component, eItemCompType.ItemCastSpeed)) / 100f);
            }
        }

        // Durability is capped at the possibly lowered maximum, and merchant items always leave at
        // full durability.
        if (newItem.durability > newItem.maxDurability) { newItem.durability = newItem.maxDurability; }
        if (newItem.fromMerchant) { newItem.durability = newItem.maxDurability; }
        newItem.identified = true;
        return newItem;
    }

    /// <summary>
    /// Maps the weapon class to block and impact clip sets, and picks the attack set by ranged,
    /// dagger, two-hand or otherwise. The item shares the arrays held by this component, and
    /// non-weapons are returned unchanged.
    /// </summary>
    public ItemClass AddAudioClips(ItemClass newItem) {
        if (newItem.type == eItemType.melee || newItem.type == eItemType.ranged) {
            if (newItem.wType == eWeaponType.mace) {
                newItem.sfxBlock = sfxBlockBlunt;
                newItem.sfxImpact = sfxImpactBlunt;
            }
            else if (newItem.wType == eWeaponType.sword || newItem.wType == eWeaponType.polearm || newItem.wType == eWeaponType.axe || newItem.wType == eWeaponType.all) {
                newItem.sfxBlock = sfxBlockBlade;
                newItem.sfxImpact = sfxImpactBlade;
            }
            else if (newItem.wType == eWeaponType.dagger || newItem.wType == eWeaponType.spear) {
                newItem.sfxBlock = sfxBlockStab;
                newItem.sfxImpact = sfxImpactStab;
            }
            else if (newItem.wType == eWeaponType.bow || newItem.wType == eWeaponType.xbow) {
                newItem.sfxBlock = sfxBlockArrow;
                newItem.sfxImpact = sfxImpactArrow;
            }

            if (newItem.type == eItemType.ranged) {
                newItem.sfxAttack = sfxAttackArrow;
            }
            else if (newItem.wType == eWeaponType.dagger) {
                newItem.sfxAttack = sfxAttackSmall;
            }
            else if (newItem.twoHand) {
                newItem.sfxAttack = sfxAttackLarge;
            }
            else {
                newItem.sfxAttack = sfxAttackMedium;
            }
        }
        return newItem;
    }

    /// <summary>
    /// Draws up to quantity affixes of one kind, weighted by frequency. Candidates must fit the
    /// item and stay under an affix level limit derived from the monster and item levels. Returns
    /// null with a log when nothing is drawn.
    /// </summary>
    List<AffixClass> GetAffix(string mode, int quantity, ItemClass newItem, float mLvl, bool noCrap = false) {
        float finLvl = 0.0f;
        float itemLvl = newItem.qLvl;
        float monLvl = mLvl;
        List<AffixClass> affixList = new List<AffixClass>();
        // The monster level is clamped to 99 and raised to at least the item level.
        if (monLvl > 99) { monLvl = 99; } //isn't allowed to be too high
        if (monLvl < itemLvl) { monLvl = itemLvl; }

        // Example: item level 30 and monster level 40 give 40 < 84, so the limit is 25. Monster
        // level 95 gives 190 - 99 = 91. The result is clamped to 1..99.
        if (monLvl < 99 - (itemLvl / 2)) { finLvl = monLvl - (itemLvl / 2); }
        else { finLvl = (2 * monLvl) - 99; }

        if (finLvl > 99) { finLvl = 99; }
        else if (finLvl < 1) { finLvl = 1; }

        // make, and progressively prune from, a temp. list of all potential valid affixes
        List<AffixClass> tempAffixList = new List<AffixClass>();
        // Any mode other than prefix uses the suffix table.
        if (mode == "prefix") {
            tempAffixList.AddRange(listPrefix);
        }
        else {
            tempAffixList.AddRange(listSuffix);
        }

        // quantity = amount of affix we want to get (prefix's or suffix's)
        // make a temp. list of affixes we could use that meet the level criteria
        for (int i = 0; i < quantity; i++) {
            // Each pass rebuilds the eligible pool from the affixes that remain, so groups removed
            // by earlier picks stay out.
            List<AffixClass> metaAffixList = new List<AffixClass>();
            int metaAffixQuantity = 0;
            foreach (AffixClass affix in tempAffixList) {
                bool valid = false;
                // An affix is eligible only if the item type appears in incItem, so an affix with
                // an empty incItem never qualifies.
                if (affix.incItem.Length > 0) {
                    for (int j = 0; j < affix.incItem.Length; j++) {
                        if (newItem.type == affix.incItem[j]) { valid = true; }
                    }
                }
                // excWeapon then removes items of the listed weapon classes.
                if (valid && affix.excWeapon.Length > 0) {
                    for (int j = 0; j < affix.excWeapon.Length; j++) {
                        if (newItem.wType == affix.excWeapon[j]) { valid = false; }
                    }
                }
                // excHandType names the hand count that is excluded: oneHand rejects one-handed
                // items, and twoHand rejects two-handed ones.
                if (affix.excHandType != eHandType.all) {
                    if (affix.excHandType == eHandType.oneHand && !newItem.twoHand) { valid = false; }
                    else if (affix.excHandType == eHandType.twoHand && newItem.twoHand) { valid = false; }
                }
                // A specific weight class must match the item's weight exactly.
                if (affix.incWeightClass != eWeightClass.all) {
                    if (affix.incWeightClass == eWeightClass.strength && newItem.weight != eWeightClass.strength) { valid = false; }
                    else if (affix.incWeightClass == eWeightClass.dexterity && newItem.weight != eWeightClass.dexterity) { valid = false; }
                    else if (affix.incWeightClass == eWeightClass.mix && newItem.weight != eWeightClass.mix) { valid = false; }
                }
                if (affix.maxLvl > 0) {//maxLvl == 0 means infinite
                    if (newItem.qLvl > affix.maxLvl) { valid = false; }
                }
                // noCrap drops affixes whose first minimum is negative.
                if (noCrap && affix.min[0] < 0) { valid = false; }
                //even with valid include/exclude, can't go beyond this item's level


                if (valid && affix.lvl <= finLvl) {
                    // metaAffixQuantity sums the frequencies into the total weight for the draw.
                    metaAffixList.Add(affix);
                    metaAffixQuantity += affix.frequency;
                }
            }
            // now randomly grab X affixes from the temp. list
            if (metaAffixList.Count > 0) {
                // The draw walks the pool in sorted order, so the sort decides which affix owns
                // each stretch of numbers.
                SortAffixFrequency(metaAffixList);
                int rand = (int)(UnityEngine.Random.value * metaAffixQuantity);
                int accum = 0;
                for (int j = 0; j < metaAffixList.Count; j++) {
                    // Both ends are inclusive, and earlier entries are tested first. Example:
                    // frequencies 5 and 3 give a total of 8 and draws from 0 to 7. Draws 0 to 5
                    // pick the first affix, and 6 to 7 pick the second.
                    if (rand <= metaAffixList[j].frequency + accum && rand >= accum) {
                        affixList.Add(metaAffixList[j]);
                        // make sure we don't use this affix group again on this item
                        for (int k = tempAffixList.Count - 1; k >= 0; k--) {
                            // Removes every remaining affix that shares group or group2 with the
                            // pick, including the pick itself, so one call never yields two
                            // affixes of the same group. Iterating backward keeps the indices
                            // valid during RemoveAt.
                            if (tempAffixList[k].group == metaAffixList[j].group ||
                                tempAffixList[k].group == metaAffixList[j].group2 ||
                                tempAffixList[k].group2 == metaAffixList[j].group ||
                                tempAffixList[k].group2 == metaAffixList[j].group2)
                                tempAffixList.RemoveAt(k);
                        }
                        break;
                    }
                    else { accum += metaAffixList[j].frequency; }
                }
            }
        }
        // If a pass finds an empty pool, the list simply ends up shorter than quantity.
        if (affixList.Count > 0) { return affixList; }

        Debug.Log("could not found " + mode + " for " + newItem.key_nameID);
        return null;
    }

    /// <summary>
    /// Returns true if the key is already known. Otherwise it records the key and returns false, so
    /// a false answer also claims the item.
    /// </summary>
    bool UniqueItemAlreadyDroped(string newName) {
        foreach (string foundName in foundUniqueItems) { if (foundName == newName) return true; }
        foundUniqueItems.Add(newName);
        return false;
    }
    /// <summary>
    /// Rebuilds foundUniqueItems from equipped items, every bag page and every stash page. It
    /// replaces the previous list, including any keys recorded by drops since the last rebuild.
    /// </summary>
    public void GetAllUniqueItems() {
        foundUniqueItems = new List<string>();
        GUI_Inventory playerBag = InstanceFinder.Find<GUI_Inventory>();
        // body entries can be null for empty slots.
        foreach (ItemClass item in playerBag.body) {
            if (item != null) {
                if (item.quality == eItemQuality.unique) { foundUniqueItems.Add(item.key_nameID); }
            }
        }
        // bag is a list of pages, and each page is an array of cells scanned in order.
        for (int i = 0; i < playerBag.bag.Count; i++) {
            for (int j = 0; j < playerBag.bag[i].Length; j++) {
                if (playerBag.bag[i][j] != null && playerBag.bag[i][j].quality == eItemQuality.unique) {
                    if (playerBag.bag[i][j].invBig) {
                        // A large item fills its own cell and the cell five slots below. It is
                        // counted only at its top cell, where the cell below holds the same
                        // reference, so it is counted once. The bag is 5 columns wide, and the
                        // bound of 10 keeps j + 5 within 15 cells.
                        if (j < 10) {
                            if (playerBag.bag[i][j + 5] == playerBag.bag[i][j]) { foundUniqueItems.Add(playerBag.bag[i][j].key_nameID); }
                        }
                    }
                    else { foundUniqueItems.Add(playerBag.bag[i][j].key_nameID); }
                }
            }
        }

        // stash is indexed as an array of pages with the same cell layout.
        GUI_stash stash = InstanceFinder.Find<GUI_stash>();
        for (int i = 0; i < stash.bag.Length; i++) {
            for (int j = 0; j < stash.bag[i].Length; j++) {
                if (stash.bag[i][j] != null && stash.bag[i][j].quality == eItemQuality.unique) {
                    if (stash.bag[i][j].invBig) {
                        // The stash uses the same 5-wide layout with 30 cells, so j + 5 stays
                        // below 30.
                        if (j < 25) {
                            if (stash.bag[i][j + 5] == stash.bag[i][j]) { foundUniqueItems.Add(stash.bag[i][j].key_nameID); }
                        }
                    }
                    else { foundUniqueItems.Add(stash.bag[i][j].key_nameID); }
                }
            }
        }
    }
    /// <summary>
    /// Same record-on-miss behaviour as UniqueItemAlreadyDroped, applied to set items.
    /// </summary>
    bool SetItemAlreadyDroped(string newName) {
        foreach (string foundName in foundSetItems) { if (foundName == newName) return true; }
        foundSetItems.Add(newName);
        return false;
    }
    /// <summary>
    /// Same scan as GetAllUniqueItems, collecting set-quality keys. Large items count once through
    /// the same top-cell test.
    /// </summary>
    public void GetAllSetItems() {
        foundSetItems = new List<string>();
        GUI_Inventory playerBag = InstanceFinder.Find<GUI_Inventory>();
        foreach (ItemClass item in playerBag.body) {
            if (item != null) {
                if (item.quality == eItemQuality.set) { foundSetItems.Add(item.key_nameID); }
            }
        }
        for (int i = 0; i < playerBag.bag.Count; i++) {
            for (int j = 0; j < playerBag.bag[i].Length; j++) {
                if (playerBag.bag[i][j] != null && playerBag.bag[i][j].quality == eItemQuality.set) {
                    if (playerBag.bag[i][j].invBig) {
                        if (j < 10) {
                            if (playerBag.bag[i][j + 5] == playerBag.bag[i][j]) { foundSetItems.Add(playerBag.bag[i][j].key_nameID); }
                        }
                    }
                    else { foundSetItems.Add(playerBag.bag[i][j].key_nameID); }
                }
            }
        }

        GUI_stash stash = InstanceFinder.Find<GUI_stash>();
        for (int i = 0; i < stash.bag.Length; i++) {
            for (int j = 0; j < stash.bag[i].Length; j++) {
                if (stash.bag[i][j] != null && stash.bag[i][j].quality == eItemQuality.set) {
                    if (stash.bag[i][j].invBig) {
                        if (j < 25) {
                            if (stash.bag[i][j + 5] == stash.bag[i][j]) { foundSetItems.Add(stash.bag[i][j].key_nameID); }
                        }
                    }
                    else { foundSetItems.Add(stash.bag[i][j].key_nameID); }
                }
            }
        }
    }

    /// <summary>
    /// The order comes from AffixClass.CompareAffixFrequency, and GetAffix relies on it to lay out
    /// the weighted draw.
    /// </summary>
    private void SortAffixFrequency(List<AffixClass> affixList) {
        //sort an existing List of Item references
        Comparison<AffixClass> c = new Comparison<AffixClass>(AffixClass.CompareAffixFrequency);
        //tell the list to sort itself up using this comparison delegate
        affixList.Sort(c);
    }

    /// <summary>
    /// AddRandomProperties names the prefix from the last entry after this sort, so the order of
    /// CompareAffixLvl decides which affix names the item.
    /// </summary>
    private void SortAffixLvl(List<AffixClass> affixList) {
        //sort an existing List of Item references
        Comparison<AffixClass> c = new Comparison<AffixClass>(AffixClass.CompareAffixLvl);
        //tell the list to sort itself up using this comparison delegate
        affixList.Sort(c);
    }

    /// <summary>
    /// Returns the value of the first component of the given type, or logs and returns -666 when
    /// the list has none.
    /// </summary>
    int GetComp(List<ItemComponent> comp, eItemCompType type) {
        for (int i = 0; i < comp.Count; i++) {
            if (comp[i].type == type) { return comp[i].value; }
        }
        Debug.Log("component not found: " + type.ToString());
        return -666;
    }

    /// <summary>
    /// Overwrites the first matching component. A missing type changes nothing.
    /// </summary>
    void SetComp(List<ItemComponent> comp, eItemCompType type, int value) {
        for (int i = 0; i < comp.Count; i++) {
            if (comp[i].type == type) { comp[i].value = value; return; }
        }
    }

    /// <summary>
    /// Adds the property value once, to the first component in list order that matches any of the
    /// property's component types.
    /// </summary>
    void AddProp(List<ItemComponent> comp, PropertyClassNew prop) {
        for (int i = 0; i < comp.Count; i++) {
            for (int j = 0; j < prop.itemComponent.Count; j++) {
                if (comp[i].type == prop.itemComponent[j]) { comp[i].value += prop.value; return; }
            }
        }
    }

    /// <summary>
    /// Tuning for one quality tier. The fields below shape the roll range in RollItemQualityFromTC
    /// and SetBaseQualityValues.
    /// </summary>
    [Serializable]
    public struct ItemRatio {
        /// <summary>
        /// Base roll range before the 128 scale. A higher value makes the tier rarer.
        /// </summary>
        public float quality;
        /// <summary>
        /// Divides the monster level's lead over qLvl before that lead is subtracted from quality.
        /// </summary>
        public float divisor;
        /// <summary>
        /// Lower bound on the scaled range. In RollItemQualityFromTC it applies before the TC
        /// chance reduction.
        /// </summary>
        public float min;
        /// <summary>
        /// Half-point of magic find: findMagic equal to EMF yields a modifier of EMF / 2.
        /// </summary>
        public float EMF;
    }
}
