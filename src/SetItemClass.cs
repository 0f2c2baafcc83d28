using System;
using System.Collections.Generic;
using UnityEngine;

// A set of items (Resources/Data/SetData); names are filled from their keys.
[Serializable]
public class SetItemClass : ScriptableObject {
    [Serializable]
    public struct strItems {
        public string key_itemName;
        public string itemName;
        public int itemID;
    }

    public string key_setName;
    public string setName;
    public List<strItems> items = new List<strItems>();
    // bonusProp[j] counts when more than j pieces are worn, from two on; the last one counts again
    // for the full set
    public List<PropertyValue> bonusProp = new List<PropertyValue>();
}
