/*
 * Drives the flame attack: on apply it shows the fire effect on a tank, replaces the fire panel's
 * FirePanel with FirePanelFireAttack bound to the buff's ability, and has ParentUnit's Tank create
 * flame emitters at distance. removeFrom reverses all three. Only timing, category, ability ID and
 * PropID travel through BuffStuct; Init sets neither distance nor ParentUnit.
 */
using UnityEngine;

namespace BelvoTix
{
    public class FireAttackBuff : Buff
    {

        //燃烧范围
        public float distance;

        public FireAttackBuff()
        {

        }

        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                // Reuses the FireSuppression effect, so this buff and FireSuppressionBuff show and
                // hide the same effect.
                unit.GetComponent<TankFX>().ShowFX(FX.FireSuppression);
            }
            UIControllerExtend controller = GameObject.FindObjectOfType<UIControllerExtend>();
            if (controller != null && controller.firePanel != null)
            {
                FirePanel oldDel = controller.firePanel.GetComponent<FirePanel>();
                if (oldDel != null)
                {
                    // Destroy is deferred to frame end; the new component is added straight away
                    // and both coexist until then.
                    GameObject.Destroy(oldDel);
                }
                FirePanelFireAttack firePanelFireAttack = controller.firePanel.AddComponent<FirePanelFireAttack>();
                firePanelFireAttack.ability = this.Ability;
            }
            if (ParentUnit != null)
            {
                // ParentUnit must carry a Tank component; GetComponent returns null otherwise and
                // the next call throws.
                Tank tank = ParentUnit.GetComponent<Tank>();
                tank.CreateFireParticlenIjecto(distance);
            }

        }

        public override void removeFrom(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().HideFX(FX.FireSuppression);
            }
            UIControllerExtend controller = GameObject.FindObjectOfType<UIControllerExtend>();
            if (controller != null && controller.firePanel != null)
            {
                FirePanelFireAttack oldDel = controller.firePanel.GetComponent<FirePanelFireAttack>();
                if (oldDel != null)
                {
                    GameObject.Destroy(oldDel);
                }
                // Puts back the plain FirePanel after the flame variant is removed.
                controller.firePanel.AddComponent<FirePanel>();
            }
            if (ParentUnit != null)
            {
                Tank tank = ParentUnit.GetComponent<Tank>();
                tank.DestoryFireParticlenIjecto();
            }
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.FireAttackBuff;
            // Seconds remaining; Init rebuilds the end time on the receiving client's clock.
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
