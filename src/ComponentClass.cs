using System.Collections.Generic;
using UnityEngine;

public class ComponentClass
{
    public eCompType type;
    public float value;
}
