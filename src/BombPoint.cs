/*
 * Bomb impact: Start plays the explosion prefab only near the local player's tank, and only the
 * client that owns the rangerView runs the damage pass. That pass collects colliders within 20
 * units, damages each tank once with linear falloff and armor reduction, kills training turrets
 * and crates, and pushes physics objects inside the configured radius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelvoTix;
using ObteZo;

public class BombPoint : RangerMonoBehaviour
{
    private int m_PhysicsMask;
    
    public GameObject explosionPrefabs;
    [SerializeField] protected ExplosionSettings m_ExplosionSettings;
    
    private float explosionRange = 20f;
    private int power = 200;
    // Start is called before the first frame update
    void Start()
    {
        // Only colliders on these layers are returned by the overlap test below.
        m_PhysicsMask = LayerMask.GetMask(new string[] { "Players", "Projectiles", "Powerups", "DestructibleHazards", "Decorations" });
        // The visual appears only if the local tank is within 30 units; other clients see no
        // explosion effect.
        if (Tank.LocalPlayerInstance != null && Vector3.Distance(Tank.LocalPlayerInstance.transform.position, this.transform.position) < 30) {
            Instantiate(explosionPrefabs, this.transform.position, Quaternion.identity);
        }
        if (rangerView != null && rangerView.isMine) {
            DoLogicalExplosion(this.transform.position, null);
        }
    }

    private void DoLogicalExplosion(Vector3 explosionPosition, GameObject ignoreObject)
    {
        Collider[] cArray = Physics.OverlapSphere(explosionPosition, explosionRange, m_PhysicsMask);
        HashSet<Tank> hitTanks = new HashSet<Tank>();
        foreach (Collider c in cArray)
        {
            if (c.gameObject == ignoreObject) {
                continue;
            }
            //计算点与点的距离
            var finalDistance = c.transform.position - explosionPosition;
            var explosionDistance = finalDistance.magnitude;
            
            // A tank with several colliders in range is damaged once, by the first of them.
            Tank tank = c.GetComponentInParent<Tank>();
            if (tank != null && hitTanks.Add(tank))
            {
                // A dodge roll happens only for positive DodgeChance: damage applies when the roll
                // reaches it, so 0.3 lets about 70% of blasts through.
                if (tank.DodgeChance > 0) {
                    float f = UnityEngine.Random.Range(0f, 1f);
                    if (tank.DodgeChance <= f) {
                        DamageHandle(tank, explosionDistance);
                    }
                } else {
                    DamageHandle(tank, explosionDistance);
                }
            }

            TrainingTurret trainingTurret = c.GetComponentInParent<TrainingTurret>();
            if (trainingTurret != null)
            {
                trainingTurret.Dead();
            }
            
            // Crate-tagged colliders must carry Crate on the same object, since GetComponent does
            // not search parents.
            if (c.tag == "Crate")
            {
                Crate crate;
                crate = c.GetComponent<Crate>();
                crate.Dead();
            }

            var physicsAffected = c.GetComponentInParent<PhysicsAffected>();
            if (physicsAffected != null && physicsAffected.enabled && explosionDistance < m_ExplosionSettings.physicsRadius)
            {
                physicsAffected.ApplyForce(m_ExplosionSettings.physicsForce, explosionPosition, m_ExplosionSettings.physicsRadius);
            }
        }
    }

    private void DamageHandle(Tank tank, float explosionDistance) {
        // Linear falloff: a collider 5 units away gives (20-5)/20 = 0.75, so 150 of the 200 power;
        // at 20 or beyond it is 0.
        float damageAmount = Mathf.Clamp01((explosionRange - explosionDistance) / explosionRange);
        var finalDamageTurret = damageAmount * power;

        // 护甲减免
        int finalArmor = tank.Armor;
        // Armor 10 gives a 0.6/1.6 = 0.375 reduction, so 150 becomes 93.75, then 93 after the int
        // cast below.
        finalDamageTurret *= 1 - (finalArmor * 0.06f / (1 + finalArmor * 0.06f));

        if (finalDamageTurret > 0f) {
            tank.TakeDamage((int)finalDamageTurret, null);
            if (tank.damageOutlineFlash != null) {
                tank.damageOutlineFlash.StartDamageFlash();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
