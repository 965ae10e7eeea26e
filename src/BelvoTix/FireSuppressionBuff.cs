using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Sets a suppression count on the unit for the buff's duration.
    /// </summary>
    public class FireSuppressionBuff : Buff
    {
        public float rate = 0.5f;
        public int count;

        public FireSuppressionBuff()
        {

        }

        public override void execute(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().ShowFX(FX.FireSuppression);
            }
            // Assigns rather than adds, so a second buff overwrites the count instead of stacking.
            unit.SuppressionCount = count;
        }

        public override void removeFrom(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().HideFX(FX.FireSuppression);
            }
            // Resets to zero outright, clearing any count set by another source.
            unit.SuppressionCount = 0;
        }

        /// <summary>
        /// Each wave spawns an explosion effect on every hostile unit in a 1000-unit radius, then
        /// waits 0.5 s. With count 4 that takes about 2 s.
        /// </summary>
        private IEnumerator executeFS() {
            for (int i = 0; i < count; i++) {
                if (ParentUnit == null) {
                    break;
                }
                Collider[] cArray = Physics.OverlapSphere(ParentUnit.transform.position, 1000);
                
                // Camp 0 targets all other units; other camps skip their own camp, matching the
                // other area abilities.
                if (ParentUnit.Camp == 0)
                {
                    foreach (var c in cArray)
                    {
                        Unit t = c.GetComponent<Unit>();
                        if (t != null)
                        {
                            if (t != ParentUnit) {
                                // The index is drawn from 0..10, so explosions[1] must hold at
                                // least 11 entries.
                                Explosion e = BelvoTix.Ground.instance.explosions[1].explosions[UnityEngine.Random.Range(0, 11)].CreateExplosion();
                                e.SetExplosionPos(t.transform.position);
                            }
                        }
                    }
                }
                else
                {
                    foreach (var c in cArray)
                    {
                        Unit t = c.GetComponent<Unit>();
                        if (t != null)
                        {
                            if (t == ParentUnit || t.Camp == ParentUnit.Camp) {
                                continue;
                            }
                            Explosion e = BelvoTix.Ground.instance.explosions[1].explosions[UnityEngine.Random.Range(0, 11)].CreateExplosion();
                            e.SetExplosionPos(t.transform.position);
                        }
                    }
                    
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.FireSuppressionBuff;
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            // count travels as a boxed int in param[0]; Init unboxes it with an int cast.
            buffStuct.param = new object[] { count };  //参数根据建立Buff时传入的参数定义
            return buffStuct;
        }

        /// <summary>
        /// Rebuilds end time from the saved remaining duration.
        /// </summary>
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
            count = (int)buffStuct.param[0];
        }

    }
}
