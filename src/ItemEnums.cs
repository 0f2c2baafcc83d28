// Enums of items, affixes, properties and treasure classes.

// lowQ=0 as item_control.RollItemQualityFromTC notes; unique..magic = 1..4 follow the TC chance order,
// highQ/normalQ = 5/6 follow itemRatio[4]/[5] (SetBaseQualityValues); (int)quality indexes
// qualityCostFactor and the shop's slot frames (quality - 1)
public enum eItemQuality
{
    lowQ,
    unique,
    set,
    rare,
    magic,
    highQ,
    normalQ,
    none
}

// contiguous: (int)type indexes item_control.itemTypeBaseCost; names are localization keys
public enum eItemType
{
    melee,
    ranged,
    amulet,
    armor,
    boots,
    gloves,
    helm,
    potion,
    relic,
    ring,
    shield,
    gold
}

// contiguous: (int)wType indexes item_control.weaponTypeBaseCost; names are localization keys
public enum eWeaponType
{
    axe,
    mace,
    sword,
    spear,
    bow,
    xbow,
    dagger,
    polearm,
    all
}

// index of item_control.treasureType, one folder of treasure classes each
public enum eLootType
{
    standard,
    champ,
    rare,
    boss,
    chest,
    chestGood,
    jeweler,
    chestUnique,
    rareMelee,
    rareRanged,
    rarePotion,
    rareArmor,
    rareHelm,
    rareShield,
    rareGloves,
    rareBoots,
    rareJewelry,
    merchantArmor,
    merchantBoots,
    merchantGloves,
    merchantHelm,
    merchantMelee,
    merchantPotion,
    merchantRanged,
    merchantShield
}

// which stat an item leans on; affixes may be limited to one
public enum eWeightClass
{
    all,
    strength,
    dexterity,
    mix
}

// hand types an affix excludes
public enum eHandType
{
    all,
    oneHand,
    twoHand
}

// the item's own values a property changes (ItemComponent.type)
public enum eItemCompType
{
    Item_durability,
    Item_defAdd,
    Item_defProc,
    Item_blockChance,
    Item_blockRate,
    Item_potionMax,
    Item_PotionReg,
    Item_PotionPort,
    Item_damMinAdd,
    Item_damMaxAdd,
    Item_damAdd,
    Item_damProc,
    Item_aSpeed,
    Item_damFire,
    Item_DamPoison,
    Item_bleedChance,
    Item_damIce,
    Item_forceAdd,
    Item_forceProc,
    ItemCastSpeed
}

// the player's totals a property changes (PropertyClass.totalComponent)
public enum eCompType
{
}

// when a property takes effect: onItem = on the item itself, when it is identified
public enum ePropExecMode
{
    onItem
}

// how a property's value is applied: added to, or assigned to, its components
public enum ePropModType
{
    add,
    assign
}
