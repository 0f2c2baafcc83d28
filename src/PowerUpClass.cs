/*
 * Serializable data holder for one power-up: a list of typed numeric components, timing values, a
 * material and models, and active and ending flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerUpClass
{
    /// <summary>
    /// Pairs a component type with its numeric value.
    /// </summary>
    public struct structComponent
    {
        public eCompType type;
        public float     value;

        public structComponent(eCompType compType, float compValue)
        {
            type = compType;
            value = compValue;
        }
    }

    public List<structComponent>    components;
    public float                    startTime;
    public float                    duration;
    public ePowerUp                 type;
    public Material                 mat;
    public GameObject[]             model;
    public bool active;
    public bool ending;
}
