/*
 * Plays a fresh character through skill, item and dungeon scenarios and checks player, enemy,
 * trigger and missile state after simulated time. OpenTree levels the character up and opens the
 * tree. Learn presses the plus button in a skill's row, which Press finds by searching the last
 * frame's button lines from a given index. PlaceEnemies moves the first enemies of the spawn list
 * onto chosen tiles. Items such as swords, bows, flasks and rings are built in code with fixed
 * stats, so damage and healing can be checked against exact numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Skills, the skill tree and buttons, chests, breakables and shrines, potions and grenades.
public class SkillTests : Game
{
    /// <summary>
    /// These properties are looked up on every access, so a test gets the instance present after
    /// StartGame or EnterLevel.
    /// </summary>
    static Dungeon_Control Dungeon => InstanceFinder.Find<Dungeon_Control>();
    static Grenade_Control Grenades => InstanceFinder.Find<Grenade_Control>();
    static GUI_Skilltree Tree => InstanceFinder.Find<GUI_Skilltree>();
    static Skillbutton_Control Buttons => InstanceFinder.Find<Skillbutton_Control>();
    /// <summary>
    /// Tiles of a chest, a breakable and a shrine in the hell level, used by the trigger tests.
    /// </summary>
    static readonly Vector2Int chest = new Vector2Int(31, 26), breakable = new Vector2Int(27, 22), shrine = new Vector2Int(18, 28);

    /// <summary>
    /// Builds a one-clip array named after the sound slot it fills, so weapons have attack, impact
    /// and block sounds.
    /// </summary>
    static AudioClip[] Clip(string name) => new[] { new AudioClip { name = name } };

    static ItemClass Bow(float poison, float ice) => new ItemClass { type = eItemType.ranged, wType = eWeaponType.bow, damMin = 2, damMax = 4, attSpeed = 1, attackRange = 8, poisonDamage = poison, iceDamage = ice, identified = true, sfxAttack = Clip("bow"), sfxImpact = Clip("arrow"), sfxBlock = Clip("block") };

    static ItemClass Sword(float damage) => new ItemClass { type = eItemType.melee, wType = eWeaponType.sword, damMin = damage, damMax = damage, attSpeed = 1, attackRange = 1.6f, identified = true, sfxAttack = Clip("swing"), sfxImpact = Clip("hit"), sfxBlock = Clip("block") };

    /// <summary>
    /// A flask holding up to 100. In the flask test a sip moves 25 (a quarter of 100) from the
    /// flask to the player: 50 in the flask and 20 life become 25 and 45.
    /// </summary>
    static ItemClass Flask(float life) => new ItemClass { type = eItemType.potion, potionLifeMax = 100, potionLife = life, potionPullSize = 4, potionLifeReg = 1, identified = true };

    /// <summary>
    /// Builds a ring with one property that adds the value to one component when it starts. The
    /// tests use it to add to a tree tier or to a single skill's level.
    /// </summary>
    static ItemClass Ring(eCompType component, int value) => new ItemClass { type = eItemType.ring, identified = true, property = new List<PropertyClassNew> { new PropertyClassNew { execMode = ePropExecMode.startTrigger, modType = ePropModType.add, totalComponent = new List<eCompType> { component }, value = value } } };

    // clicks the middle of the first button drawn with this content, from line `from` of the last frame on
    static void Press(string content, int from = 0)
    {
        // Searching from `from` finds the first matching button at or after that line of the
        // frame. That is how Learn reaches the plus button of one skill's row rather than the
        // first row's.
        int i = GUI.lastFrame.FindIndex(from, l => l.StartsWith("button [") && l.Contains("\"" + content + "\""));
        Assert.True(i >= 0, content + " is not drawn as a button");
        string line = GUI.lastFrame[i];
        int[] r = System.Array.ConvertAll(line.Substring(8, line.IndexOf(']') - 8).Split(','), int.Parse);
        Click(r[0] + r[2] / 2f, r[1] + r[3] / 2f);
    }

    // levels a new character up as many times, then opens the skill tree with the skill button
    Player_Control OpenTree(int levelUps)
    {
        Player_Control player = StartGame();
        for (int i = 0; i < levelUps; i++) {
            // Experience is set one above the threshold of the current level before CheckLvlUp, so
            // each pass raises exactly one level.
            player.exp = player.init.experience[player.lvl] + 1;
            player.CheckLvlUp();
        }
        // One frame lets the HUD draw the skill button before Press looks for it.
        PlayerLoop.Frame();
        Press("texBtSkills");
        return player;
    }

    // spends points on the skill with the plus button in its row of the open tree
    static void Learn(string skill, int points = 1)
    {
        // The row index is the line of the skill's own button. If the skill is not drawn it is -1,
        // and FindIndex throws ArgumentOutOfRangeException before Press can report the missing
        // button.
        for (int i = 0; i < points; i++) Press("texButtonPlus", GUI.lastFrame.FindIndex(l => l.Contains("\"" + skill + "\" button")));
        PlayerLoop.Frame();
    }

    static List<Enemy_Control> Enemies => InstanceFinder.Find<Spawn_Control>().enemies[(int)eCompareType.enemy];

    // the dungeon's enemies placed at these tiles (the first ones of its list)
    static List<Enemy_Control> PlaceEnemies(params Vector2Int[] tiles)
    {
        List<Enemy_Control> placed = new List<Enemy_Control>();
        for (int i = 0; i < tiles.Length; i++) {
            // Takes the enemies in list order, so passing more tiles than the level has enemies
            // throws.
            Enemies[i].transform.position = Dungeon_Control.Tile2Pos(tiles[i]);
            placed.Add(Enemies[i]);
        }
        PlayerLoop.Frame();
        return placed;
    }

    static SkillClass Skill(string name) => Tree.skills.Find(s => s.name == name);

    [Fact]
    public void ALevelUpOpensTheTreesWhereAPointLearnsBashAndPutsItOnASkillButton()
    {
        Player_Control player = OpenTree(1);
        Assert.True(Tree.guiActive);
        foreach (string text in new[] { "\"Warrior 0\"", "\"Hunter 0\"", "\"Exorcist 0\"", "\"Bash 0/10\"", "\"Aimed Shot 0/10\"", "\"Ice Bolt 0/10\"", "\"Force Shield 0/10 needs tier 4\"", "\"Skill points: 1\"" })
            Assert.True(Drawn(text), text);

        Learn("bash");
        Assert.Equal(1, Tree.GetSkillLevelByAttackType(ePlayerSkillType.bash, true));
        Assert.Equal(0, player.skillPointsAvaliable);
        Assert.Equal(1, player.skillPointsUsed);
        Assert.True(Drawn("\"Bash 1/10 [1]\""));
        Assert.True(Drawn("\"Warrior 1\""));
        // With no skill points left, no plus buttons are drawn at all.
        Assert.False(Drawn("texButtonPlus"));

        Press("texBtSkills");
        Assert.False(Tree.guiActive);
        // The learned skill goes into the first free skill button, slot 0, at the given screen
        // rectangle.
        Assert.True(Drawn("button [135,945,135,135] \"bash\" button"));
        Assert.Same(Skill("bash"), Buttons.button[0].skill);
    }

    [Fact]
    public void APointRaisesItsTreesTierWhichRaisesLifeDefenseWalkSpeedAndForce()
    {
        Player_Control player = OpenTree(3);
        float lifeMax = player.lifeMax, defense = player.defense.rating, force = player.cast.force, speed = player.movement.speed;
        Learn("bash");
        Learn("defaultRanged");
        Learn("iceBolt");

        // One point in each of the three trees raises every tier to 1. The bonuses come to life
        // +10, +6 and +4, defense +5, force +5 and walk speed ×1.05.
        Assert.Equal(new[] { 1, 1, 1 }, System.Array.ConvertAll(Tree.tier, t => t.lvl));
        Assert.Equal(lifeMax + 10 + 6 + 4, player.lifeMax);
        Assert.Equal(defense + 5, player.defense.rating);
        Assert.Equal(force + 5, player.cast.force);
        Assert.Equal(speed * 1.05f, player.movement.speed, 3);
        Assert.True(Drawn("\"Ice Bolt 1/10 [3]\""));
    }

    [Fact]
    public void ItemsLendAndRaiseSkillsAndPassivesFollowTheirLevel()
    {
        Player_Control player = OpenTree(1);
        float lifeMax = player.lifeMax;
        Learn("Vigor");
        // The first 10 comes from the level-up and the second 10 from one point in Vigor. Once the
        // amulet lends a second level, the Vigor share doubles to 20.
        Assert.Equal(lifeMax + 10 + 10, player.lifeMax);

        ItemClass amulet = Ring(eCompType.skillTree1, 1), ring = Ring(eCompType.s_iceBolt, 2);
        player.AddItem(amulet);
        player.AddItem(ring);
        PlayerLoop.Frame();
        Assert.Equal(2, Tree.GetSkillLevelByName("Vigor"));
        Assert.Equal(lifeMax + 10 + 20, player.lifeMax);
        // The ring lends Ice Bolt level 2, shown in parentheses, and the skill can be put on a
        // button without spending a point. Removing the ring also takes it off the button, where
        // ButtonOf gives -1.
        Assert.True(Drawn("\"Ice Bolt 0/10 (2)\""));
        Press("iceBolt");
        Assert.Equal(0, Buttons.ButtonOf(Skill("iceBolt")));

        player.RemoveItem(ring);
        player.RemoveItem(amulet);
        PlayerLoop.Frame();
        Assert.Equal(-1, Buttons.ButtonOf(Skill("iceBolt")));
        Assert.Equal(1, Tree.GetSkillLevelByName("Vigor"));
        Assert.Equal(lifeMax + 10 + 10, player.lifeMax);
    }

    [Fact]
    public void TheForceShieldButtonRaisesTheShieldAndIsRefusedDuringItsCooldown()
    {
        Player_Control player = OpenTree(5);
        Learn("Meditation", 4);
        Learn("forceShield");
        Press("texBtSkills");
        GameObject bubble = player.transform.Find("bubble").gameObject;

        Press("forceShield");
        Assert.Equal(ePlayerState.skill, player.AI.state);
        Assert.True(bubble.activeSelf);
        // The cooldown is 16 seconds. After 10 seconds a press is refused and the bubble stays
        // off, and after 16 seconds in all a press raises it again.
        Assert.Equal(16f, Buttons.button[0].cooldownMax, 3);
        // The shield is switched off by hand so that the refused press is visible as a bubble that
        // stays off.
        player.DisableForceShield();
        Wait(10);
        Press("forceShield");
        Assert.False(bubble.activeSelf);

        Wait(6);
        Press("forceShield");
        Assert.True(bubble.activeSelf);
    }

    [Fact]
    public void TheForceShieldTakesWholeHitsUntilItsLifeIsGoneThenBreaks()
    {
        Player_Control player = StartGame();
        player.InitForceShield(40, 30, 50, 50, 50, 10);
        float life = player.life;
        // The first hit of 30 leaves life unchanged. The second uses up the rest of the shield,
        // gets through partly for 19 to 20 damage and hides the bubble.
        player.GetDamage(new List<DamageClass> { new DamageClass(eDamageType.physic, 30, 0, 0) });
        Wait(1);
        Assert.Equal(life, player.life);

        player.GetDamage(new List<DamageClass> { new DamageClass(eDamageType.physic, 30, 0, 0) });
        Wait(1);
        Assert.InRange(player.life, life - 20, life - 19);
        Assert.False(player.transform.Find("bubble").gameObject.activeSelf);
    }

    [Fact]
    public void TheFlaskButtonDrinksASipAndTheFlaskRefillsOverTime()
    {
        Player_Control player = StartGame();
        player.AddItem(Flask(50));
        player.life = 20;
        Press("texBtFlask");
        // The potion starts at 50 and 25 goes from it to the player. After ten seconds of refill
        // another sip gives 1 to 26. A third press changes nothing because the flask is left with
        // about 5, less than a sip.
        Assert.InRange(player.life, 45f, 45.1f);
        Assert.InRange(player.potion.life, 25f, 25.1f);

        Wait(10);
        Assert.InRange(player.potion.life, 29.5f, 30.1f);
        player.life = 1;
        Press("texBtFlask");
        Assert.InRange(player.life, 26f, 26.1f);
        Press("texBtFlask");
        Assert.InRange(player.life, 26f, 26.1f);
    }

    [Fact]
    public void AutoHealDrinksTheWholeFlaskOnlyBelowItsPercentage()
    {
        Player_Control player = StartGame();
        player.AddItem(Flask(100));
        player.AI.autoHealActive = true;
        player.AI.autoHealPercent = 0.5f;
        // At one above half of lifeMax nothing is drunk. At 1.5 below, the whole flask is emptied
        // at once and life ends full.
        player.life = 0.5f * player.lifeMax + 1;
        Wait(1.5f);
        Assert.Equal(100, player.potion.life);

        player.life = 0.5f * player.lifeMax - 1.5f;
        Wait(1.5f);
        Assert.InRange(player.potion.life, 0f, 1f);
        Assert.Equal(player.lifeMax, player.life);
    }

    [Fact]
    public void AClickedChestDropsItsTreasureOnceAndABreakableBreaksWhereHeWalksWithAutoOpen()
    {
        Player_Control player = StartGame();
        EnterLevel(eLevelType.hell);
        Game_Control game = InstanceFinder.Find<Game_Control>();
        // Sleeping enemies cannot interrupt the walks, so the only effect comes from the clicked
        // triggers.
        game.allEnemiesSleep = true;
        InstanceFinder.Find<Spawn_Control>().SetEnemiesSleep();
        floorLoot loot = InstanceFinder.Find<floorLoot>();
        TriggerClass chestTrigger = Dungeon.activeTileMap[chest.x, chest.y].trigger, breakableTrigger = Dungeon.activeTileMap[breakable.x, breakable.y].trigger;
        // A fixed seed makes the chest's drop the same on every run.
        Random.InitState(3);
        ClickTile(chest);
        Wait(10);
        Assert.Equal(chest, player.movement.tile);
        Assert.True(chestTrigger.activated);
        Assert.NotEmpty(loot.loot);
        Assert.All(loot.loot, l => Assert.True(Vector2Int.Distance(l.tile, chest) < 3));
        Assert.EndsWith("used", Scenes.World().Find(l => l.Contains("chest")));
        int dropped = loot.loot.Count;
        // Running the chest's trigger again adds no loot, so a chest pays out only once.
        InstanceFinder.Find<Trigger_Manager>().ExecTrigger(chestTrigger);
        Assert.Equal(dropped, loot.loot.Count);

        // Walking to this tile opens the breakable but does not activate it. Only with
        // autoOpenChests does walking past it activate the breakable and hide its body.
        ClickTile(new Vector2Int(24, 19));
        Wait(4);
        Assert.True(breakableTrigger.open);
        Assert.False(breakableTrigger.activated);
        player.AI.autoOpenChests = true;
        ClickTile(new Vector2Int(30, 25));
        Wait(1.5f);
        Assert.True(breakableTrigger.activated);
        Assert.False(breakableTrigger.body.activeSelf);
    }

    [Fact]
    public void AClickedShrineIsWalkedToAndStartsAPowerUpUsedOnlyOnce()
    {
        Player_Control player = StartGame();
        EnterLevel(eLevelType.hell);
        TriggerClass trigger = Dungeon.activeTileMap[shrine.x, shrine.y].trigger;
        ClickTile(shrine);
        Wait(6);

        Assert.True(trigger.activated);
        Assert.True(player.powerUp.active);
        // The shrine starts a 60-second power-up and the scene record marks it used. Running the
        // trigger again leaves startTime unchanged, so it does not restart.
        Assert.Equal(60, player.powerUp.duration);
        Assert.Contains("trigger shrine tile 18,28", Scenes.World().Find(l => l.Contains("shrine")));
        Assert.EndsWith("used", Scenes.World().Find(l => l.Contains("shrine")));
        float start = player.powerUp.startTime;
        InstanceFinder.Find<Trigger_Manager>().ExecTrigger(trigger);
        Assert.Equal(start, player.powerUp.startTime);
    }

    [Fact]
    public void APowerUpAddsItsBonusForItsTimeThenTakesItBack()
    {
        Player_Control player = StartGame();
        float defense = player.defense.rating;
        player.StartPowerUp(ePowerUp.defend, 10);
        // A defend power-up triples the defense rating and sets block chance to its maximum. Both
        // return after the 10 seconds, block chance to 0, and the model is hidden.
        Assert.Equal(defense * 3, player.defense.rating, 3);
        Assert.Equal(player.init.blockChanceMax, player.defense.blockChance);
        Wait(9);
        Assert.True(player.powerUp.active);
        Wait(1.1f);
        Assert.False(player.powerUp.active);
        Assert.Equal(defense, player.defense.rating, 3);
        Assert.Equal(0, player.defense.blockChance);
        Assert.False(player.powerUp.model[(int)ePowerUp.defend].activeSelf);
    }

    [Fact]
    public void ASkillButtonWithATargetHandsTheSkillsAttackToThePlayerAndCoolsDown()
    {
        Player_Control player = OpenTree(1);
        Learn("bash");
        Press("texBtSkills");
        player.AddItem(Sword(4));
        player.AI.autoFightModeOn = false;
        Press("bash");
        // Without a target in range, the bash button starts no cooldown.
        Assert.False(Buttons.button[0].cooldownON);

        EnterLevel(eLevelType.hell);
        Enemy_Control enemy = PlaceEnemies(player.movement.tile + Vector2Int.right)[0];
        Press("bash");
        Assert.Equal(ePlayerState.meleeAttack, player.AI.state);
        Assert.False(player.AI.currentAttackIsAutoAttack);
        Assert.Equal(0, player.AI.currentAttackButtonID);
        Assert.Same(enemy, player.AI.targetEnemy);
        Input_Control input = InstanceFinder.Find<Input_Control>();
        Assert.True(input.waitForBackFromAttack);
        // With an enemy on the next tile, the button hands a melee attack on that enemy to the
        // player and starts both its cooldown of 4 and its induction. Input then waits until the
        // attack returns.
        Assert.True(Buttons.button[0].cooldownON && Buttons.button[0].inductionON);
        Assert.Equal(4f, Buttons.button[0].cooldown, 0);

        Wait(1.1f);
        Assert.True(enemy.life < enemy.lifeMax);
        Assert.False(input.waitForBackFromAttack);
        Assert.False(Buttons.button[0].inductionON);
        // After the 1.1-second wait the enemy is hurt, the induction has ended and the button
        // shows the cooldown counting down at 3.
        Assert.True(Drawn("\"3\" bold_center"));
    }

    [Fact]
    public void WildBlowHitsEveryEnemyInMeleeRangeOnItsTimerUntilItEnds()
    {
        Player_Control player = OpenTree(9);
        // Eight points in Bash and one in Wild Blow, spent after nine level-ups.
        Learn("bash", 8);
        Learn("wildBlow");
        Press("texBtSkills");
        player.AddItem(Sword(4));
        player.AI.autoFightModeOn = false;
        EnterLevel(eLevelType.hell);
        Vector2Int tile = player.movement.tile;
        List<Enemy_Control> enemies = PlaceEnemies(tile + Vector2Int.right, tile + Vector2Int.down, tile + new Vector2Int(4, 0));
        // Sleeping enemies neither move nor fight back, so the only changes to their life come
        // from Wild Blow.
        foreach (Enemy_Control enemy in enemies) enemy.AI.sleep = true;

        Press("wildBlow");
        Assert.True(player.AI.wildBlow);
        Assert.True(player.meshWildBlow.activeSelf);
        // a tick at once: 50 % of a melee hit (the sword's 4, 45 % more for warrior tier 9), less the enemy's resistance
        Assert.Equal(5.8f, player.attack[(int)eAttackMode.melee].damMax, 3);
        for (int i = 0; i < 2; i++) Assert.Equal(enemies[i].lifeMax - 2.9f * (100 - enemies[i].defense.resist[0]) / 100, enemies[i].life, 3);
        // The enemy four tiles away is outside melee range. It stays untouched both at once and
        // through the whole 6.5 seconds until Wild Blow ends.
        Assert.Equal(enemies[2].lifeMax, enemies[2].life);
        Wait(6.5f);
        Assert.Equal(enemies[2].lifeMax, enemies[2].life);
        Assert.False(player.AI.wildBlow);
        Assert.False(player.meshWildBlow.activeSelf);
    }

    [Fact]
    public void AGrenadesBlastHurtsTheEnemiesWithinItsRangeAndPoisonLiesOnTheTilesAround()
    {
        StartGame();
        EnterLevel(eLevelType.hell);
        Vector2Int target = new Vector2Int(25, 36);
        List<Enemy_Control> enemies = PlaceEnemies(target, target + new Vector2Int(3, 0));
        Grenades.launchGrenade(Dungeon_Control.Tile2Pos(new Vector2Int(20, 36)), Dungeon_Control.Tile2Pos(target), Quaternion.identity, eGrenadeType.poison, 4, 5, 2, false, 0, 1.5f);
        Wait(1);

        List<Vector2Int> poisoned = new List<Vector2Int>();
        // The spawned effects are searched in the logic object of the target tile's sector, with
        // each name starting with tileEffect_poison mapped back to its tile.
        foreach (Transform child in Dungeon.activeSectors[Dungeon.activeTileMap[target.x, target.y].sector].LOGIC.transform)
            if (child.name.StartsWith("tileEffect_poison")) poisoned.Add(Dungeon_Control.Pos2Tile(child.position));
        Assert.NotEmpty(poisoned);
        // Every poison tile lies within one tile of the target in x and in y. The enemy on the
        // target is hurt, while the one three tiles away is not.
        Assert.All(poisoned, tile => Assert.True(Mathf.Abs(tile.x - target.x) <= 1 && Mathf.Abs(tile.y - target.y) <= 1));
        Assert.True(enemies[0].life < enemies[0].lifeMax);
        Assert.Equal(enemies[1].lifeMax, enemies[1].life);
    }

    [Fact]
    public void ASpittingEnemySpitsPoisonThatHurtsThePlayerWhileHeStandsInIt()
    {
        Player_Control player = StartGame();
        player.AI.autoFightModeOn = false;
        EnterLevel(eLevelType.hell);
        PlayerLoop.Frame();
        Enemy_Control spitter = Enemies.Find(e => e.name == "Spitter");
        // The spitter is placed four tiles from the player. Its spit arrives as a grenade object
        // rather than an enemy missile, and standing in it costs the player more than 1 life.
        spitter.transform.position = Dungeon_Control.Tile2Pos(player.movement.tile + new Vector2Int(4, 0));
        float life = player.life;
        Wait(3);

        Assert.Empty(InstanceFinder.Find<missileControl>().missilesEnemy);
        Assert.Equal("grenade_spit(Clone)", GameObject.Find("Grenades").transform.GetChild(0).name);
        Assert.True(player.life < life - 1);
    }

    [Fact]
    public void ABaitDrawsTheEnemiesWithinItsRangeWhichBiteItUntilItIsGone()
    {
        StartGame();
        EnterLevel(eLevelType.hell);
        Vector2Int target = new Vector2Int(25, 36);
        List<Enemy_Control> enemies = PlaceEnemies(target + new Vector2Int(3, 0), target + new Vector2Int(8, 0));
        Grenades.launchGrenade(Dungeon_Control.Tile2Pos(new Vector2Int(20, 36)), Dungeon_Control.Tile2Pos(target), Quaternion.identity, eGrenadeType.bait, 2, 20, 4, false, 6);
        Wait(4);

        Dungeon_Control.BaitData bait = Assert.Single(Dungeon.baits);
        // The enemy three tiles from the bait walks to it and bites it. The one eight tiles away
        // stays on its tile. After another 4 seconds the bait's life is gone and the drawn enemy
        // is back in observe.
        Assert.True(Vector2Int.Distance(enemies[0].movement.tile, target) <= 1.5f);
        Assert.True(bait.life < 6);
        Assert.True(enemies[0].life < enemies[0].lifeMax);
        Assert.Equal(target + new Vector2Int(8, 0), enemies[1].movement.tile);
        Wait(4);
        Assert.True(bait.life <= 0);
        Assert.Equal(eEnemyState.observe, enemies[0].AI.state);
    }

    // slip S3: the missile of a bow with more poison than ice shows poison
    [Fact]
    public void ABowWithMorePoisonThanIceShootsPoisonMissiles()
    {
        Player_Control player = StartGame();
        player.AddItem(Bow(10, 5));
        player.AddUserAttack(new UserAttack { attackMode = eAttackMode.ranged, missileFX = eMissFX.none, damageList = new List<DamageClass>() });
        Wait(1.5f);

        missileControl missiles = InstanceFinder.Find<missileControl>();
        // The missile stacks are indexed by eMissFX. A bow with 10 poison and 5 ice fills only the
        // poison stack.
        Assert.Single(missiles.missileStack[(int)eMissFX.poison]);
        Assert.Empty(missiles.missileStack[(int)eMissFX.ice]);
    }

    // slip Grenade_Control 72-95: thrown from 5 units above its target a grenade still lands
    [Fact]
    public void AGrenadeThrownDownFromAboveLandsAndReturnsToItsPool()
    {
        StartGame();
        Grenades.launchGrenade(new Vector3(10, 5, 3), new Vector3(13, 0, 3), Quaternion.identity, eGrenadeType.bait, 2, 10, 3, false, 50);
        Wait(3f);

        Dungeon_Control.BaitData bait = Assert.Single(Dungeon.baits);
        // The bait lands near x 13 on the target's row, and its grenade object ends up inactive in
        // the pool.
        Assert.InRange(bait.tile.x, 12, 14);
        Assert.Equal(3, bait.tile.y);
        Assert.False(GameObject.Find("Grenades").transform.GetChild(0).gameObject.activeSelf);
    }
}
