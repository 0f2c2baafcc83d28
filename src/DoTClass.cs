using System;

// Damage over time: the whole damage, dealt in slices from startTime over duration.
[Serializable]
public class DoTClass
{
    public eDamageType type;
    public float damage;
    public float duration;
    public float startTime;
}
