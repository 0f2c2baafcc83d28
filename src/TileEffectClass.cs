using System;

// The tile effect a user attack leaves where it lands: its damage type and damage a second, the
// chance (in %) that it is left at all, and the range it spreads over.
[Serializable]
public class TileEffectClass
{
    public eDamageType type;
    public float damage;
    public float chance;
    public float spawnRange;
}
