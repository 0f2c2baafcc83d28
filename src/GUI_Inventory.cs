using System.Collections.Generic;
using UnityEngine;

// The player's inventory: the worn items and the bags (rows of 5 cells; a big item fills its
// cell and the one 5 below).
public class GUI_Inventory : MonoBehaviour {
    public struct structEquipedSets {
        public SetItemClass set;
        public List<int> setItemID;
    }

    public ItemClass[] body = new ItemClass[12];
    public List<ItemClass[]> bag = new List<ItemClass[]>();
    public int bagNumberMax;
    public int gold;
    public bool guiActive;
    public List<structEquipedSets> equipedSets = new List<structEquipedSets>();

    public void AddSetItem(ItemClass item)
    {
    }

    public void RemoveSetItem(ItemClass item)
    {
    }

    public List<PropertyClassNew> GetSetProperties()
    {
        return new List<PropertyClassNew>();
    }

    public void CheckEquipRequirements()
    {
    }

    public void DropBagToFloor(int bag)
    {
    }

    public void UpdateDurability(eAttackMode mode, float amount)
    {
    }
}
