/*
 * Builds the game scene in code. BuildGame creates one GameObject per controller type and gives
 * each its inspector values and blank art. It then calls BuildPlayer and the partial Setup
 * methods, which fetch those controllers back through InstanceFinder.Find, so they need them made
 * first. Templates are GameObjects flagged isAsset, and FillArt runs after the explicit
 * assignments, so it only fills what those left empty. World reads the running scene back as text
 * lines and places each thing by the GUI point of its tile.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

// What the game scene holds: one object per controller, the camera, the HUD's objects, the player
// with the children Player_Control.Initialize looks up, and the prefabs as inactive templates.
// Game_Control.Start starts the scene. Missing art is a blank placeholder named after its field.
public static partial class Scenes
{
    /// <summary>
    /// Makes a new GameObject named after the component type and returns the added component; for
    /// example, Controller&lt;Quest_Manager&gt;() yields an object called Quest_Manager.
    /// </summary>
    static T Controller<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// Returns the new child object itself, parented under the parent's transform, so callers can
    /// add components to it.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Returns a new named GameObject that already carries a MeshRenderer.
    /// </summary>
    static GameObject Shown(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    // one blank clip in every sound list of a data asset
    static void FillSounds(object data)
    {
        // Unlike FillArt, this takes any object, so it also reaches a data asset that is not a
        // Component, and it only handles AudioClip[] fields; each public instance array that is
        // null or has length 0 gets one clip named after its field.
        foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(AudioClip[]) && (field.GetValue(data) == null || ((AudioClip[])field.GetValue(data)).Length == 0))
                field.SetValue(data, new[] { new AudioClip { name = field.Name } });
        }
    }

    public static void BuildGame()
    {
        GUISkin skin = CreateSkin();
        AudioMixer mixer = new AudioMixer();

        GameObject camera = new GameObject("Game Camera");
        camera.AddComponent<Camera>();

        Game_Control game = Controller<Game_Control>();
        game.gameCam = camera;
        game.guiSkin = skin;
        // The game and UI groups both point at the single mixer made at the top of BuildGame.
        game.mixerGame = new AudioMixerGroup { audioMixer = mixer };
        game.mixerUI = new AudioMixerGroup { audioMixer = mixer };
        game.goStatsButton = new GameObject("statsButton");
        game.goStatsButton.SetActive(false);
        game.goSkillButton = new GameObject("skillButton");
        game.goSkillButton.SetActive(false);
        game.sfxDungeonEvent = new AudioClip[4];
        // Four event clips, named sfxDungeonEvent0 to sfxDungeonEvent3.
        for (int i = 0; i < game.sfxDungeonEvent.Length; i++) game.sfxDungeonEvent[i] = new AudioClip { name = "sfxDungeonEvent" + i };
        // One clip per name of eUIsoundType, in the order Enum.GetNames returns, each named after
        // its enum name.
        game.sfxUI = Array.ConvertAll(Enum.GetNames(typeof(eUIsoundType)), sound => new AudioClip { name = sound });
        game.fogControl = new GameObject("Fog").AddComponent<Fog_Control>();
        // FillArt skips any field that already holds a value, so the camera, skin, mixer groups
        // and sound arrays set above are kept and only fields still null, or empty clip arrays,
        // get blank art.
        FillArt(game);

        Dungeon_Control dungeon = Controller<Dungeon_Control>();
        dungeon.prefabNPC = Prefab<NPC>("NPC");
        // The dungeon's one NPC template is set up as a merchant; its Animator is added to the
        // prefab object and also stored in the NPC's animator field.
        NPC merchant = dungeon.prefabNPC.GetComponent<NPC>();
        merchant.animator = dungeon.prefabNPC.AddComponent<Animator>();
        merchant.npcFunction = eNPCFunction.merchant;
        merchant.AI.talkDelay = 0.5f;
        merchant.sfxHello = new[] { new AudioClip { name = "sfxHello" } };

        Trigger_Manager triggers = Controller<Trigger_Manager>();
        // The trigger template is drawn through its own MeshRenderer and through a child named
        // outline with another one.
        triggers.prefabTrigger = new GameObject("trigger") { isAsset = true };
        triggers.prefabTrigger.AddComponent<MeshRenderer>();
        Child(triggers.prefabTrigger, "outline").AddComponent<MeshRenderer>();

        // These controllers get no values here. GUI_target and TileEffect_Control are set in
        // SetupCombat, the skill tree and buttons in SetupSkills, the inventory, stash, merchant
        // and floor loot in SetupInventory, and the dungeon reward in SetupStats. Spawn_Control
        // gets its enemy prefab in SetupCombat, and the length of Input_Control's
        // skillButtonPressed sizes the skill buttons in SetupSkills.
        Controller<Spawn_Control>();
        Controller<Input_Control>();
        Controller<Quest_Manager>();
        Controller<TileEffect_Control>();
        Controller<floorLoot>();
        Controller<GUI_target>();
        Controller<GUI_Skilltree>();
        Controller<Skillbutton_Control>();
        Controller<GUI_Inventory>();
        Controller<GUI_stash>();
        Controller<GUI_merchant>();
        Controller<GUI_DungeonReward>();
        Controller<GUI_GameSettings>();

        item_control items = Controller<item_control>();
        SetupItemControl(items);

        item_info info = Controller<item_info>();
        info.guiSkinIblis = skin;
        FillArt(info);

        playerStats sheet = Controller<playerStats>();
        // SetupStats later hands this same skin to the dungeon reward window through the sheet's
        // field, so this assignment has to come before that call.
        sheet.guiSkinIblis = skin;
        FillArt(sheet);

        missileControl missiles = Controller<missileControl>();
        // There is one entry per eMissFX name except the last: with N names, entries 0 to N-2
        // exist and entry i gets type (eMissFX)i, so the final enum value has no missile.
        missiles.missile = new missileControl.structMissile[Enum.GetNames(typeof(eMissFX)).Length - 1];
        for (int i = 0; i < missiles.missile.Length; i++)
        {
            missiles.missile[i].type = (eMissFX)i;
            missiles.missile[i].body = new GameObject("missile_" + (eMissFX)i) { isAsset = true };
            // SetupCombat runs later in BuildGame and sets every hitRadius to 0.8, so this 0.5
            // does not survive the build.
            missiles.missile[i].hitRadius = 0.5f;
            // The clips inside the structs are set here because FillArt only scans the component's
            // own fields, not the elements of the missile array.
            missiles.missile[i].hitFxAudioclip = new[] { new AudioClip { name = "hitFx" } };
        }
        FillArt(missiles);

        Grenade_Control grenades = Controller<Grenade_Control>();
        // Body, particle and sound arrays are sized by the eGrenadeType names and the explosion
        // effects by the eDamageType names, so those lengths may differ; the loops below fill
        // every slot of all four arrays.
        int grenadeTypes = Enum.GetNames(typeof(eGrenadeType)).Length;
        grenades.grenadeBody = new GameObject[grenadeTypes];
        grenades.particleFX = new GameObject[grenadeTypes];
        grenades.particleExplodeFX = new GameObject[Enum.GetNames(typeof(eDamageType)).Length];
        grenades.sfx = new AudioClip[grenadeTypes];
        for (int i = 0; i < grenadeTypes; i++)
        {
            grenades.grenadeBody[i] = new GameObject("grenade_" + (eGrenadeType)i) { isAsset = true };
            grenades.particleFX[i] = new GameObject("grenadeFX_" + (eGrenadeType)i) { isAsset = true };
            grenades.sfx[i] = new AudioClip { name = "grenade_" + (eGrenadeType)i };
        }
        for (int i = 0; i < grenades.particleExplodeFX.Length; i++) grenades.particleExplodeFX[i] = new GameObject("explode_" + (eDamageType)i) { isAsset = true };

        MinimapControl minimap = Shown("Minimap").AddComponent<MinimapControl>();
        minimap.scaleFoW = 4;
        minimap.minimapScale = 30;
        // SetPixels32 on a 3x3 texture needs exactly nine colours, and each of the nine default
        // entries of new Color32[9] is mapped to white.
        minimap.FoWShape = new Texture2D(3, 3) { name = "FoWShape" };
        minimap.FoWShape.SetPixels32(Array.ConvertAll(new Color32[9], c => (Color32)Color.white));
        minimap.blitMat = new Material { name = "blitMat" };

        // the HUD's objects that Player_Control finds by name
        foreach (string name in new[] { "lifeBarFX", "xpBar_fx", "flask_fx", "flask_bg", "deathScreen", "forceShieldFX" }) Shown(name);

        // These run last because they look up, via InstanceFinder.Find, controllers created above.
        BuildPlayer();
        SetupCombat();
        SetupSkills();
        SetupInventory();
        SetupStats();
    }

    // each part of the game adds its prefabs and inspector values in a file of its own
    static partial void SetupCombat();
    static partial void SetupSkills();
    static partial void SetupInventory();
    static partial void SetupStats();

    static void BuildPlayer()
    {
        GameObject player = new GameObject("Player");
        player.AddComponent<Animator>();
        Player_Control control = player.AddComponent<Player_Control>();
        control.init = Resources.Load<BasePlayerStats>("Data/BasePlayerStats");
        FillSounds(control.init);
        // Every soundClip entry gets a fresh single-clip array named after its soundType, whether
        // or not it already had clips.
        for (int i = 0; i < control.init.soundClip.Length; i++)
            control.init.soundClip[i].clip = new[] { new AudioClip { name = control.init.soundClip[i].soundType.ToString() } };
        control.defense.hitRecoveryDuration = 0.4f;
        control.defense.hitRecoveryDelay = 1.5f;

        GameObject symbols = Child(player, "powerUpSymbols");
        // Adds one child with a MeshRenderer per ePowerUp name under powerUpSymbols.
        foreach (string name in Enum.GetNames(typeof(ePowerUp))) Child(symbols, name).AddComponent<MeshRenderer>();
        Child(player, "bubble");
        control.meshWildBlow = Child(player, "meshWildBlow");
        control.moveFX = Child(player, "moveFX");
        control.moveFX.SetActive(false);
        // Four hand and four holster slots, named from (eEquipType)0 to (eEquipType)3.
        control.handWeapon = new GameObject[4];
        control.holsterWeapon = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            control.handWeapon[i] = Child(player, "hand_" + (eEquipType)i);
            control.holsterWeapon[i] = Child(player, "holster_" + (eEquipType)i);
        }
        control.handShield = Child(player, "handShield");
        control.holsterShield = Child(player, "holsterShield");
        control.helmet = Child(player, "helmet");
        control.faceCam = Child(player, "faceCam");
        control.armorSlot = new GameObject[4];
        // Four armor slots, named armor0 to armor3.
        for (int i = 0; i < control.armorSlot.Length; i++) control.armorSlot[i] = Child(player, "armor" + i);
        control.bodyHitFX = new ParticleSystem[Enum.GetNames(typeof(eDamageType)).Length];
        // Adds one ParticleSystem child per eDamageType name, named hitFX_ plus the damage type.
        for (int i = 0; i < control.bodyHitFX.Length; i++) control.bodyHitFX[i] = Child(player, "hitFX_" + (eDamageType)i).AddComponent<ParticleSystem>();
        // FillArt comes last so the children and arrays set above stay; it only touches texture
        // and audio fields still empty.
        FillArt(control);
    }
}

public static partial class Scenes
{
    // What stands in the game scene's level, with the GUI point where a click hits it.
    public static System.Collections.Generic.List<string> World()
    {
        // Returns an empty list when the game or player controller is not found; otherwise it adds
        // one line each for the level, minimap and player, then one per enemy, NPC, trigger and
        // loot.
        var seen = new System.Collections.Generic.List<string>();
        Game_Control game = InstanceFinder.Find<Game_Control>();
        Player_Control player = InstanceFinder.Find<Player_Control>();
        if (game == null || player == null) return seen;
        Camera camera = game.gameCam.GetComponent<Camera>();
        // Projects a tile's world position to the screen and flips y by Screen.height, since Unity
        // screen points count from the bottom and GUI points from the top: at height 1080, a
        // screen y of 300 prints as 780. Invariant culture keeps locale separators out of the
        // numbers.
        string At(Vector2Int tile)
        {
            Vector3 screen = camera.WorldToScreenPoint(Dungeon_Control.Tile2Pos(tile));
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "tile {0},{1} at {2} {3}", tile.x, tile.y, Mathf.RoundToInt(screen.x), Mathf.RoundToInt(Screen.height - screen.y));
        }
        // stageIndex is printed plus one, so index 0 reads stage 1.
        seen.Add("level " + game.dungeon.type + " stage " + (game.arcade.stageIndex + 1));
        MinimapControl minimap = InstanceFinder.Find<MinimapControl>();
        // A fog pixel counts as revealed when its red, green and blue sum above zero; the byte
        // channels add as ints, so the sum cannot overflow.
        Color32[] fog = minimap.texFoW.GetPixels32();
        seen.Add("minimap " + (minimap.GetComponent<Renderer>().enabled ? "shown" : "hidden") + " fog " + (game.fogControl.gameObject.activeSelf ? "on" : "off")
            + " revealed " + System.Array.FindAll(fog, cell => cell.r + cell.g + cell.b > 0).Length + "/" + fog.Length);
        // The formats {2:0} and {3:0} round life and life max to whole numbers.
        seen.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "player {0} {1} life {2:0}/{3:0} level {4} experience {5:0} state {6} gold {7}",
            game.playerName, At(player.movement.tile), player.life, player.lifeMax, player.lvl, player.exp, player.AI.state, InstanceFinder.Find<GUI_Inventory>().gold));
        // enemies is a collection of lists; each enemy prints its AI state while alive and dead
        // otherwise.
        foreach (var list in InstanceFinder.Find<Spawn_Control>().enemies)
            foreach (Enemy_Control enemy in list)
                seen.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "enemy {0} {1} life {2:0} state {3}", enemy.name, At(enemy.movement.tile), enemy.life, enemy.AI.isAlive ? enemy.AI.state.ToString() : "dead"));
        foreach (NPC npc in InstanceFinder.Find<Dungeon_Control>().npcs)
            seen.Add("npc " + npc.npcFunction + " " + At(Dungeon_Control.Pos2Tile(npc.transform.position)));
        foreach (TriggerClass trigger in InstanceFinder.Find<Trigger_Manager>().triggers)
            seen.Add("trigger " + trigger.type + " " + At(trigger.tiles[0]) + (trigger.activated ? " used" : ""));
        foreach (floorLoot.LootClass loot in InstanceFinder.Find<floorLoot>().loot)
            seen.Add("loot " + (loot.item.type == eItemType.gold ? loot.item.priceSell + " " : "") + loot.item.nameID + " " + loot.item.quality + " " + At(loot.tile));
        return seen;
    }
}
