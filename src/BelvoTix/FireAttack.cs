using System;
using UnityEngine;

namespace BelvoTix
{
    public class FireAttack : Ability
    {
        public FireAttack()
        {
            
        }

        /// <summary>
        /// Puts FireAttackBuff on the caster for Params[1] seconds: it swaps in the flame panel and
        /// the flame emitters, whose touch runs execute(targets) below for the burn.
        /// </summary>
        public override void execute()
        {
            float range = Convert.ToSingle(Params[1]);
            FireAttackBuff fireAttackBuff  = new FireAttackBuff();
            fireAttackBuff.EndTime = Time.time + range;
            fireAttackBuff.ExecuteCategory = ExecuteCategory.单次;
            fireAttackBuff.ParentUnit = ReleaseUnit;
            fireAttackBuff.Ability = this;
            ReleaseUnit.addBuff(fireAttackBuff);
        }

        public override void execute(object[] targets)
        {
            int power = Convert.ToInt32(Params[0]);
            // The burn always lasts a fixed 0.5 s, whatever the ability parameters say.
            float range = 0.5f;
            Unit tar = targets[0] as Unit;
            if (tar != null)
            {
                BurnBuff burnBuff  = new BurnBuff();
                // Each tick deals 30% of Params[0], truncated: power 25 gives 7 per tick. With a
                // 0.3 s interval over 0.5 s there are about two ticks.
                burnBuff.value = (int)(power * 0.3f);
                burnBuff.ExecuteCategory = ExecuteCategory.周期;
                burnBuff.IntervalTime = 0.3f;
                burnBuff.EndTime = Time.time + range;
                burnBuff.Ability = this;
                burnBuff.ParentUnit = ReleaseUnit;
                tar.addNoRepeatBuff(burnBuff);
            }
        }
    }
}
