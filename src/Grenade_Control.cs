/*
 * Pools thrown grenade bodies by grenade type and flies them along an arc toward a target tile. It
 * lands them, then applies their effects. launchGrenade takes an inactive body from the pool and
 * fills in its flight and effect data. It then moves the body into the in-flight list. Update
 * steps every in-flight body each frame. When a body comes down it plays effects and sound,
 * optionally damages nearby enemies, and adds bait or tile effects according to type.
 * ReturnFromGrenadeList then sends the body back to the pool. Initialize must run before
 * launchGrenade or CleanUp, because the pool arrays only exist after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grenade_Control : MonoBehaviour {
    // PUBLIC
    public GameObject[] grenadeBody;                   // body prefab
    /// <summary>
    /// Landing effect prefabs indexed by grenade type; a null entry just skips the effect.
    /// </summary>
    public GameObject[] particleFX;
    /// <summary>
    /// Explosion effect prefabs, indexed by the damage type chosen on impact rather than by grenade
    /// type.
    /// </summary>
    public GameObject[] particleExplodeFX;

    /// <summary>
    /// Clips indexed by grenade type and read without a null or bounds check, so every type that
    /// can land needs an entry.
    /// </summary>
    public AudioClip[] sfx;
    // PRIVATE
    private float[] grenadeSpeed;                      // speed per body
    List<GrenadeClass>[] grenadeStack;                 // pool of inactive grenades sorted by body type
    /// <summary>
    /// Grenades currently in flight. Update walks it backwards because ReturnFromGrenadeList
    /// removes entries during the loop.
    /// </summary>
    List<GrenadeClass> grenadeList = new List<GrenadeClass>();

    private TileEffect_Control tileEffectControl;
    private Dungeon_Control dungeonControl;
    private Spawn_Control spawnControl;
    private AudioSource thisAudio;

    private GameObject grenadesGO;
    /// <summary>
    /// Its length sizes the per-type arrays, and enum values are cast to int as indices, so the
    /// values must run from zero up to count minus one.
    /// </summary>
    private static readonly string[] eGrenadeTypeNames = System.Enum.GetNames(typeof(eGrenadeType));

    private Vector2Int grenadePos;
    private float elevation;
    /// <summary>
    /// Scales the vertical speed that Update derives from the arc curve. Initialize sets it to 18.
    /// </summary>
    private float elevationMulti;
    /// <summary>
    /// Links flight speed to throw distance. Initialize sets it to 0.14.
    /// </summary>
    private float speedMulti;
    private float distanceNorm;

    // PUBLIC
    public void CleanUp() {
        // Only the lists are cleared here. The pooled bodies are children of grenadesGO (see
        // EnlargeGrenadeStack), so they are destroyed together with it on the next line.
        for (int i = 0; i < grenadeStack.Length; i++) {
            grenadeStack[i].Clear();
        }

        grenadeList.Clear();
        DestroyImmediate(grenadesGO);

        // A fresh parent is needed because EnlargeGrenadeStack parents every new body under
        // grenadesGO.
        grenadesGO = new GameObject("Grenades");
    }

    public void Initialize() {
        grenadesGO = new GameObject("Grenades");
        thisAudio = gameObject.AddComponent<AudioSource>();
        thisAudio.outputAudioMixerGroup = InstanceFinder.Find<Game_Control>().mixerGame;
        tileEffectControl = InstanceFinder.Find<TileEffect_Control>();
        dungeonControl = InstanceFinder.Find<Dungeon_Control>();
        spawnControl = InstanceFinder.Find<Spawn_Control>();

        // One pool list and one base speed per enum value. Every type starts at speed 12.
        grenadeStack = new List<GrenadeClass>[eGrenadeTypeNames.Length];
        grenadeSpeed = new float[eGrenadeTypeNames.Length];
        for (int i = 0; i < eGrenadeTypeNames.Length; i++) {
            grenadeStack[i] = new List<GrenadeClass>();
            grenadeSpeed[i] = 12.0f;
        }

        elevationMulti = 18.0f;
        speedMulti = 0.14f;
    }

    private void Update() {
        if (grenadeList.Count > 0) {
            for (int i = grenadeList.Count - 1; i >= 0; i--) {
                // The fraction of the horizontal path already covered: remaining distance 10 of 10
                // gives 0, and arrival gives 1. A zero distanceFull makes this 0/0, which is NaN.
                distanceNorm = 1 - Vector2.Distance(new Vector2(grenadeList[i].body.transform.position.x, grenadeList[i].body.transform.position.z), grenadeList[i].endPos) / grenadeList[i].distanceFull;
                // This is a vertical velocity, not a height. At distanceNorm 0 it is sin(2.5)·18 ≈
                // +10.8. It crosses zero at about 0.40, where the argument reaches π. At 1 it is
                // sin(4.1)·18 ≈ −14.7. So the body climbs for roughly the first 40% of the path
                // and then falls.
                elevation = Mathf.Sin(distanceNorm * 1.6f + 2.5f) * elevationMulti;

                // The horizontal move follows the unit step direction at the per-grenade speed.
                // Height changes by the elevation value per second.
                Vector3 nextPos = new Vector3(grenadeList[i].body.transform.position.x + grenadeList[i].step.x * grenadeList[i].speed * Time.deltaTime,
                                              grenadeList[i].body.transform.position.y + elevation * Time.deltaTime,
                                              grenadeList[i].body.transform.position.z + grenadeList[i].step.y * grenadeList[i].speed * Time.deltaTime);

                // NaN CHECK
                if (float.IsNaN(nextPos.y)) {
                    // A launch whose start and target share x and z gives a NaN height. Such a
                    // grenade goes back to the pool with no landing effects.
                    ReturnFromGrenadeList(grenadeList[i]);
                    continue;
                }

                grenadeList[i].body.transform.position = nextPos;

                // Landing is only tested on the descending part of the arc, so a target above the
                // start height cannot end the flight early while the body rises.
                if (elevation < 0) {
                    // Lands once the body drops below the target tile height or passes the target.
                    if (grenadeList[i].endHeight > grenadeList[i].body.transform.position.y || Vector2.Dot(grenadeList[i].step, grenadeList[i].endPos - new Vector2(nextPos.x, nextPos.z)) <= 0) {
                        // This local tile comes from where the body actually came down, not from
                        // endPos. It is the value every effect below uses.
                        Vector2Int grenadePos = Dungeon_Control.Pos2Tile(grenadeList[i].body.transform.position);
                        // VISUAL EFFECT
                        if (particleFX[(int)grenadeList[i].type] != null) {
                            // The spawned effect object is destroyed after one second.
                            Destroy(Instantiate(particleFX[(int)grenadeList[i].type], grenadeList[i].body.transform.position, Quaternion.identity), 1);
                        }

                        // PLAY SOUND
                        thisAudio.clip = sfx[(int)grenadeList[i].type];
                        thisAudio.Play();

                        // Stays physic unless the explosion branch finds targets and the type is
                        // spit, poison, fire or magic. Bait and other types therefore explode as
                        // physic.
                        eDamageType damageType = eDamageType.physic;
                        float damage = grenadeList[i].damage;
                        float life = grenadeList[i].life;
                        float duration = grenadeList[i].duration;
                        int rangeInt = (int)grenadeList[i].range;
                        float explosion = grenadeList[i].explode;

                        // EXPLOSION
                        if (explosion > 0) {
                            Vector3 explodePos = grenadeList[i].body.transform.position;

                            List<Enemy_Control> enemyTargets = new List<Enemy_Control>();
                            // Only the standard enemy list is searched, using full 3D distance
                            // against the integer range. With range 0 nothing can be hit, since no
                            // distance is below 0.
                            for (int q = 0; q < spawnControl.enemies[(int)eCompareType.enemy].Count; q++) {     // ONLY STANDARD ENEMIES
                                if (Vector3.Distance(spawnControl.enemies[(int)eCompareType.enemy][q].transform.position, explodePos) < rangeInt) {
                                    enemyTargets.Add(spawnControl.enemies[(int)eCompareType.enemy][q]);
                                }
                            }

                            if (enemyTargets.Count > 0) {
                                switch (grenadeList[i].type) {
                                    case eGrenadeType.spit:
                                    case eGrenadeType.poison: {
                                        damageType = eDamageType.poison;
                                        break;
                                    }
                                    case eGrenadeType.fire: {
                                        damageType = eDamageType.fire;
                                        break;
                                    }
                                    case eGrenadeType.magic: {
                                        damageType = eDamageType.magic;
                                        break;
                                    }
                                }

                                // Looked up by damage type, so this array needs an entry for each
                                // eDamageType that can be chosen here.
                                if (particleExplodeFX[(int)damageType] != null) {
                                    Destroy(Instantiate(particleExplodeFX[(int)damageType], explodePos, Quaternion.identity), 1);
                                }

                                // PLAY SOUND
                                thisAudio.clip = sfx[(int)grenadeList[i].type];
                                // Restarts the landing clip that was just started above.
                                thisAudio.Play();

                                List<DamageClass> damageList = new List<DamageClass>();
                                // One damage entry scaled by the explosion multiplier, e.g. damage
                                // 20 with explode 1.5 deals 30.
                                damageList.Add(new DamageClass(damageType, damage * explosion, 0, 0));

                                foreach (Enemy_Control unit in enemyTargets) {
                                    unit.GetDamage(damageList, false);
                                }
                            }
                        }

                        switch (grenadeList[i].type) {
                            case eGrenadeType.bait: {
                                // Bait receives the landed tile together with its life, duration,
                                // range and damage.
                                dungeonControl.addBait(grenadePos, life, duration, rangeInt, damage);
                                break;
                            }
                            // SPIT & POISON
                            case eGrenadeType.spit:
                            case eGrenadeType.poison: {
                                damageType = eDamageType.poison;
                                // The loops scan a square around the landed tile. checkDistance
                                // then keeps tiles strictly inside the circle. Range 2 keeps 9
                                // tiles: the center, the 4 orthogonal and the 4 diagonal
                                // neighbours, while (2,0) fails because 4 is not below 4. Range 0
                                // keeps none, and range 1 keeps only the center.
                                for (int x = grenadePos.x - rangeInt; x <= grenadePos.x + rangeInt; x++) {
                                    for (int y = grenadePos.y - rangeInt; y <= grenadePos.y + rangeInt; y++) {
                                        bool checkDistance = ((y - grenadePos.y) * (y - grenadePos.y) + (x - grenadePos.x) * (x - grenadePos.x)) < (rangeInt * rangeInt);
                                        bool checkEffect = false;

                                        if (checkDistance && dungeonControl.TileIsEmpty(new Vector2Int(x, y))) {
                                            checkEffect = true;
                                            // An effect is added on every empty tile that passes.
                                            // Only the flag passed to AddTileEffect varies. Above
                                            // range 1 it stays true about 40% of the time. At
                                            // range 1 the single center tile always gets false.
                                            if (rangeInt > 1.0f) {
                                                if (Random.value > 0.6) {
                                                    checkEffect = false;
                                                }
                                            }
                                            else {
                                                if (x == grenadePos.x && y == grenadePos.y) {      // ZERO RANGE
                                                    checkEffect = false;
                                                }
                                            }
                                            tileEffectControl.AddTileEffect(new Vector2Int(x, y), damageType, damage, duration, checkEffect, grenadeList[i].fromEnemy);
                                        }
                                    }
                                }
                                break;
                            }
                            // FIRE
                            case eGrenadeType.fire: {
                                damageType = eDamageType.fire;
                                for (int x = grenadePos.x - rangeInt; x <= grenadePos.x + rangeInt; x++) {
                                    for (int y = grenadePos.y - rangeInt; y <= grenadePos.y + rangeInt; y++) {
                                        bool checkDistance = ((y - grenadePos.y) * (y - grenadePos.y) + (x - grenadePos.x) * (x - grenadePos.x)) < (rangeInt * rangeInt);
                                        bool checkEffect = false;

                                        if (checkDistance && dungeonControl.TileIsEmpty(new Vector2Int(x, y))) {
                                            checkEffect = false;
                                            // RANDOMNESS
                                            if (Random.value > 0.5f) {
                                                checkEffect = true;
                                            }

                                            tileEffectControl.AddTileEffect(new Vector2Int(x, y), damageType, damage, duration, checkEffect, grenadeList[i].fromEnemy);
                                        }
                                    }
                                }
                                break;
                            }
                            // MAGIC
                            case eGrenadeType.magic: {
                                damageType = eDamageType.magic;
                                for (int x = grenadePos.x - rangeInt; x <= grenadePos.x + rangeInt; x++) {
                                    for (int y = grenadePos.y - rangeInt; y <= grenadePos.y + rangeInt; y++) {
                                        bool checkDistance = (((y - grenadePos.y) * (y - grenadePos.y) + (x - grenadePos.x) * (x - grenadePos.x)) < (rangeInt * rangeInt));
                                        bool checkEffect = false;

                                        if (checkDistance && dungeonControl.TileIsEmpty(new Vector2Int(x, y))) {
                                            checkEffect = false;
                                            // RANDOMNESS
                                            if (Random.value > 0.5f) {
                                                checkEffect = true;
                                            }

                                            tileEffectControl.AddTileEffect(new Vector2Int(x, y), damageType, damage, duration, checkEffect, grenadeList[i].fromEnemy);
                                        }
                                    }
                                }
                                break;
                            }
                        }

                        // Removing from grenadeList here is safe inside the loop because the index
                        // only counts down.
                        ReturnFromGrenadeList(grenadeList[i]);
                    }
                }
            }
        }
    }

    public void launchGrenade(Vector3 startPos,
                              Vector3 endPos,
                              Quaternion rotation,
                              eGrenadeType type,
                              float damage,
                              float duration,
                              int range = 0,
                              bool fromEnemy = true,
                              float life = 0.0f,
                              float explosion = 0.0f) {

        // A target height below −50 marks a void position, so nothing is launched and no pool
        // entry is used.
        if (Dungeon_Control.GetHeight(endPos) < -50) {       // Target is void position
            return;
        }

        if (grenadeStack[(int)type].Count == 0) {
            // The pool grows by one body only when it is empty, so index 0 below always exists.
            EnlargeGrenadeStack(type);
        }

        grenadeStack[(int)type][0].fromEnemy = fromEnemy;
        grenadeStack[(int)type][0].type = type;
        grenadeStack[(int)type][0].endPos = new Vector2(endPos.x, endPos.z);
        grenadeStack[(int)type][0].distanceFull = Vector2.Distance(new Vector2(startPos.x, startPos.z), new Vector2(endPos.x, endPos.z));
        grenadeStack[(int)type][0].step = GetStep(startPos, endPos);

        // Speed = BASE GRENADE SPEED  *  (DISTANCE * SPEED MULTIPLICATOR)
        grenadeStack[(int)type][0].speed = grenadeSpeed[(int)type] * (grenadeStack[(int)type][0].distanceFull * speedMulti);
        // The landing test in Update compares the body's height against this target tile height.
        grenadeStack[(int)type][0].endHeight = Dungeon_Control.GetHeight(endPos);

        grenadeStack[(int)type][0].damage = damage;
        grenadeStack[(int)type][0].explode = explosion;
        grenadeStack[(int)type][0].life = life;
        grenadeStack[(int)type][0].duration = duration;
        grenadeStack[(int)type][0].range = range;

        // Config GO & Animation
        grenadeStack[(int)type][0].body.SetActive(true);
        // The body starts 0.8 units above the launch point.
        grenadeStack[(int)type][0].body.transform.position = new Vector3(startPos.x, startPos.y + 0.8f, startPos.z);     // Higher
        grenadeStack[(int)type][0].body.transform.rotation = rotation;

        // Start sound
        if (grenadeStack[(int)type][0].body.GetComponent<AudioSource>() != null) {
            grenadeStack[(int)type][0].body.GetComponent<AudioSource>().Play();
        }

        Animation anim = grenadeStack[(int)type][0].body.GetComponent<Animation>();
        if (anim != null) {
            // Resetting every state's speed to 1 before playing means a reused body never keeps a
            // changed playback speed from an earlier use.
            foreach (AnimationState state in anim) {
                state.speed = 1.0f;
            }
            anim.Play(anim.clip.name);
        }

        // Add Grenade to GrenadeList
        grenadeList.Add(grenadeStack[(int)type][0]);
        // Remove Grenade from GrenadeStack
        grenadeStack[(int)type].RemoveAt(0);
    }

    /// <summary>
    /// Returns the unit direction from a to b on the ground plane. When the two points share x and
    /// z, the result is the zero vector.
    /// </summary>
    private Vector2 GetStep(Vector3 a, Vector3 b) {
        Vector2 vector2A = new Vector2(a.x, a.z);
        Vector2 vector2B = new Vector2(b.x, b.z);

        return (vector2B - vector2A).normalized;
    }

    private void EnlargeGrenadeStack(eGrenadeType type) {
        // Only called when this type's list is empty, so the new entry is the one at index 0
        // below.
        grenadeStack[(int)type].Add(new GrenadeClass());   // Add Grenade GO and Class

        grenadeStack[(int)type][0].body = Instantiate(grenadeBody[(int)type]); // Set Body GO
        grenadeStack[(int)type][0].type = type;
        grenadeStack[(int)type][0].body.transform.parent = grenadesGO.transform;                           // Set Parent
        grenadeStack[(int)type][0].body.SetActive(false);                                      // Deactivate it
    }

    /// <summary>
    /// Takes a grenade out of flight: it leaves grenadeList, its own looping sound stops, and it is
    /// hidden. It is then appended to the end of its type's pool, while launchGrenade always takes
    /// from the front.
    /// </summary>
    private void ReturnFromGrenadeList(GrenadeClass grenade) {
        grenadeList.Remove(grenade);

        if (grenade.body.GetComponent<AudioSource>() != null) {
            grenade.body.GetComponent<AudioSource>().Stop();
        }

        grenade.body.SetActive(false);
        grenadeStack[(int)grenade.type].Add(grenade);        // Return Item to Item Stack
    }
}
