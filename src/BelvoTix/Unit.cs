/*
 * Holds the stats and combat state shared by units and tanks in a networked match. Every stat has
 * a current and a Base value, and Life and LifeBase also write into the TankHealth component on
 * the same object. TakeDamage applies a hit through AddLifeRPC, and on a lethal hit it rates the
 * kill against a counter kept in the room's custom properties, calls the overridable Dead and
 * rewards a Tank attacker. Buffs are applied locally and mirrored to the other clients by RPC,
 * then expired and ticked each frame by buffUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SoundManager;
using ObteZo;
using Tanks.Tanks;
using UnityEngine;
using Random = Tanks.Utilities.Random;

namespace BelvoTix
{
    /// <summary>
    /// Serializable holder for a unit's Armor and DodgeChance values.
    /// </summary>
    [Serializable]
    public struct NetAttributesStruct
    {
        public int Armor { get; set; }
        public float DodgeChance { get; set; }
    }

    /// <summary>
    /// Base class for units; Dead, LevelUp, AddExperience and AttributestsChange are the virtual
    /// hooks that subclasses override.
    /// </summary>
    public class Unit : RangerMonoBehaviour
    {
        public const int TANK_EXPERIENCE = 40;       //坦克类击杀获得的经验
        public const int TANK_DEAD_EXPERIENCE = 80;  //坦克类击杀 被击杀者失去的经验


		/// <summary>
		/// Called by the KillCount and DeadCount setters with the new count every time a value is
		/// assigned.
		/// </summary>
		public Action<int> onKill;
		public Action<int> onDead;

        //基础属性
		public int ID {get ; set ;}
		public int MoveSpeed {get ; set ;}
        public int MoveSpeedBase { get; set; }
		public int Power {get ; set ;}
        public int PowerBase { get; set; }
		public int ShootSpeed {get ; set ;}
        public int ShootSpeedBase { get; set; }
		public float ExplosionRange {get ; set ;}
        public float ExplosionRangeBase { get; set; }
		public float AttackRange {get ; set ;}
        public float AttackRangeBase { get; set; }
		public float MagneticRange {get ; set ;}
        public float MagneticRangeBase { get; set; }
		public int LifeRecovery {get ; set ;}
        public int LifeRecoveryBase { get; set; }
		public float ViewSize {get ; set ;}
        public float ViewSizeBase { get; set; }
		public float Vampire{get ; set ;}
        public float VampireBase { get; set; }
		private int _Armor;
		public int Armor
		{
			get { return _Armor; }
			set
			{
				if (_Armor != value)
				{
					_Armor = value;
				}
			}
		}
		public int ArmorBase { get; set; }
		public float ArmorPenetration {get ; set ;}
        public float ArmorPenetrationBase { get; set; }
		public float ExperienceSpeed {get ; set ;}
        public float ExperienceSpeedBase { get; set; }
		public int CollisionDamage {get ; set ;}
        public int CollisionDamageBase { get; set; }
		private float _DodgeChance;
		public float DodgeChance {
			get { return _DodgeChance; }
			set
			{
				if (_DodgeChance != value)
				{
					_DodgeChance = value;
				}
			}
		} 
        public float DodgeChanceBase { get; set; }
		public float CritChance {get ; set ;}
        public float CritChanceBase { get; set; }
		public float BulletSpeed  {get ; set ;}
        public float BulletSpeedBase { get; set; }
		public int SuppressionCount {get ; set ;}

        private int lifeBase;
		/// <summary>
		/// Requires a TankHealth component on this object, because setting the maximum also writes
		/// it as that component's m_StartingHealth.
		/// </summary>
		public int LifeBase
		{
			get { return lifeBase; }
			set
			{

                TankHealth health = this.GetComponent<TankHealth>();
				health.m_StartingHealth = value;
				lifeBase = value;
			}
		}

        private int life;
		/// <summary>
		/// Every assignment is copied into TankHealth.CurrentHealth, including the unclamped value
		/// that AddLifeRPC writes before clamping.
		/// </summary>
		public int Life
		{
			get { return life; }
			set
			{

				TankHealth health = this.GetComponent<TankHealth>();
				health.CurrentHealth = value;
				life = value;
			}
		}
        public string NickName { get; set; }

        public string ImageName { get; set; }

        [NonSerialized]
        public ObteZo.Camp Camp;

        private bool isWalk = true;
        public bool IsWalk
        {
            get { return isWalk; }
            set {

                isWalk= value;
            }
        }

        [NonSerialized]
        public float KillTime;

        /// <summary>
        /// Kill streak that CalculateKill reads and advances.
        /// </summary>
        [NonSerialized]
        public int ContinuousKillCount;
        /// <summary>
        /// Seconds allowed between two kills for the streak to continue.
        /// </summary>
        private const float KILL_INTERVAL = 13f; 

        private int killCount;
        public int KillCount
        {
            get {
                return killCount;
            }
            // KillCount += 1 goes through this setter, so onKill fires on every increment.
            set {

                killCount = value;

                if (onKill != null)
                {
                    onKill(value);
                }
            }
        }

        private int deadCount;
        public int DeadCount
		{
            get {
                return deadCount;
            }
			set {

                deadCount = value;

                if (onDead != null)
                {
                    onDead(value);
                }
			}
		}


		//status
		public int TotalScore { get; set; }

		public int Level { get; set; }

		public int Experience { get; set; }

		/// <summary>
		/// Experience needed to leave each level: entry Level - 1 applies at that level, so level 1
		/// needs 50 and level 19, the last entry, needs 230.
		/// </summary>
		public int[] EXPERIENCE_STORE = {50 ,60 ,70 ,80 ,90,100,110,120,130,140,150,160,170,180,190,200,210,220,230};


		/// <summary>
		/// When true, TakeDamage ignores every hit.
		/// </summary>
		public bool IsProtection { get; set; }

		 
		/// <summary>
		/// Active buffs, expired and ticked by buffUpdate; addLocalBuff keeps at most one per
		/// ability category ID and one per positive PropID.
		/// </summary>
		public List<Buff> Buffs = new List<Buff>();
		//的数组
		[NonSerialized]
		public List<Ability> Abilitys = new List<Ability>();
		
		#region 战斗逻辑

		/// <summary>
		/// 受到玩家的伤害
		/// </summary>
		/// <param name="hurt">伤害量</param>
		/// <param name="attacker">击中自己的对象</param>
		public void TakeDamage(int hurt, Unit attacker)
		{

			// Hits on a protected or already dead unit are dropped before any network call.
			if (IsProtection)
			{
				return;
			}
			if (this.Life <= 0)
			{
				return;
			}

			//检查是否属于友军
			if (attacker != null)
			{

				// Friendly fire is ignored only when the attacker carries a Tank component, the
				// mode is Team or Defense, and both units share a Camp.
				Tank tankAttacker = attacker.GetComponent<Tank>();
				if (tankAttacker != null)
				{
					if (GlobalManager.modeCategory == ModeCategory.Team || GlobalManager.modeCategory == ModeCategory.Defense)
					{ 

						if (this.Camp == attacker.Camp)
						{
							return;
						}
					}
					
				}

			}

            // The damage is applied locally as a negative life change, which AddLifeRPC clamps at
            // zero.
            AddLifeRPC(new object[] { -hurt});
			if (Life <= 0)
			{
                
                // The kill is rated before Dead runs, so the room counter and the attacker's
                // streak already include this kill.
                KillCategory killCategory = CalculateKill(attacker);

                string attackName = string.Empty;
                string tartgetName = string.Empty;

                if (attacker != null)
                {
                    attackName = attacker.NickName;
                }

                tartgetName = this.NickName;

                Dead(attackName, tartgetName, killCategory);
             


                // Only an attacker with a Tank component is rewarded, with one kill and
                // TANK_EXPERIENCE score, plus experience through AddTankExperience for the "Tank"
                // tag or AddExperience for the "Enemy" tag. In Team mode the camps must also
                // differ.
                if (attacker != null)
				{
                    Tank tankAttacker = attacker.GetComponent<Tank>();
                    if (tankAttacker != null)
                    {

                        if (GlobalManager.modeCategory == ModeCategory.Team)
                        {
                            if (this.Camp != attacker.Camp)
                            {
                                tankAttacker.KillCount += 1;
                                tankAttacker.TotalScore += TANK_EXPERIENCE;
                                if (tankAttacker.gameObject.tag == "Tank")
                                {
                                    //Pvp and Pk model
                                    tankAttacker.AddTankExperience(TANK_EXPERIENCE);
                                }
                                else if (tankAttacker.gameObject.tag == "Enemy")
                                {
                                    tankAttacker.AddExperience(TANK_EXPERIENCE);
                                }
                            }
                        }
                        else
                        {
                            tankAttacker.KillCount += 1;
                            tankAttacker.TotalScore += TANK_EXPERIENCE;

                            if (tankAttacker.gameObject.tag == "Tank")
                            {
                                //Pvp and Pk model
                                tankAttacker.AddTankExperience(TANK_EXPERIENCE);
                            }
                            else if (tankAttacker.gameObject.tag == "Enemy")
                            {
                                tankAttacker.AddExperience(TANK_EXPERIENCE);
                            }
                        }

                     
                    }
				}
			}
            else
            {
                // Only a non-lethal hit is mirrored to the other clients from here; a lethal hit
                // is left to Dead.
                rangerView.RPC("AddLifeRPC", CustomTarget.Othter, new object[] { -hurt });
            }
		}

        /// <summary>
        /// 计算击杀奖励
        /// </summary>
        /// <param name="attacker">攻击者</param>
        /// <returns>击杀类型</returns>
        private KillCategory CalculateKill(Unit attacker)
        {
            // Kills are rated only in Melee, Team and Royale modes inside a room; in every other
            // case the result is None and no counter changes.
            KillCategory killCategory = KillCategory.None;
            if (GlobalManager.modeCategory == ModeCategory.Melee || GlobalManager.modeCategory == ModeCategory.Team || GlobalManager.modeCategory == ModeCategory.Royale)
            {
                if (ObteZowork.room != null)
                {
                    //获取房间第几次击杀
                    int room_kill_count = 0;
                    Hashtable hashtable = ObteZowork.room.CustomProperties;
                    
                    // A missing counter means no kill has happened in this room yet.
                    if (hashtable["ROOM_KILL_COUNT"] != null)
                    {
                        room_kill_count = (int)hashtable["ROOM_KILL_COUNT"];
                    }

                   
                    if (attacker != null)
                    {
                        // The room's first kill is FirstBlood whatever the streak. After that, a
                        // gap of more than KILL_INTERVAL since the attacker's last kill gives
                        // ShutDown and restarts the streak at 1.
                        if (room_kill_count == 0)
                        {
                            killCategory = KillCategory.FirstBlood;
                            attacker.ContinuousKillCount++;
                        }
                        else if (Time.time - attacker.KillTime > KILL_INTERVAL)
                        {
                            killCategory = KillCategory.ShutDown;
                            attacker.ContinuousKillCount = 1;
                        }
                        else
                        {
                            // Within the interval the streak picks the category: 0 gives ShutDown,
                            // 1 DoubleKill, 2 TripleKill and 3 or more Unstoppable. For example, a
                            // kill at time 20 after one at time 10 with streak 1 is a DoubleKill
                            // and leaves the streak at 2.
                            if (attacker.ContinuousKillCount == 0)
                            {
                                killCategory = KillCategory.ShutDown;
                            }
                            else if (attacker.ContinuousKillCount == 1)
                            {
                                killCategory = KillCategory.DoubleKill;
                            }
                            else if (attacker.ContinuousKillCount == 2)
                            {
                                killCategory = KillCategory.TripleKill;
                            }
                            else
                            {
                                killCategory = KillCategory.Unstoppable;
                            }
                            attacker.ContinuousKillCount++;
                        }
                        attacker.KillTime = Time.time;
                          
                    }
                    // The room counter advances even when there is no attacker, and the whole
                    // table is written back to the room's custom properties.
                    room_kill_count++;
                    hashtable["ROOM_KILL_COUNT"] = room_kill_count;
                    ObteZowork.room.SetCustomProperties(hashtable);
                  
                }
            }

            return killCategory;
        }


        /// <summary>
        /// Empty in the base class; TakeDamage calls it once Life reaches 0.
        /// </summary>
        public virtual void Dead(string attackName, string tartgetName, KillCategory killCategory)
        {
                                                            
        }

        public virtual void LevelUp()
		{
                        
		}

		/// <summary>
		/// Needs Level to be at least 1 to index the table. Example: at Level 1, Experience 45 plus
		/// 10 reaches 50, so LevelUp runs and 5 carries over. If Level equals 20 after LevelUp,
		/// Experience is set to 0, and above level 19 nothing is added.
		/// </summary>
		public virtual void AddExperience (int add)
		{
            if (Level <= EXPERIENCE_STORE.Length)
            {
                int maxExperience = EXPERIENCE_STORE[Level - 1];


                if (Experience + add >= maxExperience)
                {
                    this.LevelUp();
                    if (Level == EXPERIENCE_STORE.Length + 1)
                    {
                        Experience = 0;
                    }
                    else
                    {

                        Experience = Experience + add - maxExperience;
                    }
                }
                else
                {
                    Experience += add;
                }
            }
		}

        /// <summary>
        /// Walks the list by index and steps back after each removal, so the buff shifted into the
        /// freed slot is not skipped. An expired buff is undone with removeFrom; a live one runs
        /// execute once, and 周期 buffs also run executeInterval whenever more than IntervalTime has
        /// passed since their last run.
        /// </summary>
        public void buffUpdate()
		{
            for (int i = 0; i < Buffs.Count;i++)
			{
                Buff buff = Buffs[i];
                if(Time.time >= buff.EndTime){
                    buff.removeFrom(this);
                    Buffs.Remove(buff);
                    i--;
                }else{
                    if (!buff.isFirstExecute)
                    {
                        buff.execute(this);
                        buff.isFirstExecute = true;
                        buff.LastExecuteTime = Time.time;
                    }
                    if (buff.ExecuteCategory == ExecuteCategory.周期 && Time.time - buff.LastExecuteTime > buff.IntervalTime)
                    {
                        buff.executeInterval(this);
                        buff.LastExecuteTime = Time.time;
                    }
                }
			}
		}

        /// <summary>
        /// Unlike addLocalBuff, which replaces, this refuses the new buff if one with the same
        /// ability category ID or the same positive PropID is already active; only otherwise does
        /// it go through addBuff.
        /// </summary>
        public void addNoRepeatBuff(Buff buff)
        {
            if (buff.Ability != null && buff.Ability.AbilityCategory != null)
            {
                Buff fBuff = null;
                foreach (Buff b in this.Buffs)
                {
                    if (b.Ability != null && b.Ability.AbilityCategory != null && b.Ability.AbilityCategory.ID == buff.Ability.AbilityCategory.ID)
                    {
                        fBuff = b;
                        break;
                    }
                }
                if (fBuff != null)
                {
                    return;
                }
            }

            if (buff.PropID > 0)
            {
                Buff pBuff = null;
                foreach (Buff b in this.Buffs)
                {
                    if (b.PropID > 0 && b.PropID == buff.PropID)
                    {
                        pBuff = b;
                        break;
                    }
                }
                if (pBuff != null)
                {
                    return;
                }
            }

            addBuff(buff);
           
        }


		/// <summary>
		/// Applies the buff here, then sends its struct form to the other clients, which rebuild it
		/// with Buff.StuctToBuff and apply it the same way.
		/// </summary>
		public void addBuff(Buff buff){

            addLocalBuff(buff);
            rangerView.RPC("addBuffRPC", CustomTarget.Othter, new object[]{buff.ToStuct()});
		}

        [RunRPC]
        public void addBuffRPC(object[] param)
        {
            BuffStuct buffStuct = (BuffStuct)param[0];
            Buff realBuff = Buff.StuctToBuff(buffStuct);
            addLocalBuff(realBuff);
        }

        /// <summary>
        /// An active buff with the same ability category ID, or the same positive PropID, is undone
        /// with removeFrom and dropped before the new one is added, so each key holds at most one
        /// buff.
        /// </summary>
        public void addLocalBuff(Buff buff)
        {
            if (buff.Ability != null && buff.Ability.AbilityCategory != null)
            {
                Buff fBuff = null;
                foreach (Buff b in this.Buffs)
                {
                    if (b.Ability != null && b.Ability.AbilityCategory != null && b.Ability.AbilityCategory.ID == buff.Ability.AbilityCategory.ID)
                    {
                        fBuff = b;
                        break;
                    }
                }
                if (fBuff != null)
                {
                    fBuff.removeFrom(this);
                    Buffs.Remove(fBuff);
                }
            }

            if (buff.PropID > 0)
            {
                Buff pBuff = null;
                foreach (Buff b in this.Buffs)
                {
                    if (b.PropID > 0 && b.PropID == buff.PropID)
                    {
                        pBuff = b;
                        break;
                    }
                }
                if (pBuff != null)
                {
                    pBuff.removeFrom(this);
                    Buffs.Remove(pBuff);
                }
            }
			Buffs.Add(buff);
		}

		/// <summary>
		/// Undoes every buff before clearing the list; this runs locally and sends nothing to the
		/// other clients.
		/// </summary>
		public void removeAllBuff()
		{
            foreach (Buff buff in this.Buffs)
			{
                buff.removeFrom(this);
			}
            Buffs.Clear();
		}


    


		/// <summary>
		/// Runs every ability whose category's TriggerScene matches; each ability in the list must
		/// have a non-null AbilityCategory.
		/// </summary>
		public void executeAbility(TriggerScene triggerScene)
		{
            foreach (Ability ability in this.Abilitys)
			{
                if (ability.AbilityCategory.TriggerScene == triggerScene)
				{
                    ability.execute();
				}
			}
		}

        public void executeAbility(TriggerScene triggerScene,object[]targets)
        {
            foreach (Ability ability in this.Abilitys)
            {
                if (ability.AbilityCategory.TriggerScene == triggerScene)
                {
                    ability.execute(targets);
                }
            }
        }

		#endregion

        /// <summary>
        /// Applies the change here and on the other clients; unlike TakeDamage, it skips the
        /// protection, friendly-fire and death checks.
        /// </summary>
        public void AddLife(int value){

            this.AddLifeRPC(new object[]{value});
            rangerView.RPC("AddLifeRPC", CustomTarget.Othter, new object[]{value});
        }


		[RunRPC]
        public void AddLifeRPC(object[] param)
		{
			// Clamps the result to 0..LifeBase: with LifeBase 100 and Life 90, adding 20 leaves
			// 100.
			int value = (int)param[0];

			Life += value;
			if (Life > LifeBase)
			{
				Life = LifeBase;
			}
			if (Life < 0)
			{
				Life = 0;
			}

		}




		/// <summary>
		/// Returns the first ability with that category ID, or null when none matches or the list
		/// is null or empty.
		/// </summary>
		public Ability GetAbilityByCategory(int categoryID)
		{
			Ability targetAbility = null;
			if (Abilitys != null && Abilitys.Count > 0)
			{
				targetAbility = Abilitys.FirstOrDefault(a => a.AbilityCategory.ID == categoryID);

			}
			return targetAbility;
		}


		public virtual void AttributestsChange()
		{
			
		}


    }

}
