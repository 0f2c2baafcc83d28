using UnityEngine;

// The skill tree's and the skill buttons' inspector values in the game scene: one button object
// (with its icon, induction FX, cooldown overlay and disabled look) per skill button of
// Input_Control. The grenades' and the triggers' prefabs are set in BuildGame.
public static partial class Scenes
{
    static partial void SetupSkills()
    {
        Game_Control game = InstanceFinder.Find<Game_Control>();
        GUI_Skilltree tree = InstanceFinder.Find<GUI_Skilltree>();
        tree.guiSkin = game.guiSkin;
        FillArt(tree);

        Skillbutton_Control buttons = InstanceFinder.Find<Skillbutton_Control>();
        buttons.guiSkin = game.guiSkin;
        buttons.button = new SkillButton[InstanceFinder.Find<Input_Control>().skillButtonPressed.Length];
        for (int i = 0; i < buttons.button.Length; i++)
        {
            GameObject slot = new GameObject("skillSlot" + i);
            buttons.button[i] = new SkillButton
            {
                buttonGO = slot,
                iconObject = Child(slot, "icon"),
                fxObject = Child(slot, "induction"),
                overlayObject = Child(slot, "cooldown"),
                disabledObject = Child(slot, "disabled"),
                fxMaterial = new Material { name = "skillSlotFx" + i },
            };
            slot.SetActive(false);
        }
    }
}
