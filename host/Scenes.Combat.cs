using System;
using UnityEngine;

// The combat part of the game scene: the enemy prefab, the missiles' hit radius and pierce effect,
// the splinter sounds, the target window and the tile effects' look.
public static partial class Scenes
{
    static partial void SetupCombat()
    {
        GameObject enemy = Prefab<Enemy_Control>("enemy");
        enemy.layer = 11;   // the layer missiles test
        enemy.AddComponent<Animator>();
        enemy.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        Enemy_Control control = enemy.GetComponent<Enemy_Control>();
        control.selection = Child(enemy, "selection");
        control.selection.AddComponent<MeshRenderer>();
        control.selection.SetActive(false);
        InstanceFinder.Find<Spawn_Control>().prefabEnemy = enemy;

        // an enemy missile hits the player within this of his centre (checked at each new tile)
        missileControl missiles = InstanceFinder.Find<missileControl>();
        for (int i = 0; i < missiles.missile.Length; i++) missiles.missile[i].hitRadius = 0.8f;
        GameObject pierceFX = Child(missiles.missile[(int)eMissFX.physic].body, "pierceFX");
        pierceFX.tag = "pierceFX";
        pierceFX.AddComponent<ParticleSystem>();
        missiles.sfxSplinter = new[] { new AudioClip { name = "sfxSplinter" } };

        GUI_target target = InstanceFinder.Find<GUI_target>();
        target.guiSkin = InstanceFinder.Find<Game_Control>().guiSkin;
        FillArt(target);

        TileEffect_Control tileEffects = InstanceFinder.Find<TileEffect_Control>();
        tileEffects.prefabEffect = new GameObject[Enum.GetNames(typeof(eDamageType)).Length];
        for (int i = 0; i < tileEffects.prefabEffect.Length; i++)
        {
            tileEffects.prefabEffect[i] = new GameObject("tileEffect_" + (eDamageType)i) { isAsset = true };
            tileEffects.prefabEffect[i].AddComponent<MeshRenderer>();
        }
    }
}
