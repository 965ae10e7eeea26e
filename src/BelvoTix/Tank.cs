/*
 * Runs one networked tank: setup from the user's selected hero, per-frame pickup attraction and
 * overhead UI, stick-driven movement, several weapon types, death and respawn, and the Royale prop
 * inventory. Most actions follow one pattern: a public method calls the matching [RunRPC] method
 * on this instance, then sends the same object[] through rangerView.RPC with CustomTarget.Othter,
 * so every instance builds the same shells and effects. Input, scoring, spawning and pickup
 * claiming run only where rangerView.isMine. Each stat on Unit has a *Base twin that setData
 * fills, and decorations, abilities and buffs adjust the current value relative to it. timeCache
 * links RPCFire, showRealoding and CanFire.
 */
using CnControls;
using ObteZo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Tanks.CameraControl;
using Tanks.Effects;
using Tanks.Utilities;

namespace BelvoTix
{
    /// <summary>
    /// Extends Unit, which supplies rangerView, the stat pairs, Level, Experience, Camp, the buff
    /// helpers and EXPERIENCE_STORE used below. RPC targets here take a single object[] whose
    /// element types must match the unboxing casts exactly. For example, an int sent where a float
    /// is read throws an InvalidCastException.
    /// </summary>
    public class Tank : Unit
    {
        /// <summary>
        /// Used by setData for Life, Power and ShootSpeed: a stat starts at 70% of its table value
        /// and gains 3% per level. With Life 1000 at level 1 this gives 700 + 0.1 * 300 = 730, and
        /// level 10 gives the full 1000.
        /// </summary>
        public const float LEVEL_START_RATE = 0.7f; //初始值的比例
        /// <summary>
        /// Used by setData for MoveSpeed only: a stat starts at 90% and gains 1% per level. With
        /// MoveSpeed 20 at level 5 this gives 18 + 0.5 * 2 = 19.
        /// </summary>
        public const float LEVEL_START_RATE_SPEED = 0.9f; //初始值的比例

        /// <summary>
        /// Key in propDic that CanFire requires in Royale for non-TurretNPC tanks, and that
        /// BurstOutProp drops at random for Enemy-tagged tanks.
        /// </summary>
        public const int SHELL_PROP_ID = 1;

        /// <summary>
        /// 即使你放在正中间，瞄准点还是有一个范围，这个数值规定了这个范围的最小值。
        /// </summary>  
        public const float MIN_DISTANCE = 5f;
        /// <summary>
        /// 控制我移动方向量的
        /// </summary>  
        [System.NonSerialized]
        public const float m_TurnSpeed = 180f;
        /// <summary>
        /// The angle each turret in the air
        /// </summary>  
        [System.NonSerialized]
        public float MAX_ANGLE = 45f;
        /// <summary>
        /// The angle each turret to the ground
        /// </summary>  
        public const float MIN_ANGLE = 10f;
        public const float KEEP_TIME = 1;
        /// <summary>
        /// 决定震动的震级
        /// </summary>  
        [SerializeField]
        protected ExplosionSettings m_ExplosionSettings;    
        /// <summary>
        /// Filled in Start with the Players, Projectiles, Powerups and DestructibleHazards layers.
        /// It limits which colliders DoLogicalExplosion pushes.
        /// </summary>
        [System.NonSerialized]                              
        public int m_PhysicsMask;
        //坦克移动声音播放组件
        public AudioSource audioSource;
        //收集道具声音播放组件
        public AudioSource propAudioSource;
        //坦克移动声音
        public AudioClip moveClip;
        //收集道具声音
        public AudioClip propCollectClip;
        /// <summary>
        /// Set in Awake only when an object named "Controller" exists, otherwise null. FixedUpdate,
        /// RPCFire and RPCDead check it for null. SetNameRPC, BurstOutProp, AddRoyaleProp and
        /// UseProp use it directly, so they need it to be set.
        /// </summary>
        [System.NonSerialized]
        public ControllerBase cb;
        /// <summary>
        /// Assigned in Start by the isMine instance. AddRoyaleProp and UseProp compare cb.character
        /// with it to decide whether to refresh the local prop panel.
        /// </summary>
        public static GameObject LocalPlayerInstance;
        /// <summary>
        /// 子弹部分
        /// </summary>  
        [System.NonSerialized]
        public bool IsDead =false;
        /// <summary>
        /// 开火速度根据当前时间再减去最后一次开火的时间
        /// </summary>  
        private float timeCache;
        /// <summary>
        /// 坦克默认情况下是不会停下来的，开火的时候会有震动
        /// </summary>  
        [System.NonSerialized]
        public bool IsStop;
        /// <summary>
        /// The bullet GameObject when fire 
        /// </summary>  
        public GameObject bulletPrefabs;
        //被击中产生的爆炸
        public GameObject turrentExplosionPrefabs;
        //坦克死亡的爆炸
        public GameObject tankExplosinPrefabs;
        //狙击镜的界面
        public GameObject targetPrefabs;
        //增益状态的包含倒计时的GameObject
        public GameObject buffleStatusCanvas;
        /// <summary>
        /// Its fillAmount is set each frame by showBuffProgress to the fraction of the current buff
        /// time left.
        /// </summary>
        public Image buffleStatusImage;
        /// <summary>
        /// reloading 进度滚动
        /// </summary> 
        public GameObject reloadingProgress;
        /// <summary>
        /// reloading 文字提示
        /// </summary> 
        public Text reloadingText;
        /// <summary>
        /// 炮台
        /// </summary> 
        public GameObject turrent;
        /// <summary>
        /// Origin for the arc line drawn by showOverloadArc.
        /// </summary>
        public GameObject body;
        public GameObject turrentMat;
        /// <summary>
        /// The renderers on turrentMat and bodyMat are the ones SetSkin and SetCamp recolour; the
        /// Team camp colour overrides any skin.
        /// </summary>
        public GameObject bodyMat;
        /// <summary>
        /// 坦克的头顶血量条
        /// </summary> 
        public Slider slider;
        /// <summary>
        /// Update forces its world rotation to a fixed Euler angle every frame, so the name, health
        /// and level UI does not turn with the tank.
        /// </summary>
        public Canvas uiCanvas;
        /// <summary>
        /// nicName, flagImage and vipImage are filled only by SetNameRPC.
        /// </summary>
        public Text nicName;
        public Image flagImage;
        public Image vipImage;
        //坦克表情
        public GameObject expressionPanel;
        //装饰物显示位置
        public GameObject[] decorationPoints;
        //坦克的等级
        public Text levelText;
        //坦克的等级显示的进度条
        public Image levelProgress;
        //挂在坦克上的装饰物
        public List<GameObject> m_AttachedDecorations=new List<GameObject>();
        /// <summary>
        /// 收到伤害的时候会有红色闪烁,增益的界面，用携程控制的
        /// </summary>  
        [System.NonSerialized]
        public DamageOutlineFlash damageOutlineFlash;

        /// <summary>
        /// Shown by ControlMove while the stick is outside its dead zone, and stretched on x by the
        /// input strength.
        /// </summary>
        public Image movementImage;
        //移动方向
        [System.NonSerialized]
        public Vector3 moveDirection;
        /// <summary>
        /// 坦克所有基础能力的字典
        /// </summary>  
        [System.NonSerialized]
        public Dictionary<int, int> baseAbilityDic = new Dictionary<int, int>();
        /// <summary>
        /// 坦克拥有的能力字典
        /// </summary>  
        public Dictionary<int, int> abilityDic = new Dictionary<int, int>();
        //道具字典
        public Dictionary<int, int> propDic = new Dictionary<int, int>();
        /// <summary>
        /// Taken in Awake from the object named "UI". It can be null if that object lacks the
        /// component, so the ability and prop panels are guarded by null checks.
        /// </summary>
        public UIControllerExtend uce;
        //当前的装饰物
        public List<int> currentDecorations = new List<int>();
        //储存表情的文件夹
        public Sprite[] expressionSprites;

        //是否已经在地面了,用于伞兵的判断
        public bool isLand = false;
        /// <summary>
        /// Gravity. Just because 
        /// </summary>  
        public float gravity = 20.0f;
        /// <summary>
        /// Only the instance made by the most recent CreateMineGenerator call is kept.
        /// DestoryMineGenerator removes that one alone.
        /// </summary>
        private GameObject mineGenerator;
        /// <summary>
        /// 火焰喷射器的生成点
        /// </summary>  
        public GameObject fireInjectorPoint1;
        /// <summary>
        /// 火焰喷射器的生成点
        /// </summary>
        public GameObject fireInjectorPoint2;
        /// <summary>
        /// Set by CreateFireParticlenIjecto and destroyed together by DestoryFireParticlenIjecto.
        /// </summary>
        private GameObject fireInjector1;
        private GameObject fireInjector2;
        //压制火力的剩余火炮数量
        private int suppressionCurrentCount = 0;
        //压制火力上次开火的时间
        private float suppressionFireTime = 0;
        //压制火力开火间隔
        public float suppressionFireInterval = 0.2f;
        //压制火力的瞄准点
        private Vector3 suppressionTargetPostion;

        /// <summary>
        /// Loaded from Resources on the first showOverloadArc call, then reused.
        /// </summary>
        private GameObject overloadArcLinePrefab;

        /// <summary>
        /// buffEndTime and buffKeepTime are written by showBuffStatus and read each frame by
        /// showBuffProgress to draw the buff countdown.
        /// </summary>
        private float buffEndTime;
        private float buffKeepTime;

        public Tank()
        {
            moveDirection = Vector3.zero;
        }

        private void Awake()
        {
            // These lookups run before Start, so cb and uce already exist when Start and the first
            // Update use them. GameObject.Find("UI") must find an object, because GetComponent is
            // called on its result without a check.
            damageOutlineFlash = gameObject.GetComponent<DamageOutlineFlash>();
            uce = GameObject.Find("UI").GetComponent<UIControllerExtend>();
            if(GameObject.Find("Controller"))
            {
                cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            }
        }

        void Start()
        {
            // Every sprite in this Resources folder is loaded once here. ShowExpressionRPC later
            // picks one by name.
            expressionSprites = Resources.LoadAll<Sprite>("Graphics/UI/Default Sprite Asset");
            m_PhysicsMask = LayerMask.GetMask("Players", "Projectiles", "Powerups", "DestructibleHazards");
            // The isMine branch chooses the tank's look and tells the other instances. Remote
            // instances only hide their reload bar, because reload state matters only to the
            // player who fires.
            if (rangerView.isMine)
            {
                // Starting at -10 makes Time.time - timeCache at least 10 s. CanFire is then
                // already true whenever 60 / ShootSpeed is at most 10, that is, ShootSpeed of 6 or
                // more.
                timeCache = -10;
                Level = 1;
                UserData currentUser = GlobalManager.getUserData();
                //获取选中的坦克
                UserHeroData currentHero = currentUser.Heros.FirstOrDefault(a => a.IsBattle == true);
                if (currentHero != null)
                {
                    // Skins are applied only outside Team mode, because SetCamp repaints the same
                    // two materials red or blue there.
                    if (currentHero.CurrentColorID > 0)
                    {
                        if (GlobalManager.modeCategory != ModeCategory.Team)
                        {
                            // The local call comes first and then the same argument goes out
                            // through rangerView.RPC. Every other set-up step below repeats this
                            // pair.
                            SetSkin(new object[] { currentHero.CurrentColorID });
                            rangerView.RPC("SetSkin", ObteZo.CustomTarget.Othter, new object[] { currentHero.CurrentColorID });
                        }
                    }
                    if (GlobalManager.modeCategory == ModeCategory.Royale)
                    {
                        // In Royale every tank starts with the fixed decoration list {7}, whatever
                        // the hero has chosen. Update replaces it with the hero's own decorations
                        // when the tank first gets down to y 1 or below.
                        SetDecoration(new object[] { new List<int> { 7 } });
                        rangerView.RPC("SetDecoration", ObteZo.CustomTarget.Othter, new object[] { new List<int> { 7 } });
                    }
                    else
                    {
                        if (currentHero.CurrentDecorations != null&& currentHero.CurrentDecorations.Count>0)
                        {
                            SetDecoration(new object[] { currentHero.CurrentDecorations });
                            rangerView.RPC("SetDecoration", ObteZo.CustomTarget.Othter, new object[] { currentHero.CurrentDecorations });
                        }
                    }

                    if (GlobalManager.modeCategory == ModeCategory.Team)
                    {
                        SetCamp(new object[] { Camp });
                        rangerView.RPC("SetCamp", ObteZo.CustomTarget.Othter, new object[] { Camp });
                    }
                    // imageName is always empty on this path, so SetNameRPC's IsNullOrEmpty test
                    // hides the flag image on every instance.
                    string imageName = string.Empty;
                    SetNameRPC(new object[] { currentUser.Name, imageName, currentUser.IsVip });
                    rangerView.RPC("SetNameRPC", ObteZo.CustomTarget.Othter, new object[] { currentUser.Name, imageName, currentUser.IsVip });
                    // Only the remote instances get Life and LifeBase this way; this instance
                    // already holds them.
                    rangerView.RPC("SetLifeRPC", ObteZo.CustomTarget.Othter, new object[] { Life, LifeBase });

                }
                LocalPlayerInstance = gameObject;
                //加载基础的技能面板
                if (uce != null)
                {
                    AbilityPanel ap = uce.abiltyPanel.GetComponent<AbilityPanel>();
                    // ID must already be set, through setData, before Start runs, because it picks
                    // both the TankData row and the ability buttons.
                    TankData curTank = GameData.getSingleData<TankData>(ID);
                    ap.LoadButtons(curTank.Abilitys, ID);
                }
                List<BaseAbilityData> baseAbilityList = GameData.getAllData<BaseAbilityData>();
                foreach (BaseAbilityData item in baseAbilityList)
                {
                    // Every base ability starts at 0. Dictionary.Add throws on a repeated key, so
                    // this fill must run only once per instance.
                    baseAbilityDic.Add(item.ID, 0);
                }
            }
            else
            {
                reloadingProgress.transform.parent.gameObject.SetActive(false);
            }
            // Runs on every instance, not only the isMine one: the first tick is immediate, then
            // one per second.
            InvokeRepeating("LifeRecoveryHandle", 0, 1);
            if (GlobalManager.modeCategory == ModeCategory.Royale && rangerView != null && rangerView.isMine)
            {
                // The first poison check comes after 5 s and then every 5 s. Each poison buff
                // lasts exactly 5 s, so a tank that stays outside is poisoned without a gap.
                InvokeRepeating("PosionHandle", 5, 5);
            }


        }
        //圈外掉血
        public void PosionHandle()
        {
            // Does anything only when cb is a RoyaleController. Before isSafePlaceDisappear turns
            // true, a tank is poisoned when it is farther from the SafePlace-tagged object than
            // realSafePlaceRadius: with radius 50, a tank 60 away is hit and one 40 away is not. A
            // radius of 0 skips the check. After the zone disappears, every check poisons. Each
            // buff ticks every 1 s with value 10 until 5 s from now.
            RoyaleController rc = cb as RoyaleController;
            if (rc != null)
            {
                //安全区未消失时
                if (!rc.isSafePlaceDisappear)
                {
                    if (rc.realSafePlaceRadius != 0)
                    {
                        GameObject safePlace = GameObject.FindGameObjectWithTag("SafePlace");
                        if (safePlace != null)
                        {
                            float distance = Vector3.Distance(transform.position, safePlace.transform.position);
                            if (distance > rc.realSafePlaceRadius)
                            {
                                //掉血buff
                                PoisonBuff posionBuff = new PoisonBuff();
                                posionBuff.ExecuteCategory = ExecuteCategory.周期;
                                posionBuff.IntervalTime = 1.0;
                                posionBuff.EndTime = Time.time + 5.0f;
                                posionBuff.PropID = 100;
                                posionBuff.value = 10;
                                addLocalBuff(posionBuff);
                            }
                        }
                    }
                }
                else
                {
                    PoisonBuff posionBuff = new PoisonBuff();
                    posionBuff.ExecuteCategory = ExecuteCategory.周期;
                    posionBuff.IntervalTime = 1.0;
                    posionBuff.EndTime = Time.time + 5.0f;
                    posionBuff.PropID = 100;
                    posionBuff.value = 10;
                    addLocalBuff(posionBuff);
                }
            }
        }
        public void LifeRecoveryHandle()
        {
            // Adds LifeRecovery once per call and clamps the result to LifeBase. With Life 95,
            // LifeBase 100 and recovery 10, the 105 becomes 100. A recovery of zero or below
            // changes nothing.
            if (Life < LifeBase && LifeRecovery > 0)
            {
                Life += LifeRecovery;
                if (Life > LifeBase)
                {
                    Life = LifeBase;
                }
            }
        }
        /// <summary>
        /// 坦克的换肤功能
        /// </summary>  
        [RunRPC]
        public void SetSkin(object[] param)
        {
            // param[0] must be a boxed int colour ID. Its ColorData hex string becomes the colour
            // of both the turret and body materials.
            int skinId = (int)param[0];
            ColorData element = GameData.getSingleData<ColorData>(skinId);
            Color color = ColorUtils.hexToColor(element.Color);
            turrentMat.GetComponent<Renderer>().material.color = color;
            bodyMat.GetComponent<Renderer>().material.color = color;
        }
        /// <summary>
        /// 装饰物的效果
        /// </summary>  
        [RunRPC]
        public void SetDecoration(object[] param)
        {
            // Replaces currentDecorations with the given list; on a local call it is the hero's
            // own list object. Each decoration's Category indexes decorationPoints, so it must be
            // within the array. Each instance is parented to the point's parent, placed on the
            // point, and recorded in m_AttachedDecorations, so that landing and death can destroy
            // it.
            currentDecorations = param[0] as List<int>;
            if (currentDecorations != null && currentDecorations.Count > 0)
            {
                foreach (int decorationId in currentDecorations)
                {
                    DecorationData decorationData = GameData.getSingleData<DecorationData>(decorationId);
                    GameObject decorationPoint = decorationPoints[decorationData.Category];
                    GameObject decorationObj = Resources.Load<GameObject>(decorationData.Prefabs);
                    //坦克独自的装饰物
                    GameObject subRoyaleDecoration = GameObject.Instantiate(decorationObj, decorationPoint.transform.parent);

                    subRoyaleDecoration.transform.position = decorationPoint.transform.position;
                    subRoyaleDecoration.transform.rotation = decorationPoint.transform.rotation;
                    m_AttachedDecorations.Add(subRoyaleDecoration);
                }
            }
            // Bonuses are added on every call, so repeated calls stack. Team and Melee deaths
            // subtract them through RemoveDecorationAttributes before ResetPlayerRPC calls
            // SetDecoration again.
            AddDecorationAttributes();
        }

        /// <summary>
        /// Armor and Power gain the flat AttributeValue. MoveSpeed gains that fraction of
        /// MoveSpeedBase, truncated: with base 20, 0.1 adds 2 and 0.04 adds 0 (0.8 truncated).
        /// Categories not listed are ignored.
        /// </summary>
        public void AddDecorationAttributes()
        {
            if (currentDecorations != null && currentDecorations.Count > 0)
            {
                foreach (int decorationId in currentDecorations)
                {
                    DecorationData decorationData = GameData.getSingleData<DecorationData>(decorationId);
                    List<DecorationAdditionalAttribute> additionalAttributes = decorationData.AdditionalAttributes;
                    if (additionalAttributes != null && additionalAttributes.Count > 0)
                    {
                        foreach (DecorationAdditionalAttribute attribute in additionalAttributes)
                        {
                            switch ((AdditionalAttributeCategory)attribute.AttributeCategory)
                            {
                                case AdditionalAttributeCategory.Armor:
                                    Armor += (int)attribute.AttributeValue;
                                    break;
                                case AdditionalAttributeCategory.MoveSpeed:
                                    MoveSpeed += (int)(MoveSpeedBase * attribute.AttributeValue);
                                    break;
                                case AdditionalAttributeCategory.Power:
                                    Power += (int)attribute.AttributeValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts the same amounts AddDecorationAttributes added. It undoes them exactly only if
        /// currentDecorations and MoveSpeedBase have not changed in between.
        /// </summary>
        public void RemoveDecorationAttributes()
        {
            if (currentDecorations != null && currentDecorations.Count > 0)
            {
                foreach (int decorationId in currentDecorations)
                {
                    DecorationData decorationData = GameData.getSingleData<DecorationData>(decorationId);
                    List<DecorationAdditionalAttribute> additionalAttributes = decorationData.AdditionalAttributes;
                    if (additionalAttributes != null && additionalAttributes.Count > 0)
                    {
                        foreach (DecorationAdditionalAttribute attribute in additionalAttributes)
                        {
                            switch ((AdditionalAttributeCategory)attribute.AttributeCategory)
                            {
                                case AdditionalAttributeCategory.Armor:
                                    Armor -= (int)attribute.AttributeValue;
                                    break;
                                case AdditionalAttributeCategory.MoveSpeed:
                                    MoveSpeed -= (int)(MoveSpeedBase * attribute.AttributeValue);
                                    break;
                                case AdditionalAttributeCategory.Power:
                                    Power -= (int)attribute.AttributeValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 坦克阵营
        /// </summary>  
        [RunRPC]
        public void SetCamp(object[] param)
        {
            // Any value other than Red becomes Blue. The camp colour is written over both
            // materials, replacing any skin colour.
            ObteZo.Camp camp = (ObteZo.Camp)param[0];
            if (camp == ObteZo.Camp.Red)
            {
                Camp = ObteZo.Camp.Red;
                turrentMat.GetComponent<Renderer>().material.color = Color.red;
                bodyMat.GetComponent<Renderer>().material.color = Color.red;
            }
            else
            {
                Camp = ObteZo.Camp.Blue;
                turrentMat.GetComponent<Renderer>().material.color = Color.blue;
                bodyMat.GetComponent<Renderer>().material.color = Color.blue;
            }
        }
        /// <summary>
        /// param is [nickname string, flag image name string, vip int]. The flag is hidden if the
        /// image name is empty, if cb.IsShowIamge is false, or if the local user's IsShowFlag is 0.
        /// Each client therefore applies its own preference to every tank it shows. Otherwise the
        /// sprite is the entry of cb.flags whose name matches, or null. The VIP badge shows only
        /// for 1.
        /// </summary>
        [RunRPC]
        public void SetNameRPC(object[] param)
        {
            string nameStr = param[0] as string;
            string imageName = param[1] as string;
            int isVip = (int)param[2];
            nicName.text = nameStr;
            NickName = nameStr;
            ImageName = imageName;

            UserData currentUser = GlobalManager.getUserData();
            if (string.IsNullOrEmpty(imageName) || !cb.IsShowIamge||currentUser.IsShowFlag==0) //不显示军团旗帜
            {
                flagImage.gameObject.SetActive(false);
            }
            else
            {
                flagImage.gameObject.SetActive(true);
                flagImage.sprite = cb.flags.FirstOrDefault(a => a.name == imageName);
            }

            if (vipImage != null)
            {
                if (isVip == 1)
                {
                    vipImage.gameObject.SetActive(true);
                }
                else
                {
                    vipImage.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Both values must be boxed ints. Start sends this once so that remote instances begin
        /// with the owner's Life and LifeBase.
        /// </summary>
        [RunRPC]
        public void SetLifeRPC(object[] param)
        {
            int life = (int)param[0];
            int lifeBase = (int)param[1];
            Life = life;
            LifeBase = lifeBase;
        }

        /// <summary>
        /// Runs on every instance in this order: buff ticking, then isMine-only suppression fire
        /// and pickup attraction, then the Royale landing swap, then the reload, buff and UI-facing
        /// updates.
        /// </summary>
        void Update()
        {
            buffUpdate();
            //自动收集
            if (rangerView != null && rangerView.isMine)
            {
                //压制火力
                FireSuppressionFire();

                // No layer mask is used, so every collider within MagneticRange is checked. A
                // pickup's target is set only while it is null, so the first tank to claim a
                // pickup keeps it. Both pickup tags must carry a PropMoveHandle.
                Collider[] colliders = Physics.OverlapSphere(transform.position, MagneticRange);
                foreach (var collider in colliders)
                {
                    if (collider.tag.Equals("ExperienceCube"))
                    {
                        PropMoveHandle propRigidbody = collider.GetComponent<PropMoveHandle>();
                        if (propRigidbody.target == null)
                        {
                            propRigidbody.target = gameObject;
                        }
                    }
                    if (collider.tag.Equals("Prop"))
                    {
                        if (GlobalManager.modeCategory == ModeCategory.Royale)
                        {
                            RoyaleProp prop = collider.GetComponent<RoyaleProp>();
                            // In Royale a prop is attracted only while PropIsFull is false for its
                            // ID. A tank at its carry limit leaves it for others.
                            if (!PropIsFull(prop.ID))
                            {
                                PropMoveHandle propRigidbody = collider.GetComponent<PropMoveHandle>();
                                if (propRigidbody.target == null)
                                {
                                    propRigidbody.target = gameObject;
                                }
                            }
                        }
                        else
                        {
                            PropMoveHandle propRigidbody = collider.GetComponent<PropMoveHandle>();
                            if (propRigidbody.target == null)
                            {
                                propRigidbody.target = gameObject;
                            }
                        }

                    }
                }
            }
            // Happens once per life: when a Royale tank first reaches y 1 or below, the starting
            // decorations are destroyed on every instance. Then the isMine instance applies and
            // sends the hero's own decorations, and isLand stops it from repeating.
            if (!isLand && GlobalManager.modeCategory == ModeCategory.Royale)
            {
                Vector3 currentVector = transform.position;
                if (currentVector.y <= 1.0f)
                {
                    //脱下面板
                    if (m_AttachedDecorations != null && m_AttachedDecorations.Count > 0)
                    {
                        for (int i = 0; i < m_AttachedDecorations.Count; i++)
                        {
                            Destroy(m_AttachedDecorations[i]);
                        }
                    }
                    if (rangerView != null && rangerView.isMine)
                    {
                        //穿装饰物
                        UserData currentUser = GlobalManager.getUserData();
                        //获取选中的坦克
                        UserHeroData currentHero = currentUser.Heros.FirstOrDefault(a => a.IsBattle == true);
                        if (currentHero != null)
                        {
                            if (currentHero.CurrentDecorations != null && currentHero.CurrentDecorations.Count > 0)
                            {
                                SetDecoration(new object[] { currentHero.CurrentDecorations });
                                rangerView.RPC("SetDecoration", ObteZo.CustomTarget.Othter, new object[] { currentHero.CurrentDecorations });
                            }
                        }
                    }
                    isLand = true;
                }

            }
            showRealoding();
            showBuffProgress();
            uiCanvas.transform.rotation = Quaternion.Euler(new Vector3(-40, -120, 0));
            // Clamps the height so the tank never sinks below y 0.
            if (transform.position.y < 0)
            {
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            }
        }


        void FixedUpdate()
        {
            // Stick movement runs only for the tank the controller names as its character; other
            // instances are never moved here.
            if (cb != null && cb.character == gameObject)
            {
                ControlMove();
            }
        }
        public bool IsForwordBack(Vector3 vector)
        {

            // atan2(x, y) in degrees gives 0 for stick up and 90 for stick right, and adds the
            // same +60 SenstiveMove uses. The range -120..240 is wrapped to 0..360. The result is
            // true when the heading and the current yaw differ by 170 to 190 degrees either way.
            // Example: stick (0, 1) gives 60, and against yaw 240 the difference is -180, so true.
            float angleForword = Mathf.Atan2(vector.x, vector.y) * 180f / Mathf.PI + 60;
            float justForword = 0;
            if (angleForword < 0)
            {
                justForword = angleForword + 360;
            }
            else
            {
                justForword = angleForword;
            }
            float turnLeftOrRight = justForword - transform.localRotation.eulerAngles.y;
            if ((turnLeftOrRight > 170 && turnLeftOrRight < 190) || (turnLeftOrRight < -170 && turnLeftOrRight > -190))
            {
                return true;
            }

            return false;
        }
        private void ControlMove()
        {
            // The axes form an x/y vector. The dead zone is a squared length of 0.001, about 0.03
            // of full deflection. Image width is 1 + sqrMagnitude / 2, so full deflection gives
            // 1.5.
            Vector3 dir = new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
            if (dir.sqrMagnitude > 0.001f)
            {
                SenstiveMove(dir);
                movementImage.gameObject.SetActive(true);
                //dir .sqrMagnitude改变image的大小
                movementImage.transform.localScale = new Vector2(1+dir.sqrMagnitude / 2, 1);
            }
            else
            {
                movementImage.gameObject.SetActive(false);
                // Idle input stops the engine sound that SenstiveMove started.
                if (audioSource != null)
                {
                    if (audioSource.isPlaying)
                    {
                        audioSource.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// 方向盘控制的浮动移动
        /// </summary>  
        public void SenstiveMove(Vector3 vector)
        {

            // Only acts while IsWalk is true. The body turns toward the stick heading by at most
            // m_TurnSpeed * fixedDeltaTime degrees per step, which is 3.6 at a 0.02 s step. The
            // turret's world forward is saved first, and after the local rotation is set it is put
            // back flattened to y 0. That second assignment wins, so the turret keeps its aim
            // while the body turns.
            if (IsWalk)
            {
                //把鼠标转成角度
                float angleMouse = Mathf.Atan2(vector.x, vector.y) * 180f / Mathf.PI + 60;
                //身体和头部朝着一个方向
                Vector3 lastForword = turrent.transform.forward;
                float step = m_TurnSpeed * Time.fixedDeltaTime;
                Quaternion angleA = Quaternion.Euler(0, angleMouse, 0);
                transform.localRotation = Quaternion.RotateTowards(transform.localRotation, angleA, step);

                turrent.transform.localRotation = Quaternion.AngleAxis(-angleMouse, new Vector3(0, 1, 0));
                turrent.transform.forward = new Vector3(lastForword.x, 0, lastForword.z);
                // While IsStop holds (touching a non-listed obstacle) speed is a fixed 1.5 units/s
                // scaled by stick strength. Otherwise it is MoveSpeed / 20: MoveSpeed 100 at full
                // stick gives 5 units/s along the local forward.
                if (IsStop)
                {
                    transform.Translate(new Vector3(Vector3.forward.x,0,Vector3.forward.z) * Time.fixedDeltaTime * 1.5f * vector.magnitude);
                }
                else
                {
                    transform.Translate(Vector3.forward * Time.fixedDeltaTime * MoveSpeed / 20 * vector.magnitude);
                }
                
                // audioSource is used here without the null check ControlMove makes, so it must be
                // assigned on any tank that can walk.
                if (!audioSource.isPlaying)
                {
                    audioSource.clip = moveClip;
                    audioSource.Play();
                }

            }
        }
        //子弹速度根号对炮弹射程有影响
        private float getTimeRateByBulletSpeed(float timeRate)
        {
            // Both branches multiply by 2 - BulletSpeed, and the result is capped at 1 with no
            // lower bound. Example: BulletSpeed 1.2 and timeRate 0.5 give 0.4. BulletSpeed 0.5 and
            // 0.8 give 1.2, capped to 1. BulletSpeed 2 or more gives 0 or less.
            if (BulletSpeed > 1)
            {
                timeRate *= (1-(BulletSpeed-1));
            }
            else if (BulletSpeed <= 1)
            {
                timeRate *= (1 + (1 - BulletSpeed));
            }
            if (timeRate > 1)
            {
                timeRate = 1.0f;
            }
            return timeRate;
        }
        /// <summary>
        /// Adjusts the elevation fraction for bullet speed, then fires here and through
        /// rangerView.RPC with the turret's forward, so all instances share one direction.
        /// </summary>
        public void Fire(float disRate, float timeRate)
        {
            timeRate = getTimeRateByBulletSpeed(timeRate);
            RPCFire(new object[] {disRate, timeRate, ObteZo.SVector3.VToSV(turrent.transform.forward) });
            rangerView.RPC("RPCFire", ObteZo.CustomTarget.Othter, new object[] {disRate, timeRate,ObteZo.SVector3.VToSV(turrent.transform.forward) });
            // Arms suppression fire: the barrage counter is loaded and the target is set disRate
            // world units along the turret. Dividing by lossyScale.z cancels TransformPoint's
            // scaling. y is dropped to 0 so FireSuppressionFire aims at ground level.
            if (SuppressionCount > 0)
            {
                suppressionCurrentCount = SuppressionCount;
                Vector3 newVector = turrent.transform.TransformPoint(0f, 0f, disRate / turrent.transform.lossyScale.z);
                suppressionTargetPostion = new Vector3(newVector.x,0,newVector.z);
            }
        }
        /// <summary>
        /// param is [disRate float, timeRate float, SVector3 direction]. Elevation is MIN_ANGLE +
        /// (MAX_ANGLE - MIN_ANGLE) * timeRate: with the defaults and 0.5 that is 10 + 35 * 0.5 =
        /// 27.5 degrees.
        /// </summary>
        [RunRPC]
        public void RPCFire(object[] param)
        {
            float disRate = (float)param[0];
            float timeRate = (float)param[1];
            ObteZo.SVector3 sv = (ObteZo.SVector3)param[2];
            Vector3 forword = ObteZo.SVector3.SVtoV(sv);
            turrent.transform.forward = forword;
            //角度值
            float angle = MIN_ANGLE + ((MAX_ANGLE - MIN_ANGLE) / 1.0f) * timeRate;
            //是炮弹实例化
            GameObject shell = Instantiate(bulletPrefabs, turrent.transform.position + turrent.transform.forward, Quaternion.identity);
            shell.transform.forward = forword;
            shell.transform.Rotate(new Vector3(-angle, 0, 0));
            Bullet shellScript = shell.GetComponent<Bullet>();
            //炮弹的伤害值
            shellScript.power = Power;
            shellScript.parentObj = gameObject;
            shellScript.explosionRange = ExplosionRange;
            float velocity = MathUtils.GetVelocity(disRate - 1, angle, 25, 0);
            Rigidbody rigibody = shell.GetComponent<Rigidbody>();
            rigibody.velocity = shell.transform.forward * velocity;
            // Stops the shell from hitting the first child collider of its own tank.
            Physics.IgnoreCollision(shell.GetComponent<Collider>(), GetComponentInChildren<Collider>(),true);

            // timeCache is updated on every instance, so CanFire and the reload bar agree
            // everywhere. The muzzle effect spawns only where the local character is this tank or
            // within 35 units of it.
            timeCache = Time.time;
            if (cb != null && cb.character != null)
            {
                if (cb.character == gameObject || Vector3.Distance(cb.character.transform.position, transform.position) < 35)
                {
                    Instantiate(turrentExplosionPrefabs, turrent.transform.position + turrent.transform.forward, Quaternion.identity);
                }
            }
        }
        /// <summary>
        /// Sends the hit point and damage as [SVector3, int]. The RPC target creates a LaserBullet
        /// at the turret and hands it the end point, the turret transform, the damage and this
        /// tank.
        /// </summary>
        public void FireElectromagneticAttack(Vector3 attackPoint,int hurt)
        {
            RPCFireElectromagneticAttack(new object[] { ObteZo.SVector3.VToSV(attackPoint), hurt });
            rangerView.RPC("RPCFireElectromagneticAttack", ObteZo.CustomTarget.Othter, new object[] { ObteZo.SVector3.VToSV(attackPoint), hurt });
        }
        [RunRPC]
        public void RPCFireElectromagneticAttack(object[] param)
        {
            ObteZo.SVector3 sv = (ObteZo.SVector3)param[0];
            Vector3 endPosition = ObteZo.SVector3.SVtoV(sv);
            int hurt = (int)param[1];
            GameObject laserBulletObj = Resources.Load<GameObject>("Prefabs/LaserBullet");
            GameObject bullet = Instantiate(laserBulletObj, turrent.transform.position, Quaternion.identity);
            LaserBullet script = bullet.GetComponent<LaserBullet>();
            script.endPosition = endPosition;
            script.shooter = turrent.transform;
            script.hurt = hurt;
            script.parentTank = this;
        }
        /// <summary>
        /// The turret forward, power and range are sent as [SVector3, int, float]. The receiver
        /// spreads three shells from it.
        /// </summary>
        public void FireTacticalBomb(int bulletPower,float bulletRange)
        {
            RPCFireTacticalBomb(new object[] {  ObteZo.SVector3.VToSV(turrent.transform.forward), bulletPower,bulletRange});
            rangerView.RPC("RPCFireTacticalBomb", ObteZo.CustomTarget.Othter, new object[] {  ObteZo.SVector3.VToSV(turrent.transform.forward), bulletPower,bulletRange });
        }
        //发射战术炮弹
        [RunRPC]
        public void RPCFireTacticalBomb(object[] param)
        {
            // One shell flies straight ahead and two more are rotated +30 and -30 degrees about
            // world Y.
            ObteZo.SVector3 sv = (ObteZo.SVector3)param[0];
            Vector3 forword = ObteZo.SVector3.SVtoV(sv);
            int bulletPower = (int)param[1];
            float bulletRange = (float)param[2];
            //正前方
            GenerateFireBullet(forword, bulletPower, bulletRange);
            //左三十度
            Vector3 leftVector = Quaternion.AngleAxis(30, new Vector3(0, 1, 0))*forword;
            GenerateFireBullet(leftVector, bulletPower, bulletRange);
            //右三十度
            Vector3 rightVector = Quaternion.AngleAxis(-30, new Vector3(0, 1, 0)) * forword;
            GenerateFireBullet(rightVector, bulletPower, bulletRange);
        }

        /// <summary>
        /// Loads the prefab from Resources on every call. startPosition is the tank's own position,
        /// not the turret. The shell is scaled to 0.8, turned to the given direction and launched
        /// at a fixed 20 units/s.
        /// </summary>
        private void GenerateFireBullet(Vector3 forward, int bulletPower, float bulletRange)
        {
            GameObject ranshaodanObj = Resources.Load<GameObject>("Prefabs/Shell/Ranshaodan");
            GameObject ranshaodan = Instantiate(ranshaodanObj, turrent.transform.position, Quaternion.identity);
            HorizontalBullet ranshaodanScript = ranshaodan.GetComponent<HorizontalBullet>();
            ranshaodanScript.startPosition = transform.position;
            ranshaodanScript.bulletRange = bulletRange;
            ranshaodanScript.power = bulletPower;
            ranshaodanScript.parentObj = gameObject;
            ranshaodanScript.explosionRange = ExplosionRange;
            ranshaodan.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Rigidbody rigidbody = ranshaodan.GetComponent<Rigidbody>();
            
            ranshaodan.transform.forward =forward;
            rigidbody.velocity = ranshaodan.transform.forward * 20;
           
            Physics.IgnoreCollision(ranshaodan.GetComponent<Collider>(), GetComponentInChildren<Collider>(), true);
        }
        /// <summary>
        /// 设置穿甲弹的参数
        /// </summary>  
        public void FireArmorPiercing(int bulletPower, float bulletRange)
        {
            // Same send pattern as the tactical bomb, but the receiver spawns one shell.
            RPCFireArmorPiercing(new object[] { ObteZo.SVector3.VToSV(turrent.transform.forward), bulletPower, bulletRange });
            rangerView.RPC("RPCFireArmorPiercing", ObteZo.CustomTarget.Othter, new object[] { ObteZo.SVector3.VToSV(turrent.transform.forward), bulletPower, bulletRange });
        }

        [RunRPC]
        public void RPCFireArmorPiercing(object[] param)
        {
            // A single shell scaled 3 x 3 x 6 flies along the sent forward at a fixed 30 units/s,
            // faster than the 20 of the tactical bomb.
            ObteZo.SVector3 sv = (ObteZo.SVector3)param[0];
            Vector3 forword = ObteZo.SVector3.SVtoV(sv);
            int bulletPower= (int)param[1];
            float bulletRange= (float)param[2];
            GameObject armorPiercingObj = Resources.Load<GameObject>("Prefabs/Shell/CBPiercing");
            GameObject armorPiercing = Instantiate(armorPiercingObj, turrent.transform.position, Quaternion.identity);
            HorizontalBullet armorPiercingScript = armorPiercing.GetComponent<HorizontalBullet>();
            armorPiercingScript.power = bulletPower;
            armorPiercingScript.parentObj = gameObject;
            armorPiercingScript.explosionRange = ExplosionRange;
            armorPiercingScript.bulletRange = bulletRange;
            armorPiercingScript.startPosition = transform.position;
            
            armorPiercing.transform.localScale = new Vector3(3f, 3f, 6f);
            Rigidbody rigidbody = armorPiercing.GetComponent<Rigidbody>();
            armorPiercing.transform.forward = forword;
            rigidbody.velocity = armorPiercing.transform.forward * 30;
            
            Physics.IgnoreCollision(armorPiercing.GetComponent<Collider>(), GetComponentInChildren<Collider>(), true);
        }

        /// <summary>
        /// 开火的进度
        /// </summary>  
        public void showRealoding()
        {
            // ShootSpeed is shots per minute, so the reload takes 60 / ShootSpeed seconds: at 30
            // that is 2 s, and 1 s after firing the bar is at 0.5. With ShootSpeed 0 the float
            // division gives infinity, so the bar stays at 0. The text reads READY only at exactly
            // 1.
            float realoadingValue = 0;
            if (Time.time - timeCache >= 60 / (float)ShootSpeed)
            {
                realoadingValue = 1;
            }
            else
            {
                realoadingValue = (Time.time - timeCache) / (60 / (float)ShootSpeed);
            }
            if (reloadingProgress != null)
            {
                reloadingProgress.transform.localScale = new Vector3(realoadingValue, 1f, 1f);
            }
            if (reloadingText != null)
            {
                if (realoadingValue == 1)
                {
                    reloadingText.text = "READY";
                }
                else
                {
                    reloadingText.text = "RELOADING";
                }
            }
        }
        /// <summary>
        /// The checks run in order: protection, death, zero ShootSpeed (tested before the
        /// division), the Royale shell count, then the reload time. This method never uses up a
        /// shell; the caller must call UseProp(SHELL_PROP_ID) itself.
        /// </summary>
        public bool CanFire()
        {
            if (IsProtection)
            {
                return false;
            }
            if (IsDead)
            {
                return false;
            }
            if (ShootSpeed == 0)
            {
                return false;
            }
            if (GlobalManager.modeCategory == ModeCategory.Royale)
            {
                if (gameObject.tag != "TurretNPC")
                {
                    if (!PropCanUse(SHELL_PROP_ID))
                    {
                        return false;
                    }
                }
            }
            if (Time.time - timeCache >= 60 / (float)ShootSpeed)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Called 3 s after a Team or Melee death by the isMine instance. It respawns only if the
        /// UI object carries the controller for the current mode.
        /// </summary>
        private void DelayShowReSet()
        {
            if (GlobalManager.modeCategory == ModeCategory.Team)
            {
                GameObject uiGameObject = GameObject.Find("UI");
                if (uiGameObject != null)
                {
                    TeamUIController tuc = uiGameObject.GetComponent<TeamUIController>();
                    if (tuc != null)
                    {
                        Resurrection();
                    }
                }
            }
            else if (GlobalManager.modeCategory == ModeCategory.Melee)
            {
                GameObject uiGameObject = GameObject.Find("UI");
                if (uiGameObject != null)
                {
                    MeleeUIController muc = uiGameObject.GetComponent<MeleeUIController>();
                    if (muc != null)
                    {
                        Resurrection();
                    }
                }
            }

        }
        public void Resurrection()
        {
            // Looks up the Controller again each time; the local cb here hides the field of the
            // same name.
            GameObject controllerGameObject = GameObject.Find("Controller");
            if (controllerGameObject != null)
            {
                ControllerBase cb = controllerGameObject.GetComponent<ControllerBase>();
                if (cb != null)
                {
                    cb.ResetPlayer();
                }
            }
        }

        /// <summary>
        /// Applies the death here first and then through rangerView.RPC, so every instance hides or
        /// destroys the tank.
        /// </summary>
        public override void Dead(string attackName, string tartgetName, KillCategory killCategory)
        {
            RPCDead(new object[] { attackName, tartgetName, killCategory });
            rangerView.RPC("RPCDead", ObteZo.CustomTarget.Othter, new object[] { attackName, tartgetName, killCategory });
        }
        /// <summary>
        /// param is [attacker name, target name, KillCategory]. DeadCount rises on every instance.
        /// The TANK_DEAD_EXPERIENCE penalty is applied only by the isMine instance and never takes
        /// TotalScore below 0.
        /// </summary>
        [RunRPC]
        public void RPCDead(object[] param)
        {
            DeadCount++;
            string attackName = param[0] as string;
            string tartgetName = param[1] as string;
            KillCategory killCategory = (KillCategory)param[2];
            if (rangerView != null && rangerView.isMine)
            {
                TotalScore -= TANK_DEAD_EXPERIENCE;
                if (TotalScore < 0)
                {
                    TotalScore = 0;
                }
            }
            // Team and Melee keep the object inactive so ResetPlayerRPC can revive it. Decoration
            // bonuses are removed here so that the revive does not stack them.
            if (GlobalManager.modeCategory == ModeCategory.Team || GlobalManager.modeCategory == ModeCategory.Melee)
            {
                gameObject.SetActive(false);
                IsDead = true;
                ContinuousKillCount = 0;
                Rigidbody rigibody = gameObject.GetComponent<Rigidbody>();
                rigibody.Sleep();
                if (m_AttachedDecorations != null && m_AttachedDecorations.Count > 0)
                {
                    for (int i = 0; i < m_AttachedDecorations.Count; i++)
                    {
                        Destroy(m_AttachedDecorations[i]);
                    }
                    RemoveDecorationAttributes();
                }
                if (rangerView != null && rangerView.isMine)
                {
                    Invoke("DelayShowReSet", 3);
                    BurstOutProp();
                }
            }
            else if (GlobalManager.modeCategory == ModeCategory.Royale)
            {
                gameObject.SetActive(false);
                IsDead = true;
                ContinuousKillCount = 0;
                Rigidbody rigibody = gameObject.GetComponent<Rigidbody>();
                rigibody.Sleep();
                if (m_AttachedDecorations != null && m_AttachedDecorations.Count > 0)
                {
                    for (int i = 0; i < m_AttachedDecorations.Count; i++)
                    {
                        Destroy(m_AttachedDecorations[i]);
                    }
                }
                if (rangerView != null && rangerView.isMine)
                {
                    RoyaleController rc = cb as RoyaleController;
                    if (rc != null && rc.royaleState != RoyaleState.End)
                    {
                        rc.royaleState= RoyaleState.GameOver;
                    }
                    BurstOutProp();
                }
            }
            else
            {
                // In any other mode the object is destroyed. Object.Destroy takes effect after the
                // current frame, so the explosion and tips below still run.
                UnityEngine.Object.Destroy(gameObject);
            }
            if (GlobalManager.modeCategory == ModeCategory.Team && rangerView.isMine)
            {
                RemoveFromResourcePoint();
            }
            // Passing null as ignoreObject means no collider is skipped.
            DoLogicalExplosion(gameObject.transform.position, null);
            if (cb != null && cb.character != null)
            {
                //这里要判断是不是自己，或者距离太远就不进行闪光的表现了
                if (cb.character == gameObject || Vector3.Distance(cb.character.transform.position, transform.position) < 30)
                {
                    Instantiate(tankExplosinPrefabs, transform.position, Quaternion.identity);
                    // The shake uses m_ExplosionSettings.shakeMagnitude for 0.5 s, only under the
                    // same self-or-within-30-units test as the explosion prefab.
                    Singleton<ScreenShakeController>.s_Instance.DoShake(gameObject.transform.position, m_ExplosionSettings.shakeMagnitude, 0.5f);
                }
            }
            ShowKillTips(attackName, tartgetName, killCategory);
        }
        /// <summary>
        /// 坦克死亡增加资源
        /// </summary>  
        public void BurstOutProp()
        {
            // Every death drops 4 experience cubes at random points within 7 units on the ground
            // plane. In Royale each carried prop also drops count / DozenCount pickups, with
            // integer division: 25 shells with DozenCount 10 drop 2, and the remaining 5 are lost.
            // DozenCount must be non-zero.
            if (GlobalManager.modeCategory == ModeCategory.Melee|| GlobalManager.modeCategory == ModeCategory.Team)
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector2 circleVector = UnityEngine.Random.insideUnitCircle * 7;
                    Vector3 propVector = transform.position+new Vector3(circleVector.x,0,circleVector.y);
                    cb.SpawSingleExperienceCube(propVector);
                }
            }
            else if (GlobalManager.modeCategory == ModeCategory.Royale)
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector2 circleVector = UnityEngine.Random.insideUnitCircle * 7;
                    Vector3 propVector = transform.position + new Vector3(circleVector.x, 0, circleVector.y);
                    cb.SpawSingleExperienceCube(propVector);
                }
                foreach (int propID in propDic.Keys)
                {
                    if (propDic[propID] > 0)
                    {
                        
                        RoyalePropData propData = GameData.getSingleData<RoyalePropData>(propID);
                        // Enemy-tagged tanks ignore their shell count and drop 0, 1 or 2 shell
                        // pickups, since Random.Range with ints excludes its upper bound.
                        if (gameObject.tag == "Enemy"  &&  propID == Tank.SHELL_PROP_ID)
                        {
                            int shellCount = UnityEngine.Random.Range(0, 3);
                            for(int i = 0; i < shellCount; i++)
                            {
                                Vector2 circleVector = UnityEngine.Random.insideUnitCircle * 7;
                                Vector3 propVector = transform.position + new Vector3(circleVector.x, 0, circleVector.y);
                                ObteZowork.InstantiateSceneObject(propData.Prefabs, propVector);
                            }
                        }
                        else
                        {
                            int propCount = propDic[propID] / propData.DozenCount;
                            for (int i = 0; i < propCount; i++)
                            {
                                Vector2 circleVector = UnityEngine.Random.insideUnitCircle * 7;
                                Vector3 propVector = transform.position + new Vector3(circleVector.x, 0, circleVector.y);
                                ObteZowork.InstantiateSceneObject(propData.Prefabs, propVector);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes at most one occupier entry per point. The break right after RemoveAt avoids
        /// stepping over the shifted index.
        /// </summary>
        public void RemoveFromResourcePoint()
        {
            GameObject[] goArray = GameObject.FindGameObjectsWithTag("ResourcePoint");
            if (goArray != null && goArray.Length > 0)
            {
                foreach (GameObject go in goArray)
                {
                    ResourcePoint rp = go.GetComponent<ResourcePoint>();
                    if (rp != null && rp.occupiers != null)
                    {
                        for (int i = 0; i < rp.occupiers.Count; i++)
                        {
                            if (rp.occupiers[i].Tank == this)
                            {
                                rp.occupiers.RemoveAt(i);
                                break;
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// 测试碰撞
        /// </summary>  
        private void DoLogicalExplosion(Vector3 explosionPosition, GameObject ignoreObject)
        {
            // The search radius is the larger of explosionRadius and physicsRadius, limited to
            // m_PhysicsMask. Force goes only to enabled PhysicsAffected parents whose collider
            // transform lies within physicsRadius.
            Collider[] colliders = Physics.OverlapSphere(explosionPosition, Mathf.Max(m_ExplosionSettings.explosionRadius, m_ExplosionSettings.physicsRadius), m_PhysicsMask);

            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject == ignoreObject)
                {
                    continue;
                }

                Vector3 direction = colliders[i].transform.position - explosionPosition;
                float distance = direction.magnitude;

                PhysicsAffected rb = colliders[i].GetComponentInParent<PhysicsAffected>();
                if (rb != null && rb.enabled && distance < m_ExplosionSettings.physicsRadius)
                {
                    rb.ApplyForce(m_ExplosionSettings.physicsForce, explosionPosition, m_ExplosionSettings.physicsRadius);
                }
            }
        }
        /// <summary>
        /// The kill sound plays through whatever MonoBehaviourBase sits on the object named "UI".
        /// The format puts the localized text for key "45" between attacker and target, in colour,
        /// because the format places argument 2 in the middle.
        /// </summary>
        public void ShowKillTips(string attackName, string tartgetName, KillCategory killCategory)
        {
            GameObject uiGameObject = GameObject.Find("UI");
            if (uiGameObject != null)
            {
                MonoBehaviourBase uiController = uiGameObject.GetComponent<MonoBehaviourBase>();
                if (uiController != null)
                {
                    uiController.PlayKillSound(attackName, tartgetName, killCategory);
                }
            }

            string killString = GameData.getText("45");
            string tips = String.Format("{0} <color=#00ffffff>{2}</color> {1}", attackName, tartgetName, killString);
            TipsUtils.ShowKillTips(tips);
        }
        public void OnCollisionEnter(Collision c)
        {

            // Runs only where rangerView.isMine. Touching anything whose tag is not in the list
            // sets IsStop, which slows SenstiveMove; OnCollisionExit clears it for the same tags.
            if (rangerView != null && rangerView.isMine)
            {
                if (c.gameObject.tag != "Tank" && c.gameObject.tag != "Plane" && c.gameObject.tag != "Bullet" && c.gameObject.tag != "Enemy" && c.gameObject.tag != "HeliPad"
                    && c.gameObject.tag != "Crate" && c.gameObject.tag != "TurretNPC")
                {
                    IsStop = true;
                }

                GameObject b = c.gameObject;
                if (b.tag == "Tank" || b.tag=="Enemy")
                {
                    //当b b的坐标减去自身坐标后乘以25的速度弹出去
                    Vector3 bVector = (b.transform.position - transform.position);
                    //当碰撞的票数大于1的时候需要做一个转换
                    Vector3 resultVector = CollisionPositionHandle(bVector)*25;
                    //地图是有边界的，自己不会出界就行
                    Unit other = b.GetComponent<Unit>();
                    Unit my = gameObject.GetComponent<Unit>();
                    Tank tank = other.GetComponent<Tank>();
                    // Damage and push apply only when the other object has a Tank and this tank's
                    // CollisionDamage is above 0. The push is applied directly on the struck tank
                    // here and sent through that tank's own rangerView.
                    if (tank != null && my.CollisionDamage > 0)
                    {
                        tank.TakeDamage(CollisionDamage, my);
                        tank.GetCollisionHurt(new object[] { ObteZo.SVector3.VToSV(resultVector) });
                        tank.rangerView.RPC("GetCollisionHurt", ObteZo.CustomTarget.Othter, new object[] { ObteZo.SVector3.VToSV(resultVector) });
                    }
                }
                
            }
        }
        [RunRPC]
        public void GetCollisionHurt(object[] param)
        {
            // param is [SVector3]. It replaces the rigidbody's velocity outright rather than
            // adding to it.
            ObteZo.SVector3 sv = (ObteZo.SVector3)param[0];
            Vector3 velocity = ObteZo.SVector3.SVtoV(sv);
            transform.GetComponent<Rigidbody>().velocity = velocity;
        }

        public void OnCollisionExit(Collision c)
        {
            // Unlike OnCollisionEnter this has no isMine check, so IsStop is cleared on every
            // instance.
            if (c.gameObject.tag != "Tank" && c.gameObject.tag != "Plane" && c.gameObject.tag != "Bullet" && c.gameObject.tag != "Enemy" && c.gameObject.tag != "HeliPad"
                && c.gameObject.tag != "Crate" && c.gameObject.tag != "TurretNPC")
            {
                IsStop = false;
            }
        }
        public override void OnRangerSerializeRead(System.IO.BinaryReader br)
        {
            // Reads must keep the exact order and Int32 types that OnRangerSerializePush writes:
            // KillCount, DeadCount, TotalScore.
            KillCount = br.ReadInt32();
            DeadCount = br.ReadInt32();
            TotalScore = br.ReadInt32();
        }

        public override void OnRangerSerializePush(NetPacket pack)
        {
            pack.Push(KillCount);
            pack.Push(DeadCount);
            pack.Push(TotalScore);
        }
        public void setData(TankData data, float rate, int level)
        {
            // A level of 0 is treated as 1. Only Life, Power, MoveSpeed and ShootSpeed grow with
            // level; the other stats are only scaled by rate. Example: Life 1000, level 3, rate 1
            // gives 700 + 0.3 * 300 = 790.
            if (level == 0)
            {
                level = 1;
            }
            float life = data.Life * LEVEL_START_RATE + level / 10f * (data.Life * 0.3f);
            float power= data.Power * LEVEL_START_RATE + level / 10f * (data.Power  * 0.3f);
            float moveSpeed = data.MoveSpeed * LEVEL_START_RATE_SPEED + level / 10f * (data.MoveSpeed  * (1 - LEVEL_START_RATE_SPEED));
            float shootSpeed= data.ShootSpeed * LEVEL_START_RATE + level/ 10f * (data.ShootSpeed* 0.3f);
            // Each current stat and its *Base start equal; integer stats are truncated after
            // scaling. Level itself is not set here.
            ID = data.ID;
            Life = (int)(life * rate);
            LifeBase = (int)(life * rate);
            MoveSpeed = (int)(moveSpeed * rate);
            MoveSpeedBase = (int)(moveSpeed * rate);
            ShootSpeed = (int)(shootSpeed * rate);
            ShootSpeedBase = (int)(shootSpeed * rate);
            Power = (int)(power * rate);
            PowerBase = (int)(power * rate);
            ExplosionRange = data.ExplosionRange * rate;
            ExplosionRangeBase = data.ExplosionRange * rate;
            AttackRange = data.AttackRange * rate;
            AttackRangeBase = data.AttackRange * rate;
            MagneticRange = data.MagneticRange * rate;
            MagneticRangeBase = data.MagneticRange * rate;
            LifeRecovery = (int)(data.LifeRecovery * rate);
            LifeRecoveryBase = (int)(data.LifeRecovery * rate);
            ViewSize = (int)(data.ViewSize * rate);
            ViewSizeBase = (int)(data.ViewSize * rate);
            Vampire = data.Vampire * rate;
            VampireBase = data.Vampire * rate;
            Armor = (int)(data.Armor * rate);
            ArmorBase = (int)(data.Armor * rate);
            ArmorPenetration = data.ArmorPenetration * rate;
            ArmorPenetrationBase = data.ArmorPenetration * rate;
            ExperienceSpeed =data.ExperienceSpeed * rate;
            ExperienceSpeedBase = data.ExperienceSpeed * rate;
            CollisionDamage = (int)(data.CollisionDamage * rate);
            CollisionDamageBase = (int)(data.CollisionDamage * rate);
            DodgeChance = data.DodgeChance * rate;
            DodgeChanceBase = data.DodgeChance * rate;
            CritChance = data.CritChance * rate;
            CritChanceBase = data.CritChance * rate;
            BulletSpeed = data.BulletSpeed * rate;
            BulletSpeedBase = data.BulletSpeed * rate;

        }
        //经验值满了后的层级变化
        public override void LevelUp()
        {
            // Each level-up adds one pending pick to the base ability panel and opens it if
            // hidden. The new level text is applied here and through rangerView.RPC.
            Level++;
            if (uce != null)
            {
                BaseAbilityPanel ap = uce.baseAbilityPanel.GetComponent<BaseAbilityPanel>();
                
                ap.showCount++;
                if (!ap.gameObject.activeInHierarchy)
                {
                    ap.Show();
                }
            }
            RefreshLevelText(new object[] { Level });
            rangerView.RPC("RefreshLevelText", ObteZo.CustomTarget.Othter, new object[] { Level });

        }
        /// <summary>
        /// param is [int level]; it only updates the overhead level label.
        /// </summary>
        public void RefreshLevelText(object[] param)
        {
            int level = (int)param[0];
            levelText.text = level.ToString();
        }

        public void AddTankExperience(int add)
        {
            // AddExperience runs first, so any level-up has already happened before the bar is
            // drawn. At level 20 and above the bar is no longer updated. The divisor
            // EXPERIENCE_STORE[Level - 1] needs entries for levels 1 to 19: Experience 50 out of
            // 200 gives a fill of 0.25.
            AddExperience(add);
            if (Level >= 20)
            {
                return;
            }
            int totalExperience = EXPERIENCE_STORE[Level - 1];
            float rateValue = (float)Experience / (float)totalExperience;
            RefreshExperienceBar(new object[] { rateValue });
            rangerView.RPC("RefreshExperienceBar", ObteZo.CustomTarget.Othter, new object[] { rateValue });
        }
        public void RefreshExperienceBar(object[] param)
        {
            // param is [float]. Unboxing fails if the value arrives as another type.
            float rateValue = (float)param[0];
            levelProgress.fillAmount = rateValue;
        }
        /// <summary>
        /// 升级能力
        /// </summary>  
        public void AbilityHandle(int abilityID)
        {
            // The ability ID picks the stat, and BaseAbilityData.Value is the step. IDs 3, 4, 6
            // and 7 add that fraction of the matching *Base, for example 0.1 of MoveSpeedBase 20
            // adds 2. The others add flat amounts. ID 1 raises both Life and LifeBase, and ID 5
            // lowers MAX_ANGLE, which narrows RPCFire's elevation range. Unknown IDs change
            // nothing.
            BaseAbilityData bad = GameData.getSingleData<BaseAbilityData>(abilityID);
            float value = bad.Value;
            switch (abilityID)
            {
                case 1:
                    Life += (int)value;
                    LifeBase += (int)value;
                    break;
                case 2:
                    Power += (int)value;
                    break;
                case 3:
                    MoveSpeed += (int)(value * MoveSpeedBase);
                    break;
                case 4:
                    ShootSpeed += (int)(value * ShootSpeedBase);
                    break;
                case 5:
                    //灵敏度没有基础值
                    MAX_ANGLE -= (int)value;
                    break;
                case 6:
                    ExplosionRange += value * ExplosionRangeBase;
                    break;
                case 7:
                    AttackRange += value * AttackRangeBase;
                    break;
                case 8:
                    MagneticRange += value;
                    break;
                case 9:
                    LifeRecovery += (int)value;
                    break;
                case 10:
                    //无视野
                    if (transform.tag == "Tank")
                    {
                        ViewSize += value;
                        Camera.main.GetComponent<Camera>().orthographicSize = ViewSize;
                    }
                    break;
                case 11:
                    Vampire += value;
                    break;
                case 12:
                    //增加护甲
                    Armor += (int)value;
                    break;
                case 13:
                    //穿甲
                    ArmorPenetration += value;
                    break;
                case 14:
                    ExperienceSpeed += value;
                    break;
            }
        }
        /// <summary>
        /// 对碰撞后的响应的矢量进行处理
        /// </summary>
        private Vector3 CollisionPositionHandle(Vector3 vec)
        {
            // When x or z exceeds 3 in size, the whole vector is divided by the larger of them, so
            // that component becomes 1 or -1. Example: (6, 0, -2) becomes (1, 0, -0.33), while (2,
            // 0, 1) is left as it is.
            float absX = Mathf.Abs(vec.x);
            float absZ = Mathf.Abs(vec.z);
            if (absX > 3 || absZ > 3)
            {
                if (absX > absZ)
                {
                    vec = vec / absX;
                }
                else
                {
                    vec = vec / absZ;
                }
            }
            return vec;
        }

        public GameObject CreateMineGenerator(float dropInterval,int hurt)
        {
            GameObject gameObj = Resources.Load<GameObject>("Prefabs/MineGenerator");
            // The generator is a child of the tank, so it moves and is deactivated with it. Each
            // call replaces the reference kept in mineGenerator.
            mineGenerator= Instantiate(gameObj, base.transform);
            MineGenerator mineGeneratorscript = mineGenerator.GetComponent<MineGenerator>();
            mineGeneratorscript.GeneratorInterval = dropInterval;
            mineGeneratorscript.MineDamage = hurt;
            return mineGenerator;
        }

        public void DestoryMineGenerator()
        {
            // The Unity object truth test also treats an already destroyed generator as absent.
            if (mineGenerator)
            {
                Destroy(mineGenerator);
            }
        }

        /// <summary>
        /// Each injector is placed on its point, faces the turret's forward, and is parented to the
        /// turret so that it turns with the aim. A missing point skips that injector.
        /// </summary>
        public void CreateFireParticlenIjecto(float distance)
        {
            if (fireInjectorPoint1 != null)
            {
                GameObject fireInjectorobj = Resources.Load<GameObject>("Prefabs/FireParticlenIjector");
                fireInjector1 = Instantiate(fireInjectorobj, fireInjectorPoint1.transform.position, Quaternion.LookRotation(turrent.transform.forward), turrent.transform);
                FireAttackBullet script = fireInjector1.GetComponent<FireAttackBullet>();
                script.parentTank = this;
            }
            if (fireInjectorPoint2 != null)
            {
                GameObject fireInjectorobj = Resources.Load<GameObject>("Prefabs/FireParticlenIjector");
                fireInjector2 = Instantiate(fireInjectorobj, fireInjectorPoint2.transform.position, Quaternion.LookRotation(turrent.transform.forward), turrent.transform);
                FireAttackBullet script = fireInjector2.GetComponent<FireAttackBullet>();
                script.parentTank = this;
            }
        }

        public void DestoryFireParticlenIjecto()
        {
            Destroy(fireInjector1);
            Destroy(fireInjector2);
        }

        public void FireSuppressionFire()
        {
            // Fires one extra shell per interval until the barrage counter armed in Fire runs out:
            // at 0.2 s and a count of 5 that takes about 1 s. Each aim point is up to 10 units
            // from the stored target.
            if (suppressionCurrentCount > 0 && Time.time - suppressionFireTime > suppressionFireInterval)
            {
                Vector2 randomCircle= UnityEngine.Random.insideUnitCircle * 10f;
                Vector3 targetPosition = suppressionTargetPostion + new Vector3(randomCircle.x,0f,randomCircle.y);
                // The shot distance is clamped between MIN_DISTANCE and AttackRange: with
                // AttackRange 30, a point 35 away fires at 30 and one 2 away fires at 5.
                float distance = Vector3.Distance(targetPosition, transform.position);
                if (distance > AttackRange)
                {
                    distance = AttackRange;
                }
                if (distance < MIN_DISTANCE)
                {
                    distance = MIN_DISTANCE;
                }
                Vector3 targetVector = targetPosition - transform.position;
                ObteZo.SVector3 sv = ObteZo.SVector3.VToSV(targetVector);
                // These shots skip Fire, so there is no bullet-speed adjustment and no re-arming,
                // and the elevation fraction is always 0.5. Each one goes through RPCFire, which
                // resets timeCache and so restarts the normal reload.
                RPCFire(new object[] { distance, 0.5f, sv });
                rangerView.RPC("RPCFire", ObteZo.CustomTarget.Othter, new object[] { distance, 0.5f, sv });
                suppressionCurrentCount--;
                suppressionFireTime = Time.time;
            }
            
        }

        /// <summary>
        /// param is [SVector3 spawn point, List&lt;int&gt; decorations]. It restores health on both
        /// Unit and TankHealth, clears buffs and state flags, and reapplies decorations, which adds
        /// their bonuses again. It then moves and reactivates the tank, and sets the
        /// RangerTransformView target to the spawn point.
        /// </summary>
        [RunRPC]
        public void ResetPlayerRPC(object[] param)
        {
            ObteZo.SVector3 sv = (ObteZo.SVector3)param[0];
            List<int> decorations = param[1] as List<int>;

            Life = LifeBase;
            removeAllBuff();
            IsDead = false;
            IsStop = false;
            IsProtection = false;
            transform.GetComponent<TankHealth>().CurrentHealth = LifeBase;
            if (decorations != null && decorations.Count > 0)
            {
                SetDecoration(new object[] { decorations });
            }
            Vector3 initVector = ObteZo.SVector3.SVtoV(sv);
            transform.position = initVector;
            gameObject.SetActive(true);
            RangerTransformView rtv = gameObject.GetComponent<RangerTransformView>();
            if (rtv != null)
            {
                rtv.playerPosition = initVector;
            }
        }

        /// <summary>
        /// The sprite is chosen by name from those loaded in Start, or null if none matches. The
        /// panel needs a child named "Image". showTime marks when the expression appeared.
        /// </summary>
        [RunRPC]
        public void ShowExpressionRPC(object[] param)
        {
            string spriteName = param[0] as string;
            expressionPanel.gameObject.SetActive(true);

            Image expressionImage = expressionPanel.transform.Find("Image").GetComponent<Image>();
            expressionImage.sprite = expressionSprites.FirstOrDefault(a => a.name == spriteName);
            TankExpressionPanel script = expressionPanel.GetComponent<TankExpressionPanel>();
            script.showTime = Time.time;
        }

        public void playPropCollectSound()
        {
            // Uses its own AudioSource so pickup sounds do not cut off the engine loop on
            // audioSource.
            propAudioSource.clip = propCollectClip;
            propAudioSource.Play();
        }

        /// <summary>
        /// An existing prop is raised and then capped at CarryCount: with 25 carried, a cap of 30
        /// and 10 more, the result is 30. A prop not yet in the dictionary is added at the given
        /// count without the cap.
        /// </summary>
        public void AddRoyaleProp(int propID, int count)
        {
            if (propDic.ContainsKey(propID))
            {
                propDic[propID] += count;
                RoyalePropData scriptRoyalePropData = GameData.getSingleData<RoyalePropData>(propID);
                if (propDic[propID] > scriptRoyalePropData.CarryCount)
                {
                    propDic[propID] = scriptRoyalePropData.CarryCount;
                }
            }
            else
            {
                propDic.Add(propID, count);
            }
            // The prop panel is refreshed only in Royale, and only for the tank the local
            // controller controls.
            if (GlobalManager.modeCategory == ModeCategory.Royale && uce != null && cb.character == LocalPlayerInstance && uce.restorePanel != null)
            {
                RestorePanel script = uce.restorePanel.GetComponent<RestorePanel>();
                script.ShowAndRefreshRoyalePropPanel();
            }
        }
        /// <summary>
        /// An ID never collected counts as not full. The test is exact equality with CarryCount.
        /// </summary>
        public bool PropIsFull(int propID)
        {
            bool isFull = false;
            if (propDic.ContainsKey(propID))
            {
                RoyalePropData scriptRoyalePropData = GameData.getSingleData<RoyalePropData>(propID);
                if (propDic[propID] == scriptRoyalePropData.CarryCount)
                {
                    isFull = true;
                }
            }
            return isFull;
        }
        /// <summary>
        /// A prop can be used only with a count of at least 1; a missing ID counts as 0.
        /// </summary>
        public bool PropCanUse(int propID)
        {
            bool canUse = false;
            if (propDic.ContainsKey(propID))
            {
                int count = propDic[propID];
                if (count >= 1)
                {
                    canUse = true;
                }
            }
            return canUse;
        }

        public void UseProp(int propID)
        {
            // Nothing is used when the count is 0, but the panel refresh below still runs.
            if (PropCanUse(propID))
            {
                propDic[propID] -= 1;
            }
            if (GlobalManager.modeCategory == ModeCategory.Royale && uce != null && cb.character == LocalPlayerInstance && uce.restorePanel != null)
            {
                RestorePanel script = uce.restorePanel.GetComponent<RestorePanel>();
                script.ShowAndRefreshRoyalePropPanel();
            }
        }

        public void showOverloadArc(Transform end)
        {
            if (overloadArcLinePrefab == null)
            {
                overloadArcLinePrefab = Resources.Load<GameObject>("Prefabs/OverloadArcLine");
            }
            // A new arc instance is created at the body on every call, and the script draws it
            // from the body to end.
            GameObject overloadArcLineobj = Instantiate(overloadArcLinePrefab, body.transform.position, Quaternion.identity);
            OverloadArcLine script = overloadArcLineobj.GetComponent<OverloadArcLine>();
            script.show(body.transform, end);
        }
        private void showBuffProgress()
        {
            if (Time.time < buffEndTime)
            {
                // The fill is time left divided by total duration: a buff started at 10 s ending
                // at 15 s fills 0.6 at 12 s. The canvas is hidden once the end time passes.
                float fillAmount = (buffEndTime - Time.time) / buffKeepTime;
                if (buffleStatusImage != null)
                {
                    buffleStatusImage.fillAmount = fillAmount;
                }
            }
            else
            {
                if (buffleStatusCanvas != null)
                {
                    buffleStatusCanvas.SetActive(false);
                }
            }
        }
        public void showBuffStatus(float endTime)
        {
            buffEndTime = endTime;
            // The duration is measured from this call. An endTime already past gives a duration of
            // 0 or less, and showBuffProgress hides the canvas again on the next frame.
            buffKeepTime = endTime-Time.time;
            if (buffleStatusCanvas != null)
            {
                buffleStatusCanvas.SetActive(true);
            }
        }
    }
}
