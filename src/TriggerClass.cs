using System.Collections.Generic;
using UnityEngine;

// Something on the map that the player uses by walking onto it or clicking it: a chest, a
// breakable, a shrine, the stash or a portal. Used once unless it is a portal or the stash.
public class TriggerClass
{
    public eTriggerType type;
    public List<Vector2Int> tiles = new List<Vector2Int>();
    public Vector2Int bestPos;
    public bool activated;
    public bool open;
    public GameObject body;
    public GameObject outline;
}
