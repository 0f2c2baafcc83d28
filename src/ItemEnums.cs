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
    aSpeed2Hand,
    aSpeedAxe,
    aSpeedBow,
    aSpeedMace,
    aSpeedMelee,
    aSpeedRanged,
    aSpeedSpear,
    aSpeedSword,
    aSpeedTotal,
    aSpeedXbow,
    attack2Hand,
    attackAxe,
    attackBow,
    attackMace,
    attackMelee,
    attackRanged,
    attackSpear,
    attackSword,
    attackTotal,
    attackXbow,
    barter,
    bleed2Hand,
    bleedAxe,
    bleedBow,
    bleedMace,
    bleedMelee,
    bleedRanged,
    bleedSpear,
    bleedSword,
    bleedTotal,
    bleedXbow,
    blockChance,
    blockRate,
    castSpeedMod,
    cooldownMultiplier,
    critCh2Hand,
    critChAxe,
    critChBow,
    critChMace,
    critChMelee,
    critChRanged,
    critChSpear,
    critChSword,
    critChTotal,
    critChXbow,
    critDm2Hand,
    critDmAxe,
    critDmBow,
    critDmMace,
    critDmMelee,
    critDmRanged,
    critDmSpear,
    critDmSword,
    critDmTotal,
    critDmXbow,
    damage2Hand,
    damageAxe,
    damageBow,
    damageMace,
    damageMelee,
    damageRanged,
    damageSpear,
    damageSword,
    damageTotal,
    damageXbow,
    defense,
    durabilityFactor,
    findGold,
    findMagic,
    fireMelee,
    fireRanged,
    fireTotal,
    forceAdd,
    forceMod,
    hitRecovery,
    iceMelee,
    iceRanged,
    iceTotal,
    identify,
    inventoryGrow,
    knBackMelee,
    knBackRanged,
    knBackTotal,
    lDrainMelee,
    lDrainRanged,
    lDrainTotal,
    lifeAdd,
    lifeProc,
    lifeReg,
    pierceChance,
    poisonCure,
    poisonMelee,
    poisonRanged,
    poisonTotal,
    potionRegPerHit,
    resistFire,
    resistIce,
    s_assault,
    s_bash,
    s_elementStrike,
    s_firearrow,
    s_iceBolt,
    s_multishot,
    s_poisonarrow,
    s_poisonCast,
    s_sweep,
    s_wildblow,
    skillTree1,
    skillTree2,
    skillTree3,
    spearAttDecMelee,
    splinterChanceMelee,
    splinterChanceRanged,
    splinterCount,
    splinterDamage,
    statDexterity,
    statSpirituality,
    statStrength,
    statVitality,
    stunCh2Hand,
    stunChAxe,
    stunChBow,
    stunChMace,
    stunChMelee,
    stunChRanged,
    stunChSpear,
    stunChSword,
    stunChTotal,
    stunChXbow,
    tarAttDecMelee,
    tarAttDecRanged,
    tarAttDecTotal,
    tarDamDecMelee,
    tarDamDecRanged,
    tarDamDecTotal,
    tarDamRefMelee,
    tarDamRefRanged,
    tarDamRefTotal,
    tarDefDecMelee,
    tarDefDecRanged,
    tarDefDecTotal,
    walkSpeed
}

// when a property takes effect: onItem = on the item itself, when it is identified
public enum ePropExecMode
{
    onItem,
    startTrigger
}

// how a property's value is applied: added to, or assigned to, its components
public enum ePropModType
{
    add,
    assign
}
