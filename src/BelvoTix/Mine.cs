using System.Collections.Generic;
using ObteZo;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Dropped mine that arms on contact, or straight away when auto-triggered, and explodes one
    /// second later.
    /// </summary>
    public class Mine : RangerMonoBehaviour
    {
        public GameObject explosionPrefabs;
        [System.NonSerialized]
        public GameObject parentObj;
        [System.NonSerialized]
        public int damage;

        private float m_TriggerTime;                                         // The time after the trigger that the mine will blow up
        private bool m_Triggered;                                            // Whether or not the mine has been triggered

        [SerializeField] protected Renderer m_MineLight;             // Reference to the light of the mine that changes colour based on whether or not it is active
        [SerializeField] protected Material m_TriggeredLightMaterial;        // The material with which to show the mine is active, shows the material when the mine has been triggered
        [SerializeField] protected Collider m_TriggerCollider;               // Reference to the collider that detects whether something is touching the mine
        protected float destoryMineTime = 10.0f;
        protected float m_TriggerCountdownDuration = 1.0f;      // A delay between contact and explosion for the mine

        private int m_PhysicsMask;                                           // A mask for working out which objects to damage and apply physics to

        public bool isAlive { get; protected set; }

        [System.NonSerialized]
        public bool isAutoTrigger;
        [System.NonSerialized]
        public float explosionRange = 10.0f;
        [System.NonSerialized]
        public float physicsForce = 650.0f;

        void Start()
        {
            m_PhysicsMask = LayerMask.GetMask("Players", "Projectiles", "Powerups", "DestructibleHazards", "Decorations");
            if (isAutoTrigger)
            {
                // An auto-triggered mine arms as soon as it spawns and tells the other clients to
                // do the same.
                m_TriggerTime = Time.time + m_TriggerCountdownDuration;
                m_Triggered = true;
                RpcSetTriggeredEffects();
                // This is called with no isMine check, so the trigger message is sent from every
                // client that runs Start.
                rangerView.RPC("TriggerPRC", CustomTarget.Othter);
            }
            if (!isAutoTrigger && rangerView.isMine)
            {
                // The owner removes an untriggered mine after 10 seconds; DestoryMine skips a mine
                // that has been triggered by then.
                Invoke("DestoryMine", this.destoryMineTime);
            }
            
        }
        private void DestoryMine()
        {
            if (m_Triggered)
            {
                return;
            }
            // Network destroy, so the mine is removed for everyone.
            ObteZowork.Destory(this.gameObject);
        }

        void OnTriggerEnter(Collider other)
        {
            // If the mine has already been triggered then return
            if (m_Triggered)
            {
                return;
            }
            // If the other collider is part of the players, set the time for the mine to blow up and set that it has been triggered
            if (rangerView != null && rangerView.isMine && other.gameObject.layer == LayerMask.NameToLayer("Players") && other.gameObject != parentObj)
            {
                // Only the owner detects contact, and the tank that dropped the mine never sets it
                // off.
                m_TriggerTime = Time.time + m_TriggerCountdownDuration;
                m_Triggered = true;
                RpcSetTriggeredEffects();
                rangerView.RPC("TriggerPRC", CustomTarget.Othter);
            }
        }
        
        [RunRPC]
        public void TriggerPRC()
        {
            // The countdown starts when the message arrives, so other clients explode a little
            // after the owner.
            m_TriggerTime = Time.time + m_TriggerCountdownDuration;
            m_Triggered = true;
            RpcSetTriggeredEffects();
        }
        
        // All clients set the effects of the mine triggering
        private void RpcSetTriggeredEffects()
        {
            // Each client runs this locally; the tick plays only within 30 units of the local
            // player.
            m_MineLight.material = m_TriggeredLightMaterial;

            // If the local player is close enough, play the tick
            if (Tank.LocalPlayerInstance != null && Vector3.Distance(Tank.LocalPlayerInstance.transform.position, this.transform.position) < 30)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        
        // Every frame check if the trigger time has been reached and blow up if it has
        void Update()
        {
            // If the mine has been triggered and the trigger countdown has elapsed...
            if (m_TriggerTime > 0 && m_TriggerTime <= Time.time)
            {
                // Zero means not armed; ExplodeMine resets it to zero, so this runs only once.
                ExplodeMine();
            }

        }
        
        // The owner of the mine damages all players in range, then the mine blows up for everyone
        private void ExplodeMine()
        {
            // Mines are no longer alive after they have exploded so reset these variables
            m_TriggerTime = 0.0f;
            isAlive = false;
            m_TriggerCollider.enabled = false;

            //创建爆炸特效
            if (Tank.LocalPlayerInstance != null && Vector3.Distance(Tank.LocalPlayerInstance.transform.position, this.transform.position) < 30)
            {
                Instantiate(explosionPrefabs, transform.position, Quaternion.identity);
            }
            if (rangerView != null && rangerView.isMine)
            {
                // Damage is worked out only on the owner so each hit counts once across clients.
                DoLogicalExplosion(transform.position, this.parentObj);
            }

            RpcExplodeMine();
        }
        void DoLogicalExplosion(Vector3 explosionPosition, GameObject ignoreObject)
        {
            // The explosion affects multiple objects, use an overlap sphere to get all the colliders caught in the blast
            Collider[] colliders = Physics.OverlapSphere(explosionPosition, explosionRange, m_PhysicsMask);

            // A tank with several colliders in range takes damage once, by the first of them.
            HashSet<Tank> hitTanks = new HashSet<Tank>();
            for (int i = 0; i < colliders.Length; i++)
            {
                // Skip the ignored object
                if (colliders[i].gameObject == ignoreObject) continue;


                // Find a vector from the mine to the target and find how far away the target is from the centre of the mine
                Vector3 explosionToTarget = colliders[i].transform.position - explosionPosition;
                float explosionDistance = explosionToTarget.magnitude;

                // Find out what percentage of the distance from the mine's radius the target is standing, take it away from 1 so that the
                // closer to the mine the target is the more damage it receives (clamped between 0 and 1)
                float relativeDistance = Mathf.Clamp01((explosionRange - explosionDistance) / explosionRange);

                // Multiply the relative distance to work out how much damage to do
                float damage = relativeDistance * this.damage;

                Tank tank = colliders[i].GetComponentInParent<Tank>();
                Unit enemy = null;
                if (parentObj != null)
                {
                    enemy = parentObj.GetComponent<Unit>();
                }
                // If there is a valid tank not yet hit add some damage
                if (tank != null && hitTanks.Add(tank))
                {
                    // The dropper, which is excluded from the blast, is credited as the attacker.
                    tank.TakeDamage((int)damage, enemy);
                }

                // Check if this object can have force applied to it and it is active (it might not have been hit directly)
                PhysicsAffected pa = colliders[i].GetComponentInParent<PhysicsAffected>();

                // Only apply force to objects whose centre is inside the explosion radius
                if (pa != null && pa.enabled && explosionDistance < explosionRange)
                {
                    pa.ApplyForce(physicsForce, explosionPosition, explosionRange);
                }
            }
        }
        private void RpcExplodeMine()
        {
            // Local removal on each client; every client explodes on its own timer.
            ObteZowork.DestoryLocal(this.gameObject);
            GetComponent<AudioSource>().Stop();
        }
    }
}
