/*
 * A rolling projectile that is destroyed once it is bulletRange from startPosition, and bursts on
 * its first collision. The explosion effect is local and cosmetic. Area damage runs only on the
 * client that owns the shooter's Unit, so each hit is applied once across the network.
 * DoLogicalExplosion sweeps a sphere on the masked layers. It damages each Tank once through
 * DamageHandle, after a dodge roll. It also kills training turrets and crates and pushes
 * PhysicsAffected bodies. m_Exploded stops later collisions from repeating this before the Destroy
 * takes effect.
 */
using System.Collections.Generic;
using UnityEngine;
using RangerCommon;

namespace BelvoTix{
	public partial class HorizontalBullet:MonoBehaviour{

		public int abilityCategoryID;

		[System.NonSerialized]

		public float bulletRange;

		[System.NonSerialized]
		public UnityEngine.GameObject parentObj;

		[System.NonSerialized]
		public int power;
       
        [System.NonSerialized]
        public float explosionRange =10;

        public GameObject  explosionPrefabs;

        [SerializeField]
        protected ExplosionSettings m_ExplosionSettings;
        
        [SerializeField]
        protected float m_Spin = 720f;
        
        [SerializeField]
        protected float m_MinY = -1f;

		float m_CurrentSpinRot;
		bool m_Exploded;
		Rigidbody m_Rigidbody;
		int m_PhysicsMask;

		private void Start()
		{
			m_Rigidbody = gameObject.GetComponent<Rigidbody>();
			m_Exploded = false;

			// Set up a layer for the ray the check the distance to the detonation.
			m_PhysicsMask = LayerMask.GetMask(new string[] { "Players", "Projectiles", "Powerups", "DestructibleHazards", "Decorations", "Plane" });
		}

		private void Update()
		{
			// Rotate about the projectile's direction of travel. This gives it a roll effect.
			// And rotate it by its velocity for roll spin.
			transform.forward = m_Rigidbody.velocity;
			// Spin grows with speed: 720 × 0.02 s × 10 units/s adds 144 degrees in one frame.
			m_CurrentSpinRot += m_Spin*Time.deltaTime*m_Rigidbody.velocity.magnitude;
			transform.Rotate(Vector3.forward, m_CurrentSpinRot, Space.Self);

				// Work out the distance travelled, and once it goes over the range of the weapon
				// Destory it to save CPU cycles.
				float dist = Vector3.Distance (startPosition, transform.position);
				if (dist >= bulletRange) {
					Destroy (gameObject);
				} else {
					m_Exploded = false;
				}
		}


		private void OnCollisionEnter(Collision c)
		{
			if (m_Exploded)
			{
				return;
			}

			// Uses the projectile's own position when the collision reports no contact points.
			Vector3  m_ExplosionPosition = c.contacts.Length > 0 ? c.contacts [0].point : transform.position;
			// The effect only appears within 30 units of the local player's tank. It is skipped
			// when there is no local tank.
			if (Tank.LocalPlayerInstance != null && Vector3.Distance(Tank.LocalPlayerInstance.transform.position, transform.position) < 30) {
				GameObject.Instantiate(explosionPrefabs, m_ExplosionPosition, Quaternion.identity);
			}

			// Set before any damage work, so a second collision in the same frame returns at the
			// top.
			m_Exploded = true;

			if (parentObj != null) {

				var unit = parentObj.GetComponent<Unit> ();
				if (unit != null) {
					if (unit.rangerView != null && unit.rangerView.isMine) {
						DoLogicalExplosion (m_ExplosionPosition, parentObj);
					}

				}
			}
			Destroy (gameObject);
		} 

		void DoLogicalExplosion(Vector3 explosionPosition,GameObject ignoreObject)
		{
			HashSet<Tank> hitTanks = new HashSet<Tank>();
			// Find all the colliders overlapping the sphere of the explosion
			foreach (var other in Physics.OverlapSphere(explosionPosition, explosionRange, m_PhysicsMask))
			{
				// Skips the shooter's own collider. A tank with several colliders is found through
				// GetComponentInParent and hit once, by the first of them.
				if (other.gameObject == ignoreObject)
					continue;

				// Calculate the distance from the centre of the explosion
				Vector3 dist = other.transform.position - explosionPosition;
				float distMag = dist.magnitude;
				var tank = other.GetComponentInParent<Tank>();
                if (tank != null && hitTanks.Add(tank))
				{
					float dodgeRandom;
					// A dodge succeeds when the roll falls below DodgeChance. A chance of 0.25
					// avoids damage about a quarter of the time, and the empty branch is the
					// dodge.
					if (tank.DodgeChance > 0)
					{
						dodgeRandom = UnityEngine.Random.Range(0f, 1f);
                        if (tank.DodgeChance > dodgeRandom) {
                        }
                        else
                        {
							DamageHandle(tank, distMag);
						}
					}
                    else
                    {
						DamageHandle(tank, distMag);
					}
                }
                var trainingTurret = other.GetComponentInParent<TrainingTurret>();
                if (trainingTurret != null)
                {
 
                   trainingTurret.Dead();
                }

                // Looks up Crate on the collider's own object, not its parents. Crate.Dead ignores
                // crates above y 0.5.
                if (other.tag == "Crate") {
                    var crate = other.GetComponent<Crate>();
                    crate.Dead();
                }

				var pa = other.GetComponentInParent<PhysicsAffected>();
				if (pa != null && pa.enabled)
				{
                    // The push only reaches bodies inside physicsRadius, measured like the damage
                    // distance. That radius is separate from explosionRange.
                    if (distMag < m_ExplosionSettings.physicsRadius)
                    {
                        pa.ApplyForce(m_ExplosionSettings.physicsForce, explosionPosition, m_ExplosionSettings.physicsRadius);
                    }
					
				}
			}

		}
       

		void DamageHandle(Tank tank, float explosionDistance){

			
			Unit  unit = null;
			if (parentObj != null) {
				unit = parentObj.GetComponent<Unit> ();
			}
			int realArmor = tank.Armor;
            int hitPower = power;

            if (unit != null)
            {
                if (unit.ArmorPenetration > 0)
                {
                    // Penetration scales armor down: 50 armor with 0.3 penetration becomes 35,
                    // truncated to int.
                    realArmor = (int)(realArmor * (1 - unit.ArmorPenetration));
                }
                if(unit.CritChance > 0)
                {
                    var cr = UnityEngine.Random.Range(0f, 1f);
                    if(unit.CritChance > cr)
                    {
                        hitPower *= 2;
                    }
                }
                // The ability fires on every tank reached here, even if falloff or armor later
                // reduce the damage to zero.
                var abilty = unit.GetAbilityByCategory(abilityCategoryID);
                if(abilty != null)
                {
                    abilty.execute(tank);
                }
            }

            // Linear falloff from the tank's transform, not its surface. With a range of 10 and a
            // distance of 4 the factor is 0.6, and at range or beyond it is 0.
            float damageTmp = Mathf.Clamp01((explosionRange - explosionDistance) / explosionRange);

            float realDMagage = damageTmp * hitPower;

            // Armor multiplier is 1 − 0.06a/(1 + 0.06a). With 35 armor this is about 0.32, so
            // power 100 at factor 0.6 gives about 19.4.
            realDMagage *= (1 - (realArmor * 0.06f) / (1 + realArmor * 0.06f));
            if(realDMagage > 0)
            {
                // The int cast truncates, so 19.4 deals 19. A value between 0 and 1 still passes
                // the check and deals 0.
                tank.TakeDamage((int)realDMagage, unit);
                if (tank.damageOutlineFlash != null)
                {
                    tank.damageOutlineFlash.StartDamageFlash();
                }
                if (unit != null)
                {
                    // Lifesteal heals the shooter by Vampire times the untruncated damage, then
                    // truncates the result.
                    unit.AddLife((int)(realDMagage * unit.Vampire));
                }
            }
		}
	}
}
