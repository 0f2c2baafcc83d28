using System.Collections.Generic;
using UnityEngine;

// A skill of the skill tree, one data asset each (Resources/Data/Skill/<name>.json). An active
// skill goes on a skill button: an attack (its UserAttack), wild blow or the force shield (values
// are the arguments of InitWildBlow / InitForceShield in their order). A passive skill adds its
// components to the player, times its level.
[System.Serializable]
public class SkillClass : ScriptableObject
{
    public int tree;                    // 0 warrior, 1 hunter, 2 exorcist (GUI_Skilltree.tier)
    public int reqTier;                 // points spent in the tree before it can be learned
    public int lvlMax;
    public bool passive;
    public ePlayerSkillType attackType;
    public float cooldown;              // seconds, times GUI_Skilltree.cooldownMulti
    public float lvlBonus;              // percent more damage (shield life) per level above the first
    public float skillClip;             // its own animation (InitSkill) when above 0
    public float skillDuration;
    public UserAttack attack;
    public float[] values = new float[0];
    public List<PowerUpClass.structComponent> components = new List<PowerUpClass.structComponent>();
    public Texture2D icon;

    [System.NonSerialized] public int lvl;          // points spent on it
    [System.NonSerialized] public int appliedLvl;   // level whose passive components the player has
}
