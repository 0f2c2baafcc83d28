using UnityEngine;

// The stash: bags of 30 cells in rows of 5, up to bagNumberMax bags.
public class GUI_stash : MonoBehaviour {
    public int bagNumberMax;
    public ItemClass[][] bag = new ItemClass[0][];
}
