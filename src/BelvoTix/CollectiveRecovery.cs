/*
 * Heals, with Params[0] as the radius and Params[1] as the amount: a caster in camp 0 heals only
 * itself, otherwise every tank of the caster's camp within the radius is healed, the caster too
 * when it is such a tank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    public class CollectiveRecovery : Ability
    {
        public CollectiveRecovery()
        {
            
        }

        public override void execute()
        {
            float radius = Convert.ToSingle(Params[0]);
            int value = Convert.ToInt32(Params[1]);
            if (ReleaseUnit != null)
            {
                if (ReleaseUnit is Tank)
                {
                    ((Tank)ReleaseUnit).GetComponent<TankFX>().ShowFX(FX.Heal);
                } 

                if (ReleaseUnit.Camp != 0)
                {
                    // OverlapSphere without a layer mask tests every layer, and GetComponent keeps
                    // only colliders sitting on a Tank's own object.
                    Collider[] cArray = Physics.OverlapSphere(ReleaseUnit.transform.position, radius);
                    // A tank with several colliders is healed once.
                    HashSet<Tank> healedTanks = new HashSet<Tank>();
                    foreach (var c in cArray)
                    {
                        Tank t = c.GetComponent<Tank>();
                        if (t != null && ReleaseUnit != null && healedTanks.Add(t))
                        {
                            if (t.Camp != ReleaseUnit.Camp) {
                                continue;
                            }
                            t.AddLife(value);
                        }
                    }
                }
                else
                {
                    ReleaseUnit.AddLife(value);
                }
            }
        }
    }
}
