using UnityEngine;

// item_control's inspector values in the game scene.
public static partial class Scenes
{
    internal static void SetupItemControl(item_control items)
    {
        FillArt(items);
    }
}
