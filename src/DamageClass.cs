using System;

// One share of a hit: its damage type, its amount (scale), how long it lasts when it works over
// time (poison, bleeding, ice) and the chance to infect others.
[Serializable]
public class DamageClass
{
    public eDamageType type;
    public float scale;
    public float duration;
    public float infectOther;

    public DamageClass()
    {
    }

    public DamageClass(eDamageType type, float scale, float duration, float infectOther)
    {
        this.type = type;
        this.scale = scale;
        this.duration = duration;
        this.infectOther = infectOther;
    }
}
