/*
 * Moves a fired shell and turns its first collision into an explosion. Every client within 30
 * units of its local tank sees the effect, but only the client that owns the shooting unit applies
 * the area hit. Start caches the rigidbody and the layer mask that the blast later uses. Update
 * keeps the shell facing along its flight. OnCollisionEnter picks the contact point and passes it
 * to DoLogicalExplosion, which sends each tank in range once to DamageHandle; that method scales
 * the shell's power by distance, armor and the shooter's stats before applying it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    public class Bullet : MonoBehaviour
    {
        /// <summary>
        /// The shooter, whose Unit supplies ownership, armor penetration, crit and life steal;
        /// colliders on this exact GameObject are skipped by the blast.
        /// </summary>
        public GameObject parentObj;

        //子弹默认伤害
        public int power;
        public GameObject explosionPrefabs;

        [SerializeField]
        protected ExplosionSettings m_ExplosionSettings;
        [SerializeField]
        protected float m_Spin = 720;
        [SerializeField]
        protected float m_MinY = -1;
        private float m_CurrentSpinRot;
        private bool m_Exploded;
        private Rigidbody m_Rigidbody;

        /// <summary>例: "Players", "Projectiles", "Powerups", "DestructibleHazards" and "Decorations" </summary>
        private int m_PhysicsMask;
        /// <summary>爆炸伤害半径，超过直接无伤害，也减少计算量</summary>
        public float explosionRange = 10;


        void Start()
        {
            m_Rigidbody = gameObject.GetComponent<Rigidbody>();
            m_Exploded = false;
            m_PhysicsMask = LayerMask.GetMask(new string[] { "Players", "Projectiles", "Powerups", "DestructibleHazards", "Decorations" });
        }


        void Update()
        {
            // Setting forward resets the roll each frame, so Rotate then applies the whole
            // accumulated angle rather than a step; at m_Spin 720 and speed 20 the angle grows
            // 14400 degrees per second.
            transform.forward = m_Rigidbody.velocity;
            m_CurrentSpinRot += m_Spin * Time.deltaTime * m_Rigidbody.velocity.magnitude;
            transform.Rotate(Vector3.forward, m_CurrentSpinRot, Space.Self);

            // A shell that falls below m_MinY without hitting anything is removed here.
            if (transform.position.y <= m_MinY)
            {
                Destroy(gameObject);
            }
            else
            {
                m_Exploded = false;
            }
        }


        void OnCollisionEnter(Collision c)
        {
            // Keeps a shell from handling more than one collision.
            if (m_Exploded)
                return;

            // Falls back to the shell's own position when Unity reports no contact points.
            Vector3 explodePos = c.contacts.Length > 0 ? c.contacts[0].point : transform.position;

            // The effect spawns only within 30 units of the local player's tank, and not at all
            // when there is no local tank.
            if (Tank.LocalPlayerInstance != null &&
                Vector3.Distance(Tank.LocalPlayerInstance.transform.position, transform.position) < 30)
            {
                Instantiate(explosionPrefabs, explodePos, Quaternion.identity);
            }

            m_Exploded = true;
            if (parentObj != null)
            {
                Unit parentUnit = parentObj.GetComponent<Unit>();
                // Damage, ability triggers and forces run only on the client whose view owns the
                // shooter, so one client applies each hit.
                if (parentUnit != null && parentUnit.rangerView != null && parentUnit.rangerView.isMine)
                {
                    DoLogicalExplosion(explodePos, parentObj);
                }
            }
            // The shell is destroyed on every collision, whether or not it dealt damage.
            Destroy(gameObject);
        }


        private void DoLogicalExplosion(Vector3 explosionPosition, GameObject ignoreObject)
        {
            // Only layers in m_PhysicsMask are tested, and nothing beyond explosionRange from the
            // centre is returned.
            Collider[] cs = Physics.OverlapSphere(explosionPosition, explosionRange, m_PhysicsMask);
            // A tank with several colliders in range is hit once.
            HashSet<Tank> hitTanks = new HashSet<Tank>();
            for (int i = 0, length = cs.Length; i < length; i++)
            {
                var c = cs[i];
                if (c.gameObject == ignoreObject)
                    continue;

                {
                    var relPos = c.transform.position - explosionPosition;

                    // Distance is to the collider's transform position, not its nearest surface,
                    // so an object whose pivot lies farther away gets a lower falloff factor.
                    float distance = relPos.magnitude;
                    {
                        //Player
                        Tank tank = c.GetComponentInParent<Tank>();
                        if (tank != null && hitTanks.Add(tank))
                        {
                            // A DodgeChance of 0 or less never dodges; a successful roll skips
                            // only the damage, and the turret, crate and force steps below still
                            // run.
                            if(tank.DodgeChance > 0)
                            {
                                float rdm = Random.Range(0.0f, 1f);
                                if (tank.DodgeChance > rdm)
                                {
                                }
                                else
                                {
                                    DamageHandle(tank, distance);
                                }  
                            }
                            else
                            {
                                DamageHandle(tank, distance);
                            }                           
                        }
                        //练习用
                        TrainingTurret TrainingTurret = c.GetComponentInParent<TrainingTurret>();
                        // Turrets and Crate-tagged objects are destroyed by any collider in range,
                        // with no distance falloff.
                        if (TrainingTurret != null)
                        {
                            TrainingTurret.Dead();
                        }
                        //板条箱
                        if (c.tag == "Crate")
                        {
                            Crate dead = c.GetComponent<Crate>();
                            dead.Dead();
                        }

                        PhysicsAffected pa = c.GetComponentInParent<PhysicsAffected>();
                        if (pa != null && pa.enabled)
                        {
                            // Forces reach only objects inside physicsRadius, which may be smaller
                            // than explosionRange.
                            if (distance < m_ExplosionSettings.physicsRadius)
                            {
                                pa.ApplyForce(m_ExplosionSettings.physicsForce, explosionPosition,
                                    m_ExplosionSettings.physicsRadius);
                            }
                        }
                    }
                }
            }
        }

        //伤害计算
        void DamageHandle(Tank tank , float explosionDistance)
        {
            // Without a shooter Unit, armor is used as is, no crit or ability fires and no life is
            // stolen.
            Unit unit = null;
            if (parentObj != null)
            {
                unit = parentObj.GetComponent<Unit>();
            }
            

            int realArmor = tank.Armor;
            int realPower = power;
            if (unit != null)
            {
                if (unit.ArmorPenetration > 0)
                {
                    // Penetration is the fraction of armor ignored: 0.25 on armor 40 leaves 30.
                    realArmor = (int)(realArmor * (1 - unit.ArmorPenetration));
                }

                //暴击
                if (unit.CritChance > 0)
                {
                    float rdm = Random.Range(0.0f, 1f);
                    if (unit.CritChance > rdm)
                    {
                        // Doubles this tank's hit only, so later tanks of the same blast start
                        // from the shell's power.
                        realPower *= 2;
                    }
                }

                {
                    // Runs the shooter's abilities bound to the bullet-hit trigger with the hit
                    // tank as argument, before damage is applied and even if that damage comes to
                    // zero.
                    unit.executeAbility(TriggerScene.子弹击中触发, new object[] { tank });
                }
            }
            
            // Linear falloff from 1 at the centre to 0 at explosionRange; with range 10 and
            // distance 4, H is 0.6, and power 100 gives P 60.
            float H = Mathf.Clamp01((explosionRange - explosionDistance) / explosionRange);
            float P = H * realPower;

            float a = 1;
            float b = 0.06f;
            // Armor removes armor*0.06/(1 + armor*0.06) of P: armor 50 removes three quarters, so
            // P 60 becomes 15, while armor 0 removes nothing.
            P = (P * (1f - (realArmor * b / (a + realArmor * b))));
            if (P > 0)
            {
                // Damage is truncated to int, so a P between 0 and 1 still calls TakeDamage with 0
                // and still flashes the outline.
                tank.TakeDamage((int)P, unit);
                if (tank.damageOutlineFlash != null)
                {
                    tank.damageOutlineFlash.StartDamageFlash();
                }

                if (unit != null)
                {
                    // Life steal is the Vampire fraction of the untruncated P, then truncated: P
                    // 15 with Vampire 0.2 heals 3.
                    unit.AddLife((int)(P * unit.Vampire));
                }
            }
        }

    }
}
