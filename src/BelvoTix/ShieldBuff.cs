using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    public class ShieldBuff : Buff
    {
        /// <summary>
        /// Invincibility is set only for tanks; other units get no effect.
        /// </summary>
        public override void execute(Unit unit)
        {
            if (unit is Tank) {
                GameObject obj = Resources.Load<GameObject>(ResourcesPath.FX + "Circle");
                ParticleSystem ps = Ground.CreateFX(obj).GetComponent<ParticleSystem>();
                unit.Invincible = true;
                unit.StartCoroutine(this.stopInvincible((Tank)unit, ps));
            }
        }

        /// <summary>
        /// Waits 1 s, then plays a second circle effect timed to the time left, then clears
        /// invincibility.
        /// </summary>
        IEnumerator stopInvincible(Tank tank, ParticleSystem particle) {
            float time = this.EndTime - Time.time;
            time -= 1;
            yield return new WaitForSeconds(1);
            // For a shield of 1 s or less, time is 0 or below and invincibility ends after the
            // fixed 1 s wait.
            if (time > 0) {
                GameObject obj = Resources.Load<GameObject>(ResourcesPath.FX + "Circle");
                BelvoTix.Particle particle1 = obj.GetComponent<BelvoTix.Particle>();
                // Writes the speed onto the loaded prefab's Particle component, so the change
                // carries into every later load.
                particle1.speed = 1 / time;
                ParticleSystem ps = Ground.CreateFX(obj).GetComponent<ParticleSystem>();
                yield return new WaitForSeconds(time);
                // Only the second effect is stopped at the end; the first one is left to run its
                // own course.
                particle = ps;
            }
            
            tank.Invincible = false;
            if (tank.ArmorIcon != null) {
                UnityEngine.Object.Destroy(tank.ArmorIcon, 1f);
            }
            particle.Stop();
        }

        public override void removeFrom(Unit unit)
        {
        }
    }
}
