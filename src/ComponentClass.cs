using System;

// One of the player's components: a stat bonus of a type, summed from base values, items and buffs.
[Serializable]
public class ComponentClass
{
    public eCompType type;
    public float value;
}
