/*
 * Plays characters from the start menu into the game scene and checks stat spending, the cap
 * notice, the shop and the dungeon reward through drawn GUI lines, save files and component state.
 * Continue saves one slot and continues it, and Drawn turns frame lines into rectangles so tests
 * can check placement and overlap. Kill, Dungeon and Press move a run forward. Waits after clicks
 * give scene loads and shop animations time to finish before assertions run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stats sheet, spending stat points under the level cap, the shop from the game, stages and
// the dungeon reward.
public class StatsTests : Game
{
    static readonly Vector2 statsButton = new Vector2(1717, 1012), infoBox = new Vector2(67, 67);
    /// <summary>
    /// Plus buttons in the order strength, dexterity, vitality, spirit, as the spending test uses
    /// them.
    /// </summary>
    static readonly Vector2[] plus = { new Vector2(87, 351), new Vector2(256, 351), new Vector2(418, 351), new Vector2(587, 351) };
    static readonly Vector2 noticeClose = new Vector2(189, 796), noticeShop = new Vector2(486, 796);

    // a saved character continued from the start menu's slot table
    Player_Control Continue(int level, int str = 0)
    {
        // player_str holds the points already spent on strength; for example Continue(9, 34) later
        // shows 34 of a 40-point bank spent.
        FileIO.SaveArcadeGame(new ArcadeData { player_name = "Hero", player_lvl = level, player_str = str });
        OpenMenu();
        // Continues the first slot and waits half a second for the game scene.
        Click(1515, 430);
        Wait(0.5f);
        return InstanceFinder.Find<Player_Control>();
    }

    static void Click(Vector2 point) => Click(point.x, point.y);

    static Rect[] Drawn(string kind, string content)
    {
        // Matches lines shaped "kind [x,y,w,h] ...", reads the four integers up to the first ']'
        // and builds a Rect. For example "label [10,202,0,0] ..." gives Rect(10, 202, 0, 0). An
        // empty content matches every line of that kind.
        return GUI.lastFrame.Where(l => l.StartsWith(kind + " [") && l.Contains(content)).Select(l =>
        {
            int[] r = Array.ConvertAll(l.Substring(kind.Length + 2, l.IndexOf(']') - kind.Length - 2).Split(','), int.Parse);
            return new Rect(r[0], r[1], r[2], r[3]);
        }).ToArray();
    }

    [Fact]
    public void TheStatsButtonOpensTheSheetOnScreenWithTheInventoryAndTheInfoStaysUntilTheNextPress()
    {
        Player_Control player = Continue(9, 33);
        Click(statsButton);

        Assert.True(InstanceFinder.Find<playerStats>().guiActive);
        Assert.True(InstanceFinder.Find<Game_Control>().guiInfo[(int)eGuiMode.inventory].on);
        foreach (string text in new[] { "\"Hero\" header_center", "9</color><color=#f06100>/8</color>", "\"Strength\"", "\"Spirit\"", $"\"{player.str}\"",
            $"\"{player.lifeMax:0}\"", $"\"{player.defense.rating:0}\"", "\"Melee\"", "\"Ranged\"", "\"Damage per second\"", "\"Ice damage\"", "\"no Weapon\"" })
            Assert.True(Drawn(text), text);
        // Every label and plus button must lie inside 1920 by 1080. No plus button may overlap a
        // HUD button, which is checked with a strict edge test on both axes.
        Rect screen = new Rect(0, 0, 1920, 1080);
        Rect[] hud = Drawn("button", "texBt");
        Rect[] sheet = Drawn("label", "").Concat(Drawn("button", "texButtonPlus")).ToArray();
        Assert.All(sheet, r => Assert.True(r.xMin >= 0 && r.yMin >= 0 && r.xMax <= screen.xMax && r.yMax <= screen.yMax, r.ToString()));
        Assert.Equal(4, Drawn("button", "texButtonPlusOn").Length);
        Assert.All(Drawn("button", "texButtonPlus"), r => Assert.DoesNotContain(hud, h => h.xMin < r.xMax && r.xMin < h.xMax && h.yMin < r.yMax && r.yMin < h.yMax));

        // The info box follows the same press, release and next-press behaviour as the start
        // menu's.
        Input.PressMouse(infoBox);
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.True(Drawn("texInfo"));
        Input.ReleaseMouse();
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.True(Drawn("texInfo"));
        Click(infoBox);
        Assert.False(Drawn("texInfo"));
    }

    [Fact]
    public void PlusSpendsAPointOnEachAttributeAndVitalityKeepsAFullLifeFull()
    {
        // Level 5 gives 20 points, (5 − 1) × 5, so three clicks leave 17.
        Player_Control player = Continue(5);
        Click(statsButton);
        int str = player.str, dex = player.dex, spi = player.spi;
        Click(plus[0]);
        Click(plus[1]);
        Click(plus[3]);
        Assert.Equal((str + 1, dex + 1, spi + 1), (player.str, player.dex, player.spi));
        Assert.Equal((1, 1, 1, 17), (player.statPoints.str, player.statPoints.dex, player.statPoints.spi, player.statPoints.avaliable));

        // Vitality raises lifeMax and keeps a full life full. A life lowered to 10 is not refilled
        // by the next vitality point.
        float lifeMax = player.lifeMax;
        Click(plus[2]);
        Assert.True(player.lifeMax > lifeMax);
        Assert.Equal(player.lifeMax, player.life);
        player.life = 10;
        Click(plus[2]);
        PlayerLoop.Frame();
        Assert.True(player.life < player.lifeMax);
        Assert.Equal((2, 15), (player.statPoints.vit, player.statPoints.avaliable));
        Assert.True(Drawn("\"<color=#94ff00>15</color>\""));
    }

    // cap 8 with 5 points a level lets 35 points be spent: the rest of the bank shows in brackets
    [Theory]
    [InlineData(9, 0, 0, "35</color> <color=#f06100>(40)", 4, 0)]
    [InlineData(9, 34, 0, "1</color> <color=#f06100>(6)", 4, 0)]
    [InlineData(9, 34, 1, "0</color> <color=#f06100>(5)", 0, 4)]
    [InlineData(8, 34, 1, "<color=#94ff00>0</color>\"", 0, 0)]
    public void TheCapFormulaLimitsTheSpendablePointsAndOnlyTheCapShowsTheCapButtons(int level, int spent, int clicks, string points, int plusOn, int capButtons)
    {
        // Worked rows: level 9 has a bank of (9 − 1) × 5 = 40, of which 35 can be spent. After 34
        // are spent, 1 is left of 6; one more click leaves 0 of 5, turns every plus off and shows
        // four cap buttons. At level 8 the bank equals the cap, so no cap buttons appear.
        Continue(level, spent);
        Click(statsButton);
        for (int i = 0; i < clicks; i++) Click(plus[0]);
        PlayerLoop.Frame();
        Assert.True(Drawn(points));
        Assert.Equal(plusOn, Drawn("button", "texButtonPlusOn").Length);
        Assert.Equal(capButtons, Drawn("button", "texButtonPlusCapOff").Length);
    }

    [Fact]
    public void CloseShopOverTheHudsStatsButtonClosesOnlyTheShop()
    {
        // The death shop is opened directly. After four seconds, a click near the HUD stats button
        // must close the shop without opening the sheet.
        Continue(2);
        GUI_shop shop = InstanceFinder.Find<GUI_shop>();
        shop.InitShop(eShopFrom.death, 0f);
        Wait(4f);
        Click(1700, 1000);
        Wait(1f);

        Assert.False(shop.guiActive);
        Assert.False(InstanceFinder.Find<playerStats>().guiActive || InstanceFinder.Find<Game_Control>().guiInfo[(int)eGuiMode.inventory].on);
    }

    [Fact]
    public void TheCapNoticeOpensTheShopSavedInTheHubAndClosingItReloadsTheCharacterWithTheRaisedCap()
    {
        // At level 9 with 34 points spent, strength reaches the cap and the dexterity click raises
        // the cap notice. While the notice is up, no plus buttons are drawn.
        Player_Control player = Continue(9, 34);
        ClickTile(new Vector2Int(13, 3));
        Wait(1.5f);
        Click(statsButton);
        Click(plus[0]);
        Click(plus[1]);
        PlayerLoop.Frame();
        Assert.True(InstanceFinder.Find<playerStats>().lowLevelCap);
        Assert.True(Drawn("9</color> ← your level"));
        Assert.True(Drawn("level cap → <color=#f06100>8</color>"));
        Assert.Empty(Drawn("button", "texButtonPlus"));
        Click(noticeClose);
        Click(plus[0]);

        // Experience is raised just before the shop button, so the saved value proves the save
        // happens when the shop opens.
        player.exp += 100;
        Click(noticeShop);
        Game_Control game = InstanceFinder.Find<Game_Control>();
        GUI_shop shop = InstanceFinder.Find<GUI_shop>();
        Assert.True(shop.guiActive);
        Assert.False(InstanceFinder.Find<playerStats>().guiActive || game.guiInfo[(int)eGuiMode.inventory].on);
        Assert.Equal(player.exp, FileIO.LoadAllArcadeGames()[0].player_exp);

        Wait(1.5f);
        // Raising the cap in the shop leaves cap 9 and 50 in vid1. The dexterity change made
        // afterwards is not saved, so reloading the character restores dex 0, str 35 and (9 − 1) ×
        // 5 − 35 = 5 available points.
        Click(1466, 567);
        Wait(3f);
        Assert.Equal(9, shop.shopInfo.levelCap);
        player.statPoints.dex = 3;
        Click(1700, 930);
        Wait(1.5f);

        Assert.Same(game.gameSettings, shop.gameSettings);
        Assert.Equal(new[] { 50 }, game.gameSettings.spEarned.vid1);
        Assert.Equal((0, 35, 5), (player.statPoints.dex, player.statPoints.str, player.statPoints.avaliable));
        Assert.Equal(new Vector2Int(10, 3), player.movement.tile);
        Click(statsButton);
        Click(plus[0]);
        Assert.Equal(36, player.statPoints.str);
    }

    /// <summary>
    /// The spawn control's enemy list, picked by eCompareType.enemy.
    /// </summary>
    static List<Enemy_Control> Enemies => InstanceFinder.Find<Spawn_Control>().enemies[(int)eCompareType.enemy];

    static void Kill(IEnumerable<Enemy_Control> enemies)
    {
        // Iterates a copy so the loop does not depend on whether a death changes the list; each
        // hit deals damage equal to the enemy's current life.
        foreach (Enemy_Control enemy in enemies.ToArray()) enemy.ApplyDamageToLife(new DamageClass(eDamageType.physic, enemy.life, 0, 0), false, false);
        PlayerLoop.Frame();
    }

    // the dungeon with its enemies awake
    static Game_Control Dungeon()
    {
        // 0.2 seconds lets the dungeon's enemies wake before the test acts.
        EnterLevel(eLevelType.hell);
        Wait(0.2f);
        return InstanceFinder.Find<Game_Control>();
    }

    // clicks the middle of the button drawn with this content in the last frame
    static void Press(string content)
    {
        // Takes the first match and throws when the button was not drawn in the last frame.
        Rect r = Drawn("button", "\"" + content + "\"")[0];
        Click(r.center);
    }

    [Fact]
    public void KillingTheLastEnemyClearsTheStageInTheSaveOpensTheRewardAndTheNextDungeonIsHarder()
    {
        StartGame();
        Game_Control game = Dungeon();
        GUI_DungeonReward reward = InstanceFinder.Find<GUI_DungeonReward>();
        Enemy_Control first = Enemies[0];
        (string name, int lvl, float lifeMax) before = (first.name, first.lvl, first.lifeMax);
        // Killing all but one leaves the reward closed; the last kill opens it, hides the ui and
        // saves stageIndex 1, stageCleared[0] and the score.
        Kill(Enemies.Skip(1));
        Assert.False(reward.guiActive);
        Kill(Enemies);

        Assert.True(reward.guiActive);
        Assert.False(game.guiInfo[(int)eGuiMode.ui].on);
        ArcadeData saved = FileIO.LoadAllArcadeGames()[0];
        Assert.Equal(1, saved.stageIndex);
        Assert.True(saved.stageCleared[0]);
        Assert.Equal(game.arcade.score, saved.score);

        // The next dungeon starts with the same first enemy two levels higher, with more life and
        // an experience scale of 1.1.
        Dungeon();
        Assert.Equal(before.name, Enemies[0].name);
        Assert.Equal(before.lvl + 2, Enemies[0].lvl);
        Assert.True(Enemies[0].lifeMax > before.lifeMax);
        Assert.Equal(1.1f, game.dungeon.experienceScale, 3);
    }

    [Fact]
    public void TheRewardShowsTheStagesCountsOpensTheShopThatCountsUpTheSoulpointsAndLeadsToTheHub()
    {
        Player_Control player = StartGame();
        Game_Control game = Dungeon();
        // One melee fire hit of 8 and a two-second wait give gotHitMelee 1 and at least two
        // seconds of playtime, drawn as "1 / 0" and "0:ss".
        player.GetHitByEnemy(Enemies.Find(enemy => enemy.attack.mode == eEnemyAttackMode.melee), new List<DamageClass> { new DamageClass(eDamageType.fire, 8, 0, 0) });
        Wait(2f);
        Kill(Enemies);
        Game_Control.StageStats stats = game.stats[0];
        int time = (int)stats.playtime;
        Assert.Equal(1, stats.gotHitMelee);
        Assert.True(time >= 2 && stats.gotDamage > 0);
        foreach (string text in new[] { "\"Stage 1 cleared\"", $"\"0:{time:00}\" bold_right", $"\"{stats.gotDamage:0}\" bold_right", "\"1 / 0\" bold_right", "\"Damage taken\"" })
            Assert.True(Drawn(text), text);

        Press("texBtContinue");
        GUI_shop shop = InstanceFinder.Find<GUI_shop>();
        Assert.True(shop.guiActive);
        Wait(3.5f);
        // Stage index 0 is stage 1: 1 × 20 + 50 = 70 soulpoints, counted into the game list and
        // the shop.
        Assert.Equal(new[] { 70 }, game.gameSettings.spEarned.game);
        Assert.Equal(70, shop.shopInfo.soulpoints);
        Click(1700, 930);
        Wait(1f);

        Assert.False(InstanceFinder.Find<GUI_DungeonReward>().guiActive);
        Assert.Equal(eLevelType.hub, game.dungeon.type);
        // Leaving the shop returns to the hub at tile (9, 9).
        Assert.Equal(new Vector2Int(9, 9), player.movement.tile);
        Assert.True(Drawn("texBtMenu"));
    }

    [Fact]
    public void TheDropsOfTheLastEnemyLieInTheNextHub()
    {
        StartGame();
        Game_Control game = Dungeon();
        Kill(Enemies);
        List<ItemClass> drops = InstanceFinder.Find<GUI_DungeonReward>().itemsToDropInNextHUB.ToList();
        Assert.NotEmpty(drops);
        Press("texBtContinue");
        Wait(3.5f);
        Click(1700, 930);
        Wait(1f);

        Assert.Equal(eLevelType.hub, game.dungeon.type);
        Assert.Equal(drops, InstanceFinder.Find<floorLoot>().loot.Select(lying => lying.item));
    }

    // result = stage number, times soulPointDungeonReward 20; the stage's boss adds 50, the final stage 100
    [Theory]
    [InlineData(0, "", 70)]
    [InlineData(4, "", 150)]
    [InlineData(14, "", 400)]
    [InlineData(4, "vip", 0)]
    [InlineData(0, "maxed", 0)]
    public void TheRewardsSoulpointsComeFromTheResultAndTheBonusAndNoneForVipOrAMaxedCap(int stage, string owner, int soulpoints)
    {
        // Worked rows: index 4 is stage 5, 5 × 20 + 50 = 150; index 14 is the final stage 15, 15 ×
        // 20 + 100 = 400. Vip ownership and 8510 game soulpoints give no bonus, and the shop state
        // stays none.
        StartGame();
        Game_Control game = InstanceFinder.Find<Game_Control>();
        game.arcade.stageIndex = stage;
        if (owner == "vip") InstanceFinder.Find<Iap>().MarkPaid(eProductID.vip_android.ToString());
        if (owner == "maxed") game.gameSettings.spEarned.game = new List<int> { 8510 };
        Dungeon();
        Kill(Enemies);
        Press("texBtContinue");
        // 0.8 seconds after Continue, the bonus and state are read.
        Wait(0.8f);

        GUI_shop shop = InstanceFinder.Find<GUI_shop>();
        Assert.Equal(soulpoints, shop.shopInfo.soulpointBonus);
        Assert.Equal(soulpoints > 0 ? eShopState.showBonus : eShopState.none, Get<eShopState>(shop, "state"));
    }

    [Fact]
    public void TheSlotTableShowsTheLevelStageAndScorePlayed()
    {
        Player_Control player = StartGame();
        Game_Control game = Dungeon();
        Kill(Enemies);
        Press("texBtContinue");
        Wait(3.5f);
        Click(1700, 930);
        Wait(1f);
        (int lvl, float score) played = (player.lvl, game.arcade.score);
        Assert.True(played.lvl > 1 && played.score > 0);
        Click(1853, 67);
        Wait(3.5f);

        // Reads the first slot row's bold right-aligned labels at y 202: level, stage "2", and the
        // score grouped by "##,#".
        string[] row = GUI.lastFrame.Where(l => l.StartsWith("label [") && l.Contains(",202,0,0] ") && l.EndsWith("bold_right")).Select(l => l.Split('"')[1]).ToArray();
        Assert.Equal(new[] { played.lvl.ToString(), "2", string.Format("{0:##,#}", played.score) }, row);
        Assert.True(Drawn($"\"LEVEL {played.lvl}\""));
    }
}
