/*
 * Drives a stationary enemy turret in a networked match. Awake caches components and loads the two
 * experience cube prefabs, Start sets its collision layers and takes its stats from table entry 1,
 * and Update ticks buffs on every client while only the owning client aims, fires and searches for
 * targets. Death goes through Dead, which runs RPCTurretDead locally and then on the other
 * clients. Each client plays the explosion near its own character and destroys its local copy, and
 * only the owner scatters experience cubes as scene objects.
 */
using Tanks.Effects;
using ObteZo;
using UnityEngine;

namespace BelvoTix
{
    public class TurretNPC : Enemy
    {
        /// <summary>
        /// Seconds between target searches, counted from searchBackupTime in Update.
        /// </summary>
        private const float SEARCHINTERVAL = 2f;
     
        /// <summary>
        /// Loaded by resource name in Awake; later only the prefab's name is handed to
        /// InstantiateSceneObject.
        /// </summary>
        private GameObject experienceCubePrefabs;
        private GameObject experienceSuperCubePrefabs;


        public TurretNPC()
        {
        }

        /// <summary>
        /// Caches what Start and Update rely on; GameObject.Find needs an object named "Controller"
        /// in the scene, and the Resources loads need prefabs stored under exactly these names.
        /// </summary>
        private void Awake()
        {
            damageOutlineFlash = this.gameObject.GetComponent<DamageOutlineFlash>();
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            experienceCubePrefabs = Resources.Load<GameObject>("ExperienceCube");
            experienceSuperCubePrefabs = Resources.Load<GameObject>("SuperExperienceCube");
        }

        private void Start()
        {
     
            this.m_PhysicsMask = LayerMask.GetMask(new[]
            {
                "Players",
                "Projectiles",
                "Powerups",
                "DestructibleHazards",
                "Decorations",
            });
            // Stats come from entry 1 of the turret table at rate 1, so every value is taken
            // unscaled; setData also writes the TankHealth values through Life and LifeBase.
            TurretNPCData data = GameData.getSingleData<TurretNPCData>(1);
            this.setData(data, 1f);
            this.SuppressionCount = 5;
            this.NickName = "炮塔";
            // With accuracy 0 the random offset in Update is always zero, so shots aim at the
            // target's exact position.
            this.shootAccuracy = 0f;
            this.suppressionFireInterval = 0.4f;

        }

        /// <summary>
        /// Buffs expire and tick on every client, but targeting and firing run only where a room
        /// exists and this client owns the view.
        /// </summary>
        private void Update()
        {
            buffUpdate();
            if (ObteZowork.room != null && rangerView.isMine)
            {
                if (this.target != null)
                {
                    float enemyDestance = Vector3.Distance(target.transform.position, transform.position);
                    if (enemyDestance < AttackRange)
                    {
                        if (CanFire())
                        {
                            // Random point in a circle of radius shootAccuracy, laid onto the
                            // ground plane as an x/z offset from the target.
                            Vector2 profile = UnityEngine.Random.insideUnitCircle * shootAccuracy;
                            Vector3 accuracyVector = target.transform.position + new Vector3(profile.x, 0, profile.y);
                            // Shot length is the distance to the aim point clamped to
                            // MIN_DISTANCE..AttackRange; for example, with AttackRange 15 an aim
                            // point 18 away gives 15.
                            float bulletMax = Vector3.Distance(accuracyVector, this.transform.position);
                            if (bulletMax > AttackRange)
                            {
                                bulletMax = AttackRange;
                            }

                            if (bulletMax < MIN_DISTANCE)
                            {
                                bulletMax = MIN_DISTANCE;
                            }
                            // When the target is closer than shootAccuracy, the barrel points at
                            // the target itself rather than at the offset point.
                            if (enemyDestance <= shootAccuracy)
                            {
                                Vector3 rotaVector = target.transform.position - this.transform.position;
                                this.turrent.transform.forward = rotaVector;
                            }
                            else
                            {
                                Vector3 rotaVector = accuracyVector - this.transform.position;
                                this.turrent.transform.forward = rotaVector;
                            }
                            
                            // Drawn from 0 to 1.5 and then capped at 1, so every draw above 1,
                            // about a third of them, gives a delay of exactly 1.
                            float finalDelay = UnityEngine.Random.Range(0, 1.5f);
                            if (finalDelay > 1f)
                            {
                                finalDelay = 1f;
                            }
                            this.Fire(bulletMax, finalDelay);
                        }

                    }
                



                }

                // A new search starts once SEARCHINTERVAL has passed since searchBackupTime.
                if (Time.time > searchBackupTime + SEARCHINTERVAL)
                {
                    this.searchEnemy();
                }

                // Runs on every owner frame, whether or not there is a target.
                FireSuppressionFire();
            }
            // Sets uiCanvas to a constant world rotation every frame on all clients, whatever way
            // the turret is turned.
            uiCanvas.transform.rotation = Quaternion.Euler(new Vector3(-40f, -120f, 0f));       
        }


        /// <summary>
        /// Ignored once the game state is End; otherwise the death runs here first and then on
        /// every other client with the same three arguments, so all copies show the same kill tip.
        /// </summary>
        public override void Dead(string attackName, string tartgetName, KillCategory killCategory)
        {
            if (cb.gameState == GameState.End)
            {
                return;
            }
            RPCTurretDead(new object[] { attackName, tartgetName, killCategory });
            rangerView.RPC("RPCTurretDead", CustomTarget.Othter,
                new object[] { attackName, tartgetName, killCategory });
        }

        [ObteZo.RunRPC]
        public void RPCTurretDead(object[] param)
        {
            // Every receiving client counts the death, which also fires onDead, and shows the kill
            // tip.
            print("enemy dead!!");
            DeadCount += 1;
            string attackName = param[0] as string;
            string tartgetName = param[1] as string;
            KillCategory killCategory = (KillCategory)param[2];
            ShowKillTips(attackName,tartgetName,killCategory);
          
            if (cb != null && cb.character != null)
            {
                // Explosion and screen shake play only for a client whose own character is this
                // turret or stands within 30 units of it.
                if (cb.character == this.gameObject || (Vector3.Distance(cb.character.transform.position,this.transform.position) < 30))
                {          
                    GameObject.Instantiate(tankExplosinPrefabs, transform.position, Quaternion.identity);
                    Tanks.Utilities.Singleton<Tanks.CameraControl.ScreenShakeController>.s_Instance.DoShake(
                        gameObject.transform.position, m_ExplosionSettings.shakeMagnitude, 0.5f);
                }
            }
           
            // Only the owning client spawns the cubes; afterwards every client removes its local
            // copy of the turret.
            if (rangerView != null && rangerView.isMine)
            {
                TurretBurstOutProp();
            }
            ObteZowork.DestoryLocal(this.gameObject);
            
        }

        /// <summary>
        /// Drops two super cubes and three normal cubes, each at a random point up to 10 units from
        /// the turret on the horizontal plane.
        /// </summary>
        public void TurretBurstOutProp()
        {
            for (int i = 0; i < 2; i++)
            {
                Vector2 profile = UnityEngine.Random.insideUnitCircle * 10;
                Vector3 spawnPos = transform.position + new Vector3(profile.x, 0, profile.y);
                SpawSuperExperienceCube(spawnPos);
            }
            for (int i = 0; i < 3; i++)
            {
                Vector2 profile = UnityEngine.Random.insideUnitCircle * 10;
                Vector3 spawnPos = transform.position + new Vector3(profile.x, 0, profile.y);
                SpawExperienceCube(spawnPos);
            }

        }

        /// <summary>
        /// Does nothing outside a room; the spawned object must carry an ExperienceCube component
        /// for its spawn effect to play.
        /// </summary>
        public void SpawSuperExperienceCube(Vector3 pos)
        {
            if (ObteZowork.room != null)
            {
                GameObject obj = ObteZowork.InstantiateSceneObject(experienceSuperCubePrefabs.name, pos);
                ExperienceCube cube = obj.GetComponent<ExperienceCube>();
                cube.showSpawnFX();
            }
        }

        public void SpawExperienceCube(Vector3 pos)
        {
            if (ObteZowork.room != null)
            {
                GameObject obj = ObteZowork.InstantiateSceneObject(experienceCubePrefabs.name, pos);
                ExperienceCube cube = obj.GetComponent<ExperienceCube>();
                cube.showSpawnFX();
            }
        }


        /// <summary>
        /// Writes every stat and its Base twin as the table value times rate. Int stats are
        /// truncated, so Power 7 at rate 1.3 gives 9. Life is set before LifeBase, and each of them
        /// also writes into the TankHealth component.
        /// </summary>
        public void setData(TurretNPCData data, float rate)
        {
            ID = data.ID;
            Life = (int)(data.Life * rate);
            LifeBase = (int)(data.Life * rate);
            
            // Move and shoot speeds stop growing beyond 1.2 times: at rate 1.5 a MoveSpeed of 10
            // becomes 12, while a Life of 100 becomes 150.
            if (rate > 1.2f)
            {
                MoveSpeed = (int)(data.MoveSpeed * 1.2f);
                MoveSpeedBase = (int)(data.MoveSpeed * 1.2f);
            }
            else
            {
                MoveSpeed = (int)(data.MoveSpeed * rate);
                MoveSpeedBase = (int)(data.MoveSpeed * rate);
            }

            if (rate > 1.2f)
            {
                ShootSpeed = (int)(data.ShootSpeed * 1.2f);
                ShootSpeedBase = (int)(data.ShootSpeed * 1.2f);
            }
            else
            {
                ShootSpeed = (int)(data.ShootSpeed * rate);
                ShootSpeedBase = (int)(data.ShootSpeed * rate);
            }
            
            Power = (int)(data.Power * rate);
            PowerBase = (int)(data.Power * rate);

            ExplosionRange = (data.ExplosionRange * rate);
            ExplosionRangeBase = (data.ExplosionRange * rate);

            AttackRange = (data.AttackRange * rate);
            AttackRangeBase = (data.AttackRange * rate);

            MagneticRange = (data.MagneticRange * rate);
            MagneticRangeBase = (data.MagneticRange * rate);

            LifeRecovery = (int)(data.LifeRecovery * rate);
            LifeRecoveryBase = (int)(data.LifeRecovery * rate);

            // ViewSize is truncated to a whole number here even though the property is a float.
            ViewSize = (int)(data.ViewSize * rate);
            ViewSizeBase = (int)(data.ViewSize * rate);

            Vampire = (data.Vampire * rate);
            VampireBase = (data.Vampire * rate);

            Armor = (int)(data.Armor * rate);
            ArmorBase = (int)(data.Armor * rate);

            ArmorPenetration = (data.ArmorPenetration * rate);
            ArmorPenetrationBase = (data.ArmorPenetration * rate);

            ExperienceSpeed = (data.ExperienceSpeed * rate);
            ExperienceSpeedBase = (data.ExperienceSpeed * rate);

            CollisionDamage = (int)(data.CollisionDamage * rate);
            CollisionDamageBase = (int)(data.CollisionDamage * rate);

            DodgeChance = (data.DodgeChance * rate);
            DodgeChanceBase = (data.DodgeChance * rate);

            CritChance = (data.CritChance * rate);
            CritChanceBase = (data.CritChance * rate);

            BulletSpeed = (data.BulletSpeed*rate);
            BulletSpeedBase = (data.BulletSpeed*rate);

            abilityRate = rate;
        }
    }
}
