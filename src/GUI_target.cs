using UnityEngine;

// The player's target at the top of the screen: its name and its life.
public class GUI_target : MonoBehaviour
{
    public GUISkin guiSkin;
    public Texture2D texLifeBar;
    public Texture2D texLifeBarBG;
    public Rect posTarget = new Rect(-2f, 0.2f, 4f, 0.3f); // in boxSides (Screen.height / 8) from the top centre

    Enemy_Control target;

    // Without an enemy the target is cleared.
    public void InitEnemyInfo(Enemy_Control enemy = null)
    {
        target = enemy;
    }

    void OnGUI()
    {
        if (target == null || !target.AI.isAlive) return;
        GUI.skin = guiSkin;
        GUI.depth = 5;
        float boxSide = Screen.height / 8f;
        Rect bar = new Rect(Screen.width / 2 + posTarget.x * boxSide, posTarget.y * boxSide, posTarget.width * boxSide, posTarget.height * boxSide);
        GUI.DrawTexture(bar, texLifeBarBG);
        GUI.DrawTexture(new Rect(bar.x, bar.y, bar.width * Mathf.Clamp01(target.life / target.lifeMax), bar.height), texLifeBar);
        GUI.Label(new Rect(Screen.width / 2, bar.y + bar.height / 2, 0, 0),
            Localization.Translate("enemy." + target.name) + " " + Mathf.CeilToInt(target.life) + "/" + Mathf.CeilToInt(target.lifeMax), "bold_center");
    }
}
