using System.Collections.Generic;
using UnityEngine;

// The player's inventory: the worn items and the bags (rows of 5 cells; a big item fills its
// cell and the one 5 below).
public class GUI_Inventory : MonoBehaviour {
    public ItemClass[] body = new ItemClass[12];
    public List<ItemClass[]> bag = new List<ItemClass[]>();
}
