/*
 * Strikes the single nearest unit within Params[1] of the caster for Params[0] damage and draws
 * the arc to it through the caster's Tank. Candidates come from an unmasked OverlapSphere: a
 * caster in camp 0 may hit any other unit, any other caster only units outside its camp.
 * TankDistance pairs each candidate with its distance so the list can be sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelvoTix
{
    internal class TankDistance
    {
        public Unit unit;
        public float distance;
    }

    public class OverloadArc : Ability
    {
        public OverloadArc()
        {
            
        }

        public override void execute()
        {
            float distance = Convert.ToSingle(Params[1]);
            int power = Convert.ToInt32(Params[0]);
            if (ReleaseUnit is Tank)
            {
                ((Tank)ReleaseUnit).GetComponent<TankFX>().ShowFX(FX.OverlaodArc);
            }
            List<TankDistance> tmpList = new List<TankDistance>();
            if (ReleaseUnit.Camp == 0)
            {
                Collider[] cArray = Physics.OverlapSphere(ReleaseUnit.transform.position, distance);
                foreach (var c in cArray)
                {
                    // A unit with several colliders appears once per collider; the duplicates
                    // carry the same distance, so the nearest pick is unaffected.
                    Unit t = c.GetComponent<Unit>();
                    if (t == ReleaseUnit) {
                        continue;
                    }
                    
                    if (t != null)
                    {
                        TankDistance tankDistance = new TankDistance();
                        tankDistance.unit = t;
                        // Measured between transform positions, not collider surfaces, so a large
                        // unit whose collider reaches into the sphere can rank behind a smaller
                        // one.
                        float d = Vector3.Distance(ReleaseUnit.transform.position, t.transform.position);
                        tankDistance.distance = d;
                        tmpList.Add(tankDistance);
                    }
                }
            }
            else
            {
                Collider[] cArray = Physics.OverlapSphere(ReleaseUnit.transform.position, distance);
                foreach (var c in cArray)
                {
                    Unit t = c.GetComponent<Unit>();
                    if (t != null)
                    {
                        if (t == ReleaseUnit || t.Camp == ReleaseUnit.Camp) {
                            continue;
                        }
                        TankDistance tankDistance = new TankDistance();
                        tankDistance.unit = t;
                        float d = Vector3.Distance(ReleaseUnit.transform.position, t.transform.position);
                        tankDistance.distance = d;
                        tmpList.Add(tankDistance);
                    }
                }
            }
            
            if (tmpList.Count > 0)
            {
                // OrderBy is a stable ascending sort, so on equal distances the unit OverlapSphere
                // returned first wins.
                List<TankDistance> orderTank = tmpList.OrderBy(a => a.distance).ToList<TankDistance>();
                TankDistance closestTank = orderTank[0];
                if (closestTank != null && closestTank.unit != null)
                {
                    closestTank.unit.TakeDamage(power, ReleaseUnit); //过载电弧没有暴击，暴击率为0
                    // The caster needs a Tank component for the arc visual; GetComponent yields
                    // null otherwise.
                    ReleaseUnit.GetComponent<Tank>().showOverloadArc(closestTank.unit.transform);
                }
            }
        }
    }
}
