/*
 * Stops a unit from walking while active. IsWalk is one flag shared by all stuns, so removal
 * checks the unit's other SwoonBuffs before letting it walk again. No parameters go through
 * ToStuct and Init.
 */
using UnityEngine;

namespace BelvoTix
{
    public class SwoonBuff : Buff
    {

        public SwoonBuff()
        {

        }


        public override void execute(Unit unit)
        {
            // A flag, not a counter: removeFrom frees the unit only when no other stun lasts longer.
            unit.IsWalk = false;
        }


        public override void removeFrom(Unit unit)
        {
            // Walking comes back unless another stun on the unit ends later.
            foreach (Buff buff in unit.Buffs)
            {
                // Example: stuns end at 5 s and 8 s. Removing the first finds the 8 s one and
                // returns, and removing the second restores walking. A stun with an equal EndTime
                // does not block.
                if (buff is SwoonBuff && buff.EndTime > EndTime)
                {
                    return;
                }
            }
            unit.IsWalk = true;
        }


        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.SwoonBuff;
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            return buffStuct;
        }

        public override void Init(BuffStuct buffStuct)
        {
            EndTime = buffStuct.KeepTime + Time.time;
            ExecuteCategory = buffStuct.ExecuteCategory;
            if (buffStuct.AbilityCategoryID > 0)
            {
                Ability = new Ability();
                AbilityCategory abilityCategory = new AbilityCategory();
                abilityCategory.ID = buffStuct.AbilityCategoryID;
                Ability.AbilityCategory = abilityCategory;
            }
            PropID = buffStuct.PropID;
        }

    }
}
