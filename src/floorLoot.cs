using System.Collections.Generic;
using UnityEngine;

// Items lying on the floor of the level. A drop lies at its tile and, when that is taken, on the
// free tiles around it. A click on one shows it and walks the player there; arriving, he picks it
// up (gold into his gold), or leaves it lying when the bags are full.
public class floorLoot : MonoBehaviour
{
    public class LootClass
    {
        public ItemClass item;
        public Vector2Int tile;
        public GameObject body;
    }

    public List<LootClass> loot = new List<LootClass>();
    public GameObject prefabLoot;
    public int dropRange = 3;

    LootClass target;

    public void DropItems(List<ItemClass> items, Vector2Int tile)
    {
        Dungeon_Control dungeonControl = InstanceFinder.Find<Dungeon_Control>();
        loot.RemoveAll(l => l.body == null);
        foreach (ItemClass item in items) {
            LootClass newLoot = new LootClass();
            newLoot.item = item;
            newLoot.tile = FreeTile(dungeonControl, tile);
            newLoot.body = Instantiate(prefabLoot, Dungeon_Control.Tile2Pos(newLoot.tile), Quaternion.identity);
            newLoot.body.name = item.nameID;
            newLoot.body.transform.parent = dungeonControl.activeSectors[dungeonControl.activeTileMap[newLoot.tile.x, newLoot.tile.y].sector].LOGIC.transform;
            newLoot.body.SetActive(true);
            loot.Add(newLoot);
        }
        if (items.Count > 0) InstanceFinder.Find<Game_Control>().SfxPlay(eUIsoundType.user, eUIspeakerType.ambient, items[0].sfxDrop);
    }

    // the tile itself when it is free, else the nearest free floor tile around it
    Vector2Int FreeTile(Dungeon_Control dungeonControl, Vector2Int tile)
    {
        for (int range = 0; range <= dropRange; range++) {
            for (int y = -range; y <= range; y++) {
                for (int x = -range; x <= range; x++) {
                    Vector2Int next = new Vector2Int(tile.x + x, tile.y + y);
                    if (Mathf.Max(Mathf.Abs(x), Mathf.Abs(y)) != range || !dungeonControl.TileIsEmpty(next)) continue;
                    if (dungeonControl.activeTileMap[next.x, next.y].trigger != null || GetLoot(next) != null) continue;
                    if (dungeonControl.checkTileLoS(tile, next) != next) continue;
                    return next;
                }
            }
        }
        return tile;
    }

    public LootClass GetLoot(Vector2Int tile)
    {
        return loot.Find(l => l.tile == tile);
    }

    // A click on a tile with loot: its info, and the walk to pick it up.
    public bool GotoLoot(Vector2Int tile)
    {
        LootClass clicked = GetLoot(tile);
        if (clicked == null) return false;
        Player_Control playerControl = InstanceFinder.Find<Player_Control>();
        InstanceFinder.Find<GUI_Inventory>().Select(clicked.item, eItemFrom.loot);
        target = clicked;
        if (playerControl.movement.tile == tile) {
            PickUp();
        } else {
            Player_Control.strQueuedTarget order = new Player_Control.strQueuedTarget();
            order.type = eQueuedTargetType.position;
            order.pos = tile;
            playerControl.userGotoTarget(order);
            if (playerControl.AI.state != ePlayerState.walk) Cancel();
        }
        return true;
    }

    void PickUp()
    {
        GUI_Inventory inventoryControl = InstanceFinder.Find<GUI_Inventory>();
        LootClass picked = target;
        Cancel();
        if (picked.item.type == eItemType.gold) {
            inventoryControl.gold += picked.item.priceSell;
        } else if (!inventoryControl.AddToBag(picked.item)) {
            inventoryControl.ShowNotice(Localization.Translate("gui.inventory.bagsFull"));
            return;
        }
        loot.Remove(picked);
        Destroy(picked.body);
        InstanceFinder.Find<Game_Control>().SfxPlay(eUIsoundType.user, eUIspeakerType.select, picked.item.sfxDrop);
    }

    void Cancel()
    {
        target = null;
        InstanceFinder.Find<GUI_Inventory>().Deselect();
    }

    void Update()
    {
        // loot goes with the level it lies in
        loot.RemoveAll(l => l.body == null);
        if (target == null) return;
        Player_Control playerControl = InstanceFinder.Find<Player_Control>();
        if (!loot.Contains(target)) Cancel();
        else if (playerControl.movement.tile == target.tile) PickUp();
        else if (playerControl.AI.state != ePlayerState.walk || playerControl.movement.path.Count == 0 || playerControl.movement.path[playerControl.movement.path.Count - 1] != target.tile) Cancel();
    }
}
