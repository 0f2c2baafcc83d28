// Enums of the start menu, the shop and the game control they call.

// names are the store's product ids; order of GUI_shop.productInfo and GameSettings.pidPurchased
public enum eProductID
{
    vip_android,
    vip_25_android,
    vip_35_android,
    vip_45_android,
    upgrade_1_atrium_android,
    upgrade_2_purgatory_android,
    upgrade_3_inferno_android,
    upgrade_1_purgatory_android,
    upgrade_2_inferno_android,
    upgrade_1_inferno_android
}

public enum eProductType
{
    levelCap,
    VIP,
    ShowAd
}

// index of GameSettings.showAdLastTime
public enum eShowAdType
{
    freeSoulpoints,
    freeTreasure
}

public enum eShopState
{
    none,
    showBonus,
    addBonus
}

public enum eShopFrom
{
    menue,
    startMenue,
    death,
    reward
}

public enum eGameDifficulty
{
    Atrium,
    Purgatory,
    Inferno
}

// names are the audio mixer's exposed volume parameters
public enum eAudioMixerType
{
    VolumeMaster,
    VolumeMusic,
    VolumeAmbient,
    VolumeGameFX,
    VolumeUI,
    Action
}

public enum eLevelType
{
    hub,
    hell
}

public enum eSpawnType
{
    playerEntry,
    playerHellgate
}

public enum eLoadLevelStage
{
    clean_dungeon
}

public enum eUIsoundType
{
    user
}

public enum eUIspeakerType
{
    select
}
