/*
 * Stun ability: execute() swaps the fire panel's FirePanel component for
 * FirePanelElectromagneticAttack, handing it this ability and Params[0] as hurt, and
 * execute(targets) stuns the first target for Params[1] seconds. RemoveAbilityEffect swaps the
 * components back.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class ElectromagneticAttack : Ability
    {
        public ElectromagneticAttack()
        {
            
        }

        public override void execute()
        {
            int power = Convert.ToInt32(Params[0]);
            UIControllerExtend uiControllerExtend = UnityEngine.Object.FindObjectOfType<UIControllerExtend>();
            if (uiControllerExtend != null && uiControllerExtend.firePanel != null)
            {
                FirePanel firePanelObj = uiControllerExtend.firePanel.GetComponent<FirePanel>();
                if (firePanelObj != null) {
                    // Destroy takes effect at the end of the frame, so the old FirePanel still
                    // exists when the new component is added just after.
                    UnityEngine.Object.Destroy(firePanelObj);
                }
                FirePanelElectromagneticAttack firePanel = uiControllerExtend.firePanel.AddComponent<FirePanelElectromagneticAttack>();
                firePanel.ability = this;
                firePanel.hurt = power;
            }
        }

        public override void execute(object[] targets)
        {
            float range = Convert.ToSingle(Params[1]);
            // targets must hold a Unit at index 0; the as cast gives null for anything else.
            Unit tar = targets[0] as Unit;
            SwoonBuff swoonBuff = new SwoonBuff();
            swoonBuff.EndTime = Time.time + range;
            swoonBuff.ExecuteCategory = ExecuteCategory.单次;
            swoonBuff.Ability = this;
            tar.addNoRepeatBuff(swoonBuff);
        }

        public override void RemoveAbilityEffect()
        {
            UIControllerExtend uiControllerExtend = UnityEngine.Object.FindObjectOfType<UIControllerExtend>();
            if (uiControllerExtend != null && uiControllerExtend.firePanel != null)
            {
                FirePanelElectromagneticAttack firePanelObj = uiControllerExtend.firePanel.GetComponent<FirePanelElectromagneticAttack>();
                if (firePanelObj != null) {
                    UnityEngine.Object.Destroy(firePanelObj);
                }
                // Restores the plain FirePanel component that execute() removed.
                uiControllerExtend.firePanel.AddComponent<FirePanel>();
            }
        }
    }
}
