/*
 * Base class for timed unit effects: subclasses override execute for the effect on apply,
 * executeInterval for periodic ticks, removeFrom to undo it, and ToStuct and Init to convert to
 * and from BuffStuct. StuctToBuff picks the subclass from BuffStuct.BuffCategory and lets it fill
 * itself through Init. The base methods do nothing, and the base ToStuct returns an empty struct.
 */
using UnityEngine;

namespace BelvoTix
{
    public class Buff
    {
        public int ID { get; set; }
        public float StartTime { get; set; }
        public float EndTime { get; set; }
        public float LastExecuteTime { get; set; }
        public double IntervalTime { get; set; } //周期时间,单位秒
        public Unit ParentUnit { get; set; } //Buff的执行单位
        public ExecuteCategory ExecuteCategory { get; set; }
        public Ability Ability { get; set; }
        public int PropID { get; set; }
        public bool isFirstExecute = false; //每个状态第一次执行周期效果的时候，立即执行
        public BuffCategory BuffCategory { get; set; }

        public virtual void execute(Unit unit) {

        }

        /// <summary>
        /// 周期执行部分代码
        /// </summary>
        /// <param name="unit"></param>
        public virtual void executeInterval(Unit unit) {

        }

        public virtual void removeFrom(Unit unit) {

        }

        public virtual BuffStuct ToStuct() {
            // Subclasses without this override send a default BuffStuct, whose BuffCategory is the
            // enum's zero value.
            return new BuffStuct();
        }

        public virtual void Init(BuffStuct buffStuct) {
            
        }

        /// <summary>
        /// Rebuilds a buff from its network form.
        /// </summary>
        public static Buff StuctToBuff(BuffStuct buffStuct) {
            // A category with no case below keeps this plain Buff, whose Init does nothing, so it
            // comes back with default fields.
            Buff buff = new Buff();
            // Each listed BuffCategory maps to one subclass; a new buff type needs a case here or
            // it arrives as a plain Buff.
            switch (buffStuct.BuffCategory) {
                case BuffCategory.AddAttackBuff:
                    buff = new AddAttackBuff();
                    break;
                case BuffCategory.AddMoveSpeedBuff:
                    buff = new AddMoveSpeedBuff();
                    break;
                case BuffCategory.AddShootSpeedBuff:
                    buff = new AddShootSpeedBuff();
                    break;
                case BuffCategory.FireSuppressionBuff:
                    buff = new FireSuppressionBuff();
                    break;
                case BuffCategory.ShieldBuff:
                    buff = new ShieldBuff();
                    break;
                case BuffCategory.SiegeBuff:
                    buff = new SiegeBuff();
                    break;
                case BuffCategory.SwoonBuff:
                    buff = new SwoonBuff();
                    break;
                case BuffCategory.ViolentBuff:
                    buff = new ViolentBuff();
                    break;
                case BuffCategory.BurnBuff:
                    buff = new BurnBuff();
                    break;
                case BuffCategory.DecelerateBuff:
                    buff = new DecelerateBuff();
                    break;
                case BuffCategory.ElectromagneticAttackBuff:
                    buff = new ElectromagneticAttackBuff();
                    break;
                case BuffCategory.PowerBuff:
                    buff = new PowerBuff();
                    break;
                case BuffCategory.ReduceArmorBuff:
                    buff = new ReduceArmorBuff();
                    break;
                case BuffCategory.FireAttackBuff:
                    buff = new FireAttackBuff();
                    break;
            }
            // Init runs on the chosen subclass, which sets EndTime from KeepTime, ExecuteCategory,
            // PropID and, where it has any, its own parameters from param.
            buff.Init(buffStuct);
            return buff;
        }
    }
}
