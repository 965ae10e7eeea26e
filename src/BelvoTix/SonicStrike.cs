/*
 * Shockwave around the caster: each unit hit within Params[0] takes Params[1] damage with the
 * caster as source and gets a SwoonBuff lasting Params[2] seconds, and a tank caster shows the
 * sonic-strike effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    public class SonicStrike : Ability
    {
        public SonicStrike()
        {
            
        }

        public override void execute()
        {
            float radius = Convert.ToSingle(Params[0]);
            int power = Convert.ToInt32(Params[1]);
            float range = Convert.ToSingle(Params[2]);
            if (ReleaseUnit is Tank)
            {
                ((Tank)ReleaseUnit).GetComponent<TankFX>().ShowFX(FX.SonicStrike);
            }
            // Camp 0 hits every unit but the caster; other camps spare their own camp. The two
            // branches must stay identical apart from this filter. A unit with several colliders
            // is hit and stunned once.
            HashSet<Unit> hitUnits = new HashSet<Unit>();
            if (ReleaseUnit.Camp == 0)
            {
                // No layer mask, so colliders on every layer are tested; GetComponent finds a Unit
                // only on the collider's own object, not on a parent.
                Collider[] cArray = Physics.OverlapSphere(ReleaseUnit.transform.position, radius);
                foreach (var c in cArray)
                {
                    Unit t = c.GetComponent<Unit>();
                    if (t == ReleaseUnit) {
                        continue;
                    }
                    if (t != null && hitUnits.Add(t))
                    {
                        t.TakeDamage(power, ReleaseUnit); //冲击波没有暴击，暴击率为0
                        SwoonBuff swoonBuff  = new SwoonBuff();
                        // Each target gets its own SwoonBuff instance, all ending at the same
                        // Time.time plus Params[2].
                        swoonBuff.EndTime = Time.time + range;
                        swoonBuff.ExecuteCategory = ExecuteCategory.单次;
                        swoonBuff.Ability = this;
                        t.addBuff(swoonBuff);
                    }
                }
            }
            else
            {
                Collider[] cArray = Physics.OverlapSphere(ReleaseUnit.transform.position, radius);
                foreach (var c in cArray)
                {
                    Unit t = c.GetComponent<Unit>();
                    // Add runs before the camp test, so a same-camp unit is recorded too, which
                    // only makes its other colliders skip straight past.
                    if (t != null && hitUnits.Add(t))
                    {
                        if (t == ReleaseUnit || t.Camp == ReleaseUnit.Camp) {
                            continue;
                        }
                        t.TakeDamage(power, ReleaseUnit); //冲击波没有暴击，暴击率为0
                        SwoonBuff swoonBuff  = new SwoonBuff();
                        swoonBuff.EndTime = Time.time + range;
                        swoonBuff.ExecuteCategory = ExecuteCategory.单次;
                        swoonBuff.Ability = this;
                        t.addBuff(swoonBuff);
                    }
                }
            }
        }
    }
}
