/*
 * Serializable data for one skill button: the scene objects making up its look, its icon and name,
 * state flags, induction and cooldown timers with their maximums, and its skill.
 */
using UnityEngine;

[System.Serializable]
public class SkillButton{

	public GameObject buttonGO;

	public GameObject iconObject;
	public GameObject fxObject;
	public GameObject overlayObject;
	public GameObject disabledObject;
	public Material fxMaterial;
	public Vector2 uvOffset;

	public Texture2D icon;
	public string name;

	public bool active;
	public bool ready;
	public bool usable;
	public bool inductionON;
	public float induction;
	public float inductionMax;

	public bool cooldownON;
	public float cooldown;
	public float cooldownMax;

	public SkillClass skill;

}
