using UnityEngine;

// Loads the character to play again, as the shop asks when it closes in the game.
public class GUI_GameSettings : MonoBehaviour
{
    // Reloads the character from its save and the settings from theirs (the shop shares the
    // settings object), puts the player back to the saved level with that level's points and
    // applies the saved spending and items again.
    public void LoadArcadeGame(string playerName)
    {
        Game_Control gameControl = InstanceFinder.Find<Game_Control>();
        Player_Control playerControl = InstanceFinder.Find<Player_Control>();
        GameSettings settings = FileIO.LoadGameSettings();
        if (settings != null) {
            gameControl.gameSettings = settings;
            InstanceFinder.Find<GUI_shop>().gameSettings = settings;
        }
        ArcadeData arcade = FileIO.LoadAllArcadeGames().Find(data => data.player_name == playerName);
        if (arcade == null) return;
        gameControl.playerName = playerName;
        gameControl.arcade = arcade;

        playerControl.lvl = arcade.player_lvl > 0 ? arcade.player_lvl : playerControl.init.lvl;
        playerControl.exp = playerControl.init.experience[playerControl.lvl - 1];
        playerControl.statPoints = new Player_Control.Stats { avaliable = playerControl.init.statPointPerLevel * (playerControl.lvl - 1) };
        playerControl.skillPointsAvaliable = playerControl.init.skillPointPerLevel * (playerControl.lvl - 1);
        EmptyInventory(playerControl);
        gameControl.ApplyCharacter();
    }

    // the saved items come back in place of the ones carried
    void EmptyInventory(Player_Control playerControl)
    {
        GUI_Inventory inventory = InstanceFinder.Find<GUI_Inventory>();
        for (int slot = 0; slot < inventory.body.Length; slot++) {
            if (inventory.body[slot] == null) continue;
            playerControl.RemoveItem(inventory.body[slot], false);
            inventory.body[slot] = null;
        }
        foreach (ItemClass[] cells in inventory.bag) System.Array.Clear(cells, 0, cells.Length);
    }
}
