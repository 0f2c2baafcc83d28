using UnityEngine;

// The game menu's settings page; loads the character to play.
public class GUI_GameSettings : MonoBehaviour
{
    public void LoadArcadeGame(string playerName)
    {
        Game_Control gameControl = InstanceFinder.Find<Game_Control>();
        gameControl.playerName = playerName;
        gameControl.arcade = FileIO.LoadAllArcadeGames().Find(data => data.player_name == playerName);
    }
}
