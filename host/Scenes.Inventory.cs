/*
 * Configures the inventory, stash and merchant windows, the item info panel and the floor loot of
 * the game scene. It fetches each controller BuildGame created and gives it the game's skin,
 * sizes, positions and blank art.
 */
using System;
using UnityEngine;

// The inventory, stash and merchant windows and the floor loot in the game scene: inspector
// values, art and layout (in boxSides; the inventory at the right edge, stash and merchant at
// the left, each 5 boxes wide, clear of the HUD's menu button and its bottom row).
public static partial class Scenes
{
    static partial void SetupInventory()
    {
        GUISkin skin = InstanceFinder.Find<Game_Control>().guiSkin;

        GUI_Inventory inventory = InstanceFinder.Find<GUI_Inventory>();
        inventory.guiSkin = skin;
        inventory.bagCount = 3;
        inventory.bagCells = 15;
        inventory.posHeader = new Vector2(0f, 0.25f);
        // Lays twelve body slots out four to a row in the listed order. Entry i goes to column i %
        // 4 and row 0.5 + i / 4 with integer division, so i = 5 puts slot 6 at (1, 1.5). posBody
        // is indexed by slot value, not by i.
        int[] slots = { 0, 2, 1, 3, 5, 6, 7, 4, 8, 10, 9, 11 };
        for (int i = 0; i < slots.Length; i++) inventory.posBody[slots[i]] = new Vector2(i % 4, 0.5f + i / 4);
        inventory.posBagTabs = new Vector2(0f, 3.5f);
        inventory.posGold = new Vector2(4.9f, 3.6f);
        inventory.posIdentify = new Vector2(4.9f, 3.9f);
        inventory.posBag = new Vector2(0f, 4f);
        inventory.posNotice = new Vector2(0f, 6.6f);
        // One texture per eItemQuality name, named after it, in Enum.GetNames order.
        inventory.texItemQuality = Array.ConvertAll(Enum.GetNames(typeof(eItemQuality)), name => Texture("texItemQuality_" + name));
        FillArt(inventory);

        GUI_stash stash = InstanceFinder.Find<GUI_stash>();
        stash.guiSkin = skin;
        // The stash holds two bags of 30 cells, against three bags of 15 in the inventory.
        stash.bagNumberMax = 2;
        stash.bagCells = 30;
        stash.posHeader = new Vector2(0f, 0.25f);
        stash.posClose = new Vector2(4f, 0f);
        stash.posBagTabs = new Vector2(0f, 0.5f);
        stash.posBag = new Vector2(0f, 1f);
        FillArt(stash);

        GUI_merchant merchant = InstanceFinder.Find<GUI_merchant>();
        merchant.guiSkin = skin;
        merchant.itemsPerLoot = 2;
        merchant.stockCells = 30;
        merchant.posHeader = new Vector2(0f, 0.25f);
        merchant.posClose = new Vector2(4f, 0f);
        merchant.posStock = new Vector2(0f, 1f);
        FillArt(merchant);

        // the item info panel's colours (by quality and damage type) and line heights
        item_info info = InstanceFinder.Find<item_info>();
        // These defaults apply only when no quality colours exist yet; otherwise the colours
        // already on the component, and every other field in this block, are kept as they are.
        if (info.colorItemQuality == null || info.colorItemQuality.Length == 0)
        {
            info.colorItemQuality = new[] { Color.gray, new Color(1f, 0.5f, 0f), Color.green, Color.yellow, new Color(0.3f, 0.55f, 1f), Color.white, Color.white, Color.white };
            info.colorDamageType = new[] { Color.white, Color.red, new Color(0.4f, 0.9f, 0.2f), Color.cyan, new Color(0.6f, 0f, 0f), new Color(0.7f, 0.3f, 1f) };
            info.colorAttribute = info.colorText = Color.white;
            info.colorRequirement = Color.red;
            info.colorSet = info.colorSetItemEquiped = Color.green;
            info.colorSetItem = Color.gray;
            info.fontSizeText = 0.2f;
            info.fontSizeHeader = 0.3f;
            info.heightHeader = 0.9f;
            info.heightHeaderline = 0.35f;
            info.heightInfo = 1.2f;
            info.heightInfoLine = 0.3f;
            info.posUnidentified = new Rect(-0.5f, 6f, 1f, 1f);
            info.posUnidentifiedText = new Vector2(0f, 7.3f);
        }

        floorLoot loot = InstanceFinder.Find<floorLoot>();
        // The loot template is an asset GameObject with its own MeshRenderer.
        loot.prefabLoot = new GameObject("loot") { isAsset = true };
        loot.prefabLoot.AddComponent<MeshRenderer>();
        loot.dropRange = 3;
    }
}
