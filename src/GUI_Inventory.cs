using System.Collections.Generic;
using UnityEngine;

// The player's inventory: the worn items and the bags (rows of 5 cells; a big item fills its
// cell and the one 5 below). A click selects an item and shows its info; a second click uses it:
// at the stash it goes there, at the merchant it is sold, otherwise it is identified, put on or
// taken off.
public class GUI_Inventory : MonoBehaviour {
    public struct structEquipedSets {
        public SetItemClass set;
        public List<int> setItemID;
    }

    class Key {
        public string header = Localization.Translate("gui.inventory.header");
        public string gold = Localization.Translate("gui.inventory.gold");
        public string identifyIn = Localization.Translate("gui.inventory.identifyIn");
        public string bagsFull = Localization.Translate("gui.inventory.bagsFull");
        public string cannotWear = Localization.Translate("gui.inventory.cannotWear");
        public string broken = Localization.Translate("gui.inventory.broken");
    }

    public ItemClass[] body = new ItemClass[12];
    public List<ItemClass[]> bag = new List<ItemClass[]>();
    public int bagNumberMax = 1;
    public int gold;
    public bool guiActive;
    public List<structEquipedSets> equipedSets = new List<structEquipedSets>();

    [Header("Bags")]
    public int bagCount = 3;                // bag 0 and the two that inventoryGrow adds
    public int bagCells = 15;

    [Header("Durability")]
    public float wearPerAttack = 0.1f;      // points a weapon loses per hit it lands
    public float wearPerHit = 1f;           // points each worn armour loses per hit as strong as the defense

    [Header("Layout (in boxSide, from the window's top left)")]
    public Vector2[] posBody = new Vector2[12];
    public Vector2 posHeader;
    public Vector2 posBagTabs;
    public Vector2 posGold;
    public Vector2 posIdentify;
    public Vector2 posBag;
    public Vector2 posNotice;
    public float fontSizeText = 0.25f;
    public float noticeDuration = 2f;

    [Header("Art")]
    public GUISkin guiSkin;
    public Texture2D texWallPaper;
    public Texture2D texSlot;
    public Texture2D texSelected;
    public Texture2D[] texItemQuality;      // frame of an item, by quality
    public AudioClip sfxEquip;
    public AudioClip sfxIdentify;

    static readonly eItemType[] slotType = { eItemType.relic, eItemType.amulet, eItemType.helm, eItemType.potion, eItemType.ranged, eItemType.melee, eItemType.armor, eItemType.shield, eItemType.gloves, eItemType.ring, eItemType.boots, eItemType.ring };

    Key keyword;
    float boxSide;
    Rect rectWindow;
    Game_Control gameControl;
    Player_Control playerControl;
    item_control itemControl;
    item_info infoControl;
    floorLoot lootControl;
    GUI_stash stashControl;
    GUI_merchant merchantControl;

    int bagShown;
    ItemClass selected;
    eItemFrom selectedFrom;
    float lastIdentify = -1000f;
    float[] wear = new float[12];
    string notice;
    float noticeStart;

    public void Initialize() {
        keyword = new Key();
        gameControl = InstanceFinder.Find<Game_Control>();
        playerControl = InstanceFinder.Find<Player_Control>();
        itemControl = InstanceFinder.Find<item_control>();
        infoControl = InstanceFinder.Find<item_info>();
        lootControl = InstanceFinder.Find<floorLoot>();
        stashControl = InstanceFinder.Find<GUI_stash>();
        merchantControl = InstanceFinder.Find<GUI_merchant>();
        boxSide = Screen.height / gameControl.boxSideDiv;
        rectWindow = new Rect(Screen.width - 5 * boxSide, 0, 5 * boxSide, Screen.height);
        bag.Clear();
        for (int i = 0; i < bagCount; i++) bag.Add(new ItemClass[bagCells]);
    }

    // The character's saved gold, worn items and bags.
    public void LoadItems(ArcadeData arcade) {
        gold = arcade.player_gold;
        if (arcade.player_items == null) return;
        foreach (StoryData.ItemSave save in arcade.player_items) {
            ItemClass item = save.GetItem();
            if (save.bag < 0 && save.cell < body.Length && body[save.cell] == null) {
                body[save.cell] = item;
                playerControl.AddItem(item, false);
            } else if ((save.bag < 0 || save.bag >= bag.Count || !PlaceInBag(bag[save.bag], item, save.cell)) && !AddToBag(item)) {
                lootControl.DropItems(new List<ItemClass> { item }, playerControl.movement.tile);
            }
        }
        CheckEquipRequirements();
    }

    public void SaveItems(ArcadeData arcade) {
        arcade.player_gold = gold;
        arcade.player_items = new List<StoryData.ItemSave>();
        // the flask keeps what is left in it
        if (body[3] != null) body[3].potionLife = playerControl.potion.life;
        for (int slot = 0; slot < body.Length; slot++) {
            if (body[slot] != null) arcade.player_items.Add(new StoryData.ItemSave(body[slot], -1, slot));
        }
        for (int b = 0; b < bag.Count; b++) SaveBag(bag[b], b, arcade.player_items);
    }

    public void AddSetItem(ItemClass item) {
        if (item.setData == null) return;
        List<int> worn = SetEntry(item.setData).setItemID;
        if (!worn.Contains(item.setItemID)) worn.Add(item.setItemID);
    }

    public void RemoveSetItem(ItemClass item) {
        if (item.setData != null) SetEntry(item.setData).setItemID.Remove(item.setItemID);
    }

    // The set's entry with the pieces worn, made when a piece is first worn or shown: item_info
    // lists the set's pieces from it, worn or not.
    structEquipedSets SetEntry(SetItemClass set) {
        if (!equipedSets.Exists(equiped => equiped.set == set)) equipedSets.Add(new structEquipedSets { set = set, setItemID = new List<int>() });
        return equipedSets.Find(equiped => equiped.set == set);
    }

    // The bonuses of the worn sets, as item_info lists them: from two pieces on bonusProp[0] up to
    // one bonus per worn piece, and the last bonus for the full set.
    public List<PropertyClassNew> GetSetProperties() {
        List<PropertyClassNew> setProperties = new List<PropertyClassNew>();
        foreach (structEquipedSets equiped in equipedSets) {
            int worn = equiped.setItemID.Count;
            if (worn < 2) continue;
            for (int j = 0; j < worn && j < equiped.set.bonusProp.Count; j++) {
                AddSetProperty(setProperties, equiped.set.bonusProp[j]);
            }
            if (worn == equiped.set.items.Count && equiped.set.bonusProp.Count > 0) {
                AddSetProperty(setProperties, equiped.set.bonusProp[equiped.set.bonusProp.Count - 1]);
            }
        }
        return setProperties;
    }

    void AddSetProperty(List<PropertyClassNew> setProperties, PropertyValue bonus) {
        if (bonus == null || bonus.property == null) return;
        PropertyClassNew newProperty = new PropertyClassNew();
        newProperty.description = bonus.property.description;
        newProperty.key_description = bonus.property.keyName;
        newProperty.execMode = bonus.property.execMode;
        newProperty.modType = bonus.property.modType;
        newProperty.itemComponent = bonus.property.itemComponent;
        newProperty.totalComponent = bonus.property.totalComponent;
        newProperty.costMultiplier = bonus.property.costMultiplier;
        newProperty.value = bonus.value;
        setProperties.Add(newProperty);
    }

    // Takes off what the player no longer may wear; a lost bonus may take off more.
    public void CheckEquipRequirements() {
        for (int slot = 0; slot < body.Length; slot++) {
            ItemClass item = body[slot];
            if (item == null || playerControl.checkItem(item)) continue;
            body[slot] = null;
            playerControl.RemoveItem(item, false);
            if (!AddToBag(item)) lootControl.DropItems(new List<ItemClass> { item }, playerControl.movement.tile);
            slot = -1;
        }
    }

    // The bag is lost: its items fall to the floor around the player.
    public void DropBagToFloor(int bagIndex) {
        if (bagIndex < 0 || bagIndex >= bag.Count) return;
        List<ItemClass> items = new List<ItemClass>();
        for (int c = 0; c < bag[bagIndex].Length; c++) {
            if (bag[bagIndex][c] != null && !items.Contains(bag[bagIndex][c])) items.Add(bag[bagIndex][c]);
            bag[bagIndex][c] = null;
        }
        if (items.Count > 0) lootControl.DropItems(items, playerControl.movement.tile);
    }

    // amount 0: the weapon of that attack mode landed a hit; above 0: the player was hit that
    // hard (hit / defense), and every worn armour wears. A worn-out item comes off.
    public void UpdateDurability(eAttackMode mode, float amount) {
        if (amount == 0) {
            if (mode == eAttackMode.melee) Wear(5, wearPerAttack);
            if (mode == eAttackMode.ranged) Wear(4, wearPerAttack);
        } else if (amount > 0) {
            foreach (int slot in new[] { 2, 6, 7, 8, 10 }) Wear(slot, amount * wearPerHit);
        }
    }

    void Wear(int slot, float points) {
        ItemClass item = body[slot];
        if (item == null || item.maxDurability <= 0) return;
        wear[slot] += points;
        if (wear[slot] < 1) return;
        item.durability -= (int)wear[slot];
        wear[slot] -= (int)wear[slot];
        if (item.durability > 0) return;
        item.durability = 0;
        body[slot] = null;
        playerControl.RemoveItem(item, false);
        if (!AddToBag(item)) lootControl.DropItems(new List<ItemClass> { item }, playerControl.movement.tile);
        ShowNotice(string.Format(keyword.broken, item.nameID));
        CheckEquipRequirements();
    }

    // Puts the item into the first free place of the usable bags.
    public bool AddToBag(ItemClass item) {
        return AddToBags(bag, bagNumberMax, item);
    }

    // the first free place in the first bags (of the inventory, the stash or the merchant's stock)
    public static bool AddToBags(IList<ItemClass[]> bags, int bagCount, ItemClass item) {
        for (int b = 0; b < bagCount && b < bags.Count; b++) {
            for (int c = 0; c < bags[b].Length; c++) {
                if (PlaceInBag(bags[b], item, c)) return true;
            }
        }
        return false;
    }

    // a big item fills its cell and the one below it (5 on)
    public static bool PlaceInBag(ItemClass[] cells, ItemClass item, int c) {
        if (c < 0 || c >= cells.Length || cells[c] != null) return false;
        if (item.invBig && (c + 5 >= cells.Length || cells[c + 5] != null)) return false;
        cells[c] = item;
        if (item.invBig) cells[c + 5] = item;
        return true;
    }

    // what a save keeps of a bag: each item once, with its cell
    public static void SaveBag(ItemClass[] cells, int b, List<StoryData.ItemSave> items) {
        for (int c = 0; c < cells.Length; c++) {
            if (cells[c] == null || (c >= 5 && cells[c - 5] == cells[c])) continue;
            items.Add(new StoryData.ItemSave(cells[c], b, c));
        }
    }

    void RemoveFromBag(ItemClass item) {
        foreach (ItemClass[] cells in bag) {
            for (int c = 0; c < cells.Length; c++) {
                if (cells[c] == item) cells[c] = null;
            }
        }
    }

    // Shows the item's info; true when it was selected already (a second click uses it).
    public bool Select(ItemClass item, eItemFrom from) {
        if (selected == item && selectedFrom == from) return true;
        selected = item;
        selectedFrom = from;
        if (item.setData != null) SetEntry(item.setData);
        infoControl.ShowItemInfo(item, from);
        infoControl.toggleInfo(true);
        return false;
    }

    public void Deselect() {
        selected = null;
        infoControl.toggleInfo(false);
    }

    public void ShowNotice(string text) {
        notice = text;
        noticeStart = Time.time;
        gameControl.SfxPlay(eUIsoundType.cannotDo, eUIspeakerType.ambient);
    }

    // the body slot of an item type, as item_info compares them; a second ring goes to slot 11
    int BodySlot(ItemClass item) {
        if (item.type == eItemType.ring && body[9] != null && body[11] == null) return 11;
        return System.Array.IndexOf(slotType, item.type);
    }

    void Update() {
        if (keyword == null) return;
        bagNumberMax = Mathf.Clamp(1 + (int)playerControl.getComp(playerControl.component, eCompType.inventoryGrow), 1, bag.Count);
        if (bagShown >= bagNumberMax) bagShown = 0;
        // a selection goes with the window it was made in
        if (selected != null) {
            if (((selectedFrom == eItemFrom.inventory || selectedFrom == eItemFrom.body) && !guiActive)
                || (selectedFrom == eItemFrom.stash && !stashControl.guiActive)
                || (selectedFrom == eItemFrom.merchant && !merchantControl.guiActive)) {
                Deselect();
            }
        }
    }

    void UseBagItem(ItemClass item) {
        if (stashControl.guiActive) {
            if (stashControl.StoreItem(item)) {
                RemoveFromBag(item);
                Deselect();
                gameControl.SaveGame();
            }
        } else if (merchantControl.guiActive) {
            if (merchantControl.SellItem(item)) {
                RemoveFromBag(item);
                Deselect();
            }
        } else if (!item.identified) {
            Identify(item);
        } else {
            Equip(item);
        }
    }

    void Identify(ItemClass item) {
        float wait = lastIdentify + playerControl.cooldownIdentify - Time.time;
        if (wait > 0) {
            ShowNotice(string.Format(keyword.identifyIn, Mathf.CeilToInt(wait)));
            return;
        }
        itemControl.IdentifyItem(item);
        lastIdentify = Time.time;
        gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxIdentify);
        infoControl.ShowItemInfo(item, eItemFrom.inventory);
    }

    void Equip(ItemClass item) {
        int slot = BodySlot(item);
        bool broken = item.maxDurability > 0 && item.durability <= 0;
        if (slot < 0 || broken || !(playerControl.checkItem(item) || playerControl.TryFitItem(item))) {
            ShowNotice(keyword.cannotWear);
            return;
        }
        int b = bag.FindIndex(cells => System.Array.IndexOf(cells, item) >= 0);
        int c = System.Array.IndexOf(bag[b], item);
        ItemClass old = body[slot];
        RemoveFromBag(item);
        if (old != null) {
            // the worn item takes the new one's place in the bag
            if (!PlaceInBag(bag[b], old, c) && !AddToBag(old)) {
                PlaceInBag(bag[b], item, c);
                ShowNotice(keyword.bagsFull);
                return;
            }
            body[slot] = null;
            playerControl.RemoveItem(old, false);
        }
        body[slot] = item;
        playerControl.AddItem(item, false);
        gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxEquip);
        Deselect();
        CheckEquipRequirements();
    }

    void TakeOff(int slot) {
        ItemClass item = body[slot];
        if (!AddToBag(item)) {
            ShowNotice(keyword.bagsFull);
            return;
        }
        body[slot] = null;
        playerControl.RemoveItem(item);
        gameControl.SfxPlay(eUIsoundType.user, eUIspeakerType.select, sfxEquip);
        Deselect();
    }

    // the frame of its quality, its icon and a button with its name; true when clicked
    public bool DrawItem(Rect rect, ItemClass item) {
        GUI.color = Color.white;
        GUI.DrawTexture(rect, texItemQuality[(int)item.quality]);
        if (item.icon != null) GUI.DrawTexture(rect, item.icon);
        if (item == selected) GUI.DrawTexture(rect, texSelected);
        string name = item.identified && !string.IsNullOrEmpty(item.strPrefix + item.strSuffix) ? (item.strPrefix + " " + item.nameID + " " + item.strSuffix).Trim() : item.nameID;
        return GUI.Button(rect, name, "button");
    }

    Rect Box(Vector2 pos, float width = 1, float height = 1) {
        return new Rect(pos.x * boxSide, pos.y * boxSide, width * boxSide, height * boxSide);
    }

    void OnGUI() {
        if (keyword == null) return;
        GUI.skin = guiSkin;
        GUI.depth = 5;
        GUI.skin.customStyles[7].fontSize = (int)(boxSide * fontSizeText);
        if (notice != null && Time.time - noticeStart < noticeDuration) {
            GUI.Label(new Rect(Screen.width / 2 + posNotice.x * boxSide, posNotice.y * boxSide, 0, 0), notice, "bold_center");
        }
        if (!guiActive) return;

        GUI.BeginGroup(rectWindow);
        GUI.DrawTexture(new Rect(0, 0, rectWindow.width, rectWindow.height), texWallPaper);
        GUI.Label(new Rect(rectWindow.width / 2, posHeader.y * boxSide, 0, 0), keyword.header, "header_center");

        for (int slot = 0; slot < body.Length; slot++) {
            if (body[slot] == null) {
                GUI.DrawTexture(Box(posBody[slot]), texSlot);
                GUI.Label(new Rect((posBody[slot].x + 0.5f) * boxSide, (posBody[slot].y + 0.5f) * boxSide, 0, 0), Localization.Translate("enum.itemType." + slotType[slot]), "bold_center");
            } else if (DrawItem(Box(posBody[slot]), body[slot]) && Select(body[slot], eItemFrom.body)) {
                TakeOff(slot);
            }
        }

        for (int b = 0; b < bagNumberMax; b++) {
            GUI.color = b == bagShown ? Color.white : Color.gray;
            if (GUI.Button(Box(posBagTabs + new Vector2(b, 0), 1, 0.5f), (b + 1).ToString(), "button")) bagShown = b;
        }
        GUI.color = Color.white;
        GUI.Label(new Rect(posGold.x * boxSide, posGold.y * boxSide, 0, 0), string.Format(keyword.gold, gold), "bold_right");
        float wait = lastIdentify + playerControl.cooldownIdentify - Time.time;
        if (wait > 0) GUI.Label(new Rect(posIdentify.x * boxSide, posIdentify.y * boxSide, 0, 0), string.Format(keyword.identifyIn, Mathf.CeilToInt(wait)), "bold_right");

        ItemClass used = DrawBag(bag[bagShown], posBag, eItemFrom.inventory);
        if (used != null) UseBagItem(used);
        GUI.EndGroup();
    }

    // A bag's cells, 5 a row from origin (in boxSide), for the inventory, the stash and the
    // merchant; returns the item that a second click uses.
    public ItemClass DrawBag(ItemClass[] cells, Vector2 origin, eItemFrom from) {
        ItemClass used = null;
        for (int c = 0; c < cells.Length; c++) {
            Vector2 pos = origin + new Vector2(c % 5, c / 5);
            GUI.color = Color.white;
            if (cells[c] == null) {
                GUI.DrawTexture(Box(pos), texSlot);
            } else if (c < 5 || cells[c - 5] != cells[c]) {
                ItemClass item = cells[c];
                if (DrawItem(Box(pos, 1, item.invBig ? 2 : 1), item) && Select(item, from)) used = item;
            }
        }
        return used;
    }
}
