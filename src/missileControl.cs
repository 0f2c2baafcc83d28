/*
 * Runs projectiles for the player and for enemies from per-effect pools, and deals delayed
 * splinter damage. Each eMissFX value indexes both the missile prefab array and a stack of idle
 * MissileClass objects. A launch pops one, growing the stack by one instance when it is empty, and
 * the missile is pushed back after its hit effect plays. Update moves every live missile each
 * frame. Player missiles resolve hits when their traveled distance reaches a precomputed impact
 * distance, while enemy missiles test walls and the player only when they enter a new tile.
 * Initialize must run before any launch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Audio;

public class missileControl : MonoBehaviour
{
    [Serializable]
    public struct structMissile
    {
        public eMissFX          type;
        public GameObject       body;
        public float            hitRadius;
        public GameObject       hitFxParticle;
        public AudioClip[]      hitFxAudioclip;
    }
    
    /// <summary>
    /// One entry per eMissFX value, in enum order, because (int) of the effect is used as the index
    /// into this array and into missileStack.
    /// </summary>
    public structMissile[]          missile;
    public Stack<MissileClass>[]    missileStack;

    private Dungeon_Control     dungeonControl;
    public  Player_Control      playerControl;
    private Game_Control        gameControl;

    public AudioSource          thisAudio;
    public AudioClip[]          sfxSplinter;

    /// <summary>
    /// A pending hit: damage is applied to the enemy once Time.time passes startTime.
    /// </summary>
    public struct strSplinter
    {
        public float        startTime;
        public Enemy_Control       enemy;
        public float        damage;
    }

    public List<strSplinter> splinterList;

    public List<MissileClass> missilesPlayer = new List<MissileClass>();
    public List<MissileClass> missilesEnemy = new List<MissileClass>();
    /// <summary>
    /// Layer mask with only bit 11 set, so the linecasts below find only colliders on layer 11.
    /// </summary>
    private LayerMask maskEnemyCol = 1 << 11;

    private RaycastHit colHit = new RaycastHit();
    /// <summary>
    /// Parent of every pooled missile body, so destroying it removes all of them at once.
    /// </summary>
    private GameObject missilesGO;
    private Vector2Int misPos;
    private float traveled;
    private Camera gameCam;

    public void CleanUp()
    {
        for (int i = 0; i < missileStack.Length; i++)
        {
            // The stacks are cleared because the bodies they reference are destroyed with
            // missilesGO; new instances are created on demand under the fresh parent.
            missileStack[i].Clear();
        }

        splinterList.Clear();
        missilesPlayer.Clear();
        missilesEnemy.Clear();

        DestroyImmediate(missilesGO);
        missilesGO = new GameObject("Missiles");
    }

    public void Initialize()
    {
        dungeonControl  = InstanceFinder.Find<Dungeon_Control>();
        gameControl     = InstanceFinder.Find<Game_Control>();
        gameCam         = gameControl.gameCam.GetComponent<Camera>();

        missilesGO = new GameObject("Missiles");
        thisAudio = gameObject.AddComponent<AudioSource>();
        gameControl.SetupAudioSource(thisAudio, eAudioMixerType.Action, true);

        splinterList = new List<strSplinter>();

        // One empty stack per prefab entry; instances are created only when a launch finds its
        // stack empty.
        missileStack = new Stack<MissileClass>[missile.Length];
        for (int i = 0; i < missile.Length; i++)
        {
            missileStack[i] = new Stack<MissileClass>();
        }
    }

    private void Update()
    {
        if(splinterList.Count > 0)
        {
            // Walks backwards so RemoveAt keeps the remaining indices valid. Entries for a
            // destroyed or dead enemy are dropped without damage. The others wait until their
            // start time, then move this object to the enemy so the shared AudioSource plays
            // there, play a random clip (sfxSplinter needs at least one) and apply physical
            // damage.
            for (int i = splinterList.Count - 1; i >= 0; i--)
            {
                if(splinterList[i].enemy != null &&
                splinterList[i].enemy.AI.isAlive == true)
                {
                    if (Time.time > splinterList[i].startTime)
                    {
                        transform.position                              = splinterList[i].enemy.transform.position;
                        thisAudio.clip                                  = sfxSplinter[UnityEngine.Random.Range(0,sfxSplinter.Length)];
                        thisAudio.Play();
                        splinterList[i].enemy.ApplyDamageToLife(new DamageClass(eDamageType.physic, splinterList[i].damage, 0, 0), true, false);
                        splinterList.RemoveAt(i);
                    }
                }
                else
                {
                    splinterList.RemoveAt(i);
                }
            }
        }

        if (missilesPlayer.Count > 0)
        {
            for (int i = missilesPlayer.Count - 1; i >= 0; i--)
            {
                // The distance for this frame is speed times deltaTime, added to the missile's
                // running total, so a hit is decided by distance flown rather than by collision.
                traveled = missilesPlayer[i].speed * Time.deltaTime;
                missilesPlayer[i].body.transform.Translate(Vector3.forward * traveled);
                missilesPlayer[i].traveled += traveled;

                // impactDistance was set at launch, or after a pierce, from a 20-unit linecast.
                // Reaching it means the missile is at the enemy found then or at the end of that
                // range.
                if (missilesPlayer[i].traveled >= missilesPlayer[i].impactDistance)
                {
                    //Tile Effect
                    if (missilesPlayer[i].userAttack != null &&
                        missilesPlayer[i].userAttack.tileEffectAtTarget != null &&
                        UnityEngine.Random.value < missilesPlayer[i].userAttack.tileEffectAtTarget.chance/100f)
                    {
                        // Reached only when the attack has a tile effect and its percent chance
                        // roll succeeds; effects spread around the missile's current tile.
                        TileEffect_Control tileEffectControl = InstanceFinder.Find<TileEffect_Control>();

                        Vector2Int tile = Dungeon_Control.Pos2Tile(missilesPlayer[i].body.transform.position);
                        // Example: spawnRange 1 gives spreadTiles 2. The loops scan a 5 by 5
                        // square, and the strict inRadius test keeps offsets with dx² + dy² below
                        // 4, which is the 3 by 3 block around the tile. With spreadTiles 1 only
                        // the centre passes, and 0 adds no tile.
                        int spreadTiles = (int)missilesPlayer[i].userAttack.tileEffectAtTarget.spawnRange * 2;
                        float duration = 6f;
                        eDamageType damageType = missilesPlayer[i].userAttack.tileEffectAtTarget.type;
                        float damage = missilesPlayer[i].userAttack.tileEffectAtTarget.damage;

                        for (int x = tile.x - spreadTiles; x <= tile.x + spreadTiles; x++)
                        {
                            for (int y = tile.y - spreadTiles; y <= tile.y + spreadTiles; y++)
                            {
                                bool inRadius = (y - tile.y) * (y - tile.y) + (x - tile.x) * (x - tile.x) < spreadTiles * spreadTiles;
                                bool substractSpread = false;

                                // Only empty tiles inside the radius get an effect.
                                // substractSpread is passed as true, except for about a quarter of
                                // tiles when spreadTiles is above 1 and for the single centre tile
                                // when spreadTiles is 1.
                                if (inRadius == true && dungeonControl.TileIsEmpty(new Vector2Int(x, y)) == true)
                                {
                                    substractSpread = true;
                                    if (spreadTiles > 1)
                                    {
                                        if (UnityEngine.Random.value > 0.75f)
                                        {
                                            substractSpread = false;
                                        }
                                    }
                                    else if(x == tile.x && y == tile.y)
                                    {
                                        substractSpread = false;
                                    }

                                    tileEffectControl.AddTileEffect(new Vector2Int(x, y), damageType, damage, duration, substractSpread, false);
                                }
                            }
                        }

                    }

                    // impacto
                    if (missilesPlayer[i].impactEnemy != null &&
                        missilesPlayer[i].impactEnemy.AI.isAlive == true)
                    {
                        
                        // A live target takes the hit; a destroyed or dead target sends the
                        // missile straight back to the pool in the outer else branch.
                        playerControl.HitEnemy(missilesPlayer[i].impactEnemy, missilesPlayer[i].userAttack);
                        // The splinter roll uses the ranged attack's percent chance; on success
                        // the missile goes back to the pool instead of piercing.
                        if (UnityEngine.Random.value < playerControl.attack[(int)eAttackMode.ranged].splinterChance / 100f)
                        {
                            playerControl.SplinterDamage(missilesPlayer[i].impactEnemy);
                            ReturnFromMissilesPlayer(missilesPlayer[i]);
                            // The loop runs backwards, so the older missiles before this one still
                            // move this frame.
                            continue;
                        }

                        // Here pierceChance is a fraction from 0 to 1, compared directly with
                        // Random.value.
                        if (UnityEngine.Random.value < missilesPlayer[i].pierceChance)
                        {
                            // The child particle system tagged pierceFX is restarted only when the
                            // pierce chance came from the launch argument rather than from the
                            // attack.
                            ParticleSystem particles = missilesPlayer[i].body.transform.GetComponentInChildren<ParticleSystem>();
                            if (particles != null &&
                                particles.transform.tag == "pierceFX" &&
                                (missilesPlayer[i].userAttack == null || missilesPlayer[i].userAttack.pierceChance == 0))
                            {
                                particles.Stop();
                                particles.Play();
                            }

                            // play Fx impacto
                            PlayHitFX(missilesPlayer[i]);

                            // Looks for the next enemy on layer 11 within 20 units ahead and
                            // restarts the distance count toward it. If none is found, the missile
                            // flies 20 more units and is then pooled, because impactEnemy is null.
                            Vector3 farImpact = missilesPlayer[i].body.transform.position + missilesPlayer[i].body.transform.forward * 20;
                            if (Physics.Linecast(missilesPlayer[i].body.transform.position, farImpact, out colHit, maskEnemyCol))
                            {
                                //nuevo objetivo para pierce
                                missilesPlayer[i].impactEnemy = colHit.transform.GetComponent<Enemy_Control>();
                                missilesPlayer[i].impactDistance = Vector3.Distance(colHit.point, missilesPlayer[i].body.transform.position);
                                missilesPlayer[i].traveled = 0;
                            }
                            else
                            {//no quedan objetivos devolver
                                missilesPlayer[i].impactEnemy = null;
                                missilesPlayer[i].impactDistance = 20;
                                missilesPlayer[i].traveled = 0;
                            }
                        }
                        else
                        { //devolver a pool
                            ReturnFromMissilesPlayer(missilesPlayer[i]);
                            continue;
                        }

                    }
                    else
                    { //devolver a pool
                        ReturnFromMissilesPlayer(missilesPlayer[i]);
                        continue;
                    }
                }

                // The viewport and wall checks run only when the missile enters a new tile, not
                // every frame.
                misPos = Dungeon_Control.Pos2Tile(missilesPlayer[i].body.transform.position);
                if (misPos != missilesPlayer[i].oldPos)
                {
                    missilesPlayer[i].oldPos = misPos;

                    Vector3 vPos = gameCam.WorldToViewportPoint(missilesPlayer[i].body.transform.position);

                    // Missiles that leave the camera's targetable viewport rectangle, or reach a
                    // wall or out-of-map tile, are pooled.
                    if (gameControl.rectTargetable.Contains(vPos) == false
                        || dungeonControl.TileOutOrWallBlocked(misPos) == true)
                    {
                        //play Fx impacto
                        ReturnFromMissilesPlayer(missilesPlayer[i]);
                    }
                }
            }
        }

        if (missilesEnemy.Count > 0)
        {
            for (int i = missilesEnemy.Count - 1; i >= 0; i--)
            {
                missilesEnemy[i].body.transform.Translate(Vector3.forward * (missilesEnemy[i].speed * Time.deltaTime));

                misPos = Dungeon_Control.Pos2Tile(missilesEnemy[i].body.transform.position);
                if (misPos != missilesEnemy[i].oldPos)
                {
                    missilesEnemy[i].oldPos = misPos;

                    // The player test uses ground-plane distance on x and z, ignoring height,
                    // against the hitRadius copied from the prefab entry.
                    Vector2 missilePos = new Vector2(missilesEnemy[i].body.transform.position.x, missilesEnemy[i].body.transform.position.z);
                    Vector2 playerPos = new Vector2(playerControl.transform.position.x, playerControl.transform.position.z);
                    float distance = Vector2.Distance(missilePos, playerPos);

                    // A missile whose shooter is gone is pooled without hitting.
                    if (dungeonControl.TileOutOrWallBlocked(misPos) == true || missilesEnemy[i].fromEnemy == null)
                    {
                        //play Fx impacto
                        ReturnFromMissilesEnemy(missilesEnemy[i]);
                    }
                    else if (distance < missilesEnemy[i].hitRadius) //Hit player!
                    {
                        if (missilesEnemy[i].fromEnemy != null)
                        {
                            // Damage to the player is dealt through the shooting enemy's
                            // MakeDamage.
                            missilesEnemy[i].fromEnemy.MakeDamage(false);
                        }
                        ReturnFromMissilesEnemy(missilesEnemy[i]);

                    }
                }
            }
        }
    }

    public void launchMissilePlayer(Vector3 launchPos, Quaternion rotation, float pierceChance, UserAttack newUserAttack, eMissFX missFX = eMissFX.physic)
    {
        // The effect value indexes both the prefab array and the pool.
        int index = (int)missFX;

        if (missileStack[index].Count == 0)
        {
            EnlargeMissileStack(index);
        }

        // Pooled objects keep values from their last flight, so speed, position, rotation, pierce,
        // tile and impact data are all set again here.
        MissileClass miss = missileStack[index].Pop();
        miss.userAttack = newUserAttack;
        // Player missiles fly at 25, or at 15 for a cast attack.
        miss.speed = 25;
        if(newUserAttack != null &&
           newUserAttack.isCast == true)
        {
            miss.speed = 15;
        }

        miss.body.SetActive(true);
        miss.body.transform.position = launchPos;
        miss.body.transform.rotation = rotation;

        //piercing
        miss.pierceChance = pierceChance;
        // An attack with its own pierce chance overrides the argument. That chance is held as a
        // percentage and divided by 100 to match the 0 to 1 roll in Update.
        if(newUserAttack != null && newUserAttack.pierceChance > 0)
        {
            miss.pierceChance = newUserAttack.pierceChance / 100;
        }
       
        miss.oldPos = Dungeon_Control.Pos2Tile(miss.body.transform.position);


        // forward is a unit vector, so farImpact is 20 units ahead and the impact distance when
        // nothing is hit is 20.
        Vector3 farImpact = new Vector3(launchPos.x , launchPos.y, launchPos.z) + miss.body.transform.forward * 20;
        if (Physics.Linecast(launchPos, farImpact, out colHit, maskEnemyCol))
        {
            miss.impactEnemy = colHit.transform.GetComponent<Enemy_Control>();
            miss.impactDistance = Vector3.Distance(colHit.point, launchPos);
        }
        else
        {
            miss.impactEnemy = null;
            miss.impactDistance = Vector3.Distance(farImpact, launchPos);
        }

        miss.traveled = 0;

        missilesPlayer.Add(miss);
    }

    public void launchMissileEnemy(Enemy_Control enemy , Transform missTransform, eMissFX fx)
    {
        int index = (int)fx;

        if (missileStack[index].Count == 0)
        {
            EnlargeMissileStack(index);
        }

        MissileClass miss = missileStack[index].Pop();
        miss.fromEnemy = enemy;
        // Enemy missiles fly at 15, or at 4 for magic. They start 1.5 units above the given
        // transform and take its rotation.
        miss.speed = 15;
        if(fx == eMissFX.magic)
        {
            miss.speed = 4;
        }

        miss.body.SetActive(true);
        miss.body.transform.position = new Vector3(missTransform.transform.position.x , missTransform.transform.position.y + 1.5f , missTransform.transform.position.z);
        miss.body.transform.rotation = missTransform.transform.rotation;
       
        miss.oldPos = Dungeon_Control.Pos2Tile(miss.body.transform.position);

        missilesEnemy.Add(miss);
    }

    /// <summary>
    /// Adds a single new instance to the pool for this effect, copying the prefab's hitRadius. The
    /// instance stays inactive under missilesGO until a launch pops it.
    /// </summary>
    private void EnlargeMissileStack(int fx)
    {
        MissileClass newMiss = new MissileClass();
        newMiss.body        = Instantiate(missile[fx].body);
        newMiss.hitRadius   = missile[fx].hitRadius;
        newMiss.fx          = (eMissFX)fx;
        newMiss.body.transform.parent = missilesGO.transform;
        newMiss.body.SetActive(false);

        missileStack[fx].Push(newMiss);
    }

    /// <summary>
    /// Plays the hit effect where the missile is, then removes it from the live list, hides it and
    /// pushes it onto the stack for its effect. Update does not use that list index again after
    /// this call.
    /// </summary>
    private void ReturnFromMissilesPlayer(MissileClass miss)
    {
        PlayHitFX(miss);

        missilesPlayer.Remove(miss);
        miss.body.SetActive(false);
        missileStack[(int)miss.fx].Push(miss);
    }

    private void ReturnFromMissilesEnemy(MissileClass miss)
    {
        PlayHitFX(miss);

        missilesEnemy.Remove(miss);
        miss.body.SetActive(false);
        missileStack[(int)miss.fx].Push(miss);
    }

    /// <summary>
    /// Spawns the prefab's hit particles at the missile and destroys them after one second. It also
    /// plays a random hit clip from this object's single AudioSource, moved to the impact point, so
    /// a new clip replaces any sound still playing.
    /// </summary>
    private void PlayHitFX(MissileClass miss)
    {
        if (missile[(int)miss.fx].hitFxParticle != null)
        {
            Destroy(Instantiate(missile[(int)miss.fx].hitFxParticle, miss.body.transform.position, miss.body.transform.rotation), 1);
        }

        if (missile[(int)miss.fx].hitFxAudioclip != null && missile[(int)miss.fx].hitFxAudioclip.Length > 0)
        {
            transform.position  = miss.body.transform.position;
            thisAudio.clip      = missile[(int)miss.fx].hitFxAudioclip[UnityEngine.Random.Range(0, missile[(int)miss.fx].hitFxAudioclip.Length)];
            thisAudio.Play();
        }
    }
}
