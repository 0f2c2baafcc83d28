using System.Collections.Generic;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

// item_control's inspector values in the game scene.
public static partial class Scenes
{
    internal static void SetupItemControl(item_control items)
    {
        FillArt(items);

        // gold of a level-1 monster; 1.15 times more each level
        items.goldBase = 10f;

        // the quality rolls, one chance in (quality - levels above the item / divisor) * 128 less
        // magic find, at least one in min/128: unique, set, rare, magic, high and normal quality
        items.itemRatio = new item_control.ItemRatio[] {
            new item_control.ItemRatio { quality = 60f, divisor = 1f, min = 4800f, EMF = 250f },
            new item_control.ItemRatio { quality = 30f, divisor = 2f, min = 2400f, EMF = 500f },
            new item_control.ItemRatio { quality = 14f, divisor = 2f, min = 1024f, EMF = 600f },
            new item_control.ItemRatio { quality = 3f, divisor = 3f, min = 192f, EMF = 1000f },
            new item_control.ItemRatio { quality = 10f, divisor = 8f, min = 640f, EMF = 0f },
            new item_control.ItemRatio { quality = 2f, divisor = 2f, min = 128f, EMF = 0f },
        };

        // cost: base cost of the type times qLvl squared times the quality's factor, plus per
        // property (11 - affix frequency) * its multiplier * propertyBaseCost
        items.propertyBaseCost = 5f;
        // by eItemQuality: lowQ, unique, set, rare, magic, highQ, normalQ, none
        items.qualityCostFactor = new float[] { 0.5f, 4f, 3f, 2.5f, 1.5f, 1.2f, 1f, 1f };
        // by eItemType: melee, ranged, amulet, armor, boots, gloves, helm, potion, relic, ring, shield, gold
        items.itemTypeBaseCost = new float[] { 2f, 2f, 6f, 3f, 1.5f, 1.5f, 2f, 1f, 4f, 5f, 2f, 0f };
        // by eWeaponType: axe, mace, sword, spear, bow, xbow, dagger, polearm, all
        items.weaponTypeBaseCost = new float[] { 2f, 2f, 2.5f, 2f, 2.5f, 3f, 1.5f, 2f, 2f };
        items.twoHandMultiplier = 1.5f;
        items.overallScaleFactor = 1f;
        items.merchantCharge = 2f;

        items.foundUniqueItems = new List<string>();
        items.foundSetItems = new List<string>();
    }
}
