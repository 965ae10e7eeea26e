using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// Gives full dodge: shells roll against DodgeChance, and 1 is never beaten by a roll below 1.
    /// </summary>
    public class ShieldBuff : Buff
    {

        public ShieldBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().ShowFX(FX.Shield);
            }
            // Overwrites any previous dodge chance rather than adding to it.
            unit.DodgeChance = 1;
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
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().HideFX(FX.Shield);
            }
            // Sets dodge to zero on removal, not back to its earlier value.
            unit.DodgeChance = 0;
            
        }

        /// <summary>
        /// No parameters are needed, so param stays unset.
        /// </summary>
        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.ShieldBuff;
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
