/*
 * Drives one AI tank on top of the shared Tank base. On the owning peer, Start picks name, skin,
 * decorations, camp and ability entries, and mirrors each choice by calling the handler locally
 * and then sending the same RPC to the other peers. Only the owner runs targeting and movement in
 * Update: every two seconds it picks a target (the Royale safe zone when outside it, otherwise a
 * random opposing tank or enemy within 45 units), then it approaches, fights with scattered aim,
 * or wanders through moveEnemy. InvokeRepeating timers grant experience, shells and regeneration,
 * and run mode-specific duties. LevelUp and RPCEnemyDead are replayed on every peer through RPCs,
 * so remote copies repeat the owner's ability upgrades and per-mode teardown or respawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObteZo;
using Tanks.CameraControl;
using Tanks.Effects;
using Tanks.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BelvoTix
{
    /// <summary>
    /// 敌人类，包含AI及属性处理
    /// </summary>
    public class Enemy : Tank
    {
        /// <summary>
        /// 状态改变检测间隔
        /// </summary>
        private const float MOVETHINKTIME = 3f;

        /// <summary>
        /// 寻找敌人的检测间隔
        /// </summary>
        private const float SEARCHINTERVAL = 2f;

        /// <summary>
        /// 寻找敌人的范围
        /// </summary>
        private const float SERCHRANGER = 45f;

        /// <summary>
        /// 停止检测时间
        /// </summary>
        private const float STOPCHECKTIME = 2f;

        /// <summary>
        /// 会给到敌人的最大射击精准度
        /// </summary>
        public const float MAX_SHOOT_ACCURACY = 15f;

        /// <summary>
        /// 会给到敌人的最小射击精准度
        /// </summary>
        public const float MIN_SHOOT_ACCURACY = 0f;

        /// <summary>
        /// 敌人经验增长速率随机范围最小值
        /// </summary>
        public const int EXP_ADD_SPEED_PER_SECOND_MIN = 15;

        /// <summary>
        /// 敌人经验增长速率随机范围最大值
        /// </summary>
        public const int EXP_ADD_SPEED_PER_SECOND_MAX = 55;
        
        /// <summary>
        /// 敌人移动速度最大加成倍率
        /// </summary>
        public const float MAX_MOVE_SPEED_RATE = 1.2f;
        
        /// <summary>
        /// 敌人射击速度最大加成倍率
        /// </summary>
        public const float MAX_SHOOT_SPEED_RATE = 1.2f;
        
        /// <summary>
        /// 敌人探测范围最大加成倍率
        /// </summary>
        public const float MAX_EXPLORE_RANGE_RATE = 1.2f;
        
        /// <summary>
        /// 敌人大小最大缩小倍率
        /// </summary>
        public const float MAX_SCALE_RATE = 0.8f;
        
        /// <summary>
        /// 越小精准度越高
        /// </summary>
        public float shootAccuracy = MAX_SHOOT_ACCURACY;
        
        /// <summary>
        /// 敌人经验增长速率
        /// </summary>
        public int expAddSpeed;

        /// <summary>
        /// 敌人初始化属性时应用的特殊倍率
        /// </summary>
        public float abilityRate;

        /// <summary>
        /// 射击目标
        /// </summary>
        [NonSerialized]
        public GameObject target;

        /// <summary>
        /// 团队模式资源点目标
        /// </summary>
        public GameObject resourcePointTarget;

        /// <summary>
        /// 寻敌的备份时间
        /// </summary>
        [NonSerialized]
        public float searchBackupTime;

        /// <summary>
        /// Time of the last random heading change in moveEnemy. It starts at 0, so the first
        /// moveEnemy call after three seconds of play picks a fresh heading at once.
        /// </summary>
        private float moveBackupTime;

        #region 常规皮肤属性

        /// <summary>
        /// 是否是坦克公主
        /// </summary>
        public bool isPrincess;
        #endregion

        #region 私有字段
        /// <summary>
        /// 坦克公主旋转
        /// </summary>
        private Transform npcTarget;

        /// <summary>
        /// Yaw in degrees that moveEnemy turns the hull toward. The owner rerolls it in Start and
        /// every MOVETHINKTIME seconds, and IsForwordBack compares it with the current yaw.
        /// </summary>
        private float rotationAngle;
        #endregion
       
        /// <summary>
        /// Caches scene-wide lookups before Start runs. The scene must contain objects named
        /// exactly "UI" and "Controller" with the matching components, otherwise GetComponent is
        /// called on null and Awake throws.
        /// </summary>
        void Awake()
        {
            damageOutlineFlash = gameObject.GetComponent<DamageOutlineFlash>();
            uce = GameObject.Find("UI").GetComponent<UIControllerExtend>();
            // Unity's integer Random.Range excludes its upper bound, so the +1 makes the per-tick
            // experience gain fall anywhere from 15 to 55 inclusive.
            this.expAddSpeed = UnityEngine.Random.Range(EXP_ADD_SPEED_PER_SECOND_MIN, EXP_ADD_SPEED_PER_SECOND_MAX + 1);
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        }

        void Start()
        {
            // Layers this tank's physics queries consider; the list stays in step with the layer
            // names defined in the project.
            m_PhysicsMask = LayerMask.GetMask(new[]
            {"Players", "Projectiles", "Powerups", "DestructibleHazards", "Decorations"});
            // Seeding with the current time delays the first target search by SEARCHINTERVAL
            // instead of running it on the first frame.
            searchBackupTime = Time.time;
            // Every peer derives the same object name from the network view ID, so the name
            // matches across clients.
            name = "Enemy-" + rangerView.ID;
            
            //随机取一种敌人属性，初始化自己的属性
            if (rangerView.isMine)
            {
                // Only the owning peer rolls random values; the results reach other peers through
                // the RPCs that follow, never by rolling there.
                rotationAngle = MathUtils.GetRandomNumber(0, 360);

                string passWord = string.Empty;
                // This single roll drives both the skin range below and whether an extra
                // decoration is added, so the two choices are correlated.
                int r = MathUtils.GetRandomNumber(1, 10);
                if (isPrincess)
                {
                    //坦克公主的名字是统一的
                    SetNameRPC(new object[] { "坦克公主", passWord, 0 });
                }
                else
                {
                    //Computer英文使用
                    string name = NameUtils.getRandomComputerName("China");
                    // The local call plus an RPC to the other peers is the pattern used
                    // throughout: the owner applies the change directly and every remote copy
                    // applies it through the same handler.
                    SetNameRPC(new object[] { name, passWord, 0 });
                    rangerView.RPC("SetNameRPC", CustomTarget.Othter, name, passWord, 0);
                }

                //设置敌人属性
                SetProperty();

                if (GlobalManager.modeCategory== ModeCategory.Team)
                {
                    // Re-broadcasts the camp already assigned to this tank, so the other peers
                    // adopt it.
                    SetCamp(new object[] { this.Camp });
                    rangerView.RPC("SetCamp", CustomTarget.Othter, this.Camp);
                }
                else
                {
                    //非团队模式随机皮肤
                    //装饰物
                    if (!isPrincess)
                    {
                        //几率80 换新皮肤 20几率穿戴新装饰物
                        if (r > 8)
                        {
                            // A high roll draws the skin from the wider range; otherwise it comes
                            // from the lower range only.
                            int decor = MathUtils.GetRandomNumber(1, 9);
                            SetSkin(new object[] {decor});
                            rangerView.RPC("SetSkin", CustomTarget.Othter, decor);
                        }
                        else
                        {
                            int decor = MathUtils.GetRandomNumber(1,6);
                            SetSkin(new object[] {decor});
                            rangerView.RPC("SetSkin", CustomTarget.Othter, decor);
                        }
                    }
                }
                
                // Royale is excluded here because it gets its own fixed decoration just below, and
                // that one is stripped on landing in Update.
                if (r > 8 && !isPrincess && GlobalManager.modeCategory != ModeCategory.Royale)
                {
                    int decoration = MathUtils.GetRandomNumber(1, 19);
                    SetDecoration(new object[] {new List<int>() {decoration}});
                    rangerView.RPC("SetDecoration", CustomTarget.Othter, new List<int>() {decoration});
                }

                if (GlobalManager.modeCategory == ModeCategory.Royale)
                {
                    // Every Royale enemy starts with decoration 7. Update destroys it once the
                    // tank lands and may roll a random one instead.
                    SetDecoration(new object[] {new List<int>() {7}});
                    rangerView.RPC("SetDecoration", CustomTarget.Othter, new List<int>() {7});
                }
                
                //设置血槽
                transform.GetComponent<TankHealth>().m_StartingHealth = this.LifeBase;
                //初始化能力词条
                var enemyData = GameData.getSingleData<EnemyData>(ID);
                // Dictionary.Add throws on a duplicate key, so an EnemyData whose Abilitys list
                // repeats an ID would abort Start here. Every entry starts at upgrade level 0.
                if (enemyData != null)
                {
                    foreach (var abi in enemyData.Abilitys)
                    {
                        this.abilityDic.Add(abi, 0);
                    }
                }
            }

            // Level and the base ability table are set up on every peer, not only the owner,
            // because LevelUpRPC later increments these same entries on remote copies.
            this.Level = 1;
            //设置基础词条
            var baseAbList = GameData.getAllData<BaseAbilityData>();
            foreach (var a in baseAbList)
            {
                // Each base ability starts at level 0. LevelUp treats a value of 3 as maxed and
                // stops choosing it.
                this.baseAbilityDic.Add(a.ID, 0);
            }
            
            // Experience arrives every 5 s after a 5 s delay. Shells arrive every 10 s after 15 s,
            // and life recovery runs each second from the start. These timers run on all peers,
            // but the shell and experience handlers return early unless this peer owns the tank.
            InvokeRepeating("AddExpInterval",5f,5f);
            InvokeRepeating("AddShellInterval",15f,10f);
            InvokeRepeating("LifeRecoveryHandle",0f,1f);

            // Poison damage ticks and resource-point searching are scheduled only on the owner,
            // because their results are synchronized from there.
            if (GlobalManager.modeCategory == ModeCategory.Royale && rangerView != null && rangerView.isMine)
            {
                InvokeRepeating("PosionHandle", 5f, 5f);
            }

            if (isPrincess)
            {
                // Only the princess model is expected to have an "NPCTarget" child; moveEnemy
                // checks it for null before use.
                npcTarget = gameObject.transform.Find("NPCTarget");
            }
            if (GlobalManager.modeCategory == ModeCategory.Team && rangerView != null && rangerView.isMine)
            {
                InvokeRepeating("searchResourcePoint", 5f, 20f);
            }
        }
        
        
        /// <summary>
        /// 定时补充子弹
        /// </summary>
        private void AddShellInterval()
        {
            // Adds 5 units of the shell prop on the owner only, so ammunition is counted in one
            // place. Update spends one shell per Royale shot.
            if (rangerView != null && rangerView.isMine)
            {
                this.AddRoyaleProp(SHELL_PROP_ID, 5);
            }
        }

        /// <summary>
        /// 定时增加经验
        /// </summary>
        private void AddExpInterval()
        {
            // Score rises by three fifths of the experience gain in integer arithmetic. For
            // example, a gain of 55 adds 165/5 = 33, and a gain of 17 adds 51/5 = 10 with the
            // remainder dropped.
            if (rangerView != null && rangerView.isMine)
            {
                this.AddExperience(expAddSpeed);
                //定时增加积分
                this.TotalScore += expAddSpeed * 3 /5;
            }
        }
      
        /// <summary>
        /// 设置全局属性
        /// </summary>
        public void SetProperty()
        {
            // Sends only to the other peers, who rebuild the stats from EnemyData through
            // SetPropertyRPC. The owner is not re-run through that handler here.
            this.rangerView.RPC("SetPropertyRPC", CustomTarget.Othter, this.ID, this.abilityRate);
        }

        /// <summary>
        /// Receives the owner's enemy ID and ability rate. The casts unbox the array slots, so the
        /// sender must pass an int and a float exactly. An ID of 0 or less stores the values but
        /// loads no data and adds no abilities.
        /// </summary>
        [RunRPC]
        public void SetPropertyRPC(object[] param)
        {
            int id = (int) param[0];
            float rate = (float) param[1];
            this.ID = id;
            this.abilityRate = rate;
            if (id > 0)
            {
                var enemyData = GameData.getSingleData<EnemyData>(id);
                if (enemyData != null)
                {
                    this.setData(enemyData, this.abilityRate);
                    foreach (var abi in enemyData.Abilitys)
                    {
                        // Duplicate keys throw here as in Start. A remote copy fills abilityDic
                        // only through this path, because the ability loop in Start is guarded by
                        // isMine.
                        this.abilityDic.Add(abi, 0);
                    }
                }                
            }
        }

        /// <summary>
        /// buffUpdate, the Royale landing check and the canvas rotation run on every peer. Target
        /// selection, movement and firing run only on the owner while a room exists.
        /// </summary>
        void Update()
        {
            //处理buff
            buffUpdate();
            if (ObteZowork.room != null && rangerView.isMine)
            {
                //在寻敌范围内
                if (target != null)
                {
                    //与敌人的距离
                    float distance = Vector3.Distance(target.transform.position, transform.position);
                    

                    // Between 35 and 45 units the tank turns its hull and turret straight at the
                    // target and closes in at MoveSpeed/20 units per second. Translate is in local
                    // space, so Vector3.forward moves along the new facing.
                    if (distance >= 35 && distance <= SERCHRANGER)
                    {
                        Vector3 tvec = target.transform.position - this.transform.position;
                        transform.forward = tvec;
                        turrent.transform.forward = tvec;
                        this.transform.Translate(new Vector3(Vector3.forward.x, 0, Vector3.forward.z) * Time.deltaTime *
                                                 MoveSpeed/ 20);
                    }
                    else if (distance < 35)
                    {
                        // Inside 35 units the tank keeps wandering with random headings while the
                        // turret fires independently, so it does not sit still in combat.
                        moveEnemy();

                        //射击间隔
                        if (CanFire())
                        {
                            // Picks a random aim point within a disc of radius shootAccuracy
                            // around the target on the XZ plane. With an accuracy of 0 every shot
                            // aims dead-on, and with 15 a shot may land up to 15 units off.
                            Vector2 vec = UnityEngine.Random.insideUnitCircle*shootAccuracy;

                            Vector3 pos = this.target.transform.position + new Vector3(vec.x, 0, vec.y);
                            
                            // The shot distance is clamped into the range MIN_DISTANCE to
                            // AttackRange. For example, with AttackRange 30 an aim point 38 units
                            // away fires at 30, and one closer than MIN_DISTANCE fires at
                            // MIN_DISTANCE.
                            float shotDistance = Vector3.Distance(pos, transform.position);
                            if (shotDistance > this.AttackRange)
                            {
                                shotDistance = this.AttackRange;
                            }

                            if (shotDistance < MIN_DISTANCE)
                            {
                                shotDistance = MIN_DISTANCE;
                            }

                            //如果最后距离小于
                            if (distance <= shootAccuracy)
                            {
                                Vector3 tvec = target.transform.position - this.transform.position;
                                turrent.transform.forward = tvec;
                            }
                            else
                            {
                                Vector3 tvec = pos - this.transform.position;
                                turrent.transform.forward = tvec;
                            }
                            

                            // Range(0, 1.5) is clamped at 1. Every draw above 1 becomes exactly 1,
                            // which gives an interval of exactly 1 on about a third of shots and a
                            // uniform value below 1 otherwise.
                            float interval = Random.Range(0, 1.5f);
                            if(interval>1)
                            {
                                interval = 1;
                            }
                            Fire(shotDistance, interval);
                            
                            // In Royale each shot consumes one shell prop, which AddShellInterval
                            // refills.
                            if (GlobalManager.modeCategory == ModeCategory.Royale)
                            {
                                this.UseProp(SHELL_PROP_ID);
                            }
                        }
                    }
                    else if (distance > SERCHRANGER)
                    {
                        // Beyond 45 units only the safe zone is chased directly, since searchEnemy
                        // never picks a target that far away. Any other out-of-range target is
                        // left to wander until the next search.
                        if (target.tag == "SafePlace")
                        {
                            Vector3 tvec = target.transform.position - this.transform.position;
                            transform.forward = tvec;
                            turrent.transform.forward = tvec;
                            this.transform.Translate(new Vector3(Vector3.forward.x, 0, Vector3.forward.z) *
                                                     Time.deltaTime * MoveSpeed/ 20);
                        }
                        else
                        {
                            moveEnemy();
                        }
                    }
                }
                else
                {
                    //团队模式 占领资源点
                    if (GlobalManager.modeCategory == ModeCategory.Team)
                    {
                        // In Team mode with no combat target the tank heads straight for its
                        // chosen resource point. Without one it wanders until searchResourcePoint
                        // assigns one.
                        if (resourcePointTarget != null)
                        {
                            Vector3 tvec = resourcePointTarget.transform.position - this.transform.position;
                            transform.forward = tvec;
                            turrent.transform.forward = tvec;
                            this.transform.Translate(new Vector3(Vector3.forward.x, 0, Vector3.forward.z) *
                                                     Time.deltaTime * MoveSpeed / 20);
                        }
                        else
                        {
                            moveEnemy();
                        }
                    }
                    else
                    {
                        moveEnemy();
                    }
                }


                // Retargeting runs every SEARCHINTERVAL seconds regardless of the current state.
                if (Time.time > searchBackupTime + SEARCHINTERVAL)
                {
                    bool isGoSafePlace = false;
                    var royaleControll = cb as RoyaleController;
                    // A safe radius of 0 or a vanished zone skips the zone check. Outside the
                    // zone, the zone object becomes the target and enemy searching is suppressed,
                    // so escaping the zone takes priority over combat.
                    if (royaleControll != null && royaleControll.isSafePlaceDisappear == false && royaleControll.safePlaceRadius != 0)
                    {
                        var place = GameObject.FindGameObjectWithTag("SafePlace");
                        if (place != null)
                        {
                            var distance = Vector3.Distance(this.transform.position, place.transform.position);
                            if (distance > royaleControll.safePlaceRadius)
                            {
                                this.target = place;
                                isGoSafePlace = true;
                            }
                        } 
                    }

                    // searchEnemy clears target first, so after this call the target is either a
                    // fresh pick or null.
                    if (!isGoSafePlace)
                    {
                        //检测是否有敌人
                        searchEnemy();
                    }
                    searchBackupTime = Time.time;
                    //状态变化检测，重置各种属性
                    if (target != null && !isPrincess)
                    {
                        foreach (Ability ability in this.Abilitys)
                        {
                            if (ability.AbilityCategory.TriggerScene == TriggerScene.GoalGet)
                            {
                                this.AbilityExcute(ability);
                            }
                        }
                    }
                }

                // Magnet pickup: every experience cube or prop within MagneticRange that is not
                // yet claimed is pointed at this tank. The first claimer keeps it, because an
                // assigned target is never overwritten here.
                Collider[] cs = Physics.OverlapSphere(this.transform.position, this.MagneticRange);
                foreach (var c in cs)
                {
                    if (c.tag.Equals("ExperienceCube") || c.tag.Equals("Prop"))
                    {
                        // Any collider tagged "ExperienceCube" or "Prop" must carry
                        // PropMoveHandle, or the next line dereferences null.
                        var propMove = c.GetComponent<PropMoveHandle>();
                        if (propMove.target == null)
                        {
                            propMove.target = this.gameObject;
                        }
                    }
                }
                
                this.FireSuppressionFire();
            }
            
            // Royale landing check, run on every peer: the first frame the tank is at or below
            // height 1 counts as landing. The starting decoration is destroyed on every peer, the
            // owner may roll a new one, and isLand makes this run once.
            if (isLand == false && GlobalManager.modeCategory == ModeCategory.Royale)
            {
                if (this.transform.position.y <= 1)
                {
                    if (m_AttachedDecorations != null && m_AttachedDecorations.Count > 0)
                    {
                        for (int index = 0; index < m_AttachedDecorations.Count; index++)
                        {
                            Destroy(m_AttachedDecorations[index]);
                        }
                    }
                    
                    if (rangerView != null && rangerView.isMine)
                    {
                        //几率80 换新皮肤 20几率穿戴新装饰物
                        int r = MathUtils.GetRandomNumber(1, 10);
                        // On a high roll the owner adds one random decoration and mirrors it to
                        // the other peers. Otherwise the tank lands without a decoration.
                        if ( r> 8)
                        {
                            int decoration = MathUtils.GetRandomNumber(1,19);
                            SetDecoration(new object[] {new List<int>() {decoration}});
                            rangerView.RPC("SetDecoration", CustomTarget.Othter, new List<int>() {decoration});
                        }
                    }
                    
                    isLand = true;
                }
            }
            
            // Resets the floating UI to a fixed world rotation every frame, so it stays facing the
            // camera angle while the hull turns.
            this.uiCanvas.transform.rotation = Quaternion.Euler(new Vector3(-40, -120, 0));
        }

        /// <summary>
        /// 安全区外，则向安全区行动
        /// </summary>
        private void GoToSafeCircle()
        {
            // Sets target to the safe zone when the tank is outside realSafePlaceRadius. Otherwise
            // it leaves target unchanged. Unlike the check in Update, it uses the real radius and
            // does not suppress enemy searching.
            var royaleControll = cb as RoyaleController;
            if (royaleControll != null && royaleControll.isSafePlaceDisappear == false && royaleControll.realSafePlaceRadius != 0)
            {
                var place = GameObject.FindGameObjectWithTag("SafePlace");
                if (place != null)
                {
                    var distance = Vector3.Distance(this.transform.position, place.transform.position);
                    if (distance > royaleControll.realSafePlaceRadius)
                    {
                        this.target = place;
                    }
                }
            }
        }

        /// <summary>
        /// 是否为向后退
        /// </summary>
        public bool IsForwordBack()
        {
            // Compares the desired heading with the current yaw (0 to 360). It returns true when
            // they differ by between 150 and 210 degrees either way, that is, when the tank must
            // turn roughly around. For example, rotationAngle 300 with yaw 120 gives 180, so the
            // result is true.
            var x = this.rotationAngle - this.transform.localRotation.eulerAngles.y;
            if (x > 150 && x < 210 || x < -150 && x > -210)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据随机生成的状态进行Enemy行动
        /// </summary>
        private void moveEnemy()
        {
            // Does nothing unless IsWalk is set. Every MOVETHINKTIME seconds it rolls a new
            // heading, then steers toward it and drives forward.
            if (this.IsWalk)
            {
                //状态变化间隔
                if ((Time.time - moveBackupTime) > MOVETHINKTIME)
                {
                    moveBackupTime = Time.time;
                    
                    rotationAngle = MathUtils.GetRandomNumber(0, 360);
                    // Each heading change also snaps a tank that has sunk below y = 0 back onto
                    // the ground plane.
                    if (transform.position.y < 0)
                    {
                        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                    }
                }

                // The turret's and princess marker's world facings are saved before the hull
                // rotates and restored after it, so turning the hull does not drag the aim along.
                Vector3 turretForward = this.turrent.transform.forward;
                Vector3 randomforwordNPC = new Vector3();
                if (isPrincess && npcTarget!=null)
                {
                    randomforwordNPC = npcTarget.forward;
                }

                // The hull turns toward the heading at up to 90 degrees per second. A full
                // reversal of 180 degrees therefore takes about two seconds.
                var maxRadiansDelta = 90 * Time.deltaTime;
                var quat = Quaternion.Euler(0, rotationAngle, 0);

                this.transform.localRotation = Quaternion.RotateTowards(this.transform.localRotation, quat, maxRadiansDelta);

                turrent.transform.forward = turretForward;
                if (isPrincess && npcTarget!=null)
                {
                    npcTarget.forward = randomforwordNPC;
                }
                // A stopped tank still creeps forward at a fixed 1.5 units per second instead of
                // its MoveSpeed-based pace.
                if (this.IsStop)
                {
                    this.transform.Translate(new Vector3(Vector3.forward.x, 0, Vector3.forward.z) * Time.deltaTime * 1.5f);
                }
                else
                {
                    this.transform.Translate(new Vector3(Vector3.forward.x, 0, Vector3.forward.z) * Time.deltaTime * MoveSpeed/20);
                }
            }
        }

        /// <summary>
        /// Ignored once the game has ended. Otherwise death handling runs locally and on every
        /// other peer with the same killer, victim and kill category.
        /// </summary>
        public override void Dead(string attackName, string tartgetName, KillCategory killCategory)
        {
            if (this.cb.gameState == GameState.End)
            {
                return;
            }
            RPCEnemyDead(new object[] {attackName, tartgetName, killCategory});
            rangerView.RPC("RPCEnemyDead", CustomTarget.Othter, new object[] {attackName, tartgetName, killCategory});
        }
        
        /// <summary>
        /// Runs on every peer. param holds the attacker name, the target name and the KillCategory
        /// in that order. The score penalty is applied on the owner only and floored at 0.
        /// </summary>
        [RunRPC]
        public void RPCEnemyDead(object[] param)
        {
            print("enemy dead!!");
            DeadCount += 1; //纪录敌人被击杀次数
            
            string attackName = param[0] as string;
            string tartgetName = param[1] as string;
            KillCategory killCategory = (KillCategory)param[2];

            ShowKillTips(attackName, tartgetName, killCategory);
            
            if (rangerView != null && rangerView.isMine)
            {
                this.TotalScore -= TANK_DEAD_EXPERIENCE;
                if (this.TotalScore < 0)
                {
                    this.TotalScore = 0;
                }
            }

            if (cb != null && cb.character != null)
            {
                // The explosion effect and screen shake are shown only to the local player who is
                // this tank, or whose tank is within 30 units.
                if (cb.character == gameObject || Vector3.Distance(cb.character.transform.position,transform.position)<30)
                {
                    Instantiate(tankExplosinPrefabs, transform.position, Quaternion.identity);
                    ScreenShakeController.s_Instance.DoShake(gameObject.transform.position,
                        m_ExplosionSettings.shakeMagnitude, 0.5f);
                }
            }
            
            // Per-mode teardown. Training destroys the object. Team and Melee deactivate it for a
            // later respawn and clear the kill streak, buffs and decorations. Team also drops
            // decoration stat bonuses and, on the owner, leaves its resource point. Defense
            // removes it from the controller's enemy list before destroying it, and Royale removes
            // it through the network layer.
            if (cb != null)
            {
                if (GlobalManager.modeCategory == ModeCategory.Training)
                {
                    Destroy(this.gameObject);
                }
                else if (GlobalManager.modeCategory == ModeCategory.Team)
                {
                    gameObject.SetActive(false);
                    this.ContinuousKillCount = 0;
                    //删除所有buff
                    removeAllBuff();


                    if (m_AttachedDecorations != null && m_AttachedDecorations.Count > 0)
                    {
                        for (int index = 0; index < m_AttachedDecorations.Count; index++)
                        {
                            Destroy(m_AttachedDecorations[index]);
                        }
                        RemoveDecorationAttributes();
                    }
                    
                    if (rangerView.isMine)
                    {
                        RemoveFromResourcePoint();
                    }
                }
                else if (GlobalManager.modeCategory == ModeCategory.Melee)
                {
                    gameObject.SetActive(false);
                    this.ContinuousKillCount = 0;
                    //删除所有buff
                    removeAllBuff();


                    if (m_AttachedDecorations != null && m_AttachedDecorations.Count > 0)
                    {
                        for (int index = 0; index < m_AttachedDecorations.Count; index++)
                        {
                            Destroy(m_AttachedDecorations[index]);
                        }
                    }
                }
                else if (GlobalManager.modeCategory == ModeCategory.Defense)
                {
                    // Removing from cb.enemys before Destroy keeps the controller from holding a
                    // destroyed entry.
                    cb.enemys.Remove(this);
                    Destroy(this.gameObject);
                }
                else if (GlobalManager.modeCategory == ModeCategory.Royale)
                {
                    ObteZowork.DestoryLocal(this.gameObject);
                    if (rangerView.isMine)
                    {
                        BurstOutProp();
                    }
                }
            }
            
            
            // In Melee and Team the owner scatters props and schedules EnemyReset three seconds
            // after death; remote peers wait for the reset RPC.
            if (GlobalManager.modeCategory == ModeCategory.Melee || GlobalManager.modeCategory == ModeCategory.Team)
            {
                if (rangerView.isMine)
                {
                    BurstOutProp();
                    this.Invoke("EnemyReset", 3);
                }
            }
        }
        
        /// <summary>
        /// Chooses a respawn point and revives the tank on all peers with its current decorations.
        /// Melee uses a random map position and Team uses its camp's spawn area. Any other mode, or
        /// a controller that is not a TeamController, leaves the position at the origin.
        /// </summary>
        private void EnemyReset()
        {
            Vector3 pos = new Vector3();
            if (GlobalManager.modeCategory == ModeCategory.Melee)
            {
                pos = cb.GetMapRandomPosition();
            }
            else if (GlobalManager.modeCategory == ModeCategory.Team)
            {
                TeamController teamController = cb as TeamController;
                if (teamController != null)
                {
                    pos = teamController.GetBirthRandomPos(this.Camp);
                }
            }
            
            ResetPlayerRPC(new object[] { SVector3.VToSV(pos), this.currentDecorations });
            rangerView.RPC("ResetPlayerRPC", CustomTarget.Othter, new object[] { SVector3.VToSV(pos), this.currentDecorations });
        }

        /// <summary>
        /// Runs every 20 s on the Team owner. It picks one of the controller's resource points at
        /// random only when none is held. The Range(0, 3) integer draw gives 0 to 2, which is why
        /// exactly three points are required.
        /// </summary>
        private void searchResourcePoint()
        {
            if (this.resourcePointTarget == null)
            {
                if (GlobalManager.modeCategory == ModeCategory.Team)
                {
                    TeamController tc = this.cb as TeamController;
                    if (tc != null)
                    {
                        int r = UnityEngine.Random.Range(0, 3);
                        if (tc.resourcePoints != null && tc.resourcePoints.Count == 3)
                        {
                            this.resourcePointTarget = tc.resourcePoints[r];
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// 寻找一个敌人，以其为目标
        /// </summary>
        public void searchEnemy()
        {
            // Rebuilds the candidate list from scratch. If nothing qualifies, target stays null
            // and Update falls back to wandering or resource points.
            this.target = null;

            var targetList = new List<TargetDistance>();
            var tankList = GameObject.FindGameObjectsWithTag("Tank");
            var enemyList = GameObject.FindGameObjectsWithTag("Enemy");

            float distance = 0;
            int tankCount = 0;
            int enemyCount = 0;
            foreach (var v in tankList)
            {
                if (v == this.gameObject)
                {
                    continue;
                }

                // In Team and Defense same-camp tanks are skipped. In other modes every other
                // tank, player or AI, is a candidate.
                if (GlobalManager.modeCategory == ModeCategory.Team || GlobalManager.modeCategory == ModeCategory.Defense)
                {
                    Tank elTank = v.GetComponent<Tank>();
                    if (elTank.Camp == Camp)
                    {
                        continue;
                    }
                }

                distance = Vector3.Distance(v.transform.position, this.transform.position);
                // Only candidates within 45 units are kept. Players are appended first and AI
                // enemies after them, which the index arithmetic below relies on.
                if (distance <= SERCHRANGER)
                {
                    TargetDistance td = new TargetDistance();
                    td.Target = v;
                    td.Distance = distance;
                    tankCount++;
                    targetList.Add(td);
                }
            }

            foreach (var v in enemyList)
            {
                if (v == this.gameObject)
                {
                    continue;
                }

                if (GlobalManager.modeCategory == ModeCategory.Team || GlobalManager.modeCategory == ModeCategory.Defense)
                {
                    Tank elTank = v.GetComponent<Tank>();
                    if (elTank.Camp == Camp)
                    {
                        continue;
                    }
                }

                distance = Vector3.Distance(v.transform.position, this.transform.position);
                if (distance <= SERCHRANGER)
                {
                    TargetDistance td = new TargetDistance();
                    td.Target = v;
                    td.Distance = distance;
                    enemyCount++;
                    targetList.Add(td);
                }
            }

            // Usually chooses a player. AI enemies are chosen only on a low roll or when no player
            // is in range, and players when no AI enemy is.
            if (tankCount > 0 || enemyCount > 0)
            {
                int r = MathUtils.GetRandomNumber(1, 10);
                if ((r > 2 || enemyCount == 0) && tankCount > 0)
                {
                    // Tanks are appended first, so indices 0..tankCount-1 are players; this
                    // assumes GetRandomNumber's upper bound is inclusive, as the other calls with
                    // tankCount - 1 imply.
                    int index = MathUtils.GetRandomNumber(0, tankCount - 1);
                    target = targetList[index].Target;
                }
                else if (enemyCount > 0)
                {
                    int index = MathUtils.GetRandomNumber(0, enemyCount - 1);
                    // AI candidates follow the tankCount player entries in the list, so their
                    // indices are offset by tankCount.
                    target = targetList[tankCount + index].Target;
                }
            }
        }

        /// <summary>
        /// Copies table stats scaled by rate. Life, power and the range and combat values scale
        /// linearly, and integer stats are truncated. Move speed, shoot speed and explosion range
        /// use rate × 0.8 up to 1.2, and a flat 1.2 above it. For example, with MoveSpeed 50 a rate
        /// of 1.0 gives 40 and a rate of 1.5 gives 60.
        /// </summary>
        public void setData(EnemyData data, float rate)
        {
            this.ID = data.ID;
            this.Life = (int) (data.Life * rate);
            // The Base copies hold the unmodified values alongside the live ones, which buffs and
            // abilities can later change.
            this.LifeBase = (int) (data.Life * rate);

            if (rate > MAX_MOVE_SPEED_RATE)
            {
                this.MoveSpeed = (int) (data.MoveSpeed * MAX_MOVE_SPEED_RATE);
                this.MoveSpeedBase = (int) (data.MoveSpeed * MAX_MOVE_SPEED_RATE);
            }
            else
            {
                this.MoveSpeed = (int) (data.MoveSpeed * rate * MAX_SCALE_RATE);
                this.MoveSpeedBase = (int) (data.MoveSpeed * rate * MAX_SCALE_RATE);
            }
            
            if (rate > MAX_SHOOT_SPEED_RATE)
            {
                this.ShootSpeed = (int) (data.ShootSpeed * MAX_SHOOT_SPEED_RATE);
                this.ShootSpeedBase = (int) (data.ShootSpeed * MAX_SHOOT_SPEED_RATE);
            }
            else
            {
                this.ShootSpeed = (int) (data.ShootSpeed * rate * MAX_SCALE_RATE);
                this.ShootSpeedBase = (int) (data.ShootSpeed * rate * MAX_SCALE_RATE);
            }
            
            this.Power = (int) (data.Power * rate);
            this.PowerBase = (int) (data.Power * rate);

            if (rate > MAX_MOVE_SPEED_RATE)
            {
                this.ExplosionRange = data.ExplosionRange * MAX_MOVE_SPEED_RATE;
                this.ExplosionRangeBase = data.ExplosionRange * MAX_MOVE_SPEED_RATE;
            }
            else
            {
                this.ExplosionRange = data.ExplosionRange * rate * MAX_SCALE_RATE;
                this.ExplosionRangeBase = data.ExplosionRange * rate * MAX_SCALE_RATE;
            }
            
            this.AttackRange = data.AttackRange * rate;
            this.AttackRangeBase = data.AttackRange * rate;
            
            this.MagneticRange = data.MagneticRange * rate;
            this.MagneticRangeBase = data.MagneticRange * rate;
            this.LifeRecovery = (int) (data.LifeRecovery * rate);
            this.LifeRecoveryBase = (int) (data.LifeRecovery * rate);
            this.ViewSize = (int) (data.ViewSize * rate);
            this.ViewSizeBase = (int) (data.ViewSize * rate);
            this.Vampire = data.Vampire * rate;
            this.VampireBase = data.Vampire * rate;
            this.Armor = (int) (data.Armor * rate);
            this.ArmorBase = (int) (data.Armor * rate);
            this.ArmorPenetration = data.ArmorPenetration * rate;
            this.ArmorPenetrationBase = data.ArmorPenetration * rate;
            this.ExperienceSpeed = data.ExperienceSpeed * rate;
            this.ExperienceSpeedBase = data.ExperienceSpeed * rate;
            this.CollisionDamage = (int) (data.CollisionDamage * rate);
            this.CollisionDamageBase = (int) (data.CollisionDamage * rate);
            this.DodgeChance = data.DodgeChance * rate;
            this.DodgeChanceBase = data.DodgeChance * rate;
            this.CritChance = data.CritChance * rate;
            this.CritChanceBase = data.CritChance * rate;
            this.BulletSpeed = data.BulletSpeed * rate;
            this.BulletSpeedBase = data.BulletSpeed * rate;
            // Stores the rate so SetProperty can forward the same multiplier to other peers.
            this.abilityRate = rate;
        }

        /// <summary>
        /// Every level not divisible by 3 upgrades a random base ability below level 3. Every third
        /// level (3, 6, 9, and so on) upgrades a random enemy-specific ability instead. For
        /// example, going from level 2 to 3 picks from abilityDic.
        /// </summary>
        public override void LevelUp()
        {
            this.Level += 1; //等级+1

            var abilityType = 0; //词条Type：基础词条或附加词条
            var abilityCategoryID = 0; //词条类ID

            if (this.Level % 3 != 0)
            {
                //优先从基础词条中选择升级
                var basePacks = baseAbilityDic.Where(a => a.Value != 3).ToList();
                // When every entry in the chosen pool is at 3, nothing is upgraded and
                // abilityCategoryID stays 0.
                if (basePacks.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, basePacks.Count);
                    var key = basePacks[index].Key;
                    AbilityHandle(key);
                    // The dictionary counter is incremented after AbilityHandle here, whereas the
                    // enemy branch increments before calling AbilityLevelUp, which needs the new
                    // level number.
                    baseAbilityDic[key] = baseAbilityDic[key]+1;
                    
                    abilityCategoryID = key;
                    abilityType = (int)BaseLevelType.BASEABILITY;
                }
            }
            else
            {
                //从附加中选择词条增加属性
                var enemyAbilityPacks = this.abilityDic.Where(a => a.Value != 3).ToList();
                if (enemyAbilityPacks.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, enemyAbilityPacks.Count);
                    var key = enemyAbilityPacks[index].Key;
                    abilityDic[key] = abilityDic[key]+1;
                    this.AbilityLevelUp(key, abilityDic[key]);
                    
                    abilityCategoryID = key;
                    abilityType = (int)BaseLevelType.ENEMYABILITY;
                }
            }

            // The RPC is sent only when something was upgraded, so remote copies replay the same
            // choice instead of rolling their own.
            if (abilityCategoryID > 0)
            {
                this.rangerView.RPC("LevelUpRPC", CustomTarget.Othter, abilityType, abilityCategoryID);
            }
        }  
        
        /// <summary>
        /// Mirrors LevelUp on remote copies: param holds the ability type and category ID chosen by
        /// the owner. The same counters and handlers are applied, so the peers' ability tables
        /// match the owner's.
        /// </summary>
        [RunRPC]
        private void LevelUpRPC(object[] param)
        {
            this.Level += 1; //等级+1
            int type = (int) param[0];
            int abilityCategoryID = (int) param[1];

            if (abilityCategoryID > 0)
            {
                if (type == (int)BaseLevelType.BASEABILITY)
                {
                    AbilityHandle(abilityCategoryID);
                    baseAbilityDic[abilityCategoryID] = baseAbilityDic[abilityCategoryID]+1;
                }
                else if (type == (int)BaseLevelType.ENEMYABILITY)
                {
                    abilityDic[abilityCategoryID] = abilityDic[abilityCategoryID]+1;
                    this.AbilityLevelUp(abilityCategoryID, abilityDic[abilityCategoryID]);
                }
            }
        }
        
        /// <summary>
        /// Replaces any ability of the same category with a fresh instance at the given level, so
        /// Abilitys holds at most one entry per category through this path. The new instance starts
        /// with its own release time, so no earlier cooldown carries over.
        /// </summary>
        public void AbilityLevelUp(int categoryID, int level)
        {
            var newAbility = Ability.getSingle(categoryID, level, false);
            newAbility.ReleaseUnit = this;
            var oldAbility = this.Abilitys.FirstOrDefault(a => a.AbilityCategory.ID == categoryID);
            if (oldAbility != null)
            {
                this.Abilitys.Remove(oldAbility);
            }
            this.Abilitys.Add(newAbility);
        }

        /// <summary>
        /// A ReleaseTime of 0 means the ability has never fired, so it runs at once. After that it
        /// fires only once more than CoolingTime seconds have passed. For example, with a 10 s
        /// cooldown released at t = 20, the next run is allowed after t = 30.
        /// </summary>
        public void AbilityExcute(Ability ability)
        {
            if (ability.ReleaseTime == 0 || ((Time.time - ability.ReleaseTime) > ability.CoolingTime))
            {
                ability.ReleaseTime = Time.time;
                ability.ReleaseUnit = this;
                ability.execute();
            }
        }
    }

    /// <summary>
    /// 目标与距离的关系类
    /// </summary>
    public class TargetDistance
    {
        /// <summary>
        /// Pairs a candidate object with its distance when it was found; searchEnemy picks from a
        /// list of these.
        /// </summary>
        public GameObject Target { get; set; }

        public float Distance { get; set; }
    }
}
