/*
 * Replaces the fire panel's FirePanel component with FirePanelTacticalBomb, passing Params[0] as
 * bulletPower, Params[1] as bulletRange and the ability itself; RemoveAbilityEffect puts the plain
 * FirePanel back.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class TacticalBomb : Ability
    {
        public TacticalBomb()
        {
            
        }

        public override void execute()
        {
            int power = Convert.ToInt32(Params[0]);
            float range = Convert.ToSingle(Params[1]);
            // FindObjectOfType returns an active UIControllerExtend or null; without it or its
            // firePanel the ability does nothing.
            UIControllerExtend uiControllerExtend = UnityEngine.Object.FindObjectOfType<UIControllerExtend>();
            if (uiControllerExtend != null && uiControllerExtend.firePanel != null)
            {
                FirePanel firePanelObj = uiControllerExtend.firePanel.GetComponent<FirePanel>();
                if (firePanelObj != null) {
                    // Destroy is deferred to frame end, so both components sit on the panel for
                    // the rest of this frame.
                    UnityEngine.Object.Destroy(firePanelObj);
                }
                FirePanelTacticalBomb firePanel = uiControllerExtend.firePanel.AddComponent<FirePanelTacticalBomb>();
                firePanel.bulletPower = power;
                firePanel.bulletRange = range;
                firePanel.ability = this;
            }
        }

        public override void RemoveAbilityEffect()
        {
            UIControllerExtend uiControllerExtend = UnityEngine.Object.FindObjectOfType<UIControllerExtend>();
            if (uiControllerExtend != null && uiControllerExtend.firePanel != null)
            {
                FirePanelTacticalBomb firePanelObj = uiControllerExtend.firePanel.GetComponent<FirePanelTacticalBomb>();
                if (firePanelObj != null) {
                    UnityEngine.Object.Destroy(firePanelObj);
                }
                uiControllerExtend.firePanel.AddComponent<FirePanel>();
            }
        }
    }
}
