using System.Collections.Generic;
using UnityEngine;

public class TileEffectClass
{
    public float chance;
    public float damage;
    public float spawnRange;
    public eDamageType type;
}
