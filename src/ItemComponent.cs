using System;

// One value of an item that properties change when the item is identified.
[Serializable]
public class ItemComponent {
    public eItemCompType type;
    public int value;

    public ItemComponent() { }

    public ItemComponent(eItemCompType type, int value) {
        this.type = type;
        this.value = value;
    }
}
