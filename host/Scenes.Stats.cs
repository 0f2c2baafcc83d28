/*
 * Places every label, value and button of the stats sheet and sets its font sizes and colours,
 * then gives the dungeon reward window the sheet's skin, blank art and layout. It reads its
 * controllers through InstanceFinder.Find, so BuildGame must already have created them and set the
 * sheet's skin.
 */
using UnityEngine;

// The stats sheet's and the dungeon reward screen's inspector values in the game scene. Layout is
// in box sides (Screen.height / boxSideDiv, 135 points at 1080): the sheet fills the five boxes at
// the left, its + buttons and notice buttons stay clear of the HUD's flask button (bottom left).
public static partial class Scenes
{
    static partial void SetupStats()
    {
        playerStats sheet = InstanceFinder.Find<playerStats>();
        sheet.posName = new Rect(1f, 0.1f, 3f, 0.45f);
        sheet.posLevel = new Rect(2.9f, 0.55f, 2f, 0.4f);
        sheet.posPointsAvaliable = new Vector2(2.45f, 1.05f);
        sheet.posStatPoints = new Rect(2.55f, 1.05f, 2.3f, 0.35f);

        // four columns: caption, value, + button
        float[] column = { 0.65f, 1.9f, 3.1f, 4.35f };
        sheet.posStrength = new Vector2(column[0], 1.5f);
        sheet.posDexterity = new Vector2(column[1], 1.5f);
        sheet.posVitality = new Vector2(column[2], 1.5f);
        sheet.posSpirituality = new Vector2(column[3], 1.5f);
        // Each value box is 1.1 wide and starts 0.55 left of its column, so it centres on it:
        // column[1] = 1.9 gives 1.35 to 2.45.
        sheet.posStr = new Rect(column[0] - 0.55f, 1.8f, 1.1f, 0.4f);
        sheet.posDex = new Rect(column[1] - 0.55f, 1.8f, 1.1f, 0.4f);
        sheet.posVit = new Rect(column[2] - 0.55f, 1.8f, 1.1f, 0.4f);
        sheet.posSpi = new Rect(column[3] - 0.55f, 1.8f, 1.1f, 0.4f);
        // The + buttons are 0.7 square, centred the same way with a 0.35 offset, and span 2.25 to
        // 2.95 down, below the value boxes that end at 2.2.
        sheet.posButtonStrPlus = new Rect(column[0] - 0.35f, 2.25f, 0.7f, 0.7f);
        sheet.posButtonDexPlus = new Rect(column[1] - 0.35f, 2.25f, 0.7f, 0.7f);
        sheet.posButtonVitPlus = new Rect(column[2] - 0.35f, 2.25f, 0.7f, 0.7f);
        sheet.posButtonSpiPlus = new Rect(column[3] - 0.35f, 2.25f, 0.7f, 0.7f);

        // life over life max, defence, blocking, then fire, poison and ice resistance
        sheet.posLife = new Rect(0.15f, 3.1f, 1f, 0.3f);
        sheet.posLifeFull = new Rect(0.15f, 3.4f, 1f, 0.25f);
        sheet.posDefense = new Rect(1.2f, 3.15f, 0.9f, 0.4f);
        sheet.posBlocking = new Rect(2.1f, 3.15f, 0.9f, 0.4f);
        sheet.posResFire = new Rect(3f, 3.15f, 0.65f, 0.4f);
        sheet.posResPoison = new Rect(3.65f, 3.15f, 0.65f, 0.4f);
        sheet.posResBleeding = new Rect(4.3f, 3.15f, 0.65f, 0.4f);

        // the melee column, the ranged one rangedTab to its right, captions at the left
        sheet.posMelee = new Vector2(2.85f, 3.75f);
        sheet.posRanged = new Vector2(4.15f, 3.75f);
        sheet.rangedTab = 1.3f;
        sheet.textTab = new Vector2(0.2f, 0f);
        Rect[] rows = new Rect[10];
        // Ten rows of height 0.28 stack without gaps from 4.1: row i starts at 4.1 + 0.28 i, so
        // the last row spans 6.62 to 6.9.
        for (int i = 0; i < rows.Length; i++) rows[i] = new Rect(2.3f, 4.1f + 0.28f * i, 1.1f, 0.28f);
        sheet.posDamPerSecond = rows[0];
        sheet.posAttPerSecond = rows[1];
        sheet.posAttackrating = rows[2];
        sheet.posCritChance = rows[3];
        sheet.posStunChance = rows[4];
        sheet.posKnockChance = rows[5];
        sheet.posSplintChance = rows[6];
        sheet.posFireDam = rows[7];
        sheet.posPoisonDam = rows[8];
        sheet.posBleedChance = rows[9];

        // the level cap notice
        sheet.posWinLock = new Rect(0.25f, 3.3f, 4.5f, 3.4f);
        sheet.posLevelLocked = new Vector2(0.5f, 3.6f);
        sheet.posLevelCapLocked = new Vector2(4.5f, 3.6f);
        sheet.posTextLock = new Rect(0.5f, 4.3f, 4f, 1f);
        sheet.posButtonLock = new Rect(0.4f, 5.4f, 2f, 1f);
        sheet.posButtonShop = new Rect(2.6f, 5.4f, 2f, 1f);

        sheet.fontsizeName = 0.35f;
        sheet.fontsizeLevel = 0.3f;
        sheet.fontsizeStatpoints = 0.3f;
        sheet.fontsizeStats = 0.35f;
        sheet.fontsizeStatsText = 0.22f;
        sheet.fontsizeRes = 0.25f;
        sheet.fontsizeValues = 0.2f;
        sheet.fontsizeText = 0.2f;
        sheet.fontsizeMeleeRanged = 0.25f;
        sheet.fontSizeTextLock = 0.25f;
        sheet.fontSizeLevelCap = 0.25f;
        // Colours here are RGB from 0 to 1 with full alpha.
        sheet.textColor = new Color(0.8f, 0.8f, 0.8f);
        sheet.colorStatsText = new Color(0.71f, 0.63f, 0.45f);
        sheet.colorMeleeRanged = new Color(0.96f, 0.88f, 0.79f);
        sheet.colorTextLock = Color.white;

        GUI_DungeonReward reward = InstanceFinder.Find<GUI_DungeonReward>();
        // Reuses the skin BuildGame put on the sheet before it called SetupStats.
        reward.guiSkin = sheet.guiSkinIblis;
        FillArt(reward);
        // The window is 6 wide, from x -3 to 3 and symmetric about 0, and runs from 1 to 6.5 down.
        reward.posWindow = new Rect(-3f, 1f, 6f, 5.5f);
        reward.heightHeader = 0.3f;
        reward.heightFirstRow = 1.2f;
        reward.heightRow = 0.6f;
        reward.posValue = 4f;
        reward.heightButton = 4.3f;
        reward.fontSizeHeader = 0.4f;
        reward.fontSizeText = 0.28f;
        reward.colorHeader = new Color(0.96f, 0.88f, 0.79f);
        reward.colorText = new Color(0.71f, 0.63f, 0.45f);
        reward.colorValue = Color.white;
    }
}
