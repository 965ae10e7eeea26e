using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    public class FireSuppressionBuff : Buff
    {
        public float rate = 0.5f;
        public int count;

        /// <summary>
        /// The barrage runs as a coroutine on the caster, so it stops if the caster's object is
        /// destroyed or disabled.
        /// </summary>
        public override void execute(Unit unit)
        {
            if (ParentUnit != null) {
                ParentUnit.StartCoroutine(executeFS());
            }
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
    }
}
