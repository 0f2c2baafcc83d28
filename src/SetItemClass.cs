using System;
using System.Collections.Generic;
using UnityEngine;

// A set of items (Resources/Data/SetData); names are filled from their keys. An item loads its
// set again from setDataPath, so a name not yet filled is translated from its key when read.
[Serializable]
public class SetItemClass : ScriptableObject {
    [Serializable]
    public struct strItems {
        public string key_itemName;
        public int itemID;

        private string localItemName;

        public string itemName {
            get { return localItemName ?? Localization.Translate(key_itemName); }
            set { localItemName = value; }
        }
    }

    public string key_setName;
    public List<strItems> items = new List<strItems>();
    // bonusProp[j] counts when more than j pieces are worn, from two on; the last one counts again
    // for the full set
    public List<PropertyValue> bonusProp = new List<PropertyValue>();

    private string localSetName;

    public string setName {
        get { return localSetName ?? Localization.Translate(key_setName); }
        set { localSetName = value; }
    }
}
