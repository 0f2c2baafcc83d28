/*
 * A serializable data class grouping one attack's settings: range and arc, damage list and
 * modifiers, start and impact effects and sounds, chances, and extra elemental damage with
 * durations. It has no methods, so unset fields keep the C# defaults of zero, false or null, and
 * only a few start with explicit values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UserAttack{

	// attack settings
	public int skillButtonIndex;
	public bool isCast;
	public eAttackMode attackMode;
	public eAttackEffectPosType posType;
	/// <summary>
	/// There is no initializer, so an instance created with new in code holds null here until it is
	/// assigned.
	/// </summary>
	public List<DamageClass> damageList;
	public ModClass modifier;
	/// <summary>
	/// Both modifiers start at 1 rather than 0, so a new instance holds 1 here unless it is set.
	/// </summary>
	public float secondDamageMod = 1;
	public float damageModifierPhysic = 1;
	public float range;
	public float frustum;
	public int multiShotArrowCount;
	public GameObject particleStartAttack;
	public GameObject particleImpactAttack;
	public GameObject particleStartSkill;
	public AudioClip soundFXStartAttack;
	public AudioClip soundFXImpactAttack;
	public AudioClip soundFXStartSkill;

	// effect
	public float getDamage;
	public float stunChance;
	public float pierceChance;
	public float knockBackChance;
	public eMissFX missileFX;
	public bool updatePlayerStats;
	public float attackClip;
	public bool ignoreDefenseRating;
	public bool ignoreCtB;
	public bool removePhysDamage;
	public float addPhysDam;
	public float addFireDam;
	public float addIceDam;
	public float addPoisonDam;
	public float addPoisonDamDuration;
	public float addBleedingDam;

	public float damageIceDuration = 3f;
	public float damagePoisonDuration = 6f;
	public float damageFireFromPhys;
	public float damageIceFromPhys;
	public float damagePoisonFromPhys;
		
	/// <summary>
	/// Unlike the other FromPhys fields, this one starts at 1 rather than 0.
	/// </summary>
	public float damageBleedingFromPhys = 1f;  
	public float damageBleedingDuration = 10f;
		
	public float infectOther;
	public bool enableMoveFX;
	public bool particleImpactOnPlayer;
	public bool primeAttack;
	public bool chargeAttackBooster;
	public float lifeDrain;
	public TileEffectClass tileEffectAtTarget;
	public ePlayerSkillType activeSkill;
}
