using System.Collections.Generic;
using UnityEngine;

// Hears what happens in the game for the quests. No quest is handed out yet, so an event is
// only told to the log.
public class Quest_Manager : MonoBehaviour
{
    public void EventListener(EventClass e)
    {
        Debug.Log("quest event " + e.eventID + (e.npc != null ? " " + e.npc.npcFunction : "") + " in " + e.dungeon.type);
    }
}
