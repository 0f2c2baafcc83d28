using System.Collections.Generic;
using UnityEngine;

public class EventClass
{
    public Game_Control.DungeonData dungeon;
    public eEventID eventID;
    public NPC npc;
}
