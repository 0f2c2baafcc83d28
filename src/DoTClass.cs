using System.Collections.Generic;
using UnityEngine;

public class DoTClass
{
    public float damage;
    public float duration;
    public float startTime;
    public eDamageType type;
}
