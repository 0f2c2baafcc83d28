using System.Collections.Generic;
using UnityEngine;

public class DamageClass
{
    public DamageClass(eDamageType type, float scale, float duration, float infectOther)
    {
    }

    public float duration;
    public float infectOther;
    public float scale;
    public eDamageType type;
}
