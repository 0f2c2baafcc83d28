using System.Collections.Generic;
using UnityEngine;

// Something that happened in the game, for Quest_Manager: what, with which NPC, in which level.
public class EventClass
{
    public Game_Control.DungeonData dungeon;
    public eEventID eventID;
    public NPC npc;
}
