using System.Collections.Generic;
using UnityEngine;

// The stash in the hub: bags of 30 cells in rows of 5, up to bagNumberMax bags (VIP adds one).
// It opens with the inventory beside it; a second click on an item moves it to the other side.
// It is saved with FileIO together with the character.
public class GUI_stash : MonoBehaviour {
    public int bagNumberMax = 2;
    public ItemClass[][] bag = new ItemClass[0][];
    public bool guiActive;

    [Header("Bags")]
    public int bagCells = 30;

    [Header("Layout (in boxSide)")]
    public Vector2 posHeader;
    public Vector2 posBagTabs;
    public Vector2 posBag;
    public Vector2 posClose;

    [Header("Art")]
    public GUISkin guiSkin;
    public Texture2D texWallPaper;
    public Texture2D texBtClose;

    string header;
    float boxSide;
    int bagShown;
    Game_Control gameControl;
    GUI_Inventory inventoryControl;

    // The stash's bags, VIP's among them, with the saved items in them.
    public void Initialize() {
        header = Localization.Translate("gui.stash.header");
        gameControl = InstanceFinder.Find<Game_Control>();
        inventoryControl = InstanceFinder.Find<GUI_Inventory>();
        boxSide = Screen.height / gameControl.boxSideDiv;
        if (InstanceFinder.Find<GUI_shop>().shopInfo.vip) bagNumberMax++;
        // one bag more than the start: the one VIP adds when it is bought while playing
        bag = new ItemClass[bagNumberMax + (InstanceFinder.Find<GUI_shop>().shopInfo.vip ? 0 : 1)][];
        for (int b = 0; b < bag.Length; b++) bag[b] = new ItemClass[bagCells];

        StoryData stashData = FileIO.LoadStash();
        if (stashData == null || stashData.inventoryItem == null) return;
        for (int b = 0; b < stashData.inventoryItem.Count && b < bag.Length; b++) {
            foreach (StoryData.ItemSave save in stashData.inventoryItem[b]) {
                ItemClass item = save.GetItem();
                if (!GUI_Inventory.PlaceInBag(bag[b], item, save.cell) && !GUI_Inventory.AddToBags(bag, bag.Length, item)) Debug.LogWarning("stash is full, lost " + item.nameID);
            }
        }
    }

    public void SaveStash() {
        StoryData stashData = new StoryData();
        stashData.inventoryItem = new List<List<StoryData.ItemSave>>();
        for (int b = 0; b < bag.Length; b++) {
            List<StoryData.ItemSave> items = new List<StoryData.ItemSave>();
            GUI_Inventory.SaveBag(bag[b], b, items);
            stashData.inventoryItem.Add(items);
        }
        FileIO.SaveStash(stashData);
    }

    public void OpenStash() {
        guiActive = true;
        gameControl.setGUI(eGuiMode.stats, false);
        gameControl.setGUI(eGuiMode.inventory, true);
    }

    // An item from the inventory: into the shown bag if it has room, else any usable bag.
    public bool StoreItem(ItemClass item) {
        for (int c = 0; c < bag[bagShown].Length; c++) {
            if (GUI_Inventory.PlaceInBag(bag[bagShown], item, c)) return true;
        }
        if (GUI_Inventory.AddToBags(bag, bagNumberMax, item)) return true;
        inventoryControl.ShowNotice(Localization.Translate("gui.stash.full"));
        return false;
    }

    // to the inventory's bags
    void TakeItem(ItemClass item) {
        if (!inventoryControl.AddToBag(item)) {
            inventoryControl.ShowNotice(Localization.Translate("gui.inventory.bagsFull"));
            return;
        }
        foreach (ItemClass[] cells in bag) {
            for (int c = 0; c < cells.Length; c++) {
                if (cells[c] == item) cells[c] = null;
            }
        }
        inventoryControl.Deselect();
        gameControl.SaveGame();
    }

    void Update() {
        // the stash closes with the inventory
        if (guiActive && !gameControl.guiInfo[(int)eGuiMode.inventory].on) guiActive = false;
        if (bagShown >= bagNumberMax) bagShown = 0;
    }

    Rect Box(Vector2 pos, float width = 1, float height = 1) {
        return new Rect(pos.x * boxSide, pos.y * boxSide, width * boxSide, height * boxSide);
    }

    void OnGUI() {
        if (!guiActive) return;
        GUI.skin = guiSkin;
        GUI.depth = 5;
        GUI.color = Color.white;
        GUI.DrawTexture(new Rect(0, 0, 5 * boxSide, Screen.height), texWallPaper);
        GUI.Label(new Rect(2.5f * boxSide, posHeader.y * boxSide, 0, 0), header, "header_center");
        if (GUI.Button(Box(posClose), texBtClose, "button")) {
            guiActive = false;
            gameControl.setGUI(eGuiMode.inventory, false);
            return;
        }
        for (int b = 0; b < bagNumberMax && b < bag.Length; b++) {
            GUI.color = b == bagShown ? Color.white : Color.gray;
            if (GUI.Button(Box(posBagTabs + new Vector2(b, 0), 1, 0.5f), (b + 1).ToString(), "button")) bagShown = b;
        }
        ItemClass taken = inventoryControl.DrawBag(bag[bagShown], posBag, eItemFrom.stash);
        if (taken != null) TakeItem(taken);
    }
}
